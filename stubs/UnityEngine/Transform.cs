// Stand-in for Unity's Transform: a real hierarchy with local position, rotation and scale, and the world-space math on top.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 localPositionRaw;
		internal Quaternion localRotationRaw = Quaternion.identity;
		internal Vector3 localScaleRaw = Vector3.one;
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition
		{
			get { return localPositionRaw; }
			set { localPositionRaw = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationRaw; }
			set { localRotationRaw = Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return localScaleRaw; }
			set { localScaleRaw = value; }
		}

		public Vector3 position
		{
			get { return parentRaw is null ? localPositionRaw : parentRaw.TransformPoint(localPositionRaw); }
			set { localPositionRaw = parentRaw is null ? value : parentRaw.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentRaw is null ? localRotationRaw : parentRaw.rotation * localRotationRaw; }
			set { localRotation = parentRaw is null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationRaw.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>Setting it keeps the world position, rotation and scale, as Unity's setter does.</summary>
		public Transform parent
		{
			get { return parentRaw; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRaw is not null) t = t.parentRaw;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>The child with that name, or at that "a/b/c" path; on a blank object a missing one is made.</summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.gameObject.name == part) { next = c; break; }
				if (next is null)
				{
					if (!t.gameObject.blank) return null;
					next = World.BlankChild(t, part).transform;
				}
				t = next;
			}
			return t;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f)
				rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotationRaw * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			if (parentRaw is not null) position = parentRaw.InverseTransformPoint(position);
			Vector3 v = Quaternion.Inverse(localRotationRaw) * (position - localPositionRaw);
			return new Vector3(Div(v.x, localScaleRaw.x), Div(v.y, localScaleRaw.y), Div(v.z, localScaleRaw.z));
		}

		/// <summary>
		/// This is internal here, while Unity's TransformPoint is public.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 scaled = new Vector3(p.x * localScaleRaw.x, p.y * localScaleRaw.y, p.z * localScaleRaw.z);
			Vector3 v = localPositionRaw + localRotationRaw * scaled;
			return parentRaw is null ? v : parentRaw.TransformPoint(v);
		}

		/// <summary>
		/// This is private here; Unity exposes lossyScale as a public read-only property.
		/// </summary>
		Vector3 lossyScale
		{
			get
			{
				if (parentRaw is null) return localScaleRaw;
				Vector3 p = parentRaw.lossyScale;
				return new Vector3(p.x * localScaleRaw.x, p.y * localScaleRaw.y, p.z * localScaleRaw.z);
			}
		}

		/// <summary>
		/// This is internal here, while Unity's SetParent is public and also has a one-argument
		/// form that keeps the world position.
		/// </summary>
		internal void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, parentRaw)) return;
			for (Transform t = newParent; t is not null; t = t.parentRaw)
				if (ReferenceEquals(t, this)) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentRaw is not null) parentRaw.children.Remove(this);
			parentRaw = newParent;
			if (newParent is not null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
				localScaleRaw = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			World.RefreshActivation(gameObject);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		static Quaternion Normalize(Quaternion q)
		{
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (n < 1e-12f) return Quaternion.identity;
			q.x /= n; q.y /= n; q.z /= n; q.w /= n;
			return q;
		}
	}
}

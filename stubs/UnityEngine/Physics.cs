// Stand-in for Unity's Physics and colliders: no simulation; OverlapSphere finds colliders by layer and distance, Linecast finds nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
	}

	public static class Physics
	{
		/// <summary>The enabled colliders on active scene objects of the masked layers whose position is within radius.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in World.objects)
			{
				if (go.destroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				if ((go.transform.position - position).sqrMagnitude > radius * radius) continue;
				foreach (Component c in go.components)
					if (c is Collider col && col.enabled && !col.destroyed) found.Add(col);
			}
			return found.ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}
}

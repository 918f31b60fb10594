// Stand-in for Unity's Instantiate: clones a hierarchy, copies the serialised fields and points references into the original at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 7;

		internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source is null && original is Component comp) source = comp.go;
			if (source is null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);

			Transform t = root.transform;
			// With a parent given, position and rotation go unused here, whereas Unity's
			// Instantiate with position, rotation and parent puts the clone at that world position
			// and rotation.
			if (parent is not null)
				t.SetParent(parent, false);
			else if (place)
			{
				t.position = position;
				t.rotation = rotation;
			}
			else
			{
				t.position = source.transform.position;
				t.rotation = source.transform.rotation;
			}
			World.RefreshActivation(root);
			return map[original];
		}

		// The objects and components, made but not yet woken.
		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject to = new GameObject(from.name);
			to.activated = false;
			to.SetActiveRaw(from.activeSelf);
			to.layer = from.layer;
			to.tag = from.tag;
			to.blank = from.blank;
			map[from] = to;

			Transform ft = from.transform, tt = to.transform;
			map[ft] = tt;
			tt.localPositionRaw = ft.localPositionRaw;
			tt.localRotationRaw = ft.localRotationRaw;
			tt.localScaleRaw = ft.localScaleRaw;
			if (parent is not null)
			{
				tt.parentRaw = parent;
				parent.children.Add(tt);
			}

			foreach (Component c in from.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				World.Attach(to, copy);
				map[c] = copy;
			}
			foreach (Transform child in ft.children)
				if (!child.destroyed) CopyTree(child.gameObject, tt, map);
			return to;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour fb) ((Behaviour)to).enabledRaw = fb.enabledRaw;
			if (from is Collider fc) ((Collider)to).enabled = fc.enabled;
			foreach (FieldInfo f in SceneRefs.SerialisedFields(from.GetType()))
				if (IsSerialisable(f.FieldType, 0))
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		static bool IsSerialisable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (depth > 0 && (t.IsArray || IsList(t))) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerialisable(t.GetElementType(), depth + 1);
			if (IsList(t)) return IsSerialisable(t.GetGenericArguments()[0], depth + 1);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		// A serialised value as the clone gets it: references into the original are remapped, containers and plain classes are copied.
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value is null) return null;
			if (value is Object o)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			// Any struct is copied whole, serialisable or not, so an Object reference held in a
			// struct still points into the original; Unity copies only a struct's serialised
			// fields and points such references at the clone.
			if (t.IsValueType || value is string) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (IsList(t))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (depth >= MaxDepth) return null;
			object obj;
			try { obj = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { obj = RuntimeHelpers.GetUninitializedObject(t); }
			foreach (FieldInfo f in SerialisedFields(t))
				if (IsSerialisable(f.FieldType, 0))
					f.SetValue(obj, CopyValue(f.GetValue(value), map, depth + 1));
			return obj;
		}

		static FieldInfo[] SerialisedFields(Type type)
		{
			return SceneRefs.SerialisedFields(type);
		}
	}
}

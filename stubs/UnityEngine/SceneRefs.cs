// Stand-in for the missing scene and prefab data: fills a new component's null serialised object references with blank objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SceneRefs
	{
		const int MaxDepth = 6;
		static readonly List<Type> _filling = new List<Type>();	// the types being filled, outermost first
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity would serialise: instance, public or [SerializeField], not [NonSerialized], not readonly.</summary>
		internal static FieldInfo[] SerialisedFields(Type type)
		{
			FieldInfo[] fields;
			if (_fields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t is not null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(flags))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly)
						list.Add(f);
			fields = list.ToArray();
			_fields[type] = fields;
			return fields;
		}

		internal static bool IsConcreteComponent(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
		}

		static bool IsObjectRef(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		/// <summary>Gives each null GameObject or concrete Component field a new blank child named after the field; null arrays and lists of them become empty; a null curve becomes a new one.</summary>
		internal static void Fill(Component c)
		{
			Type type = c.GetType();
			if (_filling.Count >= MaxDepth) return;
			_filling.Add(type);
			try
			{
				foreach (FieldInfo f in SerialisedFields(type))
				{
					if (f.GetValue(c) is not null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(GameObject))
						f.SetValue(c, World.BlankChild(c.transform, f.Name));
					else if (IsConcreteComponent(ft))
					{
						if (_filling.Contains(ft)) continue;
						GameObject child = World.BlankChild(c.transform, f.Name);
						f.SetValue(c, World.AddComponent(child, ft));
					}
					else if (ft == typeof(AnimationCurve))
						f.SetValue(c, new AnimationCurve());	// Unity never leaves a serialised curve null
					else if (ft.IsArray && ft.GetArrayRank() == 1 && IsObjectRef(ft.GetElementType()))
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsObjectRef(ft.GetGenericArguments()[0]))
						f.SetValue(c, Activator.CreateInstance(ft));
				}
			}
			finally { _filling.RemoveAt(_filling.Count - 1); }
		}
	}
}

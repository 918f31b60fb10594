// Stand-in for Unity's GameObject: a named node with a Transform and components, active state, tag and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform _transform;
		bool _activeSelf = true;
		string _tag = "Untagged";

		internal bool inScene;		// in the scene list (false for asset placeholders)
		internal bool activated;	// its components have been told that it is active
		internal bool blank;		// stands in for missing scene or prefab data
		internal bool keepOnLoad;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_transform = new Transform();
			World.Attach(this, _transform);
			if (!asset)
				World.Register(this);
		}

		public Transform transform { get { return _transform; } }

		public GameObject gameObject { get { return this; } }

		public int layer { get; set; }

		public string tag
		{
			get { return _tag; }
			// Any string is accepted as a tag here, unlike Unity, which throws for a tag that is
			// not defined.
			set { _tag = value; }
		}

		public bool activeSelf { get { return _activeSelf; } }

		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t is not null; t = t.parentRaw)
					if (!t.gameObject._activeSelf) return false;
				return true;
			}
		}

		internal void SetActiveRaw(bool value)
		{
			_activeSelf = value;
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			World.RefreshActivation(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T t) return t;
			// On a blank object a missing component is added and returned, unlike Unity, whose
			// GetComponent gives null when none is attached.
			if (blank && World.AddForBlank(this, typeof(T)) is T added) return added;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T found = FindInChildren<T>(this);
			if (found is null && blank && World.AddForBlank(this, typeof(T)) is T added) return added;
			return found;
		}

		static T FindInChildren<T>(GameObject go)
		{
			if (!go.activeInHierarchy) return default(T);
			foreach (Component c in go.components)
				if (!c.destroyed && c is T t) return t;
			foreach (Transform child in go._transform.children)
			{
				T found = FindInChildren<T>(child.gameObject);
				if (found is not null) return found;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T t) found.Add(t);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			CollectInChildren(this, found);
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, List<T> found)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T t) found.Add(t);
			foreach (Transform child in go._transform.children)
				CollectInChildren(child.gameObject, found);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return World.AddComponent(this, componentType);
		}

		/// <summary>The first active scene object with that name (for the host).</summary>
		public static GameObject Find(string name)
		{
			return Find(name, 1);
		}

		/// <summary>The nth active scene object with that name, in the order they were made.</summary>
		internal static GameObject Find(string name, int nth)
		{
			// Only whole names are compared, unlike Unity, which also reads a name with '/' as a
			// path through the hierarchy.
			foreach (GameObject go in World.objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy && --nth == 0) return go;
			return null;
		}
	}
}

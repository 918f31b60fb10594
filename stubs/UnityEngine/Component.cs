// Stand-in for Unity's Component and Behaviour: a part of a GameObject; a Behaviour can be enabled and disabled.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public Transform transform { get { return go is null ? null : go.transform; } }

		public GameObject gameObject { get { return go; } }

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		internal override string GetName() { return go is null ? base.GetName() : go.name; }

		internal override void SetName(string value)
		{
			if (go is null) base.SetName(value);
			else go.name = value;
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledRaw = true;

		public bool enabled
		{
			get { return enabledRaw; }
			set
			{
				if (enabledRaw == value) return;
				enabledRaw = value;
				World.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledRaw && !destroyed && go is not null && go.activeInHierarchy; }
		}
	}
}

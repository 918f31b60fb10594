// Stand-in for Unity's MonoBehaviour: the base of game scripts; the engine calls their messages (Awake, Start, Update ...) by name.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool onEnabled;		// OnEnable has run and OnDisable not since
		internal int coroutineGeneration;	// bumped to stop all its coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutines.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = World.FindMethod(GetType(), methodName, value is null ? 0 : 1)
				?? World.FindMethod(GetType(), methodName, -1);
			if (m is null)
			{
				Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			return Coroutines.Start(this, World.Call(this, m, args) as IEnumerator);
		}

		public void StopAllCoroutines()
		{
			Coroutines.StopAll(this);
		}
	}
}

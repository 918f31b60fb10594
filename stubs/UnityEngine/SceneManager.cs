// Stand-in for Unity's SceneManager: scenes are built by code the host registers; loading one destroys what DontDestroyOnLoad does not keep.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		/// <summary>
		/// Only Single is defined in this stub; Unity's LoadSceneMode also has Additive.
		/// </summary>
		Single = 0
	}

	public struct Scene
	{
		readonly int _index;

		internal Scene(int index)
		{
			_index = index;
		}

		public int buildIndex { get { return _index; } }
		public string name { get { return "Scene" + _index; } }
		public string path { get { return "Assets/Scenes/Scene" + _index + ".unity"; } }
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static int _current = -1;
		static int _pending = -1;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		public static int sceneCount { get { return 1; } }

		public static Scene GetSceneAt(int index)
		{
			// The index is ignored and the current scene is returned, unlike Unity, which throws
			// for an index outside the loaded scenes.
			return new Scene(_current);
		}

		/// <summary>Loads the scene at the end of the frame (at once outside one).</summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			World.Outside(() => _pending = sceneBuildIndex);
		}

		internal static void LoadPending()
		{
			while (_pending >= 0)
			{
				int index = _pending;
				_pending = -1;
				Load(index);
			}
		}

		static void Load(int index)
		{
			foreach (GameObject go in World.objects.ToArray())
				if (!go.destroyed && go.transform.parentRaw is null && !go.keepOnLoad)
					World.DestroyNow(go);
			World.Compact();
			try
			{
				if (_current >= 0 && sceneUnloaded is not null) sceneUnloaded(new Scene(_current));
				_current = index;
				Action build;
				if (builders.TryGetValue(index, out build)) build();
				else Debug.Log("Scene " + index + " couldn't be loaded: no builder is registered for it.");
				if (sceneLoaded is not null) sceneLoaded(new Scene(index), LoadSceneMode.Single);
			}
			catch (Exception e) { World.Report(e); }
		}

		internal static void Reset()
		{
			builders.Clear();
			_current = -1;
			_pending = -1;
		}
	}
}

// Not Unity: the driver the host program and the tests use to run the engine stand-in (frames, input, scenes, messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>A fresh engine: no objects or assets, time 0, PlayerPrefs read from the new folder.</summary>
		public static void Reset(string persistentDataPath, float step = 1f / 30f)
		{
			World.Reset();
			Resources.Clear();
			SceneManager.Reset();
			Time.Reset(step);
			Input.Reset();
			Application.persistentDataPath = persistentDataPath;
			Application.quitRequested = false;
			PlayerPrefs.Unload();
			Social.Active = null;
		}

		public static void RegisterScene(int index, Action build)
		{
			SceneManager.builders[index] = build;
		}

		public static void Frame()
		{
			World.Frame();
		}

		/// <summary>Runs ceil(seconds / step) frames, stopping early once Application.Quit was called.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.step - 1e-4);
			for (int i = 0; i < frames && !Application.quitRequested; i++)
				World.Frame();
		}

		/// <summary>A touch: GetMouseButtonDown(0) is true during the next frame.</summary>
		public static void Tap()
		{
			Input.tapPending = true;
		}

		/// <summary>The Android back key: GetKeyUp(KeyCode.Escape) is true during the next frame.</summary>
		public static void Back()
		{
			Input.backPending = true;
		}

		/// <summary>A scene object whose data is missing: FindChild and GetComponent on it make what is asked for, as on the blank objects of scene references.</summary>
		public static GameObject Blank(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.blank = true;
			if (parent is not null) go.transform.SetParent(parent, false);
			return go;
		}

		public static bool QuitRequested { get { return Application.quitRequested; } }

		public static List<Exception> Exceptions { get { return World.exceptions; } }

		/// <summary>
		/// Calls the public method (or touch event) that takes exactly the arguments given (arg, or none when null) on every
		/// component that reachable accepts of the active object of that name; "Name#N" names the Nth such
		/// object. The argument is converted to the parameter's type.
		/// </summary>
		public static bool SendMessage(string objectName, string method, string arg, Predicate<MonoBehaviour> reachable)
		{
			int hash = objectName.LastIndexOf('#');
			if (hash > 0 && int.TryParse(objectName.Substring(hash + 1), out int nth)) objectName = objectName.Substring(0, hash);
			else nth = 1;
			GameObject go = GameObject.Find(objectName, nth);
			if (go is null) return false;
			bool received = false;
			World.Outside(() =>
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour b) || b.destroyed || !reachable(b)) continue;
					MethodInfo m = World.FindMethod(b.GetType(), method, arg is null ? 0 : 1);
					if (m is null || !m.IsPublic && Array.IndexOf(TouchEvents, method) < 0) continue;
					received = true;
					object[] args = arg is null ? null : new object[] { Convert(arg, m.GetParameters()[0].ParameterType) };
					if (World.Call(b, m, args) is IEnumerator routine)
						Coroutines.Start(b, routine);
				}
			});
			return received;
		}

		/// <summary>The messages NGUI sends a touched widget, which reach its handlers whatever their access.</summary>
		static readonly string[] TouchEvents = { "OnClick", "OnPress", "OnDrag" };

		static object Convert(string arg, Type type)
		{
			if (type == typeof(string) || type == typeof(object)) return arg;
			if (type.IsEnum) return Enum.Parse(type, arg, true);
			if (type == typeof(bool)) return bool.Parse(arg);
			if (type == typeof(Vector2) || type == typeof(Vector3))
			{
				string[] p = arg.Split(',');
				Vector3 v = new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), p.Length > 2 ? float.Parse(p[2], CultureInfo.InvariantCulture) : 0f);
				return type == typeof(Vector2) ? (object)(Vector2)v : v;
			}
			return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
		}
	}
}

// Stand-in for Unity's player loop: the scene list, the life cycle messages (found by name), the frame, and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Exception> exceptions = new List<Exception>();
		internal static int frameCount;
		static int _busy;	// > 0 while a frame or a host call runs: scene loads wait for its end

		struct PendingDestroy
		{
			public Object obj;
			public double due;
		}
		static readonly List<PendingDestroy> _pendingDestroys = new List<PendingDestroy>();

		internal static bool busy { get { return _busy > 0; } }

		internal static void Reset()
		{
			// As when the player quits: every object gets OnDisable and OnDestroy.
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentRaw is null) DestroyNow(go);
			foreach (GameObject go in objects) MarkDestroyed(go);
			objects.Clear();
			behaviours.Clear();
			_pendingDestroys.Clear();
			Coroutines.Clear();
			exceptions.Clear();
			frameCount = 0;
			_busy = 0;
		}

		internal static void Register(GameObject go)
		{
			go.inScene = true;
			go.activated = true;
			objects.Add(go);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (go.inScene && c is MonoBehaviour b) behaviours.Add(b);
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException is not null) e = e.InnerException;
			Console.WriteLine(e.ToString());
			exceptions.Add(e);
		}

		// ---- messages

		internal sealed class Messages
		{
			internal MethodInfo Awake, Start, Update, FixedUpdate, OnEnable, OnDisable, OnDestroy;
		}

		static readonly Dictionary<Type, Messages> _messages = new Dictionary<Type, Messages>();

		internal static Messages MessagesOf(Type type)
		{
			Messages m;
			if (_messages.TryGetValue(type, out m)) return m;
			m = new Messages();
			m.Awake = FindMethod(type, "Awake", 0);
			m.Start = FindMethod(type, "Start", 0);
			m.Update = FindMethod(type, "Update", 0);
			m.FixedUpdate = FindMethod(type, "FixedUpdate", 0);
			m.OnEnable = FindMethod(type, "OnEnable", 0);
			m.OnDisable = FindMethod(type, "OnDisable", 0);
			m.OnDestroy = FindMethod(type, "OnDestroy", 0);
			_messages[type] = m;
			return m;
		}

		/// <summary>The most-derived instance method of that name (any access) taking paramCount parameters (-1: any).</summary>
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 || m.GetParameters().Length == paramCount))
						return m;
			return null;
		}

		/// <summary>Calls a message; an exception is printed and recorded, and the caller goes on.</summary>
		internal static object Call(MonoBehaviour b, MethodInfo m, object[] args = null)
		{
			if (m is null) return null;
			try { return m.Invoke(b, args); }
			catch (Exception e) { Report(e); }
			return null;
		}

		// ---- components and activation

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			SceneRefs.Fill(c);
			if (c is MonoBehaviour b) Wake(b);
			return c;
		}

		/// <summary>On a blank object, adds the concrete component asked for (the one the missing prefab would carry).</summary>
		internal static Component AddForBlank(GameObject go, Type type)
		{
			if (!SceneRefs.IsConcreteComponent(type)) return null;
			return AddComponent(go, type);
		}

		/// <summary>A blank child of parent, made for a missing scene object.</summary>
		internal static GameObject BlankChild(Transform parent, string name)
		{
			GameObject child = new GameObject(name, !parent.gameObject.inScene);
			child.blank = true;
			child.transform.SetParent(parent, false);
			return child;
		}

		/// <summary>Awake once when its object is active, then OnEnable if enabled.</summary>
		static void Wake(MonoBehaviour b)
		{
			if (b.destroyed || !b.go.activated) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, MessagesOf(b.GetType()).Awake);
			}
			if (b.enabledRaw && !b.onEnabled && !b.destroyed && b.go.activated)
			{
				b.onEnabled = true;
				Call(b, MessagesOf(b.GetType()).OnEnable);
			}
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.onEnabled) return;
			b.onEnabled = false;
			Call(b, MessagesOf(b.GetType()).OnDisable);
		}

		/// <summary>Brings the components of root's hierarchy in line with whether each object is now active.</summary>
		internal static void RefreshActivation(GameObject root)
		{
			if (!root.inScene || root.destroyed) return;
			foreach (GameObject go in Subtree(root))
			{
				if (go.destroyed) continue;
				bool active = go.activeInHierarchy;
				if (active == go.activated) continue;
				go.activated = active;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour b)) continue;
					if (active) Wake(b);
					else
					{
						Disable(b);
						Coroutines.StopAll(b);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour be)
		{
			if (!(be is MonoBehaviour b) || b.destroyed || b.go is null || !b.go.activated || !b.awoken) return;
			if (b.enabledRaw) Wake(b);
			else Disable(b);
		}

		static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root, list);
			return list;
		}

		static void AddSubtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children)
				AddSubtree(child.gameObject, list);
		}

		// ---- destruction

		internal static void QueueDestroy(Object obj, float t)
		{
			PendingDestroy p;
			p.obj = obj;
			p.due = Time.current + t;
			_pendingDestroys.Add(p);
		}

		/// <summary>Destroys what is due: OnDisable, then OnDestroy, then the object counts as null.</summary>
		static void ProcessDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				List<Object> due = new List<Object>();
				for (int i = _pendingDestroys.Count - 1; i >= 0; i--)
				{
					if (_pendingDestroys[i].due > Time.current + 1e-6) continue;
					due.Insert(0, _pendingDestroys[i].obj);
					_pendingDestroys.RemoveAt(i);
				}
				if (due.Count == 0) break;
				foreach (Object o in due) DestroyNow(o);
			}
			Compact();
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (!go.inScene) return;	// assets are not destroyed
				List<GameObject> tree = Subtree(go);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour b) Disable(b);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, MessagesOf(b.GetType()).OnDestroy);
				foreach (GameObject g in tree) MarkDestroyed(g);
				Transform parent = go.transform.parentRaw;
				if (parent is not null) parent.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform || c.go is null || !c.go.inScene) return;
				if (c is MonoBehaviour b)
				{
					Disable(b);
					if (b.awoken) Call(b, MessagesOf(b.GetType()).OnDestroy);
					Coroutines.StopAll(b);
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		internal static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			go.activated = false;
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour b) Coroutines.StopAll(b);
			}
		}

		internal static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		// ---- the frame

		internal static void Frame()
		{
			_busy++;
			try
			{
				frameCount++;
				Time.Advance();
				Input.BeginFrame();
				RunStarts();
				// As in Unity, what the fixed step destroys is gone before Update.
				if (Time.timeScale > 0f) { RunPhase(m => m.FixedUpdate); ProcessDestroys(); }
				RunStarts();
				RunPhase(m => m.Update);
				Coroutines.RunFrame();
				Coroutines.RunEndOfFrame();
				EndOfFrame();
				Input.EndFrame();
			}
			finally { _busy--; }
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started || !b.onEnabled || b.destroyed) continue;
				b.started = true;
				if (Call(b, MessagesOf(b.GetType()).Start) is IEnumerator routine)
					Coroutines.Start(b, routine);
			}
		}

		static void RunPhase(Func<Messages, MethodInfo> message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started || !b.onEnabled || b.destroyed) continue;
				MethodInfo m = message(MessagesOf(b.GetType()));
				if (m is not null) Call(b, m);
			}
		}

		static void EndOfFrame()
		{
			ProcessDestroys();
			SceneManager.LoadPending();
		}

		/// <summary>Runs a host call as if inside a frame; afterwards its destroys and scene load take effect.</summary>
		internal static void Outside(Action action)
		{
			if (busy)
			{
				action();
				return;
			}
			_busy++;
			try
			{
				action();
				EndOfFrame();
			}
			finally { _busy--; }
		}
	}
}

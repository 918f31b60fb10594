// Stand-in for Unity's coroutines: Coroutine, WaitForSeconds, WaitForEndOfFrame, and the scheduler that resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal int generation;
		internal IEnumerator routine;
		internal bool done;
		internal int resumeFrame;
		internal double resumeTime;
		internal bool endOfFrame;
		internal Coroutine waitingFor;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
		public WaitForEndOfFrame() { }
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		/// <summary>Starts routine on owner and runs it to its first yield.</summary>
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine is null) return null;
			if (owner.destroyed || owner.go is null || !owner.go.activated)
			{
				// Unity logs this message as an error; this stub writes it with a plain Debug.Log.
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.generation = owner.coroutineGeneration;
			c.routine = routine;
			running.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Ends every coroutine of b (its object was deactivated or destroyed).</summary>
		internal static void StopAll(MonoBehaviour b)
		{
			b.coroutineGeneration++;
		}

		static bool Alive(Coroutine c)
		{
			return !c.done && !c.owner.destroyed && c.owner.coroutineGeneration == c.generation;
		}

		static void Step(Coroutine c)
		{
			while (Alive(c))
			{
				c.resumeFrame = 0;
				c.resumeTime = double.MinValue;
				c.endOfFrame = false;
				c.waitingFor = null;
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e)
				{
					World.Report(e);
					more = false;
				}
				if (!more)
				{
					Finish(c);
					return;
				}
				if (!Alive(c)) return;
				object y = c.routine.Current;
				if (y is IEnumerator nested) y = Start(c.owner, nested);
				if (y is Coroutine other)
				{
					if (!Alive(other)) continue;
					c.waitingFor = other;
					other.waiters.Add(c);
					return;
				}
				if (y is WaitForSeconds w) c.resumeTime = Time.current + w.seconds;
				if (y is WaitForEndOfFrame) c.endOfFrame = true;
				else c.resumeFrame = World.frameCount + 1;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (Coroutine w in c.waiters)
			{
				if (!ReferenceEquals(w.waitingFor, c)) continue;
				w.waitingFor = null;
				Step(w);
			}
		}

		/// <summary>The frame's coroutine step: resumes those waiting for a later frame or for time.</summary>
		internal static void RunFrame()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (!Alive(c) || c.waitingFor is not null || c.endOfFrame) continue;
				if (c.resumeFrame > World.frameCount || c.resumeTime > Time.current + 1e-6) continue;
				Step(c);
			}
			running.RemoveAll(c => !Alive(c));
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine c in running.ToArray())
				if (c.endOfFrame && Alive(c)) Step(c);
			running.RemoveAll(c => !Alive(c));
		}

		internal static void Clear()
		{
			running.Clear();
		}
	}
}

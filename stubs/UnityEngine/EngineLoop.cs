// Stand-in for the Unity engine API (part 2: frame loop). EngineLoop is the stand-in's own driver: the host
// calls Tick once per frame; it sends Start and Update, advances coroutines and runs Invoke calls and
// delayed destroys. Time, coroutine and yield instruction types live here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static readonly object s_lock = new object();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<Coroutine> s_pendingStarts = new List<Coroutine>();
		private static readonly List<Timed> s_timed = new List<Timed>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		private static int s_mainThreadId = Thread.CurrentThread.ManagedThreadId;

		private class Timed
		{
			public float Due;
			public Action Action;
			public Object Owner;
			public string Name;
		}

		private static bool IsMainThread
		{
			get { return Thread.CurrentThread.ManagedThreadId == s_mainThreadId; }
		}

		/// <summary>
		/// Runs one frame on the calling (main) thread: Start for new behaviours, Update for all enabled ones,
		/// then coroutines (those started from other threads begin here) and due timed calls.
		/// </summary>
		public static void Tick()
		{
			s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
			Time.Advance();
			var behaviours = GameObject.AllLive(true)
				.SelectMany(g => g.AllComponents().OfType<MonoBehaviour>())
				.ToList();
			foreach (var mb in behaviours)
			{
				if (!mb.m_started && mb.isActiveAndEnabled)
				{
					mb.m_started = true;
					SendMessage(mb, "Start");
				}
			}
			foreach (var mb in behaviours)
			{
				if (mb.m_started && mb.isActiveAndEnabled)
				{
					SendMessage(mb, "Update");
				}
			}

			List<Coroutine> pending;
			lock (s_lock)
			{
				pending = s_pendingStarts.ToList();
				s_pendingStarts.Clear();
			}
			foreach (var c in pending)
			{
				Begin(c);
			}

			List<Coroutine> running;
			lock (s_lock)
			{
				running = s_coroutines.ToList();
			}
			foreach (var c in running)
			{
				if (!c.Finished && OwnerRuns(c.Owner) && !Waiting(c.Stack.Peek()))
				{
					Step(c);
				}
			}

			List<Timed> due;
			lock (s_lock)
			{
				due = s_timed.Where(t => t.Due <= Time.time).ToList();
				s_timed.RemoveAll(due.Contains);
			}
			foreach (var t in due)
			{
				Run(t.Action);
			}
		}

		/// <summary>
		/// Calls a parameterless method of the given name (any visibility) if the behaviour's class has one.
		/// </summary>
		internal static void SendMessage(MonoBehaviour target, string methodName)
		{
			var method = FindMethod(target.GetType(), methodName);
			if (method == null || method.GetParameters().Length != 0)
			{
				return;
			}
			try
			{
				var result = method.Invoke(target, null);
				if (result is IEnumerator routine)
				{
					target.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			lock (s_methods)
			{
				if (!s_methods.TryGetValue((type, name), out var method))
				{
					for (var t = type; t != null && method == null; t = t.BaseType)
					{
						method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
					}
					s_methods[(type, name)] = method;
				}
				return method;
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine(owner, routine);
			if (!IsMainThread)
			{
				lock (s_lock)
				{
					s_pendingStarts.Add(coroutine);
				}
				return coroutine;
			}
			Begin(coroutine);
			return coroutine;
		}

		private static void Begin(Coroutine coroutine)
		{
			lock (s_lock)
			{
				s_coroutines.Add(coroutine);
			}
			Step(coroutine);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			List<Coroutine> found;
			lock (s_lock)
			{
				found = s_coroutines.Where(c => ReferenceEquals(c.Owner, owner)).ToList();
			}
			found.ForEach(Finish);
		}

		private static void Finish(Coroutine c)
		{
			c.Finished = true;
			lock (s_lock)
			{
				s_coroutines.Remove(c);
			}
		}

		private static bool OwnerRuns(MonoBehaviour owner)
		{
			return owner.gameObject is null ? !owner.m_destroyed : owner.gameObject.activeInHierarchy && !owner.m_destroyed;
		}

		private static bool Waiting(object instruction)
		{
			switch (instruction)
			{
				case WaitForSeconds w:
					return Time.time < w.Until;
				case Coroutine c:
					return !c.Finished;
				case AsyncOperation op:
					return !op.isDone;
				default:
					return false;
			}
		}

		/// <summary>
		/// Moves the coroutine on, through nested enumerators, until it yields an instruction to wait on.
		/// </summary>
		private static void Step(Coroutine c)
		{
			if (c.Stack.Count > 0 && !(c.Stack.Peek() is IEnumerator))
			{
				c.Stack.Pop();
			}
			while (!c.Finished)
			{
				var top = c.Stack.Count > 0 ? (IEnumerator)c.Stack.Peek() : c.Routine;
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Finish(c);
					return;
				}
				if (!moved)
				{
					if (c.Stack.Count == 0)
					{
						Finish(c);
						return;
					}
					c.Stack.Pop();
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator inner)
				{
					c.Stack.Push(inner);
					if (inner is CustomYieldInstruction)
					{
						// As in the engine, a yielded instruction (e.g. a WWW already done) is asked from the next frame on.
						return;
					}
					continue;
				}
				if (current is WaitForSeconds w)
				{
					w.Until = Time.time + w.Seconds;
				}
				c.Stack.Push(current);
				return;
			}
		}

		/// <summary>
		/// Runs the action in the first frame after the delay (seconds of Time.time); owner and name identify an Invoke.
		/// </summary>
		internal static void After(float seconds, Action action, Object owner, string name)
		{
			lock (s_lock)
			{
				s_timed.Add(new Timed { Due = Time.time + seconds, Action = action, Owner = owner, Name = name });
			}
		}

		internal static void CancelInvokes(Object owner)
		{
			lock (s_lock)
			{
				s_timed.RemoveAll(t => ReferenceEquals(t.Owner, owner));
			}
		}

		private static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		// The nested enumerators being run and, on top, the instruction the coroutine waits on.
		internal readonly Stack<object> Stack = new Stack<object>();
		internal volatile bool Finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Routine = routine;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		internal float Until;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		private volatile bool m_isDone;

		public AsyncOperation()
		{
		}

		internal AsyncOperation(bool done)
		{
			m_isDone = done;
		}

		public bool isDone
		{
			get { return m_isDone; }
			internal set { m_isDone = value; }
		}
	}

	public static class Time
	{
		private static readonly Stopwatch s_clock = Stopwatch.StartNew();

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }

		internal static void Advance()
		{
			var now = (float)s_clock.Elapsed.TotalSeconds;
			deltaTime = now - time;
			time = now;
		}
	}
}

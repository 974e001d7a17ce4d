// Stand-in for the Unity engine (UnityEngine.MonoBehaviour, its messages and coroutine scheduler); not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal static readonly List<MonoBehaviour> All = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> PendingStarts = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> Running = new List<Coroutine>();
		internal readonly List<Coroutine> _routines = new List<Coroutine>();
		internal bool _started;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Begin(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null, value == null ? null : value.GetType());
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError(string.Format("Coroutine '{0}' couldn't be started!", methodName));
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return Begin((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null), methodName);
		}

		private Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (_dead || !gameObject.IsLive)
			{
				Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", name));
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			_routines.Add(c);
			Running.Add(c);
			c.Advance();
			return c;
		}

		/// <summary>Stops the coroutines started by this name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in _routines.ToArray())
			{
				if (c._methodName == methodName)
					c.Stop(false);
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in _routines.ToArray())
				c.Stop(false);
		}

		/// <summary>Start for every behaviour enabled since the last call (also the ones their Starts enable).</summary>
		internal static void RunStarts()
		{
			for (int pass = 0; pass < 100 && PendingStarts.Count > 0; pass++)
			{
				MonoBehaviour[] list = PendingStarts.ToArray();
				PendingStarts.Clear();
				foreach (MonoBehaviour mb in list)
				{
					if (mb._dead || mb._started || !mb._onEnableSent)
						continue;
					mb._started = true;
					Messages.Send(mb, "Start");
				}
			}
		}

		/// <summary>Sends a per-frame message to the behaviours started, enabled and live when the pass begins.</summary>
		internal static void RunUpdates(string message)
		{
			List<MonoBehaviour> due = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in All)
			{
				if (mb._started && mb._onEnableSent && Messages.Find(mb.GetType(), message, false, null) != null)
					due.Add(mb);
			}
			foreach (MonoBehaviour mb in due)
			{
				if (!mb._dead && mb._onEnableSent)
					Messages.Send(mb, message);
			}
		}

		/// <summary>Resumes the coroutines whose wait is over (or, at the end of the frame, the WaitForEndOfFrame ones).</summary>
		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in Running.ToArray())
			{
				if (endOfFrame ? c._endOfFrame && !c._done : c.Ready)
				{
					c._endOfFrame = false;
					c.Advance();
				}
			}
			Running.RemoveAll(delegate(Coroutine c) { return c._done; });
		}

		/// <summary>Sends a message to every behaviour live in the scene (OnApplicationQuit; OnApplicationPause with or without its bool).</summary>
		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in All.ToArray())
			{
				MethodInfo m = Messages.Find(mb.GetType(), message, arg != null, arg == null ? null : arg.GetType());
				if (m != null && !mb._dead && mb.gameObject.IsLive)
					Messages.Call(mb, m, arg);
			}
		}
	}

	/// <summary>Finds and calls message methods by name (cached per type).</summary>
	internal static class Messages
	{
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>
		/// The method of that name declared nearest the most derived class: parameterless, or with one
		/// parameter that takes argType when withArg (preferred over the parameterless one at the same level).
		/// </summary>
		internal static MethodInfo Find(Type type, string name, bool withArg, Type argType)
		{
			Dictionary<string, MethodInfo> byName;
			if (!Cache.TryGetValue(type, out byName))
				Cache[type] = byName = new Dictionary<string, MethodInfo>();
			string key = withArg ? name + "/" + (argType == null ? "" : argType.FullName) : name;
			MethodInfo found;
			if (byName.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo plain = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsAbstract || m.ContainsGenericParameters)
						continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 0)
						plain = m;
					else if (withArg && p.Length == 1 && (argType == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsAssignableFrom(argType)))
						found = m;
				}
				if (found == null)
					found = plain;
			}
			byName[key] = found;
			return found;
		}

		internal static void Send(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, false, null);
			if (m != null)
				Call(mb, m, null);
		}

		/// <summary>Calls the message; an exception is logged and the frame goes on.</summary>
		internal static void Call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
				m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}

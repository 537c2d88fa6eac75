// Stands in for the Unity engine: MonoBehaviour (engine messages by name, Invoke family by method name, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal bool mDone;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;
		internal Messages mMsgs;

		public MonoBehaviour()
		{
			mMsgs = Messages.Of(GetType());
		}

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			Engine.Invocation e = new Engine.Invocation();
			e.mOwner = this;
			e.mName = methodName;
			e.mMethod = m;
			e.mDue = Time.time + time;
			e.mRate = repeatRate;
			Engine.sInvokes.Add(e);
		}

		public void CancelInvoke() { CancelInvoke(null); }

		public void CancelInvoke(string methodName)
		{
			foreach (Engine.Invocation e in Engine.sInvokes)
			{
				if (ReferenceEquals(e.mOwner, this) && (methodName == null || e.mName == methodName)) e.mDead = true;
			}
		}

		public bool IsInvoking() { return IsInvoking(null); }

		public bool IsInvoking(string methodName)
		{
			foreach (Engine.Invocation e in Engine.sInvokes)
			{
				if (!e.mDead && ReferenceEquals(e.mOwner, this) && (methodName == null || e.mName == methodName)) return true;
			}
			return false;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (mGameObject == null || !mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartRoutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine(Engine.Call(this, m, null) as IEnumerator);
		}
	}

	// The engine messages of one script type, and method lookup by name (runtime type first, then its bases).
	internal sealed class Messages
	{
		static readonly Dictionary<Type, Messages> sByType = new Dictionary<Type, Messages>();
		static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

		internal MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy;
		internal MethodInfo OnTriggerEnter2D, OnTriggerStay2D, OnTriggerExit2D;

		internal static Messages Of(Type t)
		{
			Messages m;
			if (sByType.TryGetValue(t, out m)) return m;
			m = new Messages();
			m.Awake = Find(t, "Awake", 0);
			m.Start = Find(t, "Start", 0);
			m.Update = Find(t, "Update", 0);
			m.LateUpdate = Find(t, "LateUpdate", 0);
			m.FixedUpdate = Find(t, "FixedUpdate", 0);
			m.OnEnable = Find(t, "OnEnable", 0);
			m.OnDisable = Find(t, "OnDisable", 0);
			m.OnDestroy = Find(t, "OnDestroy", 0);
			m.OnTriggerEnter2D = Find(t, "OnTriggerEnter2D", 1);
			m.OnTriggerStay2D = Find(t, "OnTriggerStay2D", 1);
			m.OnTriggerExit2D = Find(t, "OnTriggerExit2D", 1);
			sByType[t] = m;
			return m;
		}

		// An instance method with that name and parameter count; the most derived declaration wins.
		internal static MethodInfo Find(Type t, string name, int paramCount)
		{
			string key = t.AssemblyQualifiedName + "|" + name + "|" + paramCount;
			MethodInfo found;
			if (sMethods.TryGetValue(key, out found)) return found;
			for (Type x = t; x != null && found == null && x != typeof(MonoBehaviour); x = x.BaseType)
			{
				foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
					{
						found = m;
						break;
					}
				}
			}
			sMethods[key] = found;
			return found;
		}
	}
}

// Stands in for the Unity engine: UnityEngine.Object (name, Destroy at the end of the frame, Instantiate,
// DontDestroyOnLoad, FindObjectOfType) with Unity's "== null" for destroyed objects and for components made with new.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int sNextId;
		internal static bool sCreating;	// set by the engine while it creates a component
		internal bool mAlive;
		internal bool mDestroyed;
		internal string mName = "";
		readonly int mId;

		public Object()
		{
			mId = ++sNextId;
			if (this is Component)
			{
				// A component exists only when the engine made it; one made with new compares equal to null, as in Unity.
				mAlive = sCreating;
				sCreating = false;
			}
			else
			{
				mAlive = true;
			}
		}

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && c.mGameObject != null ? c.mGameObject.mName : mName;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c.mGameObject != null) c.mGameObject.mName = value;
				else mName = value;
			}
		}

		public int GetInstanceID() { return mId; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || !o.mAlive || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
			if (an && bn) return true;
			if (an) return IsNull(b);
			if (bn) return IsNull(a);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o)
		{
			Object other = o as Object;
			if (ReferenceEquals(other, null) && o != null) return false;
			return this == other;
		}

		public override int GetHashCode() { return mId; }

		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.DeferDestroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
			if (IsNull(go)) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.mKeep = true;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}

		// Only objects active in the hierarchy, as in Unity.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.sObjects)
			{
				if (go.mDestroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.mComponents)
				{
					if (!c.mDestroyed && type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found.ToArray();
		}
	}
}

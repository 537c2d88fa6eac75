// Stands in for the Unity engine: GameObject (components, SetActive with OnEnable/OnDisable, Find, tags, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mActiveSelf = true;
		internal bool mKeep;			// DontDestroyOnLoad
		internal bool mTemplate;		// a prefab asset: not in the scene, never active
		internal List<Scenes.Line> mPrefabLines;
		string mTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool template)
		{
			mName = name;
			mTemplate = template;
			mTransform = (Transform)Engine.NewComponent(this, typeof(Transform));
			if (!template) Engine.sObjects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }
		/// <summary>
		/// This setter takes any string, and FindGameObjectsWithTag just returns an empty array for
		/// an unknown tag, whereas Unity throws for a tag that is not defined in its tag list.
		/// </summary>
		public string tag { get { return mTag; } set { mTag = value; } }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (mTemplate || !mActiveSelf || mDestroyed) return false;
				Transform p = mTransform.mParent;
				return p == null || p.mGameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (mDestroyed || mTemplate || mActiveSelf == value) return;
			bool before = activeInHierarchy;
			mActiveSelf = value;
			bool after = activeInHierarchy;
			if (before != after) Engine.ActiveChanged(this, after);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return mTransform;
			Component c = Engine.NewComponent(this, componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) Engine.AwakeAndEnable(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in mComponents)
			{
				if (c is T && !c.mDestroyed) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c) && !c.mDestroyed) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in mComponents)
			{
				if (c is T && !c.mDestroyed) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(this, typeof(T), includeInactive, true, list, true);
			return list.Count > 0 ? (T)(object)list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(this, typeof(T), includeInactive, true, list, false);
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++) result[i] = (T)(object)list[i];
			return result;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				if (!t.mGameObject.activeInHierarchy) continue;
				T c = t.mGameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// Depth first, this object first; inactive objects are skipped unless asked for.
		static bool Collect(GameObject go, Type type, bool includeInactive, bool deep, List<Component> list, bool firstOnly)
		{
			if (includeInactive || go.activeInHierarchy)
			{
				foreach (Component c in go.mComponents)
				{
					if (!c.mDestroyed && type.IsInstanceOfType(c))
					{
						list.Add(c);
						if (firstOnly) return true;
					}
				}
			}
			if (!deep) return false;
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				if (Collect(child.mGameObject, type, includeInactive, true, list, firstOnly)) return true;
			}
			return false;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (Transform t in GetComponentsInChildren<Transform>())
			{
				any |= Engine.SendMessage(t.mGameObject, methodName, value);
			}
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// Active objects only: by name, or by a path "Root/Child" (a leading '/' means from the root).
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in Engine.sObjects)
				{
					if (!go.mDestroyed && go.mName == name && go.activeInHierarchy) return go;
				}
				return null;
			}
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Engine.sObjects)
			{
				if (go.mDestroyed || go.mTransform.mParent != null || go.mName != first) continue;
				Transform t = slash < 0 ? go.mTransform : go.mTransform.Find(path.Substring(slash + 1));
				if (t != null && t.mGameObject.activeInHierarchy) return t.mGameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.sObjects)
			{
				if (!go.mDestroyed && go.mTag == tag && go.activeInHierarchy) list.Add(go);
			}
			return list.ToArray();
		}
	}
}

// Stands in for the Unity engine: the player loop (frames, messages, animators, invokes, coroutines, 2D triggers, deferred
// destroys, scene loads) and EngineHost, the hooks the headless player and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string sAssetsRoot = Path.Combine(AppContext.BaseDirectory, "Assets");

		public static string AssetsRoot { get { return sAssetsRoot; } set { sAssetsRoot = value; } }

		// Loads a scene at once (SceneManager.LoadScene waits for the end of the frame when called during one).
		public static void LoadScene(string name)
		{
			Engine.sPendingScene = null;
			Scenes.Load(name);
		}

		public static void Step(float dt) { Engine.Step(dt); }

		// Frames of 1/30 s of real time (game time follows Time.timeScale).
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 30f - 0.001f);
			for (int i = 0; i < frames; i++) Engine.Step(1f / 30f);
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.sObjects)
			{
				if (!go.mDestroyed) list.Add(go);
			}
			return list;
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
			return path;
		}

		public static void Reset() { Engine.Reset(); }

		// The finger, as the phone reports it: where the pointer is (Input.mousePosition) and the touches Input
		// reports from now on (none clears them).
		public static void Pointer(Vector3 position) { Input.sMousePosition = position; }
		public static void Touches(params Touch[] touches) { Input.sTouches = touches; }

		// The app going to the background (true) and back (false): OnApplicationPause to the scripts of active objects.
		public static void Pause(bool paused)
		{
			foreach (GameObject go in AllObjects())
			{
				if (go.activeInHierarchy) Engine.SendMessage(go, "OnApplicationPause", paused);
			}
		}
	}

	internal static class Engine
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour mOwner;
			internal string mName;
			internal MethodInfo mMethod;
			internal float mDue;
			internal float mRate;
			internal bool mDead;
		}

		sealed class Routine
		{
			internal MonoBehaviour mOwner;
			internal IEnumerator mBody;
			internal object mWait;
			internal int mResumeFrame;
			internal Coroutine mHandle;
		}

		sealed class PendingDestroy
		{
			internal Object mTarget;
			internal float mDue;
		}

		internal const float TriggerDistance = 0.5f;

		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		internal static List<Collider2D> sColliders = new List<Collider2D>();
		internal static List<Animator> sAnimators = new List<Animator>();
		internal static List<Invocation> sInvokes = new List<Invocation>();
		static List<Routine> sRoutines = new List<Routine>();
		static List<PendingDestroy> sDestroys = new List<PendingDestroy>();
		static Dictionary<long, Collider2D[]> sContacts = new Dictionary<long, Collider2D[]>();
		internal static string sPendingScene;
		internal static List<AsyncOperation> sPendingOps = new List<AsyncOperation>();
		internal static bool sInFrame;
		static int sFrame;
		static bool sDirty;

		internal static Component NewComponent(GameObject go, Type type)
		{
			Component c;
			Object.sCreating = true;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				Object.sCreating = false;
			}
			c.mGameObject = go;
			go.mComponents.Add(c);
			if (!go.mTemplate)
			{
				if (c is MonoBehaviour) sBehaviours.Add((MonoBehaviour)c);
				if (c is Collider2D) sColliders.Add((Collider2D)c);
				if (c is Animator) sAnimators.Add((Animator)c);
			}
			return c;
		}

		// Calls a script method; an exception is printed as Unity prints it and the frame goes on.
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, args);
			}
			catch (Exception e)
			{
				Report(e, m);
				return null;
			}
		}

		internal static void Report(Exception e, MethodInfo m)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string where = m != null ? m.DeclaringType.Name + "." + m.Name : "";
			string text = e.GetType().Name + ": " + e.Message + (where.Length > 0 ? "\n  (in " + where + ")" : "");
			if (e.StackTrace != null)
			{
				// The script's own frames, up to the engine's reflective call.
				string[] lines = e.StackTrace.Split('\n');
				for (int i = 0; i < lines.Length && i < 6; i++)
				{
					if (lines[i].Contains("System.Reflection.") || lines[i].Contains("InvokeStub_")) break;
					text += "\n  " + lines[i].Trim();
				}
			}
			Console.Out.WriteLine(text);
		}

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.mAwoken)
			{
				mb.mAwoken = true;
				Call(mb, mb.mMsgs.Awake, null);
			}
			if (mb.mEnabled && !Object.IsNull(mb) && mb.mGameObject.activeInHierarchy) Call(mb, mb.mMsgs.OnEnable, null);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (active) Activate(go);
			else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed) continue;
				if (!go.activeInHierarchy) return;
				AwakeAndEnable(mb);
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				if (child.mGameObject.mActiveSelf && go.activeInHierarchy) Activate(child.mGameObject);
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed) continue;
				if (mb.mAwoken && mb.mEnabled) Call(mb, mb.mMsgs.OnDisable, null);
				StopRoutines(mb);
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				if (child.mGameObject.mActiveSelf) Deactivate(child.mGameObject);
			}
		}

		internal static bool SendMessage(GameObject go, string methodName, object value)
		{
			bool found = false;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed) continue;
				MethodInfo m = null;
				if (value != null)
				{
					m = Messages.Find(mb.GetType(), methodName, 1);
					if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = null;
				}
				if (m == null) m = Messages.Find(mb.GetType(), methodName, 0);
				if (m == null && value == null)
				{
					m = Messages.Find(mb.GetType(), methodName, 1);
					if (m != null && m.GetParameters()[0].ParameterType.IsValueType) m = null;
				}
				if (m == null) continue;
				found = true;
				Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			return found;
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine();
			r.mOwner = owner;
			r.mBody = body;
			r.mHandle = new Coroutine();
			if (Advance(r)) sRoutines.Add(r);
			return r.mHandle;
		}

		// Runs the routine to its next yield; false when it has ended.
		static bool Advance(Routine r)
		{
			bool more;
			try
			{
				more = r.mBody.MoveNext();
			}
			catch (Exception e)
			{
				Report(e, null);
				more = false;
			}
			if (!more)
			{
				r.mHandle.mDone = true;
				return false;
			}
			r.mWait = r.mBody.Current;
			r.mResumeFrame = sInFrame ? sFrame + 1 : sFrame;
			return true;
		}

		internal static void StopRoutines(MonoBehaviour mb)
		{
			foreach (Routine r in sRoutines)
			{
				if (ReferenceEquals(r.mOwner, mb)) r.mHandle.mDone = true;
			}
		}

		static void RunRoutines()
		{
			foreach (Routine r in sRoutines.ToArray())
			{
				if (r.mHandle.mDone) continue;
				if (Object.IsNull(r.mOwner) || !r.mOwner.mGameObject.activeInHierarchy)
				{
					r.mHandle.mDone = true;
					continue;
				}
				if (sFrame < r.mResumeFrame) continue;
				WWW w = r.mWait as WWW;
				if (w != null && !w.isDone) continue;
				Coroutine c = r.mWait as Coroutine;
				if (c != null && !c.mDone) continue;
				Advance(r);
			}
			sRoutines.RemoveAll(x => x.mHandle.mDone);
		}

		// ---- invokes ----

		static void RunInvokes()
		{
			float now = Time.time + 0.0001f;
			foreach (Invocation e in sInvokes.ToArray())
			{
				if (e.mDead) continue;
				if (Object.IsNull(e.mOwner))
				{
					e.mDead = true;
					continue;
				}
				if (e.mDue > now) continue;
				if (e.mRate > 0f) e.mDue += e.mRate;
				else e.mDead = true;
				Call(e.mOwner, e.mMethod, null);
			}
			sInvokes.RemoveAll(x => x.mDead);
		}

		// ---- destroy ----

		internal static void DeferDestroy(Object obj, float t)
		{
			PendingDestroy p = new PendingDestroy();
			p.mTarget = obj;
			p.mDue = Time.time + Math.Max(0f, t);
			sDestroys.Add(p);
		}

		static void RunDestroys()
		{
			float now = Time.time + 0.0001f;
			for (int round = 0; round < 10; round++)
			{
				List<PendingDestroy> due = new List<PendingDestroy>();
				foreach (PendingDestroy p in sDestroys)
				{
					if (p.mDue <= now) due.Add(p);
				}
				if (due.Count == 0) break;
				sDestroys.RemoveAll(p => p.mDue <= now);
				foreach (PendingDestroy p in due) DestroyNow(p.mTarget);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			sDirty = true;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.mTemplate)
				{
					Debug.LogError("Destroying assets is not permitted to avoid data loss.");
					return;
				}
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				if (go.mTransform.mParent != null) go.mTransform.mParent.mChildren.Remove(go.mTransform);
				return;
			}
			Component c = obj as Component;
			if (c == null)
			{
				obj.mDestroyed = true;
				return;
			}
			if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted.");
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.mAwoken)
			{
				if (mb.mEnabled && mb.mGameObject.activeInHierarchy) Call(mb, mb.mMsgs.OnDisable, null);
				StopRoutines(mb);
				Call(mb, mb.mMsgs.OnDestroy, null);
			}
			c.mDestroyed = true;
			c.mGameObject.mComponents.Remove(c);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.mTransform.mChildren.ToArray()) DestroyTree(child.mGameObject);
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.mAwoken && !mb.mDestroyed) Call(mb, mb.mMsgs.OnDestroy, null);
				c.mDestroyed = true;
			}
			go.mDestroyed = true;
		}

		// ---- 2D triggers: colliders of two active objects closer than TriggerDistance touch ----

		static void RunTriggers()
		{
			List<Collider2D> live = new List<Collider2D>();
			List<Vector2> pos = new List<Vector2>();
			foreach (Collider2D c in sColliders)
			{
				if (!c.mDestroyed && c.mEnabled && c.mGameObject.activeInHierarchy)
				{
					live.Add(c);
					pos.Add(c.transform.position);
				}
			}
			Dictionary<long, Collider2D[]> now = new Dictionary<long, Collider2D[]>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
					// Unity tests the colliders' shapes and needs a Rigidbody2D on one of them;
					// here only the world positions of the two transforms count, so they touch
					// whenever they are 0.5 units apart or less, whatever their shapes.
					if (Vector2.Distance(pos[i], pos[j]) > TriggerDistance) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
					now[key] = new Collider2D[] { a, b };
				}
			}
			foreach (KeyValuePair<long, Collider2D[]> kv in now)
			{
				bool stay = sContacts.ContainsKey(kv.Key);
				Collider2D a = kv.Value[0], b = kv.Value[1];
				TriggerMessage(a, b, stay);
				TriggerMessage(b, a, stay);
			}
			foreach (KeyValuePair<long, Collider2D[]> kv in sContacts)
			{
				if (now.ContainsKey(kv.Key)) continue;
				Collider2D a = kv.Value[0], b = kv.Value[1];
				if (Object.IsNull(a) || Object.IsNull(b)) continue;
				TriggerExit(a, b);
				TriggerExit(b, a);
			}
			sContacts = now;
		}

		static void TriggerMessage(Collider2D self, Collider2D other, bool stay)
		{
			if (Object.IsNull(self) || Object.IsNull(other)) return;
			object[] args = new object[] { other };
			foreach (Component c in self.mGameObject.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.mDestroyed) Call(mb, stay ? mb.mMsgs.OnTriggerStay2D : mb.mMsgs.OnTriggerEnter2D, args);
			}
		}

		static void TriggerExit(Collider2D self, Collider2D other)
		{
			object[] args = new object[] { other };
			foreach (Component c in self.mGameObject.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.mDestroyed) Call(mb, mb.mMsgs.OnTriggerExit2D, args);
			}
		}

		// ---- the frame ----

		internal static void Step(float dt)
		{
			if (sInFrame) return;
			sInFrame = true;
			// Unity caps deltaTime at Time.maximumDeltaTime; here a step of any length passes
			// whole into deltaTime.
			Time.sDeltaTime = dt * Time.timeScale;
			try
			{
				MonoBehaviour[] all = sBehaviours.ToArray();
				foreach (MonoBehaviour mb in all)
				{
					if (mb.mStarted || !mb.mAwoken || !Runs(mb)) continue;
					mb.mStarted = true;
					IEnumerator co = Call(mb, mb.mMsgs.Start, null) as IEnumerator;
					if (co != null) mb.StartCoroutine(co);
				}
				// Unity runs FixedUpdate and the physics triggers before Update, on a fixed
				// timestep and possibly several times a frame, and resumes yield-null coroutines
				// before LateUpdate. Here each frame runs Update, the animators, LateUpdate and
				// one FixedUpdate, then invokes, coroutines, triggers and timed destroys.
				Phase(sBehaviours.ToArray(), 0);
				foreach (Animator a in sAnimators.ToArray()) a.Tick(Time.sDeltaTime);
				Phase(sBehaviours.ToArray(), 1);
				Phase(sBehaviours.ToArray(), 2);
				RunInvokes();
				RunRoutines();
				RunTriggers();
				RunDestroys();
			}
			finally
			{
				sInFrame = false;
			}
			Time.sTime += Time.sDeltaTime;
			Time.sRealtime += dt;
			sFrame++;
			if (sDirty) Compact();
			if (sPendingScene != null)
			{
				string scene = sPendingScene;
				sPendingScene = null;
				Scenes.Load(scene);
			}
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.mDestroyed && mb.mEnabled && mb.mGameObject.activeInHierarchy;
		}

		static void Phase(MonoBehaviour[] all, int which)
		{
			foreach (MonoBehaviour mb in all)
			{
				MethodInfo m = which == 0 ? mb.mMsgs.Update : (which == 1 ? mb.mMsgs.LateUpdate : mb.mMsgs.FixedUpdate);
				if (m == null || !mb.mStarted || !Runs(mb)) continue;
				Call(mb, m, null);
			}
		}

		static void Compact()
		{
			sDirty = false;
			sObjects.RemoveAll(x => x.mDestroyed);
			sBehaviours.RemoveAll(x => x.mDestroyed);
			sColliders.RemoveAll(x => x.mDestroyed);
			sAnimators.RemoveAll(x => x.mDestroyed);
			sInvokes.RemoveAll(x => x.mDead || x.mOwner.mDestroyed);
		}

		// Destroys the objects of the current scene (not those kept by DontDestroyOnLoad).
		internal static void UnloadScene()
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (!go.mDestroyed && go.mTransform.mParent == null && !go.mKeep) DestroyNow(go);
			}
			Compact();
		}

		internal static Object Instantiate(Object original, Transform parent)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if (go != null && go.mTemplate) return Scenes.BuildPrefab(go, parent);
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				// Unity copies a plain asset's serialized data; here the copy is a fresh instance
				// that keeps only the name.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				copy.mName = original.mName;
				return copy;
			}
			GameObject source = go != null ? go : comp.mGameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> pairs = new List<Component>();
			GameObject clone = CloneTree(source, parent, map, pairs);
			clone.mName = source.mName + "(Clone)";
			for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
			if (clone.activeInHierarchy) Activate(clone);
			return go != null ? (Object)clone : map[comp];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject dst = new GameObject(src.mName);
			dst.tag = src.tag;
			dst.mActiveSelf = src.mActiveSelf;
			dst.mTransform.Attach(parent);
			dst.mTransform.localPosition = src.mTransform.localPosition;
			dst.mTransform.localRotation = src.mTransform.localRotation;
			dst.mTransform.localScale = src.mTransform.localScale;
			map[src] = dst;
			map[src.mTransform] = dst.mTransform;
			foreach (Component c in src.mComponents)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component n = NewComponent(dst, c.GetType());
				map[c] = n;
				pairs.Add(c);
				pairs.Add(n);
			}
			foreach (Transform child in src.mTransform.mChildren.ToArray()) CloneTree(child.mGameObject, dst.mTransform, map, pairs);
			return dst;
		}

		// Shallow copy of the fields below the engine's base classes; references into the copied tree point at the copies.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Behaviour fb = from as Behaviour;
			if (fb != null) ((Behaviour)to).mEnabled = fb.mEnabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				// Unity copies only serialized fields and gives a copied list or array its own
				// items; here every instance field, including private and non-serialized ones, is
				// copied by reference.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					Object o = v as Object;
					Object mapped;
					if (o != null && map.TryGetValue(o, out mapped)) v = mapped;
					f.SetValue(to, v);
				}
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in sObjects)
			{
				foreach (Component c in go.mComponents) c.mDestroyed = true;
				go.mDestroyed = true;
			}
			sObjects.Clear();
			sBehaviours.Clear();
			sColliders.Clear();
			sAnimators.Clear();
			sInvokes.Clear();
			sRoutines.Clear();
			sDestroys.Clear();
			sContacts.Clear();
			sPendingScene = null;
			sPendingOps.Clear();
			sFrame = 0;
			sDirty = false;
			Time.sTime = 0f;
			Time.sDeltaTime = 0f;
			Time.sRealtime = 0f;
			Time.timeScale = 1f;
			Scenes.Reset();
			PlayerPrefs.Reload();
			Social.Active = null;
			Input.sTouches = new Touch[0];
			Input.sMousePosition = Vector3.zero;
		}
	}
}

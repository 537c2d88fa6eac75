// Stands in for the Unity engine: Time, Debug, Application, attributes, and the components and assets that only hold
// values here (camera, renderers, sprites, materials, colliders, screen, social, ads), 2D ray queries and input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float sTime, sDeltaTime, sRealtime;

		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDeltaTime; } }
		public static float realtimeSinceStartup { get { return sRealtime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogWarning(object message, Object context) { Log(message); }
		public static void LogError(object message) { Log(message); }
		public static void LogError(object message, Object context) { Log(message); }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		// Env GAME_DATA_DIR, else a "save" folder beside the program.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "save") : dir;
			}
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }
		public static void LoadLevel(string name) { Scenes.Request(name, null); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Scenes.Request(levelName, op);
			return op;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	// ---- components that hold values ----

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// The main camera: the first active one tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		float Width { get { return 2f * orthographicSize * Screen.width / Screen.height; } }
		float Height { get { return 2f * orthographicSize; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / Width + 0.5f, (p.y - c.y) / Height + 0.5f, p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * Width, c.y + (v.y - 0.5f) * Height, c.z + v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward); }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class ParticleSystem : Component { }

	public class Collider : Behaviour { }

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D { }

	public class CircleCollider2D : Collider2D { }

	// ---- assets (blank placeholders) ----

	public class Sprite : Object
	{
		public Rect rect { get; set; } = new Rect(0f, 0f, 100f, 100f);
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset { get; set; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	// ---- physics queries: a ray along z hits the colliders of active objects within Engine.TriggerDistance of its origin ----

	public struct RaycastHit2D
	{
		internal Collider2D mCollider;
		public Collider2D collider { get { return mCollider; } }
	}

	public static class Physics2D
	{
		// The nearest collider at the origin (an empty hit where there is none).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction);
			return hits.Length == 0 ? new RaycastHit2D() : hits[0];
		}

		// Every collider at the origin, nearest first.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Engine.sColliders)
			{
				if (!c.mDestroyed && c.mEnabled && c.mGameObject.activeInHierarchy
					&& Vector2.Distance(c.transform.position, origin) <= Engine.TriggerDistance)
					hits.Add(new RaycastHit2D { mCollider = c });
			}
			hits.Sort((a, b) => Vector2.Distance(a.mCollider.transform.position, origin).CompareTo(Vector2.Distance(b.mCollider.transform.position, origin)));
			return hits.ToArray();
		}
	}

	// ---- input and device: the Player's finger (EngineHost.Pointer and Touches), a fixed screen ----

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] sTouches = new Touch[0];
		internal static Vector3 sMousePosition;

		public static int touchCount { get { return sTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }
		public static Vector3 mousePosition { get { return sMousePosition; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= sTouches.Length) throw new ArgumentException("Index out of bounds.");
			return sTouches[index];
		}
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	// The social platform: the local user never signs in here.
	public static class Social
	{
		static SocialPlatforms.ISocialPlatform sActive;

		public static SocialPlatforms.ISocialPlatform Active
		{
			get { return sActive ?? (sActive = new SocialPlatforms.Local()); }
			set { sActive = value; }
		}

		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }

		// Reports reach no service here: the callback answers whether the local user is signed in (never, headless).
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null) callback(localUser.authenticated);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	public class LocalUser : ILocalUser
	{
		public string userName { get { return ""; } }
		public string id { get { return ""; } }
		public Texture2D image { get { return null; } }
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
	}

	public class Local : ISocialPlatform
	{
		readonly LocalUser mUser = new LocalUser();
		public ILocalUser localUser { get { return mUser; } }
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	// No ad is ever ready or shown; Show reports Failed.
	public static class Advertisement
	{
		public static void Initialize(string gameId) { }
		public static bool IsReady(string placementId) { return false; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Failed);
		}
	}
}

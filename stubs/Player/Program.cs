// The start: stands in for the Unity player on a phone. It loads the first scene (SceneIntro) on the stand-in
// engine, runs the frame loop and takes one command a line from standard input: what the engine, a finger on
// an NGUI button or an animation event would do. It holds no game logic; scenes come from Assets/Scenes/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			PlayerLoop.Start(Console.Out);
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				if (!PlayerLoop.Execute(line, Console.Out)) break;
			}
			Console.Out.Flush();
			return 0;
		}
	}

	/// <summary>The command loop, shared by Main and the tests.</summary>
	public static class PlayerLoop
	{
		public const string FirstScene = "SceneIntro";
		const float FrameTime = 1f / 30f;
		const int StartFrames = 5;

		// The purchase and its delivery: only a paid order from the billing plug-in reaches them, never a command.
		static readonly string[] PurchaseSide = { "csSolrofenInAppManager", "csInAppItemController", "csInAppItemManager" };

		public const string Usage = "usage: wait S | call Type[#n|#path] Method [args] | listen Type[#n|#path] tag [key=value ...]"
			+ " | drag Type[#n|#path] x y | touch x y | touch Type[#n|#path] | pause | resume | show | quit";

		/// <summary>Loads the first scene and runs a few frames, as the player does when the app opens.</summary>
		public static void Start(TextWriter output)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			EngineHost.LoadScene(FirstScene);
			for (int i = 0; i < StartFrames; i++) EngineHost.Step(FrameTime);
			output.WriteLine("loaded " + FirstScene);
		}

		/// <summary>Runs one command line; false when the player should end (quit).</summary>
		public static bool Execute(string line, TextWriter output)
		{
			List<string> words = Split(line);
			if (words.Count == 0) return true;
			string command = words[0];
			try
			{
				switch (command)
				{
					case "wait":
						Wait(words, output);
						return true;
					case "call":
						Call(words, output);
						return true;
					case "listen":
						Listen(words, output);
						return true;
					case "drag":
						Drag(words, output);
						return true;
					case "touch":
						Touch(words, output);
						return true;
					case "pause":
					case "resume":
						EngineHost.Pause(command == "pause");
						EngineHost.Step(FrameTime);
						output.WriteLine("ok");
						return true;
					case "show":
						Show(output);
						return true;
					case "quit":
						output.WriteLine("bye");
						return false;
					default:
						if (command.StartsWith("#")) return true;
						output.WriteLine(Usage);
						return true;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + Describe(e));
				return true;
			}
		}

		static void Wait(List<string> words, TextWriter output)
		{
			float seconds;
			if (words.Count != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
			{
				output.WriteLine(Usage);
				return;
			}
			EngineHost.Run(seconds);
			output.WriteLine("ok");
		}

		static void Call(List<string> words, TextWriter output)
		{
			Component target = CommandTarget(words, output);
			if (target == null) return;
			string name = words[2];
			List<string> args = words.GetRange(3, words.Count - 3);
			object[] values = null;
			MethodInfo method = null;
			foreach (MethodInfo m in Methods(target.GetType(), name))
			{
				values = Convert(m.GetParameters(), args);
				if (values != null)
				{
					method = m;
					break;
				}
			}
			if (method == null)
			{
				output.WriteLine("error: " + target.GetType().Name + " has no method " + name + " taking " + args.Count + " argument(s) of those kinds");
				return;
			}
			object result = Invoke(method, target, values, output);
			if (result == Failed) return;
			output.WriteLine(method.ReturnType == typeof(void) || result == null ? "ok" : "ok: " + result);
		}

		static void Listen(List<string> words, TextWriter output)
		{
			Component target = CommandTarget(words, output);
			if (target == null) return;
			Dictionary<string, string> info = null;
			for (int i = 3; i < words.Count; i++)
			{
				int eq = words[i].IndexOf('=');
				if (eq <= 0)
				{
					output.WriteLine(Usage);
					return;
				}
				if (info == null) info = new Dictionary<string, string>();
				info[words[i].Substring(0, eq)] = words[i].Substring(eq + 1);
			}
			// The receivers' Listener(tag, info, transform); a few take fewer parameters.
			MethodInfo method = Methods(target.GetType(), "Listener")
				.Where(m => Fits(m.GetParameters()))
				.OrderByDescending(m => m.GetParameters().Length)
				.FirstOrDefault();
			if (method == null)
			{
				output.WriteLine("error: " + target.GetType().Name + " has no Listener(tag, info)");
				return;
			}
			ParameterInfo[] ps = method.GetParameters();
			object[] values = new object[ps.Length];
			values[0] = words[2];
			if (ps.Length > 1) values[1] = info;
			if (Invoke(method, target, values, output) == Failed) return;
			output.WriteLine("ok");
		}

		// A finger pressing the object, moving to screen point (x, y) and lifting, as NGUI tells it: OnPress(true),
		// OnDrag(delta) with the pointer there, OnPress(false), a frame after each.
		static void Drag(List<string> words, TextWriter output)
		{
			Vector3 to;
			if (words.Count != 4 || !TryPoint(words[2], words[3], out to))
			{
				output.WriteLine(Usage);
				return;
			}
			Component target = FindTarget(words[1], output);
			if (target == null) return;
			GameObject go = target.gameObject;
			Vector3 from = Input.mousePosition;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			EngineHost.Step(FrameTime);
			EngineHost.Pointer(to);
			go.SendMessage("OnDrag", new Vector2(to.x - from.x, to.y - from.y), SendMessageOptions.DontRequireReceiver);
			EngineHost.Step(FrameTime);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			EngineHost.Step(FrameTime);
			output.WriteLine("ok");
		}

		// One finger down at screen point (x, y), or where the named object shows on the main camera, for a frame, then
		// up there for a frame, as the phone reports it to Input.
		static void Touch(List<string> words, TextWriter output)
		{
			Vector3 at = Vector3.zero;
			if (words.Count == 2)
			{
				Component target = FindTarget(words[1], output);
				if (target == null) return;
				Camera camera = Camera.main ?? UnityEngine.Object.FindObjectOfType<Camera>();
				at = camera == null ? at : camera.WorldToScreenPoint(target.transform.position);
			}
			else if (words.Count != 3 || !TryPoint(words[1], words[2], out at))
			{
				output.WriteLine(Usage);
				return;
			}
			EngineHost.Pointer(at);
			EngineHost.Touches(new UnityEngine.Touch { position = at, phase = TouchPhase.Began });
			EngineHost.Step(FrameTime);
			EngineHost.Touches(new UnityEngine.Touch { position = at, phase = TouchPhase.Ended });
			EngineHost.Step(FrameTime);
			EngineHost.Touches();
			output.WriteLine("ok");
		}

		static bool TryPoint(string x, string y, out Vector3 point)
		{
			float px, py;
			bool ok = float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out px)
				& float.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out py);
			point = new Vector3(px, py, 0f);
			return ok;
		}

		static bool Fits(ParameterInfo[] ps)
		{
			if (ps.Length < 1 || ps.Length > 3 || ps[0].ParameterType != typeof(string)) return false;
			if (ps.Length > 1 && ps[1].ParameterType != typeof(Dictionary<string, string>)) return false;
			if (ps.Length > 2 && ps[2].ParameterType != typeof(Transform)) return false;
			return true;
		}

		static void Show(TextWriter output)
		{
			int count = 0;
			foreach (GameObject go in EngineHost.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (UILabel label in go.GetComponents<UILabel>())
				{
					if (label == null || string.IsNullOrEmpty(label.text)) continue;
					output.WriteLine(EngineHost.PathOf(go) + ": " + label.text.Replace("\r", "").Replace("\n", "\\n"));
					count++;
				}
			}
			output.WriteLine("(" + count + " label" + (count == 1 ? "" : "s") + ")");
		}

		static readonly object Failed = new object();

		static object Invoke(MethodInfo method, Component target, object[] values, TextWriter output)
		{
			try
			{
				return method.Invoke(target, values);
			}
			catch (TargetInvocationException e)
			{
				output.WriteLine("error: " + Describe(e.InnerException ?? e));
				return Failed;
			}
		}

		static string Describe(Exception e)
		{
			string text = e.GetType().Name + ": " + e.Message;
			if (e.StackTrace != null)
			{
				string first = e.StackTrace.Split('\n')[0].Trim();
				if (first.Length > 0) text += " (" + first + ")";
			}
			return text;
		}

		// The component a call or listen command names; null (usage or error printed) when the command is short or it is missing.
		static Component CommandTarget(List<string> words, TextWriter output)
		{
			if (words.Count < 3)
			{
				output.WriteLine(Usage);
				return null;
			}
			return FindTarget(words[1], output);
		}

		// The active object carrying a script of the named type: "Type" the first, "Type#n" the n-th (1 = first, in
		// the order show lists objects), "Type#path" the one at that path as show prints it.
		static Component FindTarget(string spec, TextWriter output)
		{
			int hash = spec.IndexOf('#');
			string typeName = hash < 0 ? spec : spec.Substring(0, hash);
			string which = hash < 0 ? "1" : spec.Substring(hash + 1);
			Type type = FindType(typeName);
			if (type == null)
			{
				output.WriteLine("error: no script type " + typeName);
				return null;
			}
			if (Array.IndexOf(PurchaseSide, type.Name) >= 0)
			{
				output.WriteLine("error: " + typeName + " answers only the billing plug-in, not a finger");
				return null;
			}
			int n;
			bool byIndex = int.TryParse(which, NumberStyles.None, CultureInfo.InvariantCulture, out n);
			int seen = 0;
			foreach (GameObject go in EngineHost.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				Component c = go.GetComponent(type);
				if (c == null) continue;
				seen++;
				if (byIndex ? seen == n : EngineHost.PathOf(go) == which) return c;
			}
			output.WriteLine("error: no active object carries " + typeName + (hash < 0 ? "" : " at #" + which + " (" + seen + " carry it)"));
			return null;
		}

		static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(x => x.GetName().Name == "Game" ? 0 : 1))
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				foreach (Type t in types)
				{
					if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
				}
			}
			return null;
		}

		// Instance methods of that name, public or private, on the type and its bases (most derived first).
		static IEnumerable<MethodInfo> Methods(Type type, string name)
		{
			List<MethodInfo> found = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					MethodInfo b = m.GetBaseDefinition();
					if (found.Any(x => x.GetBaseDefinition() == b && b != x)) continue;
					found.Add(m);
				}
			}
			return found;
		}

		// The arguments converted to the parameter types (missing optional ones take their defaults); null when they do not fit.
		static object[] Convert(ParameterInfo[] ps, List<string> args)
		{
			if (args.Count > ps.Length) return null;
			object[] values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (i >= args.Count)
				{
					if (!ps[i].HasDefaultValue) return null;
					values[i] = ps[i].DefaultValue;
					continue;
				}
				object v;
				if (!TryConvert(args[i], ps[i].ParameterType, out v)) return null;
				values[i] = v;
			}
			return values;
		}

		static bool TryConvert(string text, Type type, out object value)
		{
			value = null;
			if (type == typeof(string))
			{
				value = text;
				return true;
			}
			if (text == "null" && !type.IsValueType)
			{
				return true;
			}
			if (type.IsEnum)
			{
				try
				{
					value = Enum.Parse(type, text, true);
					return true;
				}
				catch (ArgumentException)
				{
					return false;
				}
			}
			if (type == typeof(bool))
			{
				bool b;
				if (!bool.TryParse(text, out b)) return false;
				value = b;
				return true;
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				try
				{
					value = System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		// Words separated by blanks; "double quotes" keep blanks inside one word.
		static List<string> Split(string line)
		{
			List<string> words = new List<string>();
			if (line == null) return words;
			StringBuilder current = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char ch in line.Trim())
			{
				if (ch == '"')
				{
					quoted = !quoted;
					any = true;
				}
				else if (char.IsWhiteSpace(ch) && !quoted)
				{
					if (any) words.Add(current.ToString());
					current.Clear();
					any = false;
				}
				else
				{
					current.Append(ch);
					any = true;
				}
			}
			if (any) words.Add(current.ToString());
			return words;
		}
	}
}

// Stands in for the Unity engine's Animator: it plays the clips of its controller, a plain text file that the scene or
// prefab list names for it (Animator(mController=Hero) reads Assets/Resources/Animators/Hero.txt), one state a line:
//   State  Trigger[,Trigger]  length  loop|back|stay  [Method@time[,time] ...]
// The first state is the default, played when the object becomes active; a trigger (SetTrigger) or Play starts the
// state it names at once; at the clip's times, scaled by speed, its events call the method by name (Method(arg) passes
// a string) on the scripts of the Animator's own object; at its end the clip loops, goes back to the default state or
// stays on its last frame. "-" stands for no trigger. "+Child@time" / "-Child@time" switch that child on or off, as a
// clip's curve on its active flag does. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int mHash;
		public int nameHash { get { return mHash; } }
		public int fullPathHash { get { return mHash; } }
	}

	public class Animator : Behaviour
	{
		internal sealed class State
		{
			internal string mName;
			internal List<string> mTriggers = new List<string>();
			internal float mLength;
			internal string mEnd;
			internal List<KeyValuePair<float, string>> mEvents = new List<KeyValuePair<float, string>>();
		}

		static readonly Dictionary<string, List<State>> sControllers = new Dictionary<string, List<State>>();

		// The controller's name, as the list gives it.
		string mController = "";
		State mState;
		float mTime;
		int mEntered;
		int mRunOn;

		public float speed { get; set; } = 1f;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char ch in name) h = (h ^ ch) * 16777619;
				return h;
			}
		}

		public void SetTrigger(string name)
		{
			List<State> states = States();
			State to = states == null ? null : states.Find(s => s.mTriggers.Contains(name));
			if (to != null) Enter(to);
		}

		public void Play(string stateName)
		{
			List<State> states = States();
			State to = states == null ? null : states.Find(s => "Base Layer." + s.mName == stateName || s.mName == stateName);
			if (to != null) Enter(to);
		}

		// The state playing, as "Base Layer.<state>".
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			States();
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.mHash = mState == null ? 0 : StringToHash("Base Layer." + mState.mName);
			return info;
		}

		static List<State> Load(string name)
		{
			List<State> states;
			if (sControllers.TryGetValue(name, out states)) return states;
			string file = Path.Combine(EngineHost.AssetsRoot, "Resources", "Animators", name + ".txt");
			if (File.Exists(file))
			{
				states = new List<State>();
				foreach (string raw in File.ReadAllLines(file))
				{
					string[] cols = raw.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					if (cols.Length < 4 || cols[0].StartsWith("#")) continue;
					State s = new State();
					s.mName = cols[0];
					if (cols[1] != "-") s.mTriggers.AddRange(cols[1].Split(','));
					s.mLength = float.Parse(cols[2], CultureInfo.InvariantCulture);
					s.mEnd = cols[3];
					for (int i = 4; i < cols.Length; i++)
					{
						int at = cols[i].LastIndexOf('@');
						foreach (string t in cols[i].Substring(at + 1).Split(','))
						{
							s.mEvents.Add(new KeyValuePair<float, string>(float.Parse(t, CultureInfo.InvariantCulture), cols[i].Substring(0, at)));
						}
					}
					// Stable: events at the same time keep the file's order.
					s.mEvents = s.mEvents.OrderBy(e => e.Key).ToList();
					states.Add(s);
				}
			}
			else if (name.Length > 0)
			{
				Debug.LogError("Animator controller '" + name + "' not found.");
			}
			sControllers[name] = states;
			return states;
		}

		// The controller's states; an object that became active (or a new copy) starts again in the default state.
		List<State> States()
		{
			List<State> states = Load(mController);
			if (states == null || states.Count == 0) return null;
			bool active = gameObject.activeInHierarchy;
			if (active && (mRunOn != gameObject.GetInstanceID() || mState == null)) Enter(states[0]);
			mRunOn = active ? gameObject.GetInstanceID() : 0;
			return states;
		}

		void Enter(State s)
		{
			mState = s;
			mTime = -1e-4f;
			mEntered++;
		}

		// Plays dt seconds of game time: sends the events that fall in it, then loops, goes back or stays at the end.
		internal void Tick(float dt)
		{
			if (mDestroyed || !enabled) return;
			List<State> states = States();
			if (states == null || !gameObject.activeInHierarchy) return;
			float left = dt * speed;
			while (left > 0f && mState != null)
			{
				State s = mState;
				int entered = mEntered;
				float from = mTime;
				float to = Math.Min(from + left, s.mLength);
				left -= to - Math.Max(from, 0f);
				mTime = to;
				foreach (KeyValuePair<float, string> e in s.mEvents)
				{
					if (e.Key <= from || e.Key > to) continue;
					Send(e.Value);
					if (mEntered != entered || mDestroyed || gameObject.mDestroyed) break;
				}
				if (mEntered != entered || mDestroyed || gameObject.mDestroyed || !gameObject.activeInHierarchy) return;
				if (to < s.mLength) return;
				if (s.mEnd == "stay") return;
				Enter(s.mEnd == "loop" ? s : states[0]);
				if (s.mLength <= 0f) return;
			}
		}

		void Send(string evt)
		{
			if (evt[0] == '+' || evt[0] == '-')
			{
				Transform child = transform.Find(evt.Substring(1));
				if (child != null) child.gameObject.SetActive(evt[0] == '+');
				return;
			}
			int open = evt.IndexOf('(');
			string method = open < 0 ? evt : evt.Substring(0, open);
			string arg = open < 0 ? null : evt.Substring(open + 1, evt.Length - open - 2);
			if (!Engine.SendMessage(gameObject, method, arg))
			{
				Debug.LogError("'" + gameObject.name + "' AnimationEvent '" + method + "' on state '" + mState.mName + "' has no receiver!");
			}
		}
	}
}

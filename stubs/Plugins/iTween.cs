// Stand-in for iTween (the tweening library): MoveTo moves an object to a point over time, then sends
// the "oncomplete" message by name, as iTween does with SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuart,
		easeOutSine,
		linear
	}

	Vector3 mFrom;
	Vector3 mTo;
	float mTime;
	float mElapsed;
	EaseType mEase;
	string mOnComplete;
	GameObject mOnCompleteTarget;
	bool mRunning;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable _hash = new Hashtable();
		// iTween logs an error and returns null for an odd argument count; here the last argument
		// is simply dropped.
		for (int i = 0; i + 1 < args.Length; i += 2)
			_hash[args[i]] = args[i + 1];
		return _hash;
	}

	// Keys (any case): "position" (Vector3 or Transform) or "x"/"y"/"z", "time" (default 1) or "speed"
	// (units a second), "easetype", "oncomplete", "oncompletetarget". A new move replaces a running one.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Hashtable _args = new Hashtable();
		foreach (DictionaryEntry _entry in args)
			_args[_entry.Key.ToString().ToLowerInvariant()] = _entry.Value;

		iTween _tween = target.GetComponent<iTween>();
		if (_tween == null)
			_tween = target.AddComponent<iTween>();

		_tween.mFrom = target.transform.position;
		Vector3 _to = _tween.mFrom;
		if (_args.Contains("position"))
		{
			object _position = _args["position"];
			_to = _position is Transform ? ((Transform)_position).position : (Vector3)_position;
		}
		if (_args.Contains("x")) _to.x = Convert.ToSingle(_args["x"]);
		if (_args.Contains("y")) _to.y = Convert.ToSingle(_args["y"]);
		if (_args.Contains("z")) _to.z = Convert.ToSingle(_args["z"]);
		_tween.mTo = _to;

		if (_args.Contains("speed"))
		{
			float _speed = Convert.ToSingle(_args["speed"]);
			_tween.mTime = _speed > 0f ? Distance(_tween.mFrom, _to) / _speed : 0f;
		}
		else
			_tween.mTime = _args.Contains("time") ? Convert.ToSingle(_args["time"]) : 1f;

		// iTween defaults to easeOutExpo, not linear; keys such as delay and looptype are ignored
		// here.
		_tween.mEase = _args.Contains("easetype") ? (EaseType)_args["easetype"] : EaseType.linear;
		_tween.mOnComplete = _args.Contains("oncomplete") ? (string)_args["oncomplete"] : null;
		_tween.mOnCompleteTarget = _args.Contains("oncompletetarget") ? (GameObject)_args["oncompletetarget"] : target;
		_tween.mElapsed = 0f;
		_tween.mRunning = true;

		if (_tween.mTime <= 0f)
			_tween.Finish();
	}

	void Update()
	{
		if (!mRunning)
			return;
		mElapsed += Time.deltaTime;
		if (mElapsed >= mTime)
		{
			Finish();
			return;
		}
		float _t = Ease(mElapsed / mTime);
		transform.position = new Vector3(mFrom.x + (mTo.x - mFrom.x) * _t, mFrom.y + (mTo.y - mFrom.y) * _t, mFrom.z + (mTo.z - mFrom.z) * _t);
	}

	static float Distance(Vector3 _a, Vector3 _b)
	{
		float _x = _b.x - _a.x, _y = _b.y - _a.y, _z = _b.z - _a.z;
		return (float)Math.Sqrt(_x * _x + _y * _y + _z * _z);
	}

	float Ease(float _t)
	{
		switch (mEase)
		{
			case EaseType.easeInQuart:
				return _t * _t * _t * _t;
			case EaseType.easeOutSine:
				return (float)Math.Sin(_t * Math.PI / 2.0);
			default:
				return _t;
		}
	}

	void Finish()
	{
		// iTween destroys its component when the tween ends; here it stays on the object, idle,
		// and the next MoveTo reuses it.
		mRunning = false;
		transform.position = mTo;
		if (!string.IsNullOrEmpty(mOnComplete) && mOnCompleteTarget != null)
			mOnCompleteTarget.SendMessage(mOnComplete, SendMessageOptions.DontRequireReceiver);
	}
}

// Stand-in for NGUI (the Unity interface kit): the widgets, containers and helpers the game calls.
// There is no rendering: widgets hold their values, containers line their children up.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width { get; set; }
	public int height { get; set; }
}

public class UILabel : UIWidget
{
	string mText = "";

	// As in NGUI, a null text is kept as an empty one.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UIButton : MonoBehaviour
{
	string mNormalSprite;

	// The sprite shown in the normal state; the button's own sprite takes it at once.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite _sprite = GetComponent<UISprite>();
			if (_sprite != null)
				_sprite.spriteName = value;
		}
	}
}

// A text field: its value shows in its label, and a change of it calls the change handlers (set in the Inspector).
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string _value = value ?? "";
			if (mValue == _value)
				return;
			mValue = _value;
			if (label != null)
				label.text = _value;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

// A call of a script's method with no parameters, as set in the Inspector (target and method name).
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool Execute()
	{
		if (target == null)
			return false;
		System.Reflection.MethodInfo _method = target.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance
			| System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (_method == null)
			return false;
		_method.Invoke(target, null);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate _del in list.ToArray())
			_del.Execute();
	}
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;

	// The fill amount, kept between 0 and 1.
	public float value
	{
		get { return mValue; }
		set { mValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollView : MonoBehaviour
{
	// Where the content is scrolled to, 0..1 on each axis (0,0 = top left).
	Vector2 mDragAmount = Vector2.zero;

	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		mDragAmount = new Vector2(Math.Clamp(x, 0f, 1f), Math.Clamp(y, 0f, 1f));
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	// Lines up the active children in one row, in child order, cellWidth apart.
	public virtual void Reposition()
	{
		int _index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform _child = transform.GetChild(i);
			if (!_child.gameObject.activeSelf)
				continue;
			_child.localPosition = new Vector3(_index * cellWidth, 0f, _child.localPosition.z);
			_index++;
		}
	}
}

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	// Places the children one under the other, itemSize apart, and lets each be filled.
	protected virtual void Start()
	{
		List<Transform> _children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform _child = transform.GetChild(i);
			if (_child.gameObject.activeSelf)
				_children.Add(_child);
		}
		for (int i = 0; i < _children.Count; i++)
		{
			_children[i].localPosition = new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(_children[i], i);
		}
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
	}
}

// The game's copy of this class was changed: Awake/Update are public virtual, mTrans and mIsVisible
// are open to subclasses, and mOnecFollow stops the following after the first placement.
public class UIFollowTarget : MonoBehaviour
{
	public delegate void OnVisibilityChange(bool isVisible);

	public OnVisibilityChange onChange;
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible = true;
	public bool mOnecFollow = false;

	protected Transform mTrans;
	protected int mIsVisible = -1;

	public virtual void Awake()
	{
		mTrans = transform;
	}

	// Puts this UI object over the target: world point -> viewport of the game camera -> UI camera.
	// Once the target is destroyed the widget destroys itself (the game never removes its bars).
	public virtual void Update()
	{
		if (target == null)
		{
			Destroy(gameObject);
			return;
		}
		if (uiCamera == null || gameCamera == null)
			return;
		if (mTrans == null)
			mTrans = transform;

		Vector3 _pos = gameCamera.WorldToViewportPoint(target.position);
		int _isVisible = (gameCamera.orthographic || _pos.z > 0f) && (_pos.x > 0f && _pos.x < 1f && _pos.y > 0f && _pos.y < 1f) ? 1 : 0;
		bool _vis = (_isVisible == 1);

		if (_vis)
		{
			_pos = uiCamera.ViewportToWorldPoint(_pos);
			if (mTrans.parent != null)
				_pos = mTrans.parent.InverseTransformPoint(_pos);
			_pos.z = 0f;
			mTrans.localPosition = _pos;

			if (mOnecFollow)
				enabled = false;
		}

		if (mIsVisible != _isVisible)
		{
			mIsVisible = _isVisible;
			if (disableIfInvisible)
			{
				for (int i = 0; i < mTrans.childCount; i++)
					NGUITools.SetActive(mTrans.GetChild(i).gameObject, _vis);
			}
			if (onChange != null)
				onChange(_vis);
		}
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}
}

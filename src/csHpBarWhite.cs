using UnityEngine;

/// <summary>
/// The white layer behind an HP bar: after a hit it still shows the HP before the hit and shrinks
/// down to the new value; a heal raises the bar and this layer together.
/// </summary>
public class csHpBarWhite : MonoBehaviour
{
	public UISlider mWhiteBar;
	// Share of the full bar the white layer loses each second.
	public float mSpeed = 0.5f;

	float mTarget = 1.0f;

	public void HpAdd(float _value)
	{
		mTarget = _value;
		csHeroProgressBarController _bar = GetBar();
		if(_bar != null)
		{
			_bar.mHpBar.value = _value;
		}
		mWhiteBar.value = _value;
	}

	public void Show(float _value)
	{
		mTarget = _value;
		if(mWhiteBar.value < _value)
		{
			mWhiteBar.value = _value;
		}
	}

	void Update()
	{
		if(mWhiteBar.value > mTarget)
		{
			float _value = mWhiteBar.value - mSpeed * Time.deltaTime;
			mWhiteBar.value = _value > mTarget ? _value : mTarget;
		}
	}

	csHeroProgressBarController GetBar()
	{
		Transform _parent = transform;
		while(_parent != null)
		{
			csHeroProgressBarController _bar = _parent.gameObject.GetComponent<csHeroProgressBarController>();
			if(_bar != null)
			{
				return _bar;
			}
			_parent = _parent.parent;
		}
		return null;
	}
}

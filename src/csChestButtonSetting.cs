/*
 * Drives a collectable chest button. Start plays the "Map" trigger and begins a once-per-second
 * countdown shown in mTimeLabel. When the countdown runs out outside a tutorial, the timer box is
 * hidden and the "Disable" trigger is played. A "Disable" tag received through Listener destroys
 * the chest object. SettingImage should be called with the chest class, map number and map name
 * before a tap, because ButtonActionBoxGet passes those values to the main controller's BoxGet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csChestButtonSetting : csEventReceiver
{
	public UISprite mBoxTop;

	public UISprite mBoxBottom;

	public csMainGameController mMainController;

	public Animator mAnim;

	public bool mTutorial;

	public csEventReceiver mListener;

	public UILabel mTimeLabel;

	public GameObject mTimeBox;

	private int mMapNumber;

	private bool mIsGet;

	private string mClass = string.Empty;

	private string mMapName = string.Empty;

	/// <summary>
	/// Seconds left. The label shows 10 down to 1, and the tick that finds 0 ends the countdown,
	/// about ten seconds after Start.
	/// </summary>
	private int mTime = 10;

	/// <summary>
	/// Blocks a second tap while a pickup is being handled. It is set back to true only when BoxGet
	/// fails, so a collected chest ignores further taps.
	/// </summary>
	private bool mTouch = true;

	private void Start()
	{
		mAnim.SetTrigger("Map");
		TimeSetting();
	}

	private void TimeSetting()
	{
		if (mTime > 0)
		{
			mTimeLabel.text = mTime.ToString();
			mTime--;
			Invoke("TimeSetting", 1f);
		}
		else if (!mTutorial)
		{
			mTimeBox.SetActive(false);
			mAnim.SetTrigger("Disable");
		}
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "Disable")
		{
			BoxDestroy();
		}
	}

	private void BoxDisable()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void BoxDestroy()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SettingImage(string _class, int _map, string _mapname)
	{
		mClass = _class;
		mMapNumber = _map;
		mMapName = _mapname;
		// Sprite pairs do not always follow the class letter; for example, "C" uses the box_D pair
		// and "S" uses the box_A pair. A class not listed here leaves the current sprites
		// unchanged.
		if (_class == "C")
		{
			mBoxTop.spriteName = "box_D_2";
			mBoxBottom.spriteName = "box_D_1";
		}
		else if (_class == "B")
		{
			mBoxTop.spriteName = "box_C_2";
			mBoxBottom.spriteName = "box_C_1";
		}
		else if (_class == "A")
		{
			mBoxTop.spriteName = "box_B_2";
			mBoxBottom.spriteName = "box_B_1";
		}
		else if (_class == "S")
		{
			mBoxTop.spriteName = "box_A_2";
			mBoxBottom.spriteName = "box_A_1";
		}
		else if (_class == "SS")
		{
			mBoxTop.spriteName = "box_S_2";
			mBoxBottom.spriteName = "box_S_1";
		}
		else if (_class == "W")
		{
			mBoxTop.spriteName = "box_W_2";
			mBoxBottom.spriteName = "box_W_1";
		}
		else if (_class == "X")
		{
			mBoxTop.spriteName = "box_X_2";
			mBoxBottom.spriteName = "box_X_1";
		}
		else if (_class == "XX")
		{
			mBoxTop.spriteName = "box_XX_2";
			mBoxBottom.spriteName = "box_XX_1";
		}
		else if (_class == "Y")
		{
			mBoxTop.spriteName = "box_Y_2";
			mBoxBottom.spriteName = "box_Y_1";
		}
		else if (_class == "D_R")
		{
			mBoxTop.spriteName = "box_R_2";
			mBoxBottom.spriteName = "box_R_1";
		}
		else if (_class == "D_B")
		{
			mBoxTop.spriteName = "box_DB_2";
			mBoxBottom.spriteName = "box_DB_1";
		}
		else if (_class == "D_G")
		{
			mBoxTop.spriteName = "box_G_2";
			mBoxBottom.spriteName = "box_G_1";
		}
		else if (_class == "D_W")
		{
			mBoxTop.spriteName = "box_DW_2";
			mBoxBottom.spriteName = "box_DW_1";
		}
		else if (_class == "J_E" || _class == "J_D")
		{
			mBoxTop.spriteName = "box_J_2";
			mBoxBottom.spriteName = "box_J_1";
		}
	}

	public void ButtonActionBoxGet()
	{
		if (mTouch && !mIsGet)
		{
			mTouch = false;
			csBGMManager.PlayEffect("Sound_0_19_box_get");
			mIsGet = mMainController.BoxGet(base.gameObject, mClass, mMapNumber, mMapName);
			if (mIsGet)
			{
				mTimeBox.SetActive(false);
			}
			else
			{
				mTouch = true;
			}
			// The tutorial listener receives "BoxGet" whether or not the pickup succeeded.
			if (mTutorial)
			{
				mListener.Listener("BoxGet");
			}
		}
	}
}

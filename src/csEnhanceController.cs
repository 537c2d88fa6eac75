/*
 * Shows an item enhancement result: ShowEnhant stores the outcome and shows the in-progress
 * object, the "EnhantEnd" event then reveals the success or fail object, and "TapToNext" lets the
 * close button finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class csEnhanceController : csEventReceiver
{
	public Animator mAnimator;

	public GameObject mEnhantingObj;
	public GameObject mSuccessObj;
	public GameObject mFailObj;

	public List<UISprite> mItemSprite = new List<UISprite> ();
	public UILabel mLevelLabel;

	bool mSuccess;
	bool mIsNext;

	public csItemInfoController mItemInfoController;

	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "EnhantEnd") {
			mEnhantingObj.SetActive (false);

			if (mSuccess) {
				csBGMManager.PlayEffect ("Sound_0_09_level_up");
				mSuccessObj.SetActive(mSuccess);
			} else {
				mFailObj.SetActive(!mSuccess);
			}
		} else if (_tag == "TapToNext") {
			mIsNext = true;
		}
	}

	public void ShowEnhant (string _sprite, string _level, bool _success)
	{
		// Kept until the "EnhantEnd" event, which picks the success or fail object from it.
		mSuccess = _success;
		for (int i = 0; i < mItemSprite.Count; i++) {
			mItemSprite [i].spriteName = _sprite;
		}

		mLevelLabel.text = "+" + _level;
	
		mEnhantingObj.SetActive (true);
	}

	public void ButtonActionClose ()
	{
		if (mIsNext) {
			
			if (mItemInfoController != null) {
				mItemInfoController.ItemLevelUpEnd ();
			}

			Destroy (gameObject);
		} else {
			// Before "TapToNext" arrives, closing only speeds the animation to three times normal
			// rate.
			mAnimator.speed = 3f;
		}
	}
}

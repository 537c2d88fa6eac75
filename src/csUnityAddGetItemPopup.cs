/*
 * A confirmation popup that shows an item's title, type, sprite, value and count. It sends the
 * configured yes or no tag back to the listener, then destroys itself.
 */
using UnityEngine;

public class csUnityAddGetItemPopup : csPopupBase
{
	public UILabel mTitleLabel = null;
	public UILabel mItemTypeLabel = null;
	public UISprite mItemTypeSprite = null;
	public UILabel mGetItemValueLabel = null;
	public UILabel mCountLabel = null;

	public csEventReceiver mListener = null;
	public GameObject mCover = null;
	public GameObject mYesObj = null;

	public string mYesTag = string.Empty;
	public string mNoTag = string.Empty;

	/// <summary>
	/// Must be called before either button is used, because both buttons send their tags to the
	/// listener stored here. With _cover true, the cover is shown and the yes button is hidden.
	/// </summary>
	public void ShowPopup(csEventReceiver _listener, string _title, string _typeMsg,
	                      string _typeSprite, string _count, string _yesTag, string _noTag,
	                      string _value, bool _cover = false)
	{
		mListener = _listener;
		mTitleLabel.text = _title;
		mItemTypeLabel.text = _typeMsg;
		mItemTypeSprite.spriteName = _typeSprite;
		mGetItemValueLabel.text = _value;
		mCountLabel.text = _count;
		mYesTag = _yesTag;
		mNoTag = _noTag;
		mCover.SetActive(_cover);
		mYesObj.SetActive(!_cover);
	}

	public void ButtonActionYes()
	{
		mListener.Listener(mYesTag);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Close also resets the popup controller when one is set, then sends the no tag like the No
	/// button does.
	/// </summary>
	public override void ButtonActionClose()
	{
		if(mMainController != null)
		{
			mMainController.mPopupController.ResetState();
		}
		ButtonActionNo();
	}

	public void ButtonActionNo()
	{
		mListener.Listener(mNoTag);
		Destroy(this.gameObject);
	}
}

/*
 * Yes/no confirmation popup. SettingListener routes both buttons to one receiver with optional
 * tags, and closing resets the main popup state and then acts as pressing No.
 */
using UnityEngine;

public class csSlotBuyPopup : csPopupBase
{

    public GameObject mBlackCover;
    public UILabel mTextLabel;
    public csDefaultButtonListener mNoButton;
    public csDefaultButtonListener mYesButton;

    public void SettingListener(csEventReceiver _listener, string _text="", string _yesTag="", string _noTag="", bool _cover=false)
    {
        // An empty _text falls back to a localized default string, and empty tags keep the
        // buttons' existing tags.
        if (_text == string.Empty)
            _text = LO.UILabelString("Text_1_111");
        
        mTextLabel.text = _text;
        mNoButton.mListener = _listener;
        mYesButton.mListener = _listener;

        if (_noTag != string.Empty)
            mNoButton.mTag = _noTag;

        if (_yesTag != string.Empty)
            mYesButton.mTag = _yesTag;

        // With _cover set, the black cover shows and the Yes button hides, leaving only No.
        mBlackCover.SetActive(_cover);
        mYesButton.gameObject.SetActive(!_cover);
    }

    public override void ButtonActionClose()
    {
		if(mMainController!=null)
        	mMainController.mPopupController.ResetState();
        mNoButton.ButtonAction();
    }
}

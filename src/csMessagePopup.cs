/*
 * Fills a one-button message popup. It sets both texts, points the button listener's mListener and
 * mTag at the caller's receiver and tag, and then activates the popup.
 */
using UnityEngine;

public class csMessagePopup : MonoBehaviour 
{
    public UILabel mMsgLabel = null;

    public UILabel mButtonLabel = null;
    public csDefaultButtonListener mButtonListner = null;

	public void ShowMessage(string _msg, csEventReceiver _listener, string _tag, string _buttonMsg) 
	{
        mMsgLabel.text = _msg;

        mButtonListner.mListener = _listener;
        mButtonListner.mTag = _tag;

        mButtonLabel.text = _buttonMsg;
        gameObject.SetActive(true);
	}
}

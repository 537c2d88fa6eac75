/*
 * Plays enable, disable and ending animations for an under-UI black cover and reports completion
 * to a csEventReceiver. The start methods store a listener and tag and set Animator triggers; the
 * matching Done methods, when called, pass the stored tag to that listener once. Both directions
 * share mListener, so starting one while the other is pending replaces its listener.
 */
using UnityEngine;

public class csBlackCoverUnderUIComponent : MonoBehaviour 
{
	public Animator mAnimator;

	public csEventReceiver mListener;
	public GameObject mWhiteCover;

	public string mListenerEnableTag = string.Empty;
	public string mListenerDisableTag = string.Empty;

	public GameObject mLabelObject;

	// Use this for initialization
	void Start ()
	{
		mAnimator = this.gameObject.GetComponent<Animator>();
	}

	public void EnableAnimation(csEventReceiver _listener = null, string _listenerTag = "")
	{
		mListener = _listener;
		mListenerEnableTag = _listenerTag;

		// The enable trigger is skipped while the base layer already plays
		// UnderUIBlackCoverEnable, so repeated calls do not leave a pending trigger.
		if(mAnimator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.UnderUIBlackCoverEnable") )
		{
			mAnimator.SetTrigger("enable");
		}
	}

	public void EanbleAnimationDone()
	{
		if(mListener != null)
		{
			// Listener and tag are cleared before the call, so a callback that starts a new
			// animation keeps the listener it sets.
			csEventReceiver tempListener = mListener;
			string pTempListernerTag = mListenerEnableTag;
			
			mListener = null;
			mListenerEnableTag = string.Empty;
			
			tempListener.Listener( pTempListernerTag, null );
		}
	}

	public void DisableAnimation(csEventReceiver _listener = null, string _listenerTag = "")
	{
		mLabelObject.SetActive(false);

		mListenerDisableTag = _listenerTag;
		mListener = _listener;
		mAnimator.SetTrigger("disable");
	}

	public void DisableAnimationDone()
	{
		csEventReceiver tempListener = mListener;
		string pTempListernerTag = mListenerDisableTag;

		mListener = null;
		mListenerDisableTag = string.Empty;


		if(tempListener != null)
			tempListener.Listener( pTempListernerTag, null );
	}

	public void ShowBrightEndingAnimation(csEventReceiver _listener = null)
	{
		mLabelObject.SetActive(true);

		UILabel tResult = mLabelObject.GetComponent<UILabel>();
		tResult.text = LO.SysString("sys_event_script_type_1");

		mListener = _listener;

		mAnimator.SetTrigger("enable_end");

		Animator tWhiteAni = mWhiteCover.GetComponent<Animator>();
		tWhiteAni.SetTrigger("enable");

	}

	public void LabelMentChanage()
	{
		UILabel tResult = mLabelObject.GetComponent<UILabel>();
		tResult.text = LO.SysString("sys_event_script_type_2");
	}
}

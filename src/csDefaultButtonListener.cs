/*
 * Button handler that plays a click sound, sends its index to a receiver under its tag, and may
 * then destroy an object.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDefaultButtonListener : MonoBehaviour {

	public csEventReceiver	mListener			= null;
	public string			mTag				= "ButtonActionListener";
	public string			mIndex				= ("0");
	public bool				mIsDestroy			= false;
	public GameObject		mDestroyObj			= null;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void ButtonAction() {


		if (mListener != null) {

			csBGMManager.PlayEffect ("Sound_0_01_button1");
			Dictionary<string, string> info = new Dictionary<string, string>();
			info.Add("RESULT", mIndex);
			
			mListener.Listener(mTag, info, null);
		}
		
		// This check is separate from the listener check, so the object is still destroyed when no
		// receiver is set.
		if (mIsDestroy) {
			Destroy(mDestroyObj);
		}
	}
}

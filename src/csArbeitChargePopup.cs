/*
 * Ad confirmation popup: ShowPopup stores the listener, index and count, shows the
 * AddArbeitCountChargeCount value out of 6, and chooses between a cover and the Yes button;
 * ButtonActionUnityAdd saves the index and count, tells the listener, and destroys the popup.
 */
using UnityEngine;


public class csArbeitChargePopup : MonoBehaviour {

	public csEventReceiver mListener;
	public GameObject mCoverObj;
	public GameObject mYesObj;
	public UILabel mMessageLabel;


	public string mIndex = string.Empty;
	public string mCount = string.Empty;
	private bool mNoHaveUnityAds = true;

	public void ShowPopup(csEventReceiver _listener, string _index, string _count)
	{
		mListener = _listener;
		mIndex = _index;
		mCount = _count;

		string tArbeitGetCount = csCashItemInfoManager.GetInstance().GetItemCount("AddArbeitCountChargeCount");

		mMessageLabel.text = LO.UILabelString("Text_1_232") + " (" + tArbeitGetCount + "/6)";
		
		int tArbeitGetCountInt = int.Parse(tArbeitGetCount);

		bool tEnable = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
		if(tEnable == true)
		{
			// A count of 0 shows the cover and hides Yes in both branches, so ad readiness only
			// matters when the count is above 0.
			if(tArbeitGetCountInt == 0)
			{
				mCoverObj.SetActive(true);
				mYesObj.SetActive(false);
			}
			else
			{
				mCoverObj.SetActive(false);
				mYesObj.SetActive(true);
			}
		}
		else
		{
			if(tArbeitGetCountInt == 0)
			{
				mCoverObj.SetActive(true);
				mYesObj.SetActive(false);
			}
			else
			{
				// Only this case clears mNoHaveUnityAds, which later picks the
				// UnityAddArbeitCount_NoHave tag.
				mNoHaveUnityAds = false;

				mCoverObj.SetActive(false);
				mYesObj.SetActive(true);
			}
		}

	}

	public void ButtonActionClose()
	{
		Destroy(this.gameObject);
	}

	public void ButtonActionUnityAdd()
	{
		csPlayerSecure.GetInstance().SetString("ArbeitChargeIndex", "Index_" + mIndex);
		csPlayerSecure.GetInstance().SetString("ArbeitChargeCount", "Count_" + mCount);

		if(mNoHaveUnityAds)
			mListener.Listener("UnityAddArbeitCount", null);
		else
			mListener.Listener("UnityAddArbeitCount_NoHave", null);
		
		Destroy(this.gameObject);
	}
}

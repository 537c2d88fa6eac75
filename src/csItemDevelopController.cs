/*
 * Runs an item-upgrade popup with two switchable pages, each backed by its own wrap controller.
 * Awake hands both wrap controllers the main game controller, looking it up by scene object name
 * if it is unset, then fills the gold, gem and honor labels from the cash item manager.
 * RefreshCharge is public so the labels can be refreshed after a purchase.
 */
using UnityEngine;

public class csItemDevelopController : csPopupBase {
	public csItemDevelopWrapController mWrapController;
	public csItemDevelopWrapController mWrap_2_Controller;
	
	public GameObject mUpgrade_1_Obj;
	public GameObject mTap_1_Obj;
	public GameObject mUpgrade_2_Obj;
	public GameObject mTap_2_Obj;

	public UILabel mGoldLabel;
	public UILabel mGemLabel;
	public UILabel mHonorLabel;

	void Awake() {
		if(mMainController == null) {
			mMainController = GameObject.Find("MainController").GetComponent<csMainGameController>();
		}

		mWrapController.mMainControlelr = mMainController;
		mWrap_2_Controller.mMainControlelr = mMainController;

		RefreshCharge();
	}

	public void RefreshCharge() {
		mGoldLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold");

		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");

		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
	}

	/// <summary>
	/// Clears the main controller's popup flag and resets its popup controller before the popup
	/// object is destroyed.
	/// </summary>
	public override void ButtonActionClose() {
		mMainController.mPopupState = false;
		
		mMainController.mPopupController.ResetState();
		
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// Shows the first upgrade and tap objects and hides the second pair. ButtonActionUpgrade_2
	/// mirrors this, so after either button only one pair is active.
	/// </summary>
	public void ButtonActionUpgrade_1() {
		mUpgrade_1_Obj.SetActive(true);
		mTap_1_Obj.SetActive(true);

		mUpgrade_2_Obj.SetActive(false);
		mTap_2_Obj.SetActive(false);
	}

	public void ButtonActionUpgrade_2() {
		mUpgrade_1_Obj.SetActive(false);
		mTap_1_Obj.SetActive(false);
		
		mUpgrade_2_Obj.SetActive(true);
		mTap_2_Obj.SetActive(true);
	}
}

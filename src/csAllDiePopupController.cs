/*
 * Popup offering a full respawn: ButtonActionGem checks the network, spends 10 gems and calls
 * AllHeroRespawn, while ButtonActionUnityAdd shows a Unity ad and stores "AllRespawn" under
 * UnityAddState; both then close the popup.
 */
using UnityEngine;

public class csAllDiePopupController : csPopupBase
{
	void OnEnable()
	{

	}

	public void ButtonActionGem()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			int tCurrnetGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			
			// With fewer than 10 gems nothing is spent, a localized message shows for 3 seconds
			// and the popup stays open.
			if(tCurrnetGem >= 10)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "10");
				
				mMainController.AllHeroRespawn();
				mMainController.RefreshCharge();
				
				ButtonActionClose();
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f);
			}
		}
	}

	public void ButtonActionUnityAdd()
	{
		csSolrofenInAppManager.GetInstance().ShowUnityAD();
		csPlayerSecure.GetInstance().SetString("UnityAddState", "AllRespawn");
		ButtonActionClose();
	}

	public override void ButtonActionClose()
	{
		if(mMainController != null)
			mMainController.mPopupController.ResetState();
		
		Destroy(this.gameObject);
	}
}

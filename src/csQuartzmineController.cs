/*
 * Shows an event popup with a counter. On enable it fills the description with the stored end time
 * and fetches the player's current count from the event server. The count is drawn as a progress
 * bar out of 60 with three checkmarks. Buying goes through a confirmation popup whose Yes answer
 * comes back through Listener, which starts the server purchase and deducts 10 gems locally. A
 * non-empty purchase response triggers a fresh count fetch, and that fetch redraws the bar. mCount
 * carries the count text from the fetch coroutine to RefreshSetting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csQuartzmineController : csPopupBase {

	public UIProgressBar mCountProgress;
	public UILabel mCountLabel;
	public List<GameObject> mCheckObj = new List<GameObject>();
	private string mCount = string.Empty;
	public UILabel mDecLabel;

	private void OnEnable()
	{
		string Time = LO.UILabelString("Text_1_814");
		string Value = csPlayerSecure.GetInstance().GetString("EVENT_QUARTZ_EndTime");
		mDecLabel.text = Time.Replace("[VALUE]", Value);
		GetCountFromServer();
	}

	public override void Listener (string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		if(_tag == "QuartzYes"){
			StartCoroutine(QuartzmineBuyServer());
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "10", false);
			mMainController.RefreshCharge();
		}
	}

	public void ButtonActionQuartzmineBuy()
	{
		int Gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		if(Gem >= 10){
			// This runs only with at least 10 gems. The confirmation is stored in the first empty
			// one of the three popup slots, and it stays unregistered if all three are filled.
			GameObject QuartzYesObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
			QuartzYesObj.transform.parent = mMainController.mAnchor_Center;
			QuartzYesObj.transform.position = Vector3.zero;
			QuartzYesObj.transform.localScale = new Vector3(1f, 1f, 1f);
			QuartzYesObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "QuartzYes", "QuartzNo", false);
			if(mMainController.mPopupController.mPopupBase_1 == null){
				mMainController.mPopupController.mPopupBase_1 = QuartzYesObj.GetComponent<csSlotBuyPopup>();
			}else if(mMainController.mPopupController.mPopupBase_2 == null){
				mMainController.mPopupController.mPopupBase_2 = QuartzYesObj.GetComponent<csSlotBuyPopup>();
			}else if(mMainController.mPopupController.mPopupBase_3 == null){
				mMainController.mPopupController.mPopupBase_3 = QuartzYesObj.GetComponent<csSlotBuyPopup>();
			}
		}
	}

	public IEnumerator QuartzmineBuyServer()
	{
		string Uid = csStringUtill.GetUniqueKeyCloud();
		if(Uid != string.Empty){
			string Host = "http://api.game.example:8888/event/gemCrystalGet?userId=" + Uid + "&type=buy";
			var www = new WWW(Host);
			yield return www;
			if(www.text != string.Empty){
				// The count is fetched again, so the bar reflects the server's value after the
				// purchase instead of a local increment.
				GetCountFromServer();
			}
		}
	}

	private void GetCountFromServer()
	{
		StartCoroutine(QuartzmineCountFromServer());
	}

	private IEnumerator QuartzmineCountFromServer()
	{
		string Uid = csStringUtill.GetUniqueKeyCloud();
		if(Uid != string.Empty){
			string Host = "http://api.game.example:8888/event/gemCrystalList?userId=" + Uid;
			var www = new WWW(Host);
			yield return www;
			if(www.text != string.Empty){
				Valvivel.JSON.JSONObject JsonTemp = new Valvivel.JSON.JSONObject(www.text, -2, false, false);
				string Count = JsonTemp.GetField("result").GetField("TOTAL").ToString();
				// The quotes are removed so that a quoted value such as "40" can be parsed by
				// int.Parse in RefreshSetting.
				Count = Count.Replace("\"",string.Empty);
				mCount = Count;
				RefreshSetting();
			}
		}
	}

	private void RefreshSetting()
	{
		int Count = int.Parse(mCount);
		// The thresholds 0.2, 0.6 and 1 match counts of 12, 36 and 60. For example, 40 gives 0.667
		// and turns on the first two checks. Checks are only switched on here, never off.
		float CountSize = (float)Count / 60f;
		mCountProgress.value = CountSize;
		mCountLabel.text = mCount + "/60";
		if(CountSize >= 0.2f){
			mCheckObj[0].SetActive(true);
		}
		if(CountSize >= 0.6f){
			mCheckObj[1].SetActive(true);
		}
		if(CountSize >= 1f){
			mCheckObj[2].SetActive(true);
		}
	}

	public override void ButtonActionClose()
	{
		mMainController.mPopupController.SecondEventPopup();
		Destroy(gameObject);
	}
}

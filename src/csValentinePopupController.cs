/*
 * Runs a Valentine event popup where each 10-gem purchase adds one to a progress count toward 135.
 * The count is stored in csPlayerSecure as "ValentineCount" with a "Count_" prefix.
 * ButtonActionBuyItem checks network, cap and gem balance, then opens a confirmation popup with
 * this object as its listener. The popup's "GemBuyYes" reply reaches Listener, which charges the
 * gems, stores the new count, posts it to the server through a coroutine and redraws.
 * ButtonActionClose opens the next event popup, chosen from event flags, and destroys this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class csValentinePopupController : csEventReceiver
{
	public List<UISprite>						mCheckSprite = new List<UISprite>();
	public List<GameObject>						mClearObj = new List<GameObject>();
	public UILabel								mDecLabel;
	public UISlider								mCountSlider;
	public UILabel								mCountLabel;
	public csMainGameController					mMainController;

	void OnEnable()
	{
		// The stored event end time replaces the "[VALUE]" placeholder in the description text.
		string tDec				= LO.UILabelString("Text_1_814");
		string tTime			= csPlayerSecure.GetInstance().GetString("EVENT_VALENTINE_EndTime");
		mDecLabel.text			= tDec.Replace("[VALUE]", tTime);
		RefreshPopup();
	}

	public void RefreshPopup()
	{
		// A missing count, which reads as empty after the "Count_" prefix is removed, is treated
		// as 0.
		string tPerSecure					= csPlayerSecure.GetInstance().GetString("ValentineCount");
		tPerSecure							= tPerSecure.Replace("Count_", string.Empty);
		if(tPerSecure == string.Empty)
		{
			tPerSecure						= "0";
		}

		int tClearPer		= int.Parse(tPerSecure);
		int tPerValue		= 135;
		// Progress is the count divided by 135 and drives the slider directly.
		float tPer			= (float)tClearPer / (float) tPerValue;
		mCountSlider.value	= tPer;
		// One check mark per fifth of the goal, truncated. A count of 54 gives 0.4, then 4 / 2 = 2
		// marks, while 53 gives only 1. A full 135 gives 5 marks, so both lists need five entries.
		int tCheckCount		= (int)((tPer * 10)/2);
		// Marks are only ever switched on here, never off, so marks shown earlier stay on when the
		// popup is redrawn.
		if(tCheckCount > 0)
		{
			for(int i = 0;  i < tCheckCount; i++)
			{
				mCheckSprite[i].spriteName = "Ui_check_On";
				mClearObj[i].SetActive(true);
			}
		}
		mCountLabel.text				= tClearPer.ToString()+"/135";
	}
	
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// "GemBuyYes" is the confirm tag passed to csSlotBuyPopup in ButtonActionBuyItem. The gem
		// balance and the 135 cap were checked there, before the confirmation opened.
		if(_tag == "GemBuyYes")
		{
			if(csTimerCheckedUtill.GetInstance().CheckNetwork())
			{
				//결제해주기
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "10", false);
				string tPerSecure					= csPlayerSecure.GetInstance().GetString("ValentineCount");
				tPerSecure							= tPerSecure.Replace("Count_", string.Empty);
				if(tPerSecure == string.Empty)
				{
					tPerSecure						= "0";
				}
				int tClearPer						= int.Parse(tPerSecure);
				tClearPer							+= 1;
				//수량 증가
				csPlayerSecure.GetInstance().SetString("ValentineCount","Count_"+tClearPer.ToString());
				//서버전송
				ValentineEvent(tClearPer.ToString());
				mMainController.RefreshCharge();
				RefreshPopup();
			}
		}
	}

	void ValentineEvent(string _count)
	{
		StartCoroutine(ValentineServer(_count));
	}	

	/// <summary>
	/// Posts the user key, the count and the event key as form fields, then waits for the request
	/// to finish without reading the response.
	/// </summary>
	public IEnumerator ValentineServer(string _count)
	{
		WWWForm form							= new WWWForm();
		form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		form.AddField("eventData", _count);
		form.AddField("eventKey","EVENT_VALENTINE");
		WWW www									= new WWW("http://api.game.example:8888/event/target", form);
		yield return www;
	}

	public void ButtonActionBuyItem()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			int tItemPrice							= 10;
			int tCurrentGem							= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			
			string tPerSecure						= csPlayerSecure.GetInstance().GetString("ValentineCount");
			tPerSecure								= tPerSecure.Replace("Count_", string.Empty);
			if(tPerSecure == string.Empty)
			{
				tPerSecure							= "0";
			}
			int tClearPer							= int.Parse(tPerSecure);
			// At 135 or more the tap does nothing and shows no message.
			if(tClearPer < 135)
			{
			    if(tCurrentGem >= tItemPrice)
			    {
				    //겜 사용 수락 여부
				    GameObject tSlotExtendObj 						= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
				    tSlotExtendObj.transform.parent					= mMainController.mAnchor_Center; 
				    tSlotExtendObj.transform.position				= Vector3.zero;
				    tSlotExtendObj.transform.localScale				= new Vector3(1, 1, 1);
				    tSlotExtendObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemBuyYes", "GemBuyNo");
					
					// The confirmation popup is recorded in the first empty popup slot of three.
					// If all three are taken, it is shown but not recorded.
					if(mMainController.mPopupController.mPopupBase_1 == null)
					{
						mMainController.mPopupController.mPopupBase_1 = tSlotExtendObj.GetComponent<csSlotBuyPopup>();
					}
					else if(mMainController.mPopupController.mPopupBase_2 == null)
					{
						mMainController.mPopupController.mPopupBase_2 = tSlotExtendObj.GetComponent<csSlotBuyPopup>();
					}
					else if(mMainController.mPopupController.mPopupBase_3 == null)
					{
						mMainController.mPopupController.mPopupBase_3 = tSlotExtendObj.GetComponent<csSlotBuyPopup>();
					}
			    }
			    else
			    {
				    mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3);
			    }
			}
		}
	}
	
	/// <summary>
	/// A "Y" gem-use event flag takes priority and opens the gem-use popup. Otherwise the Christmas
	/// package popup opens if its flag is "Y", and the hero event popup opens if not. Each new
	/// popup gets the main controller, and this popup is then destroyed.
	/// </summary>
	public void ButtonActionClose()
	{
		string tEvent = csPlayerSecure.GetInstance().GetString("EVENT_GEMUSE");

		if(tEvent != "Y")
		{
			string tEvent2 = csPlayerSecure.GetInstance().GetString("EVENT_XMAS2016_BUY");
			
			if(tEvent2 != "Y")
			{
				//풍선 추가
				GameObject  tEventPopupObj 						= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EventHeroPopupPanel");
				tEventPopupObj.transform.parent					= mMainController.mAnchor_Center;
				tEventPopupObj.transform.localPosition			= Vector3.zero;
				tEventPopupObj.transform.localScale				= new Vector3(1, 1, 1);
				mMainController.mPopupController.mEventPopupController 		= tEventPopupObj.GetComponent<csHeroEventPopupController>();
				mMainController.mPopupController.mEventPopupController.mMainController = mMainController;
			}
			else if(tEvent2 == "Y")
			{
				GameObject  tEventPopupObj 						= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChristmasPackagePanel");
				tEventPopupObj.transform.parent					= mMainController.mAnchor_Center;
				tEventPopupObj.transform.localPosition			= Vector3.zero;
				tEventPopupObj.transform.localScale				= new Vector3(1, 1, 1);
				mMainController.mPopupController.mChristmasEventPopupControll 		= tEventPopupObj.GetComponent<csChristmasEventPopupController>();
				mMainController.mPopupController.mChristmasEventPopupControll.mMainController = mMainController;

			}

		}
		else if(tEvent == "Y")
		{
			//젬소모 이벤트
			GameObject tEventGemUseObj					= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EventPopupPanel");
			tEventGemUseObj.transform.parent				= mMainController.mAnchor_Center;
			tEventGemUseObj.transform.localPosition 		= Vector3.zero;
			tEventGemUseObj.transform.localScale			= new Vector3(1, 1, 1);
			mMainController.mPopupController.mGemUseEventController = tEventGemUseObj.GetComponent<csGemUseEventController>();
			mMainController.mPopupController.mGemUseEventController.mMainController= mMainController;
		}

		
		Destroy(gameObject);
	}
}

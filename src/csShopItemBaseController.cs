/*
 * Shows and sells permanent shop upgrades: a revive-time bonus, HP refresh, an automatic gold
 * interval, a gold-mine bonus, automatic box opening, and a 40-gem box. OnEnable and every handled
 * button event end in RefreshList. RefreshList reads the current levels and values as strings from
 * csCashItemInfoManager, and the auto-box flag from csPlayerSecure, then rewrites the labels.
 * Listener picks the item from the event's "RESULT" entry. Each branch checks currency and level
 * cap, and most also check the network. It then deducts currency, stores the new level and value,
 * spawns a level-up effect at an mLvUpPos slot and calls mShopController.RefreshCharge.
 */
using UnityEngine;
using System.Collections.Generic;

public class csShopItemBaseController : csEventReceiver {

	public csShopController						mShopController;

	/// <summary>
	/// Spawn points for the level-up effect. Listener uses indexes 0 (die time), 1 (HP), 2 (auto
	/// gold) and 4 (gold-mine bonus), so the list needs at least five entries.
	/// </summary>
	public List<Transform>						mLvUpPos = new List<Transform>();
	
	public UILabel								mDieLevelLabel;
	public UILabel								mDieValueLabel;
	public UILabel								mDiePriceLabel;

	public UILabel								mHpLevelLabel;
	public UILabel								mHpValueLabel;
	public UILabel								mHpPriceLabel;

	public UILabel								mGoldLevelLabel;
	public UILabel								mGoldValueLabel;
	public UILabel								mGoldPriceLabel;

	public UILabel								mGoldPlusLevelLabel;
	public UILabel								mGoldPlusValueLabel;
	public UILabel								mGoldPlusPlriceLabel;

	/// <summary>
	/// Only ever set to "Max", and only once the auto-box flag is "Y". Until then it keeps whatever
	/// text it was given elsewhere.
	/// </summary>
	public UILabel								mGetBoxPricelabel;

	void OnEnable()
	{
		RefreshList();
	}

	/// <summary>
	/// Every stored count and value is parsed here, so each must hold a number; an empty or
	/// non-numeric entry makes int.Parse or float.Parse throw before any later label is updated.
	/// </summary>
	void RefreshList()
	{
		string tCount		= csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAddCount");
		float tDieAdd		= float.Parse(csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAdd"));
		// The bonus is stored as a fraction and shown as a whole percent rounded up, so 0.25 is
		// shown as "( 25% )".
		tDieAdd				*= 100;
		tDieAdd				= (int)Mathf.Ceil(tDieAdd);
		mDieLevelLabel.text = "Lv." + tCount;
		mDieValueLabel.text = "( "+tDieAdd.ToString()+"% )";
		// Price is 200 honor plus 50 per level, the same formula the DieTimeAdd branch charges, so
		// level 3 shows 350.
		int tValue			= 200;
		tValue				+= (50 * int.Parse(tCount));
		// The level is compared as a string, so only the exact text "10" shows Max; this matches
		// the purchase cap of tCountDI < 10.
		if(tCount != "10")
		{
			mDiePriceLabel.text = tValue.ToString();
		}
		else
		{
			mDiePriceLabel.text = "Max";
		}

		tCount				= csCashItemInfoManager.GetInstance().GetItemCount("RefreshHpCount");
		tDieAdd				= float.Parse(csCashItemInfoManager.GetInstance().GetItemCount("RefreshHp"));
		tDieAdd				*= 100;
		tDieAdd				= (int)Mathf.Ceil(tDieAdd);
		mHpLevelLabel.text	= "Lv." + tCount; 
		mHpValueLabel.text	= "( "+tDieAdd.ToString()+"% )";
		// HP refresh price is 100 honor plus 50 per level, matching the RefreshHpAdd branch, so
		// level 2 shows 200.
		tValue				= 100;
		tValue				+= (50 * int.Parse(tCount));
		if(tCount != "10")
		{
			mHpPriceLabel.text	= tValue.ToString();
		}
		else
		{
			mHpPriceLabel.text	= "Max";
		}

		tCount					= csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAutoCount");
		// The stored interval is split into minutes and remaining seconds for an mm:ss display.
		int tTime				= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAuto"));
		mGoldLevelLabel.text	= "Lv." + tCount;
		int tMinute				= tTime / 60;
		tTime					= tTime % 60;
		string tTimeString			= string.Format("{0:D2}", tMinute.ToString());
		string tSecondString		= string.Format("{0:D2}", tTime.ToString());
		// The length checks pad single digits with a leading zero, so 125 seconds is shown as
		// "02:05".
		if(tTimeString.Length == 1)
		{
			tTimeString = "0" + tTimeString;
		}
		if(tSecondString.Length == 1)
		{
			tSecondString = "0" + tSecondString;
		}
		mGoldValueLabel.text	= tTimeString+":"+tSecondString;
		tValue					= 80;
		// Price is 80 gems plus 10 per level, with a cap at level 15 rather than 10, so level 4
		// shows 120.
		tValue					= 80 + (int.Parse(tCount) * 10);
		if(tCount != "15")
		{
			mGoldPriceLabel.text	= tValue.ToString();
		}
		else
		{
			mGoldPriceLabel.text	= "Max";
		}
	
		//골드 추가 해주기
		tCount					= csCashItemInfoManager.GetInstance().GetItemCount("GoldMineGoldPlusLevel");
		mGoldPlusLevelLabel.text= "Lv." + tCount;
		tDieAdd					= float.Parse(csCashItemInfoManager.GetInstance().GetItemCount("GoldMinegoldPlusValue"));
		tDieAdd					*= 100;
		tDieAdd					= (int)Mathf.Ceil(tDieAdd);
		mGoldPlusValueLabel.text= "( "+tDieAdd.ToString()+"% )";
		// Levels 0 and 1 both cost 40 gems, and each level above 1 adds 10, so level 3 shows 60.
		// GoldMinePlus uses the same formula.
		tValue					= 40;
		if(tCount != "0")
		{
			tValue				+= 10 * (int.Parse(tCount)-1);
		}
		if(tCount != "10")
		{
			mGoldPlusPlriceLabel.text= tValue.ToString();
		}
		else
		{
			mGoldPlusPlriceLabel.text= "Max";
		}
		//자동개봉 추가
		string tState			= csPlayerSecure.GetInstance().GetString("GetBoxAutoState");
		if(tState == "Y")
		{
			mGetBoxPricelabel.text	= "Max";
		}
	}

	/// <summary>
	/// Returns true for a local-area or carrier data connection and false otherwise. Only the
	/// GoldBox branch uses it; the other network checks go through csTimerCheckedUtill.
	/// </summary>
	bool CheckNetwork()
	{
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		default:
			break;
		}
		return false;
	}
	
	/// <summary>
	/// Only the "ButtonActionListener" tag is handled. _info must contain "RESULT", because the
	/// Dictionary indexer throws KeyNotFoundException when a key is missing.
	/// </summary>
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "ButtonActionListener")
		{
			string tResult = _info["RESULT"];
			Debug.Log("csChargeBaseController Index:" + tResult);

			switch(tResult)
			{
			// A box needs 40 gems and a free inventory slot. The slot count is read with its
			// "Count_" prefix removed and must exceed boxes plus items, so 20 slots holding 12
			// boxes and 8 items is full and shows Text_1_122.
			case "GoldBox":
				if(CheckNetwork())
				{
					csBGMManager.PlayEffect("Sound_0_10_item_buy");
					int tCurrentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
					if(tCurrentGem >= 40)
					{
						string tCount		= csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
						tCount				= tCount.Replace("Count_", string.Empty);
						int tInvenMaxCount	= int.Parse(tCount);
						int tBoxCount		= int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
						int tItemCount		= int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
						if(tInvenMaxCount > (tBoxCount + tItemCount))
						{
							// Gems and ShopFreeBox are reduced before the chest panel opens.
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "40", false);
							csCashItemInfoManager.GetInstance().SubItemCount("ShopFreeBox", "1", false);
					
							// The chest panel goes under the main controller's centre anchor with
							// unit scale and zero local position. Setting mPopupState on both the
							// panel and the main controller marks a popup as open.
							GameObject tChestPanelObj 				= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel");
							tChestPanelObj.transform.parent			= mShopController.mMainController.mAnchor_Center;
							tChestPanelObj.transform.localScale 	= new Vector3(1, 1, 1);
							tChestPanelObj.transform.localPosition 	= Vector3.zero;
							tChestPanelObj.GetComponent<csChestOpenController>().mMainController = mShopController.mMainController;
							tChestPanelObj.GetComponent<csChestOpenController>().ShowChestOpen("Box_0_3", -2, "Box");//box
							tChestPanelObj.GetComponent<csChestOpenController>().mPopupState 	= true;
							mShopController.mMainController.mPopupState = true;

							mShopController.RefreshCharge(false);
							mShopController.mMainController.BoxOpenSaveData();
						}
						else
						{
							mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3);
						}
					}
					else
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3);
					}
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3);
				}
				break;
			// Capped at level 10. When there is no network this branch only refreshes the list and
			// shows no message.
			case "GoldMinePlus":
				if(csTimerCheckedUtill.GetInstance().CheckNetwork())
				{
					csBGMManager.PlayEffect("Sound_0_10_item_buy");
					string tLevel			= csCashItemInfoManager.GetInstance().GetItemCount("GoldMineGoldPlusLevel");
					if(tLevel == "10")
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3);
					}
					else
					{
						int tNeedGem			= 40;
						if(tLevel != "0")
						{
							tNeedGem				+= 10 * (int.Parse(tLevel)-1);
						}	

						int tCurrentGem			= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
						if(tNeedGem <= tCurrentGem)
						{
							csBGMManager.PlayEffect("Sound_0_09_level_up");
							GameObject tLvUpObj	= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");
							tLvUpObj.transform.position = mLvUpPos[4].position;

							csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", tNeedGem.ToString(), false);
							// Each level raises the gold-mine bonus value by 0.1 and the level by
							// one.
							csCashItemInfoManager.GetInstance().AddItemCount("GoldMinegoldPlusValue", "0.1", true);
							csCashItemInfoManager.GetInstance().AddItemCount("GoldMineGoldPlusLevel", "1", false);
							mShopController.RefreshCharge(false);
						}
						else
						{
							mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3);
						}
					}
				}
				break;
			// Paid in honor and not gated on the network. Honor is checked before the level cap,
			// so at level 10 with too little honor the player sees Text_1_128 rather than the cap
			// message.
			case "DieTimeAdd":
				csBGMManager.PlayEffect("Sound_0_10_item_buy");
				int tCurrentHonor		= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
				string tCountD			= csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAddCount");
				int tCountDI			= int.Parse(tCountD);
				int tNeedHonor			= 200;
				tNeedHonor				+= 50 * tCountDI;
				if(tCurrentHonor >= tNeedHonor)
				{
					// The first purchase goes through AddItemCount, passing the count "1" and a
					// value of 0.1. Later purchases read the stored value, add 0.05 and write both
					// entries with SetItemCount.
					if(tCountDI > 0)
					{
						if(tCountDI < 10)
						{
							csBGMManager.PlayEffect("Sound_0_09_level_up");
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor", tNeedHonor.ToString(), false);
							
							GameObject tLvUpObj 	= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");
							tLvUpObj.transform.position = mLvUpPos[0].position;
							string tDieAdd			= csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAdd");
							float tResultD			= float.Parse(tDieAdd);
							tResultD					+= 0.05f;
							csCashItemInfoManager.GetInstance().SetItemCount("DieTimeAddCount",(tCountDI+1).ToString());
							csCashItemInfoManager.GetInstance().SetItemCount("DieTimeAdd",tResultD.ToString());
							mShopController.RefreshCharge(false);
						}
						else
						{
							mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3);
						}
					}
					else
					{
						csBGMManager.PlayEffect("Sound_0_09_level_up");
						csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor", tNeedHonor.ToString(), false);
						
						GameObject tLvUpObj 	= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");
						tLvUpObj.transform.position = mLvUpPos[0].position;

						csCashItemInfoManager.GetInstance().AddItemCount("DieTimeAddCount",(tCountDI+1).ToString() , false);
						csCashItemInfoManager.GetInstance().AddItemCount("DieTimeAdd","0.1" , true);

						mShopController.RefreshCharge(false);
						
					}
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"), 3);
				}
				break;
			// Paid in honor and not gated on the network. There is no separate first-level path:
			// each purchase adds 0.5 to RefreshHp and sets the count to one more, up to level 10.
			case "RefreshHpAdd":
				csBGMManager.PlayEffect("Sound_0_10_item_buy");
				int tCurrentHonorH		= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
				string tCountH			= csCashItemInfoManager.GetInstance().GetItemCount("RefreshHpCount");
				int tCountHi			= int.Parse(tCountH);
				int tNeedHonorH			= 100;
				tNeedHonorH				+= 50 * tCountHi;
				if(tCurrentHonorH >= tNeedHonorH)
				{
					if(tCountHi < 10)
					{
						csBGMManager.PlayEffect("Sound_0_09_level_up");
						GameObject tLvUpObj 	= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");
						tLvUpObj.transform.position = mLvUpPos[1].position;

						csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor", tNeedHonorH.ToString(), false);
						string tDieAddHp		= csCashItemInfoManager.GetInstance().GetItemCount("RefreshHp");
						float tResultHp			= float.Parse(tDieAddHp);
						tResultHp				+= 0.5f;
						csCashItemInfoManager.GetInstance().SetItemCount("RefreshHpCount",(tCountHi+1).ToString());
						csCashItemInfoManager.GetInstance().SetItemCount("RefreshHp",tResultHp.ToString());
						mShopController.RefreshCharge(false);
					}
					else
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3);
					}
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"), 3);
				}

				break;
			// Although the locals are named Honor, this upgrade is paid in gems. The price is 80
			// plus 10 per level, and the cap is 15.
			case "GetGoldAuto":
				if(csTimerCheckedUtill.GetInstance().CheckNetwork())
				{
					csBGMManager.PlayEffect("Sound_0_10_item_buy");
					int tCurrentHonorG		= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
					string tCountG			= csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAutoCount");
					int tCountGi			= int.Parse(tCountG);
					int tNeedHonorG			= 80;
					tNeedHonorG				+= tCountGi * 10;
					if(tCurrentHonorG >= tNeedHonorG)
					{
						if(tCountGi > 0)
						{
							if(tCountGi < 15)
							{
								csBGMManager.PlayEffect("Sound_0_09_level_up");
								GameObject tLvUpObj 		= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");
								tLvUpObj.transform.position	= mLvUpPos[2].position;

								csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", tNeedHonorG.ToString(), false);
								string tGetGoldAuto			= csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAuto");
								int tGetGoldAutoNumber		= int.Parse(tGetGoldAuto);
								// Each level after the first shortens the stored interval by 5, so
								// 100 becomes 95.
								tGetGoldAutoNumber			-= 5;
								csCashItemInfoManager.GetInstance().SetItemCount("GetGoldAutoCount", (tCountGi+1).ToString());
								csCashItemInfoManager.GetInstance().SetItemCount("GetGoldAuto", tGetGoldAutoNumber.ToString());
								// GetAutoGoldSetting is called only while an enemy creation
								// controller exists, so the new interval is applied there as well
								// as stored.
								if(mShopController.mMainController.mEnemyCreateController != null)
								{
									mShopController.mMainController.mEnemyCreateController.GetAutoGoldSetting();
								}
								mShopController.RefreshCharge(false);
							}
							else
							{
								mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3);
							}
						}
						else
						{
							// The first purchase sets up the feature through AddItemCount, with
							// the count "1" and an interval amount of 100. It shows no level-up
							// effect.
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", tNeedHonorG.ToString(), false);
							csCashItemInfoManager.GetInstance().AddItemCount("GetGoldAutoCount", (tCountGi+1).ToString(), false);
							csCashItemInfoManager.GetInstance().AddItemCount("GetGoldAuto", "100", false);
							if(mShopController.mMainController.mEnemyCreateController != null)
							{
								mShopController.mMainController.mEnemyCreateController.GetAutoGoldSetting();
							}
							mShopController.RefreshCharge(false);
						}
					}
					else
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3);
					}
					
				}
				break;
			// A one-time unlock that costs 400 gems and sets the "GetBoxAutoState" flag to "Y".
			// Once the flag is set, a repeat tap shows the Text_1_129 message.
			case "GetBoxAuto":
				if(csTimerCheckedUtill.GetInstance().CheckNetwork())
				{
					Debug.Log("GetBoxAuto");
					string tState				= csPlayerSecure.GetInstance().GetString("GetBoxAutoState");
					if(tState != "Y")
					{
						int tCurrentHonorT			= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
						if(tCurrentHonorT >= 400)
						{
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "400", false);
							csPlayerSecure.GetInstance().SetString("GetBoxAutoState", "Y");
							mShopController.RefreshCharge(false);
							
							
						}
						else
						{
							mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3);
						}
					}
					else
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3);
					}
				}
				break;
			}
			// Runs after every ButtonActionListener event, including failed purchases and
			// unrecognised RESULT values.
			RefreshList();
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

public class csQuestPopupController : csPopupBase
{
	public csWeekQuestBaseController mWeekController;

	public GameObject mDailyObj;
	public GameObject mWeekObj;
	public GameObject mDailyOnObj;
	public GameObject mWeekOnObj;

	public GameObject mGiveUpPopup;

	public GameObject mEmptyObj;
	public GameObject mHaveObj;

	public UISprite mMiddleSprite;
	public UISprite mMonsterSprite;
	public UILabel mInfoLabel;
	public UISprite mMoneyType;
	public UILabel mRewardLabel;
	
	public List<csQuestList> mQuestList = new List<csQuestList>();

	private int mSelectIndex = 0;
	private Dictionary<string, string> mSelectQuest = new Dictionary<string, string>();
	private int mOpenCount;

	public string mRewardType = string.Empty;
	public string mRewardValue = string.Empty;

	void OnEnable()
	{
		ShowQuestPopup();
	}

	public void ShowQuestPopup()
	{
		// Rebuilds all eight slots. Slots below the stored quest count are shown as held; the rest
		// get the last slot index whose "QuestSlotOpen_" flag is "Y".
		int tCount = csPlayerInfoManager.GetInstance().GetQuestCount();
		string tFirst = "N";
		for(int i = 0; i < 8; ++i)
		{
			mQuestList[i].mQuestControlelr = this;
			string tOpenState = csPlayerSecure.GetInstance().GetString("QuestSlotOpen_" + i);

			if(tOpenState == "Y")
				mOpenCount = i;

			if(tCount > i)
			{
				mQuestList[i].RefreshList(i, "Y");

				if(i == 0)
					tFirst = "Y";
			}
			else
			{
				mQuestList[i].mOpenCount = mOpenCount;
				mQuestList[i].RefreshList(i, "N");
			}
		}

		// The right page opens on slot 0, and shows the empty view when slot 0 holds no quest.
		RefreshRightPage(0, tFirst);
	}

	/// <summary>
	/// _state "N" clears the selection, so ButtonActionGet reports that nothing is selected. Any
	/// other value loads quest _index and fills the reward fields that ButtonActionGet pays out.
	/// </summary>
	public void RefreshRightPage(int _index, string _state = "N")
	{
		string tLangauge = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(tLangauge == string.Empty)
			tLangauge = "kr";

		if(_state == "N")
		{
			mSelectQuest = null;
			mEmptyObj.SetActive(true);
			mHaveObj.SetActive(false);
		} 
		else
		{	
			mSelectIndex = _index;
			mSelectQuest = csPlayerInfoManager.GetInstance().GetQuestInfo(_index);

			if(mSelectQuest["Type"] == "Wave")
			{
				// A quest missing a required key is dropped through the give-up path, which also
				// refunds one quest count and rebuilds the list.
				if(!mSelectQuest.ContainsKey("Count") || !mSelectQuest.ContainsKey("RewardValue"))
				{
					ButtonActionGiveUpOk();
					return;
				}

				mMiddleSprite.gameObject.SetActive(false);
				mMonsterSprite.gameObject.SetActive(true);
				mMonsterSprite.spriteName = "Ui_Icon_Tower";
				mInfoLabel.text = mSelectQuest["Count"] + LO.UILabelString("Text_1_145") + " Clear";
				mMoneyType.spriteName = "Ui_Icon_Badge";
				mRewardLabel.text = "[FFF9D4FF]" + mSelectQuest["RewardValue"];
				mRewardType = "Honor";
				mRewardValue = mSelectQuest["RewardValue"];
			}
			else if(mSelectQuest["Type"] == "Monster")
			{
				if(!mSelectQuest.ContainsKey("Key") || 
					!mSelectQuest.ContainsKey("EnemyKey") ||
					!mSelectQuest.ContainsKey("RewardValue") ||
					!mSelectQuest.ContainsKey("Count"))
				{
					ButtonActionGiveUpOk();
					return;
				}

				mMiddleSprite.gameObject.SetActive(false);
				mMonsterSprite.gameObject.SetActive(true);
				string key = mSelectQuest["Key"];
				// A key such as "MonsterX" becomes the sprite name "Icon_Monster_X".
				key = key.Replace("Monster", string.Empty);
				mMonsterSprite.spriteName = "Icon_Monster_" + key;

				if(mSelectQuest.ContainsKey("Map"))
				{
					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
				}
				else
				{
					// The map name is derived once and cached in the quest info. "Map_1_2" becomes
					// "1-2" when the enemy matches either side of a map's "MonsterComing" pair.
					Dictionary<string, Dictionary<string, string>> mapData = csPlayerInfoManager.GetInstance().GetXmlData("Map");
					foreach(string pKey in mapData.Keys)
					{
						string comingMsg = mapData[pKey]["MonsterComing"];
						if(comingMsg != "NULL")
						{
							string[] comings = comingMsg.Split('_');
							if(mSelectQuest["EnemyKey"] == comings[0])
							{
								string mapName = pKey.Replace("Map_", string.Empty);
								mapName = mapName.Replace("_", "-");
								mSelectQuest.Add("Map", mapName);
								break;
							}
							else if(mSelectQuest["EnemyKey"] == comings[1])
							{
								string mapName = pKey.Replace("Map_", string.Empty);
								mapName = mapName.Replace("_", "-");
								mSelectQuest.Add("Map", mapName);
								break;
							}
						}
					}

					// This assumes a matching map was found. If no map matches, "Map" is never
					// added and the lookup throws.
					csPlayerInfoManager.GetInstance().SetQuestInfo(mSelectIndex, "Map", mSelectQuest["Map"]);
					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
				}

				string info = LO.UILabelString("Text_1_218");
				info = info.Replace("[VALUE]", mSelectQuest["Count"]);
				mInfoLabel.text += info;
				mMoneyType.spriteName = "Ui_Icon_Gold";
				mRewardLabel.text = "[FFF9D4FF]" + mSelectQuest["RewardValue"];
				mRewardType = "Gold";
				mRewardValue = mSelectQuest["RewardValue"];
			}
			else if(mSelectQuest["Type"] == "Middle")
			{
				if(!mSelectQuest.ContainsKey("Key") || 
					!mSelectQuest.ContainsKey("EnemyKey") ||
					!mSelectQuest.ContainsKey("RewardValue") ||
					!mSelectQuest.ContainsKey("Count"))
				{
					ButtonActionGiveUpOk();
					return;
				}

				mMiddleSprite.gameObject.SetActive(true);
				mMonsterSprite.gameObject.SetActive(false);
				string key = mSelectQuest["Key"];
				key = key.Replace("Middle", string.Empty);
				mMiddleSprite.spriteName = "Icon_Middle_" + key;

				if(mSelectQuest.ContainsKey("Map"))
				{
					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
				}
				else
				{
					// The stored EnemyKey is replaced by the "Quest" table's EnemyKey for it, and
					// that value is saved back, so this runs only once per quest.
					mSelectQuest["EnemyKey"] = csGameInfoController.GetInstance().GetItemXmlInfo("Quest", mSelectQuest["EnemyKey"], "EnemyKey");
					csPlayerInfoManager.GetInstance().SetQuestInfo(mSelectIndex, "EnemyKey", mSelectQuest["EnemyKey"]);

					Dictionary<string, Dictionary<string, string>> tMapData = csPlayerInfoManager.GetInstance().GetXmlData("Map");
					foreach(string pKey in tMapData.Keys)
					{
						string tBossComing = tMapData[pKey]["BossComing"];
						if(tBossComing != "NULL")
						{
							if(mSelectQuest["EnemyKey"] == tBossComing)
							{
								string tMapName = pKey.Replace("Map_", string.Empty);
								tMapName = tMapName.Replace("_", "-");
								mSelectQuest.Add("Map", tMapName);
								break;
							}
						}
					}

					key = mSelectQuest["Key"];
					key = key.Replace("Middle", string.Empty);
					mMiddleSprite.spriteName = "Icon_Middle_" + key;
					csPlayerInfoManager.GetInstance().SetQuestInfo(mSelectIndex, "Map", mSelectQuest["Map"]);
					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
				}

				string info = LO.UILabelString("Text_1_218");
				info = info.Replace("[VALUE]", mSelectQuest["Count"]);
				mInfoLabel.text += info;

				// Middle quests pay gems only when RewardType is "Gem". Any other value pays
				// honor.
				if(mSelectQuest["RewardType"] == "Gem")
				{
					mMoneyType.spriteName = "Ui_Icon_Dia";
					mRewardLabel.text = "[50ECFFFF]" + mSelectQuest["RewardValue"];
					mRewardType = "Gem";
					mRewardValue = mSelectQuest["RewardValue"];
				}
				else
				{
					mMoneyType.spriteName = "Ui_Icon_Badge";
					mRewardLabel.text = "[FFF9D4FF]" + mSelectQuest["RewardValue"];
					mRewardType = "Honor";
					mRewardValue = mSelectQuest["RewardValue"];
				}
			}
		}
	}

	public void ButtonActionGet()
	{
		if(mSelectQuest != null)
		{
			int count = int.Parse(mSelectQuest["CurrentCount"]);
			int maxCount = int.Parse(mSelectQuest["Count"]);

			if(count >= maxCount)
			{
				// The reward is added to the item named "Current" + mRewardType, so mRewardType
				// must match an item suffix such as "Gold", "Honor" or "Gem".
				csCashItemInfoManager.GetInstance().AddItemCount("Current" + mRewardType, mRewardValue);
				mMainController.RefreshCharge();

				// The quest is removed before the popup is rebuilt, so the list and right page see
				// the new count.
				csPlayerInfoManager.GetInstance().RemoveQuestInfo(mSelectIndex);
				ShowQuestPopup();

				// Each claimed daily quest adds one to week quest "6".
				csWeekQuestController.GetInstance().SetQuestCount("6", 1);
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_221"), 3.0f);
			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_326"), 3.0f);
		}
	}

	public void ButtonActionGiveUp()
	{
		int tCount = csPlayerInfoManager.GetInstance().GetQuestCount();

		if(tCount > 0)
			mGiveUpPopup.SetActive(true);
	}

	/// <summary>
	/// Giving up refunds one quest charge and removes the selected slot. It is also used to discard
	/// quests with missing data.
	/// </summary>
	public void ButtonActionGiveUpOk()
	{
		int tCount = csPlayerInfoManager.GetInstance().GetQuestCount();
		
		if(tCount > 0)
		{
			csCashItemInfoManager.GetInstance().AddItemCount("QuestCount", "1");
			csPlayerInfoManager.GetInstance().RemoveQuestInfo(mSelectIndex);
			ShowQuestPopup();
			mGiveUpPopup.SetActive(false);
		}
	}

	public void ButtonActionGiveUpNo()
	{
		mGiveUpPopup.SetActive(false);
	}

	public override void ButtonActionClose()
	{
		// Closing while the give-up dialog is open only closes that dialog, not the popup.
		if(mGiveUpPopup.activeSelf)
		{
			ButtonActionGiveUpNo();
		}
		else
		{
			mMainController.mPopupState = false;
			mMainController.mPopupController.ResetState();
			Destroy(this.gameObject);
		}
	}

	public void ButtonActionDailyOn()
	{
		mDailyObj.SetActive(true);
		mWeekObj.SetActive(false);
		mDailyOnObj.SetActive(true);
		mWeekOnObj.SetActive(false);

		// Reset
		ShowQuestPopup();
	}

	public void ButtonActionWeekOn()
	{
		mDailyObj.SetActive(false);
		mWeekObj.SetActive(true);
		mDailyOnObj.SetActive(false);
		mWeekOnObj.SetActive(true);
		mWeekController.RefreshList(true);
	}
}

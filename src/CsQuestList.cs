/*
 * Drives one quest slot in the quest popup. RefreshList reads from secure storage whether the slot
 * is opened. A closed slot shows its price, an opened slot without a quest shows the disabled
 * view, and a slot with a quest shows progress and target info by quest type. The resulting state
 * decides what the list button does, and the open button spends gems to open a slot and reloads
 * the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class csQuestList : MonoBehaviour
{

    public csQuestPopupController mQuestControlelr;
 
    public GameObject mLockObj;
    public GameObject mUnLockObj;

    public UILabel mPriceLabel;

    public GameObject mDisableObj;                      //비활성화 퀘스트 리스트
    public GameObject mEnableObj;                       //활성화 퀘스트 리스트

    public GameObject mCompleteObj;
    public UIProgressBar mCompleteProgress;
    public UILabel mCompleteCountLabel;

    public GameObject mIngObj;             
    public UIProgressBar mIngProgress;
    public UILabel mIngCountLabel;

    public UISprite mMonsterSprite;
    public UISprite mMiddleSprite;

    public UILabel mInfoLabel;
    private int mQuestIndex = 0;                        //퀘스트 리스트 인덱스
    /// <summary>
    /// Set from outside; it drives both the slot price and which slot the open button unlocks.
    /// </summary>
    public int mOpenCount = 0;

    Dictionary<string, string> mInfo = new Dictionary<string,string>();

    /// <summary>
    /// Holds "Complete", "Ing", "Open" or "Close" after RefreshList, and is empty before the first
    /// refresh.
    /// </summary>
    private string mState = string.Empty;               // 퀘스트 리스트 상태
    private int mPrice = 10;

    //리스트 상태 정리
    public void 
        RefreshList(int _index, string _state = "N")
    {
        mQuestIndex = _index;

        // Only the stored value "Y" counts as opened; any other value, empty included, shows the
        // slot as locked.
        string _pointState = csPlayerSecure.GetInstance().GetString("QuestSlotOpen_" + _index.ToString());

        if(_pointState == "Y")
        {
            mLockObj.SetActive(false);
            mUnLockObj.SetActive(true);

            if(_state == "Y")
            {
                mEnableObj.SetActive(true);
                mDisableObj.SetActive(false);
                mInfo = csPlayerInfoManager.GetInstance().GetQuestInfo(mQuestIndex);

                int currentCount = int.Parse(mInfo["CurrentCount"]);
                int maxCount    = int.Parse(mInfo["Count"]);

                // A quest counts as complete once the current count reaches the target, for
                // example 10/10 or 12/10.
                if(currentCount >= maxCount)
                {
                    
                    mState = "Complete";
                    mCompleteObj.SetActive(true);
                    mIngObj.SetActive(false);

                    mCompleteCountLabel.text = currentCount.ToString() + "/" + maxCount.ToString();
                    mCompleteProgress.value = 1f;
                }
                else
                {
                    mState = "Ing";
                    mCompleteObj.SetActive(false);
                    mIngObj.SetActive(true);

                    mIngCountLabel.text = currentCount.ToString() + "/" + maxCount.ToString();
                    // Casting to float keeps the fraction, so 3 of 10 gives 0.3 rather than
                    // integer 0.
                    mIngProgress.value = (float)currentCount / (float)maxCount;
                }



                //현재 퀘스트 타입에 따른 정보 보여주기.
                if (mInfo["Type"] == "Wave")
                {
                    mMiddleSprite.gameObject.SetActive(false);
                    mMonsterSprite.gameObject.SetActive(true);
                    mMonsterSprite.spriteName = "Ui_Icon_Tower";
                   
                    string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

                    if (currentLanguage == string.Empty) currentLanguage = "kr";

                    string str = LO.UILabelString("Text_1_145") ;       //현재웨이브

                    mInfoLabel.text = maxCount.ToString() + str + " Clear";
                }
                else if (mInfo["Type"] == "Monster")
                {
                    mMiddleSprite.gameObject.SetActive(false);
                    mMonsterSprite.gameObject.SetActive(true);

                    string temName = mInfo["EnemyKey"];
                    // Stripping "Monster" gives the icon suffix, so a key "Monster12" gives
                    // "Icon_Monster_12".
                    temName = temName.Replace("Monster", string.Empty);

                    mMonsterSprite.spriteName = "Icon_Monster_" + temName;

                    string str = LO.UILabelString("Text_1_218");        // 처치 

                    // [VALUE] in the localized text is replaced by the target count.
                    str = str.Replace("[VALUE]", maxCount.ToString());

                    mInfoLabel.text = str;
                }
                else if (mInfo["Type"] == "Middle")
                {
                    mMiddleSprite.gameObject.SetActive(true);
                    mMonsterSprite.gameObject.SetActive(false);

                    // The map is resolved once and then stored with the quest, so later refreshes
                    // find "Map" and skip this lookup.
                    if (!mInfo.ContainsKey("Map"))
                    {
                        // The enemy key is first replaced by the Quest XML's EnemyKey for it, and
                        // that value is saved back to the quest info.
                        mInfo["EnemyKey"] = csGameInfoController.GetInstance().GetItemXmlInfo("Quest", mInfo["EnemyKey"], "EnemyKey");
                        csPlayerInfoManager.GetInstance().SetQuestInfo(mQuestIndex, "EnemyKey", mInfo["EnemyKey"]);

                        Dictionary<string, Dictionary<string, string>> mapProfile = csPlayerInfoManager.GetInstance().GetXmlData("Map");

                        foreach (string _temIndex in mapProfile.Keys)
                        {
                            string temKey = mapProfile[_temIndex]["BossComing"];

                            // The first map whose BossComing equals the enemy key supplies the map
                            // text, so a key "Map_2_3" becomes "2-3". Entries with "NULL" are
                            // skipped.
                            if (temKey != "NULL" && mInfo["EnemyKey"] == temKey)
                            {
                                string temMap = _temIndex.Replace("Map_", string.Empty);
                                temMap = temMap.Replace("_", "-");
                                mInfo.Add("Map", temMap);
                                break;
                            }
                        }
                        csPlayerInfoManager.GetInstance().SetQuestInfo(mQuestIndex, "Map", mInfo["Map"]);
                        mInfoLabel.text = "< " + mInfo["Map"] + " >  ";

                    }

                    string temName = mInfo["Key"];
                    // The Middle icon suffix comes from the quest's own Key, not from its enemy
                    // key.
                    temName = temName.Replace("Middle", string.Empty);

                    mMiddleSprite.spriteName = "Icon_Middle_" + temName;

                    string str = LO.UILabelString("Text_1_218");        // 처치 

                    str = str.Replace("[VALUE]", maxCount.ToString());

                    mInfoLabel.text = str;
                }


            }
            else
            {
                mState = "Open";
                mEnableObj.SetActive(false);
                mDisableObj.SetActive(true);
            }

        }
        else
        {
            mState = "Close";
            mLockObj.SetActive(true);
            mUnLockObj.SetActive(false);
            RefreshSlotPrice();
        }
    }

    //슬롯 가격
    private void
        RefreshSlotPrice()
    {
        // The price grows by 10 for each opened slot beyond the first, so mOpenCount 3 gives (3 -
        // 1) * 10 = 20.
        int temCount = mOpenCount - 1;

        mPrice = temCount * 10;

        mPriceLabel.text = mPrice.ToString();

    }

    //리스트 버튼 액션
    public void
        ButtonActionList()
    {

        if (mState == "Complete" || mState == "Ing")
        {
            mQuestControlelr.RefreshRightPage(mQuestIndex, "Y");
        }
        else if (mState == "Open")
        {
            mQuestControlelr.mMainController.ShowSysMessage(LO.UILabelString("Text_1_241"), 3f);      // 클리어 시 오픈됩니다.
        }
        else if (mState == "Close")
        {
            mQuestControlelr.mMainController.ShowSysMessage(LO.UILabelString("Text_1_240"), 3f);      // 슬롯을 유료로 오픈해주세요

        }

    }

    //슬롯 오픈 버튼 액션.
    public void
        ButtonActionSlotOpen()
    {
		// Nothing happens unless the network check passes.
		if (csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			int currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

			// The price is read back from the label set by RefreshSlotPrice, so that label must
			// hold a plain integer.
			int slotCount = int.Parse(mPriceLabel.text);

			if (currentGem >= slotCount)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", slotCount.ToString(), false);
				// The slot opened is the one after mOpenCount, not necessarily this list's own
				// index.
				csPlayerSecure.GetInstance().SetString("QuestSlotOpen_" + (mOpenCount + 1).ToString(), "Y");

				// Gems are deducted and the slot flag is saved before the charge display and the
				// popup are refreshed.
				mQuestControlelr.mMainController.RefreshCharge();
				mQuestControlelr.ShowQuestPopup();
			}
			else
			{
				mQuestControlelr.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
			}
		}
    }
}

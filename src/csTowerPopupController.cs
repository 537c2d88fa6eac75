/*
 * Runs the tower entry and clear popup for three modes. Wave is the default, mTreeState selects
 * tree and mGoldTopState selects gold top. Each mode reads and writes its own csPlayerSecure keys
 * for stage, current HP, remaining entries and an all-clear flag. The start view shows the floor,
 * the HP bar and the remaining entries out of 3. Entering spends one entry and starts the battle
 * through the enemy controller. The clear view pays out the banked gem and honor rewards. In wave
 * mode, paying gems opens a confirmation popup whose "TowerClearYes" reply comes back to Listener
 * and resets the wave run.
 */
using System.Collections.Generic;
using UnityEngine;

public class csTowerPopupController : csPopupBase 
{
    public GameObject mClearObj = null;
    public GameObject mStartObj = null;

    public UILabel mFloorLabel = null;

    public UILabel mHpLabel = null;
    public UILabel mMaxHpLabel = null;

    public UISlider mHpProgresBar = null;

    public UILabel mEnterCountLabel = null;
    public UILabel mGemEnterCountLabel = null;

    public UILabel mClearFloorLabel = null;
    public UILabel mHonorLabel = null;
    public UILabel mGemLabel = null;

    /// <summary>
    /// Mode flags that ShowStartPopup, ButtonActionEnter and the quest update read, so set them
    /// before calling those methods. ShowClearPopup picks its table from its own parameters.
    /// </summary>
    public bool mTreeState = false;

    public bool mGoldTopState = false;

    /// <summary>
    /// Gem cost of restarting the wave run, computed as 100 + 50 per earlier restart.
    /// </summary>
    private int mClearGemPrice = 100;

    public override void ButtonActionClose()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        // Clears the main controller's popup flag and popup controller state before the popup is
        // destroyed.
        if (mMainController != null)
        {
            mMainController.mPopupState = false;
        }
        mMainController.mPopupController.ResetState();

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Shows the clear view, updates wave quests and pays out the rewards banked during the run.
    /// The banked values are zeroed afterwards, so a second call pays "0".
    /// </summary>
    public void ShowClearPopup(bool _christmas = false, bool _gold = false)
    {
        mClearObj.SetActive(true);
        mStartObj.SetActive(false);

        string tempString = string.Empty;
        Dictionary<string, string> waveTable = null;

        if (_christmas)
        {
            tempString = csPlayerSecure.GetInstance().GetString("TreeStage");
        }
        else if (_gold)
        {
            tempString = csPlayerSecure.GetInstance().GetString("GoldTopStage");
        }
        else
        {
            tempString = csPlayerSecure.GetInstance().GetString("WaveStage");
        }
        // Stages are stored as "Wave_N". An empty value after removing the prefix counts as floor
        // 1.
        tempString = tempString.Replace("Wave_", string.Empty);
        if (tempString == string.Empty)
            tempString = "1";

        if (_christmas)
        {
            waveTable = csPlayerInfoManager.GetInstance().GetXmlData("Tree", tempString);
        }
        else if (_gold)
        {
            waveTable = csPlayerInfoManager.GetInstance().GetXmlData("Gold", tempString);
        }
        else
        {
            waveTable = csPlayerInfoManager.GetInstance().GetXmlData("Wave", tempString);
        }
        mClearFloorLabel.text = tempString + LO.UILabelString("Text_1_145");

        string getGem = csPlayerSecure.GetInstance().GetString("WaveGetGem");
        getGem = getGem.Replace("Count_", string.Empty);
        if (getGem == string.Empty)
            getGem = "0";
        mGemLabel.text = getGem;

        string honor = csPlayerSecure.GetInstance().GetString("WaveGetHonor");
        honor = honor.Replace("Count_", string.Empty);
        if (honor == string.Empty)
            honor = "0";
        mHonorLabel.text = honor;

        // Quest progress moves only in wave mode. Each incomplete "Wave" quest has its
        // CurrentCount replaced, not increased, by the floor just cleared.
        if (!mTreeState && !mGoldTopState)
        {
            int questCount = csPlayerInfoManager.GetInstance().GetQuestCount();
            for (int i = 0; i < questCount; i++)
            {
                string type = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Type");
                if (type == "Wave")
                {
                    int targetCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Count"));
                    int currentCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "CurrentCount"));

                    if (currentCount < targetCount)
                    {
                        // int.Parse throws if a quest count or the floor is not an integer. For
                        // example, target 10, current 7 and floor "10" store 10 and show the quest
                        // marker.
                        currentCount = int.Parse(tempString);
                        csPlayerInfoManager.GetInstance().SetQuestInfo(i, "CurrentCount", tempString);

                        if (currentCount >= targetCount && mMainController.mPopupController != null && 
                            mMainController.mPopupController.mQuestNewObj != null)
                        {                                
                            mMainController.mPopupController.mQuestNewObj.SetActive(true);
                        }
                    }
                }
            }
        }

        // The rewards are credited before the stored values are reset, so they must be read above
        // before this point.
        csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", getGem, false);
        csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", honor, false);

        csPlayerSecure.GetInstance().SetString("WaveGetGem", "Count_0");
        csPlayerSecure.GetInstance().SetString("WaveGetHonor", "Count_0");

        mMainController.RefreshCharge();
    }

    public void ButtonActionClearEnd()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        mMainController.mEnemyCreateController.WaveMapEnd();
       
        ButtonActionClose();
    }

    /// <summary>
    /// Shows the start view for the current mode: restart gem price (wave mode only), floor, HP bar
    /// and remaining entries.
    /// </summary>
    public void ShowStartPopup() 
    {
        mClearObj.SetActive(false);
        mStartObj.SetActive(true);

        if (!mTreeState && !mGoldTopState)
        {
            string tempClearCount = csPlayerSecure.GetInstance().GetString("WaveClearCount");
            tempClearCount = tempClearCount.Replace("Count_", string.Empty);
            if (tempClearCount == string.Empty)
                tempClearCount = "0";

            int clearCount = int.Parse(tempClearCount);
            // For example, "Count_2" gives 100 + 50 × 2 = 200. The value in mGemEnterCountLabel is
            // what ButtonActionGemEnter and Listener parse later.
            mClearGemPrice = 100 + (50 * clearCount);
            mGemEnterCountLabel.text = mClearGemPrice.ToString();
        }        

        string tempString = string.Empty;
        if (mTreeState)
        {
            tempString = csPlayerSecure.GetInstance().GetString("TreeStage");
        }
        else if (mGoldTopState)
        {
            tempString = csPlayerSecure.GetInstance().GetString("GoldTopStage");
        }
        else
        {
            tempString = csPlayerSecure.GetInstance().GetString("WaveStage");
        }
        tempString= tempString.Replace("Wave_", string.Empty);
		if (tempString == string.Empty)
            tempString = "1";

        Dictionary<string, string> waveTable = null;
        if (mTreeState)
        {
            waveTable = csPlayerInfoManager.GetInstance().GetXmlData("Tree", tempString);
        }
        else if (mGoldTopState)
        {
            waveTable = csPlayerInfoManager.GetInstance().GetXmlData("Gold", tempString);
        }
        else
        {
            waveTable = csPlayerInfoManager.GetInstance().GetXmlData("Wave", tempString);
        }        
        mFloorLabel.text = tempString + LO.UILabelString("Text_1_145") + " " + LO.UILabelString("Text_1_146");

        string currentHp = string.Empty;
        if (mTreeState)
        {
            currentHp = csPlayerSecure.GetInstance().GetString("TreeCurrentHp");
        }
        else if (mGoldTopState)
        {
            currentHp = csPlayerSecure.GetInstance().GetString("GoldTopCurrentHp");
        }
        else
        {
            currentHp = csPlayerSecure.GetInstance().GetString("CastleCurrentHp");
        }
        // An empty stored HP, after removing "Hp_", means full HP, taken from the floor table's
        // "Hp" entry.
        currentHp = currentHp.Replace("Hp_", string.Empty);
        if (currentHp == string.Empty)
            currentHp = waveTable["Hp"];

        mHpLabel.text = currentHp;
        mMaxHpLabel.text = "/" + waveTable["Hp"];

        float current = float.Parse(currentHp);
        float max = float.Parse(waveTable["Hp"]);

        // For example, a current HP of "450" against a table Hp of "600" fills the bar to 0.75.
        // float.Parse throws on non-numeric text.
        mHpProgresBar.value = current / max;

        string tempEnterCount = string.Empty;
        if (mTreeState)
        {
            tempEnterCount = csPlayerSecure.GetInstance().GetString("TreeEnterCount");
        }
        else if (mGoldTopState)
        {
            tempEnterCount = csPlayerSecure.GetInstance().GetString("GoldTopEnterCount");
        }
        else
        {
            tempEnterCount = csPlayerSecure.GetInstance().GetString("WaveEnterCount");
        }
        tempEnterCount = tempEnterCount.Replace("Count_", string.Empty);
        // A missing entry count defaults to the full 3.
        if (tempEnterCount == string.Empty) 
            tempEnterCount = "3";

        mEnterCountLabel.text = LO.UILabelString("Text_1_20") + " (" + tempEnterCount + "/3)";
    }
    //=====================================================
    private bool CheckNetwork()
    {
        // Any state other than local-area or carrier data, such as NotReachable, returns false.
        bool isOk = false;

        NetworkReachability state = Application.internetReachability;
        switch (state)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                isOk = true;
                break;
            
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                isOk = true;
                break;
        }

        return isOk;
    }

    /// <summary>
    /// Checked in order: a mode that is fully cleared shows that mode's message, then no network
    /// shows a message, then zero entries shows a message. Otherwise one entry is spent and the
    /// battle starts.
    /// </summary>
    public void ButtonActionEnter()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        string strClearAll = string.Empty;

        if (mTreeState)
        {
            strClearAll = csPlayerSecure.GetInstance().GetString("TreeStageAllClear");
        }
        else if (mGoldTopState)
        {
            strClearAll = csPlayerSecure.GetInstance().GetString("GoldTopStageAllClear");
        }
        else
        {
            strClearAll = csPlayerSecure.GetInstance().GetString("WaveStageAllClear");
        }

        if (strClearAll != "Y")
        {
            if (CheckNetwork())
            {
                string temp = string.Empty;
                if (mTreeState)
                {
                    temp = csPlayerSecure.GetInstance().GetString("TreeEnterCount");
                }
                else if (mGoldTopState)
                {
                    temp = csPlayerSecure.GetInstance().GetString("GoldTopEnterCount");
                }
                else
                {
                    temp = csPlayerSecure.GetInstance().GetString("WaveEnterCount");
                }
                temp = temp.Replace("Count_", string.Empty);

                if (temp == string.Empty)
                    temp = "3";

                int count = int.Parse(temp);
                if (count > 0)
                {
                    // For example, "Count_1" is saved as "Count_0", and the next attempt is
                    // refused by the count > 0 check.
                    count--;

                    if (mTreeState)
                    {
                        csPlayerSecure.GetInstance().SetString("TreeEnterCount", "Count_" + count.ToString());
                    }
                    else if (mGoldTopState)
                    {
                        csPlayerSecure.GetInstance().SetString("GoldTopEnterCount", "Count_" + count.ToString());
                    }
                    else
                    {
                        csPlayerSecure.GetInstance().SetString("WaveEnterCount", "Count_" + count.ToString());
                    }
                    
                    // The entry count is saved before the battle starts and the popup closes.
                    mMainController.mEnemyCreateController.EnterCastleBattle();

                    ButtonActionClose();
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_147"), 3.0f);
                }
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
            }
        }
        else
        {
            if (!mTreeState && !mGoldTopState)
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_395"), 3.0f);
            }
            else if (mTreeState)
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_556"), 3.0f);
            }
            else if (mGoldTopState)
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_795"), 3.0f);
            }
        }
    }

    /// <summary>
    /// Handles the confirmation popup's "TowerClearYes" reply. Any other tag, including
    /// "TowerClearNo", does nothing.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "TowerClearYes")
        {
            if (csTimerCheckedUtill.GetInstance().CheckNetwork())
            {
                // The price is read back from the label that ShowStartPopup filled.
                int val = int.Parse(mGemEnterCountLabel.text);

                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", val.ToString(), false);
                mMainController.RefreshCharge();

                string temp = csPlayerSecure.GetInstance().GetString("WaveClearCount");
                temp = temp.Replace("Count_", string.Empty);

                if (temp == string.Empty)
                    temp = "0";

                int count = int.Parse(temp);
                // Raising the restart count makes the next restart cost 50 more.
                count++;

                csPlayerSecure.GetInstance().SetString("WaveClearCount", "Count_" + count.ToString());

                // ========================================

                csPlayerSecure.GetInstance().SetString("WaveStage", "Wave_1");
                // Resets only the wave keys to a fresh run: floor 1, 3 entries, floor 1's table
                // HP, no banked rewards and no all-clear flag. The mode flags are not checked
                // here.
                csPlayerSecure.GetInstance().SetString("WaveEnterCount", "Count_3");

                Dictionary<string, string> waveTable = csPlayerInfoManager.GetInstance().GetXmlData("Wave", "1");
                csPlayerSecure.GetInstance().SetString("CastleCurrentHp", waveTable["Hp"]);

                csPlayerSecure.GetInstance().SetString("WaveGetGem", "Count_0");
                csPlayerSecure.GetInstance().SetString("WaveGetHonor", "Count_0");

                csPlayerSecure.GetInstance().SetString("WaveStageAllClear", "N");

                // Redraws the start view so it shows the new price and the reset run.
                ShowStartPopup();
            }
        }
    }

    /// <summary>
    /// Opens a confirmation popup only if the current gem count covers the price shown. The gems
    /// are charged later, in Listener, after confirmation.
    /// </summary>
    public void ButtonActionGemEnter()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");

            int currentCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            int buyCount = int.Parse(mGemEnterCountLabel.text);
            if (currentCount >= buyCount)
            {
                GameObject uiObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                uiObj.transform.parent = mMainController.mAnchor_Center;
                uiObj.transform.position = Vector3.zero;
                uiObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);                
                uiObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "TowerClearYes", "TowerClearNo", false);

                // The new popup is stored in the first empty slot of mPopupBase_1 to mPopupBase_3.
                // If all three are taken, it is not stored anywhere.
                if (mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mMainController.mPopupController.mPopupBase_1 = uiObj.GetComponent<csSlotBuyPopup>();
                }
                else if (mMainController.mPopupController.mPopupBase_2 == null)
                {
                    mMainController.mPopupController.mPopupBase_2 = uiObj.GetComponent<csSlotBuyPopup>();
                }
                else if (mMainController.mPopupController.mPopupBase_3 == null)
                {
                    mMainController.mPopupController.mPopupBase_3 = uiObj.GetComponent<csSlotBuyPopup>();
                }
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f);
            }
        }
    }

    // 디버깅
    public void ButtonActionTestClear()
    {
        // Puts the tree mode back to a fresh run, with 3 entries, floor 1 and that floor's table
        // HP, then redraws the start view.
        csPlayerSecure.GetInstance().SetString("TreeEnterCount", "Count_3");        
        csPlayerSecure.GetInstance().SetString("TreeStageAllClear", "N");
        csPlayerSecure.GetInstance().SetString("TreeStage", "Wave_1");

        Dictionary<string, string> waveTable = csPlayerInfoManager.GetInstance().GetXmlData("Tree", "1");
        csPlayerSecure.GetInstance().SetString("TreeCurrentHp", waveTable["Hp"]);

        ShowStartPopup();
    }

    /// <summary>
    /// Resets the gold-top keys the same way as the tree reset above, but does not redraw the
    /// popup.
    /// </summary>
    public void ButtonActionGoldTopCountReset()
    {
        csPlayerSecure.GetInstance().SetString("GoldTopStage", "Wave_1");
        csPlayerSecure.GetInstance().SetString("GoldTopEnterCount", "Count_3");

        Dictionary<string, string> waveTable = csPlayerInfoManager.GetInstance().GetXmlData("Gold", "1");
        csPlayerSecure.GetInstance().SetString("GoldTopCurrentHp", waveTable["Hp"]);
        
        csPlayerSecure.GetInstance().SetString("GoldTopStageAllClear", "N");
    }
}

/*
 * Fills the hero button list from csPlayerInfoManager's hero records and keeps the die-time
 * counters of dead heroes in step with the server clock. RefreshList runs on each enable. It
 * writes one hero into each button, links heroes marked "Battle" to their live csHeroBase objects
 * in both directions, and then shows unlocked empty slots and one SlotOpen slot after them.
 * DieServerTime updates the "DieTimeIng_<key>" counters from each hero's DieServerTime baseline,
 * and DieTimeRefresh clears the mServerTimeState flag on every button.
 */
using System.Collections.Generic;
using UnityEngine;

public class csHeroButtonController : MonoBehaviour
{
    public List<csHeroButtonDragDrop> mListButton = new List<csHeroButtonDragDrop>();
    /// <summary>
    /// Cached hero records, reloaded at the start of RefreshList and DieServerTime.
    /// </summary>
    List<Dictionary<string, string>> mHeroInfo = new List<Dictionary<string, string>>();
    public csMainGameController mMainController;
    public csEnemyCreateController mEnemyController;
    public csDragonMapController mDragonMapController;
    public UILabel mCountLabel;
    public UIScrollView mScrollView;

    void OnEnable()
    {
        mScrollView.SetDragAmount(0, 0, false);
        RefreshList(false);
    }

    public void DieTimeRefresh()
    {
        for (int i = 0; i < mListButton.Count; i++)
        {
            mListButton[i].mServerTimeState = false;
        }
    }

    public void RefreshList(bool _add = false)
    {
        mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo();
        // The slot count is stored as "Count_N"; the prefix is stripped for the "(heroes/slots)"
        // label and for int.Parse below.
        string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
        _slotCount = _slotCount.Replace("Count_", string.Empty);
        mCountLabel.text = "(" + mHeroInfo.Count.ToString() + "/" + _slotCount + ")";
        List<GameObject> _listHeroObj = new List<GameObject>();
        // Live hero objects come from the enemy controller if it is set, otherwise from the dragon
        // map controller; with neither, only the wanted controller can supply links.
        if (mEnemyController != null)
        {
            _listHeroObj = mEnemyController.mHeroObj;
        }
        else if (mDragonMapController != null)
        {
            _listHeroObj = mDragonMapController.mHeroList;
        }
        List<int> _listSort = new List<int>();
        List<int> _price = new List<int>();
        List<int> _count = new List<int>();
        int _sort = 0;
        for (int i = 0; i < mListButton.Count; i++)
        {
            mListButton[i].InvokeReset();
            mListButton[i].mListIndex = i;
            // _sort equals i while i is below the hero count, because each hero branch advances it
            // once, and it stays at the hero count afterward; with _add, a hero button's old link
            // is cleared before the button is filled again.
            if (_add)
            {
                mListButton[_sort].mHeroBase = null;
            }
            if (mHeroInfo.Count > i)
            {
                mListButton[i].gameObject.SetActive(true);
                string _DicBattle = mHeroInfo[i]["BattleState"];
                if (_DicBattle != "Battle")
                {
                    mListButton[_sort].mHeroInfo = mHeroInfo[i];
                    mListButton[_sort].mIndex = i;
                    mListButton[_sort].mKey = mHeroInfo[i]["Key"];
                    mListButton[_sort].RefreshInfo();
                    ++_sort;
                }
                else if (mHeroInfo[i]["BattleState"] == "Battle")
                {
                    // A later match overwrites an earlier one; the matched object gets its list
                    // position and its button, so each side points at the other.
                    for (int k = 0; k < _listHeroObj.Count; k++)
                    {
                        csHeroBase Hb = _listHeroObj[k].GetComponent<csHeroBase>();
                        if (Hb.mHeroKey == mHeroInfo[i]["Key"])
                        {
                            mListButton[_sort].mHeroBase = Hb;
                            Hb.mIndex = i;
                            Hb.mHeroButton = mListButton[_sort];
                        }
                    }
                    if (mMainController.mWantedController != null)
                    {
                        List<GameObject> Herolist = mMainController.mWantedController.mHeroObj;
                        for (int k = 0; k < Herolist.Count; k++)
                        {
                            csHeroBase Hb = Herolist[k].GetComponent<csHeroBase>();
                            if (Hb.mHeroKey == mHeroInfo[i]["Key"])
                            {
                                mListButton[_sort].mHeroBase = Hb;
                                Hb.mIndex = i;
                                Hb.mHeroButton = mListButton[_sort];
                            }
                        }
                    }
                    mListButton[_sort].mHeroInfo = mHeroInfo[i];
                    mListButton[_sort].mIndex = i;
                    mListButton[_sort].mKey = mHeroInfo[i]["Key"];
                    mListButton[_sort].RefreshInfo();
                    ++_sort;
                }

            }
            else
            {
                // Buttons past the heroes become slots: with 3 heroes, slot count 5 and no saved
                // slot flags, buttons 3 and 4 become empty slots saved as "Y", and button 5 shows
                // SlotOpen.
                int _SlotCount = int.Parse(_slotCount);
                string _slotState = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + i.ToString());
                if (_slotState == string.Empty || _slotState == "N")
                {
                    if (_SlotCount > i)
                    {
                        csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_" + i.ToString(), "Y");
                        mListButton[i].gameObject.SetActive(true);
                        mListButton[i].EmptySlot();
                    }
                    else
                    {
                        mListButton[i].gameObject.SetActive(true);
                        mListButton[i].SlotOpen();
                        // Only the first locked slot is shown; buttons after it keep whatever
                        // active state they already had.
                        break;
                    }
                }
                else
                {
                    // A slot already saved as "Y" stays an empty slot even if it lies past the
                    // current slot count.
                    mListButton[i].gameObject.SetActive(true);
                    mListButton[i].EmptySlot();
                }
            }
        }
    }

    public void DieServerTime()
    {
        mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo();
        for (int i = 0; i < mHeroInfo.Count; i++)
        {
            if (mHeroInfo[i]["BattleState"] == "Die")
            {
                string _heroKey = mHeroInfo[i]["Key"];
                // First pass after death: the baseline is stored as server time minus the counter
                // already counted, so a server time of 1000 and a counter of 30 give 970.
                if (mHeroInfo[i]["DieServerTime"] == "0")
                {
                    string _currentTime = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + _heroKey);
                    _currentTime = _currentTime.Replace("Time_", string.Empty);
                    if (_currentTime == string.Empty)
                    {
                        _currentTime = "0";
                    }
                    int _currentTimeValue = int.Parse(_currentTime);
                    int _currentServerTimeValue = csTimerCheckedUtill.GetInstance().GetTime();
                    _currentServerTimeValue -= _currentTimeValue;
                    csPlayerInfoManager.GetInstance().SetHeroInfo(i, "DieServerTime", _currentServerTimeValue.ToString(),false);
                }
                else
                {
                    string _currentTime = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + _heroKey);
                    _currentTime = _currentTime.Replace("Time_", string.Empty);
                    if (_currentTime == string.Empty)
                    {
                        _currentTime = "0";
                    }
                    int _currentTimeValue = int.Parse(_currentTime);
                    int _currentServerTimeValue = csTimerCheckedUtill.GetInstance().GetTime();
                    int _serverTimeValue = int.Parse(mHeroInfo[i]["DieServerTime"]);
                    // Later passes raise the counter to server time minus baseline and never lower
                    // it: with baseline 970 and counter 30, server time 1100 gives 100 and the
                    // counter becomes 130, while a server time of 990 leaves it at 30.
                    _currentServerTimeValue -= _serverTimeValue;
                    _currentServerTimeValue -= _currentTimeValue;
                    if (_currentServerTimeValue > 0)
                    {
                        _currentTimeValue += _currentServerTimeValue;
                    }
                    csPlayerSecure.GetInstance().SetString("DieTimeIng_" + _heroKey, "Time_" + _currentTimeValue.ToString());


                }


            }
        }
    }

}

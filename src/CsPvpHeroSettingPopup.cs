/*
 * Runs the PVP hero setup popup. ShowPopup takes the current set-hero list, and RefreshList
 * rebuilds the title count out of 9, the owned-hero grid with selection marks, and the set-hero
 * slots. Picking a hero in the grid goes through HeroSet, which copies that hero's fields into a
 * new dictionary for the controller. A "SubHero" event removes a set hero by slot. Closing saves
 * through the controller only when it reports at least one hero.
 */
using UnityEngine;
using System.Collections.Generic;



public class csPvpHeroSettingPopup : csEventReceiver
{
    public csPvpEnterController                 mController;
    public UILabel                              mTitleLabel;

    public List<csPvpHeroSettingList>           mHeroList   = new List<csPvpHeroSettingList>();
    public List<csPvpHeroServerList>            mServerList = new List<csPvpHeroServerList>();


    /// <summary>
    /// mHeroInfo is the player's full hero list, indexed the same way as the mHeroList cells. In
    /// mSetHeroInfo, null or empty entries are empty slots.
    /// </summary>
    List<Dictionary<string, string>>            mHeroInfo       = new List<Dictionary<string, string>>();
    List<Dictionary<string, string>>            mSetHeroInfo    = new List<Dictionary<string, string>>();
    List<string>                                mSelectKey      = new List<string>();
    bool                                        mFirstSetting   = false;

    //팝업 활성화
    public void
        ShowPopup(List<Dictionary<string, string>> _info, bool _first=false)
    {
        this.gameObject.SetActive(true);
        mFirstSetting = _first;
        mSetHeroInfo = _info;

        RefreshList();
    }

    //리프레쉬 리스트
    private void 
        RefreshList()
    {
        // Only non-null, non-empty set entries count toward the title; for example, entries [A,
        // null, B] give "(2/9)".
        mSelectKey.Clear();

        for (int i = 0; i < mSetHeroInfo.Count; i++)
        {
            if(mSetHeroInfo[i] != null && mSetHeroInfo[i].Count > 0)
            {
                mSelectKey.Add(mSetHeroInfo[i]["Key"]);
            }
        }

        mTitleLabel.text = LO.UILabelString("Text_1_742") + " (" + mSelectKey.Count.ToString() + "/9)" ;
		mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo();

        for (int i = 0; i < mHeroList.Count; i++)
        {
            bool _select = false;
            if(mHeroInfo.Count > i)
            {
                if(mSelectKey.Contains(mHeroInfo[i]["Key"]))
                {
                    _select = true;
                }
                mHeroList[i].RefreshList(mHeroInfo[i]["Key"],i,_select);
            }
            else
            {
                // Cells beyond the owned heroes get an empty key, which hides them.
                mHeroList[i].RefreshList(string.Empty,0);
            }
        }


        for(int i = 0; i < mServerList.Count; i++)
        {
            if (mSetHeroInfo.Count > i)
            {
                mServerList[i].RefreshList(mSetHeroInfo[i]);
            }
            else
            {
                // Set slots without an entry are refreshed with null, which shows them as empty.
                mServerList[i].RefreshList(null);
            }
        }
    }

    //서브 이벤트 리스너.
    public override void
        Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if(_tag == "SubHero")
        {
            // RESULT carries the slot index as text. The slot is cleared and the lists redrawn
            // only if the controller accepts the removal.
            int index = int.Parse(_info["RESULT"]);

            bool check = mController.SubHeroInfo(index);

            if (check == true)
            {
                mSetHeroInfo[index] = null;
                RefreshList();
            }
            else
            {
                // 반드시 1명이상 존재해야함.
                Debug.Log("Player Once");
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_735"), 3f);
            }


        }
    }


    //히어로갱신
    public bool 
        HeroSet(string _key, int _index)
    {
        // _index must be a valid index into mHeroInfo, as it is when it comes from a grid cell
        // filled by RefreshList.
        Dictionary<string, string> heroInfo = new Dictionary<string,string>();

        // 영웅최대3명 등록가능.
        heroInfo.Add("HeroObjName", mHeroInfo[_index]["HeroObjName"]);
        heroInfo.Add("Key", mHeroInfo[_index]["Key"]);
        heroInfo.Add("Level", mHeroInfo[_index]["Level"]);
        heroInfo.Add("Class", mHeroInfo[_index]["Class"]);
        heroInfo.Add("HeroUpGradeCount", mHeroInfo[_index]["HeroUpGradeCount"]);


        // Heroes without status fields get every status set to "0", so the copied dictionary
        // always has the same keys.
        if (mHeroInfo[_index].ContainsKey("StatusCount"))
        {
            heroInfo.Add("StatusCount", mHeroInfo[_index]["StatusCount"]);
            heroInfo.Add("StatusHp", mHeroInfo[_index]["StatusHp"]);
            heroInfo.Add("StatusGold", mHeroInfo[_index]["StatusGold"]);
            heroInfo.Add("StatusAtk", mHeroInfo[_index]["StatusAtk"]);
            heroInfo.Add("StatusCri", mHeroInfo[_index]["StatusCri"]);
        }
        else
        {
            heroInfo.Add("StatusCount", "0");
            heroInfo.Add("StatusHp", "0");
            heroInfo.Add("StatusGold", "0");
            heroInfo.Add("StatusAtk", "0");
            heroInfo.Add("StatusCri", "0");
        }

        heroInfo.Add("AttackTriger", mHeroInfo[_index]["AttackTriger"]);

        bool check = mController.SetHeroInfo(heroInfo);

        return check;
    }


    //닫기버튼 액션.
    public void
        ButtonActionClose()
    {
        int count = mController.CheckPlayerOnce();
        if (count >= 1)
        {
            mController.ServerSaveData(mFirstSetting);
            this.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("Player Once");
        }
    }
}

/*
 * Runs the PVP item setup popup. ShowItemPopup takes the list of set items, and RefreshItemList
 * fills the picker cells from the "Item" list along with the set-item slots. Adding an item
 * enforces a limit of five and no duplicate keys, marks the item with PvpItemSet "Y" and saves it.
 * An "ItemSub" event clears that mark by key and tells the controller to remove the item. Closing
 * always saves through the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class csPvpItemSettingPopup : csEventReceiver
{
    public csPvpEnterController                 mController;        // 컨트롤러.
    public List<csPvpItemSettingList>           mItemListBase   = new List<csPvpItemSettingList>();
    public List<UISprite>                       mItemBgList     = new List<UISprite>();
    public List<UISprite>                       mItemList       = new List<UISprite>();
    public List<UILabel>                        mClassList      = new List<UILabel>();
    public List<UILabel>                        mLevelList      = new List<UILabel>();
    public List<GameObject>                     mSetItemObjList = new List<GameObject>();

    /// <summary>
    /// In mServerItemInfo, a null entry is an empty slot. mItemInfo is the full "Item" list the
    /// picker cells index into.
    /// </summary>
    List<Dictionary<string, string>>            mServerItemInfo = new List<Dictionary<string, string>>();
    List<Dictionary<string, string>>            mItemInfo       = new List<Dictionary<string, string>>();

    //팝업 활성화.
    public void
        ShowItemPopup(List<Dictionary<string, string>> _info)
    {
        this.gameObject.SetActive(true);
        mServerItemInfo = _info;

        RefreshItemList();
    }

    //리프레쉬 리스트
    private void
        RefreshItemList()
    {
        mItemInfo = csGameInfoController.GetInstance().GetItemTypeList("Item");

        for (int i = 0; i < mItemListBase.Count; i++)
        {
            if(mItemInfo.Count > i)
            {
                // Cells receive only an index and load their own data; -1 marks a cell past the
                // end of the list.
                mItemListBase[i].RefreshItem(i);
            }
            else
            {
                mItemListBase[i].RefreshItem(-1);
            }
        }

        for(int i = 0; i < mSetItemObjList.Count; i++)
        {
            if (mServerItemInfo.Count > i)
            {
                // A set slot is shown only for a non-null entry, using its Key for XML data and
                // its Level for the label.
                if (mServerItemInfo[i] != null)
                {
                    mSetItemObjList[i].SetActive(true);
                    Dictionary<string, string> itemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mServerItemInfo[i]["Key"]);
                    mItemList[i].spriteName = itemInfo["Icon"];
                    mClassList[i].text      = ConverterClass(itemInfo["Class"]);
                    mItemBgList[i].spriteName = "Item_Bg_" + itemInfo["Class"];
                    mLevelList[i].text      = "Lv." + mServerItemInfo[i]["Level"];
                }
                else
                {
                    mSetItemObjList[i].SetActive(false);
                }
            }
            else
            {
                mSetItemObjList[i].SetActive(false);
            }
        }

    }

    //아이템 세팅하기.
    public void 
        ButtonActionSetItem(Dictionary<string,string> _info, int _index)
    {
        
        bool check = true;

        // With five or more set items nothing more is added, so a sixth item is rejected before
        // the duplicate check.
        if (mServerItemInfo.Count >= 5) check = false;
        if (check)
        {
            for (int i = 0; i < mServerItemInfo.Count; i++)
            {
                // Duplicates are matched by Key, so two entries with the same key count as the
                // same item.
                if (mServerItemInfo[i]["Key"] == _info["Key"])
				{
					check = false;
					break;
				}
            }
            if (check)
            {
				// The flag is written into the passed dictionary and stored back at the same
				// "Item" index before the controller receives it.
				_info["PvpItemSet"] = "Y";
				csGameInfoController.GetInstance().SetItemInfo("Item",_index,_info, false);
				mController.SetItemInfo(_info);


            }
            else
            {
                // 이미 등록된 아이템입니다.
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_723"), 3f);
            }
        }
        else
        {
            // 더이상 장착할 수 없습니다.
            mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_731"), 3f);
        }

    }

    //서브 이벤트 리스너
    public override void
        Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        //아이템 제거.
        if (_tag == "ItemSub")
        {
			// RESULT is the slot index as text. The key is read first, then the local flag is
			// removed and the controller is told to remove the item.
			int index = int.Parse(_info["RESULT"]);
			string key = mServerItemInfo[index]["Key"];
			SubItemSetting(key);
            mController.SubItemInfo(key, true);
        }
    }

    //내부 아이템 상태 제거.
    private void 
        SubItemSetting(string _key)
    {
        // Finds the first "Item" entry with this key that still has PvpItemSet "Y", and searches
        // "HouseItem" only if none was found. The flag is removed from the match and that entry is
        // saved back at its index.
        List<Dictionary<string, string>> itemProfileList = csGameInfoController.GetInstance().GetItemTypeList("Item");
        List<Dictionary<string, string>> houseItemProfileList = csGameInfoController.GetInstance().GetItemTypeList("HouseItem");
        bool check = false;

        for(int i = 0; i < itemProfileList.Count; i++)
        {
            if (itemProfileList[i]["Key"].Equals(_key) && itemProfileList[i].ContainsKey("PvpItemSet") && itemProfileList[i]["PvpItemSet"].Equals("Y"))
            {

                itemProfileList[i].Remove("PvpItemSet");
				csGameInfoController.GetInstance ().SetItemInfo("Item", i, itemProfileList [i], false);
                check = true;
                break;
            }
        }

        if (check == false)
        {
            for (int i = 0; i < houseItemProfileList.Count; i++)
            {
                if (houseItemProfileList[i]["Key"].Equals(_key) && houseItemProfileList[i].ContainsKey("PvpItemSet") && houseItemProfileList[i]["PvpItemSet"].Equals("Y"))
                {

                    houseItemProfileList[i].Remove("PvpItemSet");
                    csGameInfoController.GetInstance ().SetItemInfo ("HouseItem",i, houseItemProfileList [i], false);
                    break;
                }
            }
        }
    }



    //닫기버튼 액션
    public void
        ButtonActionClose()
    {
        mController.ServerSaveData(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Colors the grades C, B, A, S and SS with an NGUI tag; other values are returned as given.
    /// </summary>
    private string ConverterClass(string _class)
    {


        if (_class == "C")
        {
            _class = "[E8CA97FF]C";
        }
        else if (_class == "B")
        {
            _class = "[21BFFAFF]B";
        }
        else if (_class == "A")
        {
            _class = "[FA4826FF]A";
        }
        else if (_class == "S")
        {
            _class = "[FDB349FF]S";
        }
        else if (_class == "SS")
        {
            _class = "[FE27E8FF]SS";
        }

        return _class;
    }
}

/*
 * One cell of the PVP item picker, bound to an index in the "Item" list of the game info
 * controller. RefreshItem loads that entry and its XML data to show icon, grade background,
 * colored class and level. A negative index hides the content instead. The cell's buttons hand the
 * item to the owning popup or open an item info panel.
 */
using UnityEngine;
using System.Collections.Generic;



public class csPvpItemSettingList : MonoBehaviour
{
    public csPvpItemSettingPopup mControlelr;

    public UISprite mItemBgSprite;
    public UISprite mItemSprite;
    public UILabel  mClassLabel;
    public UILabel  mLevelLabel;

    public GameObject mOnItemType;

    int mIndex;


    Dictionary<string, string> mItemInfo = new Dictionary<string, string>();

    public void
        RefreshItem(int _index)
    {
        // Any index from zero up loads data; -1 is what the popup passes for cells past the end of
        // the item list.
        if (_index >= 0)
        {
            mIndex = _index;
            mOnItemType.SetActive(true);
            mItemInfo = csGameInfoController.GetInstance().GetItemInfo("Item", _index);

            Dictionary<string, string> itemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item",mItemInfo["Key"]);

            mItemSprite.spriteName = itemInfo["Icon"];
            mClassLabel.text = ConverterClass(itemInfo["Class"]);
            // The background name is built from the raw class, so class "A" gives "Item_Bg_A",
            // while the label uses the colored form.
            mItemBgSprite.spriteName = "Item_Bg_" + itemInfo["Class"];

            mLevelLabel.text ="Lv." + mItemInfo["Level"] ;
        }
        else
        {
            mIndex = _index;
            mOnItemType.SetActive(false);
        }

    }

    //아이템 세팅버튼
    public void
        ButtonActionSetItem()
    {
		// An empty cell has a negative index, so it fails this check.
		if (mItemInfo != null && mIndex >= 0) 
		{
			mControlelr.ButtonActionSetItem (mItemInfo, mIndex);
		}
    }

    //아이템 정보버튼.
    public void
        ButtonActionShowInfo()
    {
        // Empty cells have a negative index, so no info panel is opened for them.
        if(mIndex >= 0)
        {
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel", string.Empty);

            obj.transform.parent = mControlelr.mController.mMainController.mAnchor_Center;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);

            obj.transform.position = Vector3.zero;
            obj.GetComponent<csItemInfoController>().mMainController = mControlelr.mController.mMainController;
            obj.GetComponent<csItemInfoController>().ShowItemInfo(mIndex,false, true);

            mControlelr.mController.mMainController.mPopupController.mItemInfoController = obj.GetComponent<csItemInfoController>();
        }

    }

    /// <summary>
    /// Adds an NGUI color tag for C, B, A, S and SS and leaves other grades as they are.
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

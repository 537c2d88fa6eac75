/*
 * Shows one reward box's details in a popup and lets the player open it by paying gems, or discard
 * it. ShowBoxInfo must run first: it records the box's type, index and key, fills the sprites and
 * labels, and writes the gem price into mPriceGemLabel. TimeSetting can later rewrite that price
 * and switch the open button to a free, unconfirmed open. Gem opening and dropping each spawn a
 * confirmation popup that calls back into Listener with a tag. For the riddle classes J_E and J_D,
 * a stored counter of free opens (default 3) decides between a price of 0 and 30, and each
 * confirmed gem open lowers it.
 */
using System.Collections.Generic;
using UnityEngine;

public class csBoxInfoController : csPopupBase
{
    public UISprite mBoxTopSprite;

    public UISprite mBoxBottomSprite;

    public UISprite mGemSprite;

    public UILabel mMapNameLabel;

    public UILabel mBoxClassName;

    public UILabel mGoldLabel;

    public UILabel mHonorLabel;

    public UILabel mGemLabel;

    public UILabel mItemClasslabel;

    public UILabel mTimeLabel;

    public UILabel mPriceGemLabel;

    public bool mAddBoxPopup;

    /// <summary>
    /// Box key, index and type are copied here by ShowBoxInfo so that TimeSetting, Listener and the
    /// chest-open panel can look the same box up again.
    /// </summary>
    private string mKey = string.Empty;

    private int mIndex;

    private string mType = string.Empty;

    /// <summary>
    /// Set by TimeSetting; when true, ButtonActionGemOpen skips the gem check and confirmation and
    /// opens the chest at once.
    /// </summary>
    private bool mTimeSetting;

    /// <summary>
    /// Always shows _time; only when _end is true does it also recompute the price. In that case
    /// the price is 0, except for J_E or J_D boxes, which cost 0 while free riddle opens remain and
    /// 30 once they run out.
    /// </summary>
    public void TimeSetting(string _time, bool _end = false)
    {
        mTimeLabel.text = _time;
        mTimeSetting = _end;
        if (mTimeSetting)
        {
            // The box is looked up again from the stored type and index, so ShowBoxInfo must have
            // run first.
            Dictionary<string, string> itemInfo = csGameInfoController.GetInstance().GetItemInfo(mType, mIndex);
            if (itemInfo["Class"] == "J_E" || itemInfo["Class"] == "J_D")
            {
                if (RiddleBoxNoTime())
                {
                    mPriceGemLabel.text = "0";
                }
                else
                {
                    mPriceGemLabel.text = "30";
                }
            }
            else
            {
                mPriceGemLabel.text = "0";
            }
        }
    }

    /// <summary>
    /// If the popup came from the add-box flow, control passes back to ButtonActionAddBox rather
    /// than clearing the main popup flag. In both cases the popup controller is reset and this
    /// object is destroyed.
    /// </summary>
    public override void ButtonActionClose()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if (!mAddBoxPopup)
        {
            mMainController.mPopupState = false;
        }
        else
        {
            mMainController.ButtonActionAddBox();
        }
        mMainController.mPopupController.ResetState();
        Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// Every class-specific lookup below indexes itemInfo["Class"] and other keys directly, so a
    /// missing key throws KeyNotFoundException. The price chosen here is shown only when EndTime is
    /// nonzero; otherwise the EndTime block at the end overrides it.
    /// </summary>
    public void ShowBoxInfo(string _type, int _index)
    {
        Dictionary<string, string> itemInfo = csGameInfoController.GetInstance().GetItemInfo(_type, _index);
        mKey = itemInfo["Key"];
        mIndex = _index;
        mType = _type;
        Dictionary<string, string> itemXmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Box", itemInfo["Key"]);
        mBoxTopSprite.spriteName = itemInfo["Top"];
        mBoxBottomSprite.spriteName = itemInfo["Bottom"];
        // Default price of 1 gem covers classes not matched below. Prices rise with rank: C=1,
        // B=2, A=4, S=8, SS=10, and most special classes cost 20.
        int gemPrice = 1;
        mMapNameLabel.text = itemInfo["Name"];
        // The diamond icon is the default; only the W and Y classes switch it to the rainbow icon.
        mGemSprite.spriteName = "Ui_Icon_Dia";
        if (itemInfo["Class"] == "C")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_150");
            gemPrice = 1;
        }
        else if (itemInfo["Class"] == "B")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_151");
            gemPrice = 2;
        }
        else if (itemInfo["Class"] == "A")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_152");
            gemPrice = 4;
        }
        else if (itemInfo["Class"] == "S")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_153");
            gemPrice = 8;
        }
        else if (itemInfo["Class"] == "SS")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_376");
            gemPrice = 10;
        }
        else if (itemInfo["Class"] == "W")
        {
            mGemSprite.spriteName = "Ui_Icon_Rainbow";
            mBoxClassName.text = LO.UILabelString("Text_1_378");
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "X")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_150");
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "XX")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_151");
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "Y")
        {
            mGemSprite.spriteName = "Ui_Icon_Rainbow";
            mBoxClassName.text = "NewYearBox";
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "Q")
        {
            mBoxClassName.text = "Box";
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "D_R" || itemInfo["Class"] == "DDR")
        {
            mBoxClassName.text = "Dragon";
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "D_B")
        {
            mBoxClassName.text = "Dragon";
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "D_W")
        {
            mBoxClassName.text = "Dragon";
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "D_G")
        {
            mBoxClassName.text = "Dragon";
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "D_E")
        {
            mBoxClassName.text = "BOX";
            gemPrice = 20;
        }
        else if (itemInfo["Class"] == "J_E" || itemInfo["Class"] == "J_D")
        {
            mBoxClassName.text = "BOX";
            // Example: with the stored count at "Count_2", RiddleBoxNoTime returns true and the
            // price is 0. At "Count_0" it returns false and the price becomes 30.
            if (RiddleBoxNoTime())
            {
                gemPrice = 0;
            }
            else
            {
                gemPrice = 30;
            }
        }
        else if (itemInfo["Class"] == "PVP")
        {
            mBoxClassName.text = "PVP";
            gemPrice = 20;
        }
        mGoldLabel.text = itemXmlInfo["Gold"];
        mHonorLabel.text = itemXmlInfo["Honor"];
        mGemLabel.text = itemXmlInfo["Gem"];
        // The reward range starts as "B-S" when the box's Tresuer_B value is anything other than
        // "0", else "-". The class checks below then override it for the special classes.
        string treasureBChance = itemXmlInfo["Tresuer_B"];
        mItemClasslabel.text = ((!(treasureBChance != "0")) ? "-" : "B-S");
        if (itemInfo["Class"] == "SS" || itemInfo["Class"] == "W")
        {
            mItemClasslabel.text = "B-SS";
        }
        else if (itemInfo["Class"] == "X")
        {
            mItemClasslabel.text = "B-SS";
        }
        else if (itemInfo["Class"] == "XX")
        {
            mItemClasslabel.text = "SS-SS";
        }
        else if (itemInfo["Class"] == "Q")
        {
            mItemClasslabel.text = "S-SS";
        }
        else if (itemInfo["Class"] == "D_R" || itemInfo["Class"] == "D_B" || itemInfo["Class"] == "D_W" || itemInfo["Class"] == "D_G")
        {
            mItemClasslabel.text = "A-SS";
        }
        else if (itemInfo["Class"] == "DDR")
        {
            mItemClasslabel.text = "SS-SS";
        }
        else if (itemInfo["Class"] == "D_E")
        {
            mItemClasslabel.text = "S-SS";
        }
        else if (itemInfo["Class"] == "J_E" || itemInfo["Class"] == "J_D")
        {
            mItemClasslabel.text = "A-SS";
        }
        else if (itemInfo["Class"] == "PVP")
        {
            mItemClasslabel.text = "B-SS";
        }
        // int.Parse throws on an empty or non-numeric EndTime. A zero end time shows a price of 0,
        // with the same J_E/J_D exception as TimeSetting; any other value shows gemPrice.
        int endTime = int.Parse(itemInfo["EndTime"]);
        if (endTime == 0)
        {
            if (itemInfo["Class"] == "J_E" || itemInfo["Class"] == "J_D")
            {
                if (RiddleBoxNoTime())
                {
                    mPriceGemLabel.text = "0";
                }
                else
                {
                    mPriceGemLabel.text = "30";
                }
            }
            else
            {
                mPriceGemLabel.text = "0";
            }
        }
        else
        {
            mPriceGemLabel.text = gemPrice.ToString();
        }
    }

    /// <summary>
    /// Called by the confirmation popup with the yes tag passed to SettingListener. The "No" tags
    /// fall through and do nothing.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "GemOpenYes")
        {
            // The network check here uses the shared timer utility, not the private CheckNetwork
            // below. If it fails, the click is ignored silently.
            if (!csTimerCheckedUtill.GetInstance().CheckNetwork())
            {
                return;
            }
            Dictionary<string, string> itemInfo = csGameInfoController.GetInstance().GetItemInfo(mType, mIndex);
            if (itemInfo["Class"] == "J_E" || itemInfo["Class"] == "J_D")
            {
                // Stored as "Count_N"; the prefix is stripped and an absent value counts as 3. The
                // counter never goes below 0, so after three confirmed riddle opens the price
                // stays at 30.
                string noTimeCountText = csPlayerSecure.GetInstance().GetString("RiddleBoxNoTimeCount");
                noTimeCountText = noTimeCountText.Replace("Count_", string.Empty);
                if (noTimeCountText == string.Empty)
                {
                    noTimeCountText = "3";
                }
                int noTimeCount = int.Parse(noTimeCountText);
                if (noTimeCount > 0)
                {
                    noTimeCount--;
                    csPlayerSecure.GetInstance().SetString("RiddleBoxNoTimeCount", "Count_" + noTimeCount);
                }
            }
            // The price is read back from the label text, so the label must hold a plain integer
            // written by ShowBoxInfo or TimeSetting.
            int gemPrice = int.Parse(mPriceGemLabel.text);
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", gemPrice.ToString(), false);
            mMainController.RefreshCharge();
            GameObject chestOpenPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel");
            chestOpenPanel.transform.parent = mMainController.mAnchor_Center;
            chestOpenPanel.transform.localScale = new Vector3(1f, 1f, 1f);
            chestOpenPanel.transform.localPosition = Vector3.zero;
            chestOpenPanel.GetComponent<csChestOpenController>().mMainController = mMainController;
            chestOpenPanel.GetComponent<csChestOpenController>().ShowChestOpen(mKey, mIndex, mType);
            chestOpenPanel.GetComponent<csChestOpenController>().mPopupState = false;
            mMainController.mPopupState = true;
            mMainController.BoxOpenSaveData();
            // Unity delays the actual destruction until the end of the frame, so the add-box call
            // below still runs on this component.
            Object.Destroy(base.gameObject);
            if (mAddBoxPopup)
            {
                mMainController.ButtonActionAddBox();
            }
        }
        else if (_tag == "BoxDropYes")
        {
            // The real item record, not the display info, is handed to SellItem. The inventory
            // category "Box" or "AddBox" depends on which flow opened this popup.
            Dictionary<string, string> realItemInfo = csGameInfoController.GetInstance().GetRealItemInfo(mType, mIndex);
            if (!mAddBoxPopup)
            {
                csGameInfoController.GetInstance().SellItem("Box", realItemInfo);
            }
            else
            {
                csGameInfoController.GetInstance().SellItem("AddBox", realItemInfo);
            }
            mMainController.mItemButtonController.RefreshList();
            ButtonActionClose();
        }
    }

    /// <summary>
    /// Counts both Wi-Fi/LAN and mobile data as online; NotReachable returns false.
    /// </summary>
    private bool CheckNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Without a connection it shows a three-second message and stops. When mTimeSetting is false,
    /// the player's gem count must be at least the displayed price before a confirmation popup
    /// appears; the actual charge happens in Listener. When mTimeSetting is true, the chest opens
    /// with no charge and no confirmation.
    /// </summary>
    public void ButtonActionGemOpen()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if (!CheckNetwork())
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
            return;
        }
        if (!mTimeSetting)
        {
            // Both counts pass through int.Parse, so the stored gem count and the label must be
            // numeric strings.
            int gemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            int gemPrice = int.Parse(mPriceGemLabel.text);
            if (gemCount >= gemPrice)
            {
                GameObject confirmPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
                confirmPopup.transform.parent = mMainController.mAnchor_Center;
                confirmPopup.transform.position = Vector3.zero;
                confirmPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                confirmPopup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemOpenYes", "GemOpenNo", false);
                // The confirmation popup takes the first of three free popup-controller slots. If
                // all three are taken, it still shows but is not registered.
                if (mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mMainController.mPopupController.mPopupBase_1 = confirmPopup.GetComponent<csSlotBuyPopup>();
                }
                else if (mMainController.mPopupController.mPopupBase_2 == null)
                {
                    mMainController.mPopupController.mPopupBase_2 = confirmPopup.GetComponent<csSlotBuyPopup>();
                }
                else if (mMainController.mPopupController.mPopupBase_3 == null)
                {
                    mMainController.mPopupController.mPopupBase_3 = confirmPopup.GetComponent<csSlotBuyPopup>();
                }
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
            }
        }
        else
        {
            GameObject chestOpenPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel");
            chestOpenPanel.transform.parent = mMainController.mAnchor_Center;
            chestOpenPanel.transform.localScale = new Vector3(1f, 1f, 1f);
            chestOpenPanel.transform.localPosition = Vector3.zero;
            chestOpenPanel.GetComponent<csChestOpenController>().mMainController = mMainController;
            chestOpenPanel.GetComponent<csChestOpenController>().ShowChestOpen(mKey, mIndex, mType);
            chestOpenPanel.GetComponent<csChestOpenController>().mPopupState = false;
            mMainController.mPopupState = true;
            mMainController.BoxOpenSaveData();
            Object.Destroy(base.gameObject);
        }
    }

    /// <summary>
    /// Always asks for confirmation, even offline. A "BoxDropYes" reply reaches Listener, which
    /// sells the box.
    /// </summary>
    public void ButtonActionDrop()
    {
        GameObject confirmPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
        confirmPopup.transform.parent = mMainController.mAnchor_Center;
        confirmPopup.transform.position = Vector3.zero;
        confirmPopup.transform.localScale = new Vector3(1f, 1f, 1f);
        confirmPopup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_387"), "BoxDropYes", "BoxDropNo", false);
        if (mMainController.mPopupController.mPopupBase_1 == null)
        {
            mMainController.mPopupController.mPopupBase_1 = confirmPopup.GetComponent<csSlotBuyPopup>();
        }
        else if (mMainController.mPopupController.mPopupBase_2 == null)
        {
            mMainController.mPopupController.mPopupBase_2 = confirmPopup.GetComponent<csSlotBuyPopup>();
        }
        else if (mMainController.mPopupController.mPopupBase_3 == null)
        {
            mMainController.mPopupController.mPopupBase_3 = confirmPopup.GetComponent<csSlotBuyPopup>();
        }
    }

    /// <summary>
    /// Returns true while the stored free-open count is above 0. The value is stored as "Count_N",
    /// and an absent value defaults to 3, so a new player starts with three free riddle-box opens.
    /// </summary>
    private bool RiddleBoxNoTime()
    {
        string noTimeCountText = csPlayerSecure.GetInstance().GetString("RiddleBoxNoTimeCount");
        noTimeCountText = noTimeCountText.Replace("Count_", string.Empty);
        if (noTimeCountText == string.Empty)
        {
            noTimeCountText = "3";
        }
        int noTimeCount = int.Parse(noTimeCountText);
        if (noTimeCount > 0)
        {
            return true;
        }
        return false;
    }
}

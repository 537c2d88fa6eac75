/*
 * Item break ("crash") panel, opened from the chest popup. It lists the items the player holds;
 * breaking the chosen one removes it for good and pays dark gems, the currency item enhancement
 * costs: per level of the item, 1 for class C, 2 for B, 5 for A, 10 for S, 20 for SS and 30 for
 * the higher classes. Closing restores the popup state the chest popup had.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemBreakController : csPopupBase
{
	public bool mIsPopupState;

	// One row per held item: the button reports its index as RESULT, and the row shows the
	// item's icon and "class Lv.level".
	public List<csDefaultButtonListener> mListButton;

	public GameObject mEmptyObj;
	public UILabel mSelectLabel;
	public UILabel mDarkGemLabel;

	private int mItemCount;
	private int mSelectIndex = -1;

	/// <summary>
	/// _itemCount is the number of items held before a chest's reward joined them; the reward, if
	/// any, comes selected.
	/// </summary>
	public void ShowItemBreak(int _itemCount)
	{
		mItemCount = _itemCount;
		mSelectIndex = _itemCount < int.Parse(csGameInfoController.GetInstance().GetItemCount("Item")) ? _itemCount : -1;
		mMainController.mPopupState = true;

		RefreshList();
	}

	private void RefreshList()
	{
		List<Dictionary<string, string>> _itemList = csGameInfoController.GetInstance().GetItemTypeList("Item");
		mItemCount = _itemList.Count;

		for (int i = 0; i < mListButton.Count; i++)
		{
			if (i < mItemCount)
			{
				Dictionary<string, string> _xml = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _itemList[i]["Key"]);
				mListButton[i].gameObject.SetActive(true);
				mListButton[i].mListener = this;
				mListButton[i].mIndex = i.ToString();
				mListButton[i].gameObject.GetComponentInChildren<UISprite>().spriteName = _xml["Icon"];
				mListButton[i].gameObject.GetComponentInChildren<UILabel>().text = _xml["Class"] + " Lv." + _itemList[i]["Level"];
			}
			else
			{
				mListButton[i].gameObject.SetActive(false);
			}
		}

		mEmptyObj.SetActive(mItemCount == 0);
		if (mSelectIndex >= 0)
		{
			string _key = _itemList[mSelectIndex]["Key"];
			mSelectLabel.text = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _key, "Name_" + Language()) + " Lv." + _itemList[mSelectIndex]["Level"];
			mDarkGemLabel.text = BreakValue(mSelectIndex).ToString();
		}
		else
		{
			mSelectLabel.text = string.Empty;
			mDarkGemLabel.text = "0";
		}
	}

	private string Language()
	{
		string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if (_language == string.Empty)
			_language = "kr";
		return _language;
	}

	/// <summary>
	/// Dark gems paid for breaking the held item at _index.
	/// </summary>
	private int BreakValue(int _index)
	{
		Dictionary<string, string> _info = csGameInfoController.GetInstance().GetItemInfo("Item", _index);
		string _class = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _info["Key"], "Class");

		int _base = 30;
		if (_class == "C")
			_base = 1;
		else if (_class == "B")
			_base = 2;
		else if (_class == "A")
			_base = 5;
		else if (_class == "S")
			_base = 10;
		else if (_class == "SS")
			_base = 20;

		return _base * int.Parse(_info["Level"]);
	}

	public void ButtonActionBreak()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (mSelectIndex < 0)
			return;

		GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
		_popup.transform.parent = mMainController.mAnchor_Center;
		_popup.transform.localScale = new Vector3(1f, 1f, 1f);
		_popup.transform.localPosition = Vector3.zero;
		_popup.GetComponent<csSlotBuyPopup>().SettingListener(this, string.Empty, "ItemBreakYes", "ItemBreakNo", false);

		if (mMainController.mPopupController.mPopupBase_1 == null)
			mMainController.mPopupController.mPopupBase_1 = _popup.GetComponent<csSlotBuyPopup>();
		else if (mMainController.mPopupController.mPopupBase_2 == null)
			mMainController.mPopupController.mPopupBase_2 = _popup.GetComponent<csSlotBuyPopup>();
		else if (mMainController.mPopupController.mPopupBase_3 == null)
			mMainController.mPopupController.mPopupBase_3 = _popup.GetComponent<csSlotBuyPopup>();
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "ButtonActionListener")
		{
			int _index = int.Parse(_info["RESULT"]);
			if (_index >= 0 && _index < mItemCount)
			{
				mSelectIndex = _index;
				RefreshList();
			}
		}
		else if (_tag == "ItemBreakYes")
		{
			if (!csTimerCheckedUtill.GetInstance().CheckNetwork())
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
				return;
			}
			if (mSelectIndex < 0 || mSelectIndex >= mItemCount)
				return;

			// The value is read before the item is removed from the list.
			int _darkGem = BreakValue(mSelectIndex);
			Dictionary<string, string> _realInfo = csGameInfoController.GetInstance().GetRealItemInfo("Item", mSelectIndex);
			csGameInfoController.GetInstance().SellItem("Item", _realInfo);
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentDarkGem", _darkGem.ToString(), false);

			mSelectIndex = -1;
			mMainController.HeroItemRefresh();
			mMainController.RefreshCharge();
			if (mMainController.mItemButtonController != null)
				mMainController.mItemButtonController.RefreshList();
			csDataReadWriteManager.GetInstance().SaveData(true);

			RefreshList();
		}
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupState = mIsPopupState;
		mMainController.mPopupController.ResetState();

		Destroy(gameObject);
	}
}

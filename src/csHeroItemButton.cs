/*
 * One slot of the item bar (csItemButtonController): a stored chest, an item, an empty open slot,
 * or the button that buys one more slot. The chest's opening time is kept by csBoxSlotButton.
 * Tapping a started chest shows its info popup, where it can be opened with gems or, once the time
 * is up, for free.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroItemButton : csBoxSlotButton
{
	public Dictionary<string, string> mItemInfo;

	public GameObject mItemObj;
	public UISprite mItemBgSprite;
	public UISprite mItemSprite;
	public UILabel mItemClassLabel;
	public UILabel mItemLevelLabel;

	private csBoxInfoController mBoxInfoController;

	public override void RefreshInfo(string _type)
	{
		CancelInvoke("RefreshBoxTime");
		mType = _type;

		mBoxObj.SetActive(_type == "Box");
		mItemObj.SetActive(_type == "Item");
		mEmptyObj.SetActive(false);
		mOpenSlotObj.SetActive(false);

		if (_type == "Box")
		{
			mBoxTopSprite.spriteName = mItemInfo["Top"];
			mBoxBottomSprite.spriteName = mItemInfo["Bottom"];
			BoxTimeSetting();
		}
		else if (_type == "Item")
		{
			Dictionary<string, string> _xml = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mItemInfo["Key"]);
			mItemSprite.spriteName = _xml["Icon"];
			mItemBgSprite.spriteName = "Item_Bg_" + _xml["Class"];
			mItemClassLabel.text = ConverterClass(_xml["Class"]);
			mItemLevelLabel.text = "Lv." + mItemInfo["Level"];
		}
	}

	public void EmptySlot()
	{
		CancelInvoke("RefreshBoxTime");
		mType = "Empty";

		mBoxObj.SetActive(false);
		mItemObj.SetActive(false);
		mEmptyObj.SetActive(true);
		mOpenSlotObj.SetActive(false);
	}

	/// <summary>
	/// Shows the buy-slot button with the price of the next slot (the hero-slot rule: 500 gold
	/// plus 2500 for every slot past four).
	/// </summary>
	public void OpenSlot()
	{
		CancelInvoke("RefreshBoxTime");
		mType = "Open";

		mBoxObj.SetActive(false);
		mItemObj.SetActive(false);
		mEmptyObj.SetActive(false);
		mOpenSlotObj.SetActive(true);

		mPriceLabel.text = SlotPrice().ToString() + " G";
	}

	private int SlotPrice()
	{
		string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		_slotCount = _slotCount.Replace("Count_", string.Empty);
		int _count = int.Parse(_slotCount);
		return 500 + 2500 * (_count - 4);
	}

	protected override Dictionary<string, string> BoxInfo()
	{
		return mItemInfo;
	}

	protected override string BoxList()
	{
		return "Box";
	}

	// The box info popup opened from this slot follows the time as well.
	protected override void BoxTimeLabel()
	{
		base.BoxTimeLabel();

		if (mBoxInfoController != null)
		{
			mBoxInfoController.TimeSetting(mTimeLabel.text, BoxOpenEnd());
		}
	}

	//-----------------------------------------------------------------------
	// 버튼
	//-----------------------------------------------------------------------

	/// <summary>
	/// A ready chest starts opening; a started or finished chest shows its info popup; an item
	/// shows the item info popup.
	/// </summary>
	public void ButtonActionShow()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (mType == "Box")
		{
			if (mItemInfo["OpenState"] != "Ing" && !BoxOpenEnd())
			{
				BoxOpenStart();
			}
			else
			{
				GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BoxInfoPanel");
				_popup.transform.parent = mMainController.mAnchor_Center;
				_popup.transform.localScale = new Vector3(1f, 1f, 1f);
				_popup.transform.localPosition = Vector3.zero;

				mBoxInfoController = _popup.GetComponent<csBoxInfoController>();
				mBoxInfoController.mMainController = mMainController;
				mBoxInfoController.mAddBoxPopup = false;
				mBoxInfoController.ShowBoxInfo("Box", mIndex);
				mMainController.mPopupState = true;

				BoxTimeLabel();
			}
		}
		else if (mType == "Item")
		{
			GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel");
			_popup.transform.parent = mMainController.mAnchor_Center;
			_popup.transform.localScale = new Vector3(1f, 1f, 1f);
			_popup.transform.localPosition = Vector3.zero;

			csItemInfoController _info = _popup.GetComponent<csItemInfoController>();
			_info.mMainController = mMainController;
			_info.ShowItemInfo(mIndex, false, false);
			mMainController.mPopupController.mItemInfoController = _info;
			mMainController.mPopupState = true;
		}
	}

	/// <summary>
	/// Buys one more item slot through the confirm popup (answer "ButtonActionYes"), up to 15.
	/// </summary>
	public void ButtonActionSlotOpen()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		_slotCount = _slotCount.Replace("Count_", string.Empty);
		if (int.Parse(_slotCount) >= 15)
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_123"), 3f);
			return;
		}

		int _myGold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));
		if (_myGold >= SlotPrice())
		{
			SlotBuyPopup().SettingListener(this);
			mMainController.mPopupState = true;
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3f);
		}
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "ButtonActionNo")
		{
			mMainController.mPopupState = false;
		}
		else if (_tag == "ButtonActionYes")
		{
			// The price is taken from the count before it is raised, the one the popup offered.
			int _price = SlotPrice();
			if (int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold")) >= _price)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGold", _price.ToString(), false);

				string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
				int _count = int.Parse(_slotCount.Replace("Count_", string.Empty)) + 1;
				csPlayerSecure.GetInstance().SetString("OpenHeroItemButtonSlotCount", "Count_" + _count.ToString());

				mMainController.RefreshCharge();
				mMainController.mItemButtonController.RefreshList();
			}
			mMainController.mPopupState = false;
		}
	}

	private string ConverterClass(string _class)
	{
		if (_class == "C")
			_class = "[E8CA97FF]C";
		else if (_class == "B")
			_class = "[21BFFAFF]B";
		else if (_class == "A")
			_class = "[FA4826FF]A";
		else if (_class == "S")
			_class = "[FDB349FF]S";
		else if (_class == "SS")
			_class = "[FE27E8FF]SS";
		return _class;
	}
}

/*
 * Item detail popup for one entry of the "Item" list (or "HouseItem", the house's items). It shows
 * the item and its stat at the current level, and enhances it with dark gems: each level costs 10
 * dark gems per current level and succeeds less often as the level rises (100 % at level 1, 10 %
 * less per level), up to level 10. The result is played by a csEnhanceController panel, whose
 * close calls ItemLevelUpEnd. The view-only mode (PvP loadout) hides the buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemInfoController : csPopupBase
{
	public UISprite mItemBgSprite;
	public UISprite mItemSprite;
	public UILabel mNameLabel;
	public UILabel mClassLabel;
	public UILabel mLevelLabel;
	public UILabel mValueLabel;
	public UILabel mPriceLabel;
	public GameObject mButtonObj;

	private const int ITEM_MAX_LEVEL = 10;

	private int mIndex;
	// "Item" or "HouseItem".
	private string mListType = "Item";
	private bool mViewOnly;
	private Dictionary<string, string> mItemInfo = new Dictionary<string, string>();

	public void ShowItemInfo(int _index, bool _isHouseItem, bool _viewOnly)
	{
		mIndex = _index;
		mListType = _isHouseItem ? "HouseItem" : "Item";
		mViewOnly = _viewOnly;

		RefreshInfo();
	}

	private void RefreshInfo()
	{
		mItemInfo = csGameInfoController.GetInstance().GetItemInfo(mListType, mIndex);
		Dictionary<string, string> _xml = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mItemInfo["Key"]);

		string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if (_language == string.Empty)
			_language = "kr";

		int _level = int.Parse(mItemInfo["Level"]);

		mItemSprite.spriteName = _xml["Icon"];
		mItemBgSprite.spriteName = "Item_Bg_" + _xml["Class"];
		mNameLabel.text = _xml["Name_" + _language];
		mClassLabel.text = ConverterClass(_xml["Class"]);
		mLevelLabel.text = "Lv." + _level.ToString() + "/" + ITEM_MAX_LEVEL.ToString();
		mValueLabel.text = ItemValue(_xml).ToString();

		if (_level >= ITEM_MAX_LEVEL)
			mPriceLabel.text = "MAX";
		else
			mPriceLabel.text = EnhancePrice(_level).ToString();

		mButtonObj.SetActive(!mViewOnly);
	}

	/// <summary>
	/// The stat as the battle code adds it up: Value plus ValueAdd for every level above 1, or plus
	/// the item's own UpgradeValue when ValueAdd is a "min-max" range.
	/// </summary>
	private float ItemValue(Dictionary<string, string> _xml)
	{
		float _value = float.Parse(_xml["Value"]);
		if (_xml["ValueAdd"].Contains("-"))
		{
			if (mItemInfo.ContainsKey("UpgradeValue"))
				_value += float.Parse(mItemInfo["UpgradeValue"]);
		}
		else
		{
			_value += float.Parse(_xml["ValueAdd"]) * (int.Parse(mItemInfo["Level"]) - 1);
		}
		return _value;
	}

	private int EnhancePrice(int _level)
	{
		return 10 * _level;
	}

	private int SuccessRate(int _level)
	{
		return 100 - 10 * (_level - 1);
	}

	public void ButtonActionEnhance()
	{
		if (mViewOnly)
			return;

		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (!csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			return;
		}

		int _level = int.Parse(mItemInfo["Level"]);
		if (_level >= ITEM_MAX_LEVEL)
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3f);
			return;
		}

		int _price = EnhancePrice(_level);
		if (int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentDarkGem")) < _price)
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
			return;
		}

		csCashItemInfoManager.GetInstance().SubItemCount("CurrentDarkGem", _price.ToString(), false);

		bool _success = Random.Range(0, 100) < SuccessRate(_level);
		if (_success)
		{
			_level++;
			mItemInfo["Level"] = _level.ToString();

			// Range items roll their growth: "2-5" adds 2 to 5 to the stored UpgradeValue.
			string _valueAdd = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mItemInfo["Key"], "ValueAdd");
			if (_valueAdd.Contains("-"))
			{
				string[] _range = _valueAdd.Split('-');
				int _add = Random.Range(int.Parse(_range[0]), int.Parse(_range[1]) + 1);
				float _upgrade = 0f;
				if (mItemInfo.ContainsKey("UpgradeValue"))
					_upgrade = float.Parse(mItemInfo["UpgradeValue"]);
				mItemInfo["UpgradeValue"] = (_upgrade + _add).ToString();
			}

			csGameInfoController.GetInstance().SetItemInfo(mListType, mIndex, mItemInfo, true);
		}
		else
		{
			csDataReadWriteManager.GetInstance().SaveData(true);
		}

		mMainController.RefreshCharge();

		GameObject _panel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnhancePanel");
		_panel.transform.parent = mMainController.mAnchor_Center;
		_panel.transform.localScale = new Vector3(1f, 1f, 1f);
		_panel.transform.localPosition = Vector3.zero;

		csEnhanceController _enhance = _panel.GetComponent<csEnhanceController>();
		_enhance.mItemInfoController = this;
		_enhance.ShowEnhant(mItemSprite.spriteName, mItemInfo["Level"], _success);
	}

	/// <summary>
	/// The enhance result was closed: the popup and every hero's item bonus show the new level.
	/// </summary>
	public void ItemLevelUpEnd()
	{
		RefreshInfo();
		mMainController.HeroItemRefresh();

		if (mMainController.mItemButtonController != null)
			mMainController.mItemButtonController.RefreshList();
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupState = false;
		mMainController.mPopupController.mItemInfoController = null;
		mMainController.mPopupController.ResetState();

		Destroy(gameObject);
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

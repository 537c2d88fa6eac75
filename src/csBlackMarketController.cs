using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The black market popup (the black dove's deal). It sells the chests of the BlackMarket table
/// (a Box table key, the chest panel's fixed chest Index, and a price in gems or honor, which src
/// does not give); a bought chest opens at once in the chest panel, which refreshes the gems and
/// honor shown here through RefreshCharge.
/// </summary>
public class csBlackMarketController : csPopupBase
{
	public UILabel mGemLabel;
	public UILabel mHonorLabel;

	// One row per ware: the button reports the ware's key as RESULT, and the row shows the price.
	public List<csDefaultButtonListener> mListButton;

	void Start()
	{
		Dictionary<string, Dictionary<string, string>> _table = csPlayerInfoManager.GetInstance().GetXmlData("BlackMarket");
		List<string> _keys = new List<string>(_table.Keys);
		for (int i = 0; i < mListButton.Count; i++)
		{
			mListButton[i].gameObject.SetActive(i < _keys.Count);
			if (i < _keys.Count)
			{
				Dictionary<string, string> _xml = _table[_keys[i]];
				mListButton[i].mListener = this;
				mListButton[i].mIndex = _keys[i];
				mListButton[i].gameObject.GetComponentInChildren<UISprite>().spriteName = _xml["PriceType"] == "Gem" ? "Ui_Icon_Dia" : "Ui_Icon_Badge";
				mListButton[i].gameObject.GetComponentInChildren<UILabel>().text = _xml["Price"];
			}
		}
	}

	public void RefreshCharge()
	{
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag != "ButtonActionListener")
			return;

		Dictionary<string, string> _xml = csGameInfoController.GetInstance().GetItemXmlInfo("BlackMarket", _info["RESULT"]);
		if (int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + _xml["PriceType"])) < int.Parse(_xml["Price"]))
		{
			mMainController.ShowSysMessage(LO.UILabelString(_xml["PriceType"] == "Gem" ? "Text_1_127" : "Text_1_128"), 3f);
			return;
		}
		// The chest panel rolls nothing offline.
		if (!csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			return;
		}

		csBGMManager.PlayEffect("Sound_0_10_item_buy");
		csCashItemInfoManager.GetInstance().SubItemCount("Current" + _xml["PriceType"], _xml["Price"], false);
		RefreshCharge();
		mMainController.RefreshCharge();

		GameObject _chest = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
		_chest.transform.parent = mMainController.mAnchor_Center;
		_chest.transform.localScale = new Vector3(1f, 1f, 1f);
		_chest.transform.localPosition = Vector3.zero;
		_chest.GetComponent<csChestOpenController>().mMainController = mMainController;
		_chest.GetComponent<csChestOpenController>().ShowChestOpen(_xml["Box"], int.Parse(_xml["Index"]), "Box");
		_chest.GetComponent<csChestOpenController>().mPopupState = true;
		mMainController.BoxOpenSaveData();
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState();

		Destroy(gameObject);
	}
}

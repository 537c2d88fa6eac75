/*
 * Hero shop popup. It sells the C, B and A class heroes of the hero table, in key order, for their
 * BuyPrice in their BuyPriceType currency (HONOR is honor, ZEM is gems, any other type is read as
 * written, e.g. Gold). A hero the player lacks joins the team when a hero slot is free, else storage; an owned
 * hero gains one copy while copies are still needed for its remaining grade steps (the rule of the
 * incentive and package heroes). During the tutorial it reports "HeroBuyPopup" when shown,
 * "HeroBuySuccess" after a buy and "TutorialMapTap" when closed, and the tutorial points at
 * mTutorial_6_Obj and mTutorial_7_Obj.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroBuyController : csPopupBase
{
	public GameObject mTutorial_6_Obj;
	public GameObject mTutorial_7_Obj;

	// One row per hero on sale: the button reports its index as RESULT, and the row shows the
	// hero's icon and "class name price".
	public List<csDefaultButtonListener> mListButton;

	public UILabel mGoldLabel;
	public UILabel mGemLabel;
	public UILabel mHonorLabel;

	private List<string> mHeroKeyList = new List<string>();

	void Start()
	{
		if (mMainController == null)
			mMainController = GameObject.Find("MainController").GetComponent<csMainGameController>();
		mMainController.mPopupState = true;

		RefreshList();

		if (csPlayerSecure.GetInstance().GetString("TutorialSate") != "Y" && mMainController.mTutorialListener != null)
		{
			mMainController.mTutorialListener.mHeroBuyController = this;
			mMainController.mTutorialListener.Listener("HeroBuyPopup");
		}
	}

	private void RefreshList()
	{
		string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if (_language == string.Empty)
			_language = "kr";

		Dictionary<string, Dictionary<string, string>> _heroTable = csPlayerInfoManager.GetInstance().GetXmlData("Hero");

		mHeroKeyList.Clear();
		foreach (string _key in _heroTable.Keys)
		{
			string _class = _heroTable[_key]["Class"];
			if (_class == "C" || _class == "B" || _class == "A")
				mHeroKeyList.Add(_key);
		}
		mHeroKeyList.Sort(CompareKey);

		for (int i = 0; i < mListButton.Count; i++)
		{
			if (i < mHeroKeyList.Count)
			{
				Dictionary<string, string> _xml = _heroTable[mHeroKeyList[i]];
				mListButton[i].gameObject.SetActive(true);
				mListButton[i].mListener = this;
				mListButton[i].mIndex = i.ToString();
				mListButton[i].gameObject.GetComponentInChildren<UISprite>().spriteName = _xml["SlotIcon"];
				mListButton[i].gameObject.GetComponentInChildren<UILabel>().text = _xml["Class"] + " " + _xml["Name_" + _language]
					+ " " + _xml["BuyPrice"] + " " + PriceType(_xml["BuyPriceType"]);
			}
			else
			{
				mListButton[i].gameObject.SetActive(false);
			}
		}

		RefreshCharge();
	}

	private void RefreshCharge()
	{
		mGoldLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold");
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
	}

	// "Hero_7" before "Hero_12".
	private static int CompareKey(string _a, string _b)
	{
		int _numberA = int.Parse(_a.Replace("Hero_", string.Empty));
		int _numberB = int.Parse(_b.Replace("Hero_", string.Empty));
		return _numberA.CompareTo(_numberB);
	}

	private string PriceType(string _buyPriceType)
	{
		if (_buyPriceType == "HONOR")
			return "Honor";
		if (_buyPriceType == "ZEM")
			return "Gem";
		return _buyPriceType;
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "ButtonActionListener")
		{
			int _index = int.Parse(_info["RESULT"]);
			if (_index >= 0 && _index < mHeroKeyList.Count)
			{
				HeroBuy(mHeroKeyList[_index]);
			}
		}
	}

	private void HeroBuy(string _key)
	{
		Dictionary<string, string> _xml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key);
		string _type = PriceType(_xml["BuyPriceType"]);
		int _price = int.Parse(_xml["BuyPrice"]);

		if (int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + _type)) < _price)
		{
			if (_type == "Gold")
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3f);
			else if (_type == "Honor")
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"), 3f);
			else
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
			return;
		}

		if (!HeroAdd(_key, _xml))
			return;

		csBGMManager.PlayEffect("Sound_0_11_hero_add");
		csCashItemInfoManager.GetInstance().SubItemCount("Current" + _type, _price.ToString(), false);

		mMainController.RefreshCharge();
		RefreshCharge();
		if (mMainController.mHeroButtonController != null)
			mMainController.mHeroButtonController.RefreshList(true);
		mMainController.TapCountRefresh("Hero");
		csDataReadWriteManager.GetInstance().SaveData(true);

		if (csPlayerSecure.GetInstance().GetString("TutorialSate") != "Y" && mMainController.mTutorialListener != null)
		{
			mMainController.mTutorialListener.Listener("HeroBuySuccess");
		}
	}

	/// <summary>
	/// Adds the hero or one copy of it; false, with a message, when there is no room for it.
	/// </summary>
	private bool HeroAdd(string _key, Dictionary<string, string> _xml)
	{
		int _index = csPlayerInfoManager.GetInstance().HaveHeroState(_key);
		bool _house = false;
		bool _housePopup = false;
		if (_index == -1)
		{
			_index = csPlayerInfoManager.GetInstance().HouseHaveHeroState(_key);
			_house = _index != -1;
			if (!_house)
			{
				_index = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(_key);
				_housePopup = _index != -1;
			}
		}

		if (_index == -1)
		{
			int _heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
			if (csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + _heroCount.ToString()) != "Y")
			{
				if (csPlayerInfoManager.GetInstance().AddHousePopupHero(_key))
					return true;
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3f);
				return false;
			}

			Dictionary<string, string> _insertInfo = new Dictionary<string, string>();
			_insertInfo.Add("Key", _key);
			_insertInfo.Add("Level", "1");
			_insertInfo.Add("BattleState", "Ready");
			_insertInfo.Add("CurrentDieTimeIng", "0");
			csPlayerSecure.GetInstance().SetString("DieTimeIng_" + _key, "Time_0");
			_insertInfo.Add("DieServerTime", "0");
			_insertInfo.Add("AttackType", _xml["AttackType"]);
			_insertInfo.Add("AttackCount", _xml["AttackCount"]);
			if (_xml["AttackType"] == "Short" || _xml["AttackType"] == "Sturn")
			{
				_insertInfo.Add("AttackTriger", "Attack");
				_insertInfo.Add("HeroObjName", "char/Character_Base");
			}
			else if (_xml["AttackType"] == "Spear")
			{
				_insertInfo.Add("AttackTriger", "Degger");
				_insertInfo.Add("HeroObjName", "char/Character_Base");
			}
			else if (_xml["AttackType"] == "Gold")
			{
				_insertInfo.Add("AttackTriger", "Attack");
				_insertInfo.Add("HeroObjName", "char/CharacterGold_Base");
			}
			else
			{
				if (_xml["AttackType"] == "Long")
					_insertInfo.Add("AttackTriger", "Arrow");
				else if (_xml["AttackType"] == "Magic")
					_insertInfo.Add("AttackTriger", "Magic");
				else if (_xml["AttackType"] == "Bullet")
					_insertInfo.Add("AttackTriger", "Bullet");
				_insertInfo.Add("HeroObjName", "char/CharacterArrow_Base");
			}
			csPlayerSecure.GetInstance().SetString("CurrentHp_" + _key, "Hp_" + _xml["MaxHp"]);
			_insertInfo.Add("DieTimeAddCount", "0");
			_insertInfo.Add("CurrentDieTime", _xml["DieTime"]);
			_insertInfo.Add("HeroCount", "0");
			_insertInfo.Add("HeroUpGradeCount", "0");
			_insertInfo.Add("Class", _xml["Class"]);
			csPlayerInfoManager.GetInstance().AddHeroInfoDic(_insertInfo, false);
			return true;
		}

		int _count;
		int _upGrade;
		if (_house)
		{
			_count = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_index, "HeroCount"));
			_upGrade = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_index, "HeroUpGradeCount"));
		}
		else if (_housePopup)
		{
			_count = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(_index, "HeroCount"));
			_upGrade = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(_index, "HeroUpGradeCount"));
		}
		else
		{
			_count = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_index, "HeroCount"));
			_upGrade = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_index, "HeroUpGradeCount"));
		}

		// Copies needed up to GradeMax: k + 1 for steps below 9, then 9 + (k - 8) * 5 for HONOR
		// heroes and 10 for the others.
		int _needCount = 0;
		for (int k = _upGrade; k < int.Parse(_xml["GradeMax"]); k++)
		{
			if (k < 9)
				_needCount += k + 1;
			else if (_xml["BuyPriceType"] == "HONOR")
				_needCount += 9 + (k - 8) * 5;
			else
				_needCount += 10;
		}

		if (_needCount <= _count)
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3f);
			return false;
		}

		_count++;
		if (_house)
			csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_index, "HeroCount", _count.ToString());
		else if (_housePopup)
			csPlayerInfoManager.GetInstance().SetHousePopupInfo(_index, "HeroCount", _count.ToString());
		else
			csPlayerInfoManager.GetInstance().SetHeroInfo(_index, "HeroCount", _count.ToString(), false);
		return true;
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState();

		// The tutorial goes on to the map tab.
		if (csPlayerSecure.GetInstance().GetString("TutorialSate") != "Y" && mMainController.mTutorialListener != null)
		{
			mMainController.mTutorialListener.Listener("TutorialMapTap");
		}

		Destroy(gameObject);
	}
}

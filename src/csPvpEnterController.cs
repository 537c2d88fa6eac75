using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Valvivel.JSON;

/// <summary>
/// PvP entry panel of the dungeon popup. It keeps the player's PvP line-up: up to 9 heroes (kept
/// in the key store) and up to 5 items (the player's items marked PvpItemSet). The line-up is sent
/// to the server for other players to fight; the match against another player's line-up is
/// played in ScenePvp.
/// </summary>
public class csPvpEnterController : MonoBehaviour
{
	public csMainGameController mMainController;

	public csPvpHeroSettingPopup mHeroSettingPopup;
	public csPvpItemSettingPopup mItemSettingPopup;

	private const int HERO_MAX = 9;
	private const int ITEM_MAX = 5;

	private List<Dictionary<string, string>> mSetHeroInfo = new List<Dictionary<string, string>>();
	private List<Dictionary<string, string>> mSetItemInfo = new List<Dictionary<string, string>>();
	private bool mFirstSetting;
	private bool mMatchState;

	void OnEnable()
	{
		mMatchState = false;
		LoadSetInfo();

		// Without a line-up the player sets the heroes first, then the items.
		if(CheckPlayerOnce() == 0)
		{
			mFirstSetting = true;
			mHeroSettingPopup.ShowPopup(mSetHeroInfo, true);
		}
	}

	/// <summary>
	/// Heroes saved in the line-up are read again from the hero list, so their levels are current;
	/// heroes no longer owned drop out.
	/// </summary>
	private void LoadSetInfo()
	{
		mSetHeroInfo = new List<Dictionary<string, string>>();
		string _saved = csPlayerSecure.GetInstance().GetString("PvpHeroSetInfo");
		if(_saved != string.Empty)
		{
			List<Dictionary<string, string>> _heroList = csPlayerInfoManager.GetInstance().GetHeroInfo();
			List<JSONObject> _savedList = new JSONObject(_saved).list;
			for(int i = 0; _savedList != null && i < _savedList.Count; i++)
			{
				string _key = _savedList[i].ToDictionary()["Key"];
				for(int j = 0; j < _heroList.Count; j++)
				{
					if(_heroList[j]["Key"] == _key)
					{
						mSetHeroInfo.Add(HeroEntry(_heroList[j]));
						break;
					}
				}
			}
		}

		mSetItemInfo = new List<Dictionary<string, string>>();
		AddSetItems("Item");
		AddSetItems("HouseItem");
	}

	private void AddSetItems(string _type)
	{
		List<Dictionary<string, string>> _itemList = csGameInfoController.GetInstance().GetItemTypeList(_type);
		for(int i = 0; i < _itemList.Count && mSetItemInfo.Count < ITEM_MAX; i++)
		{
			if(_itemList[i].ContainsKey("PvpItemSet") && _itemList[i]["PvpItemSet"] == "Y")
			{
				mSetItemInfo.Add(new Dictionary<string, string>(_itemList[i]));
			}
		}
	}

	// The same fields the hero setting popup puts in a line-up entry.
	private Dictionary<string, string> HeroEntry(Dictionary<string, string> _hero)
	{
		Dictionary<string, string> _entry = new Dictionary<string, string>();
		string[] _field = { "HeroObjName", "Key", "Level", "Class", "HeroUpGradeCount", "StatusCount", "StatusHp", "StatusGold", "StatusAtk", "StatusCri", "AttackTriger" };
		for(int i = 0; i < _field.Length; i++)
		{
			_entry.Add(_field[i], _hero.ContainsKey(_field[i]) ? _hero[_field[i]] : "0");
		}
		return _entry;
	}

	public int CheckPlayerOnce()
	{
		int _count = 0;
		for(int i = 0; i < mSetHeroInfo.Count; i++)
		{
			if(mSetHeroInfo[i] != null && mSetHeroInfo[i].Count > 0)
			{
				_count++;
			}
		}
		return _count;
	}

	// Refused for a hero already in the line-up or a full line-up.
	public bool SetHeroInfo(Dictionary<string, string> _heroInfo)
	{
		int _empty = -1;
		for(int i = 0; i < mSetHeroInfo.Count; i++)
		{
			if(mSetHeroInfo[i] == null || mSetHeroInfo[i].Count == 0)
			{
				if(_empty == -1)
				{
					_empty = i;
				}
			}
			else if(mSetHeroInfo[i]["Key"] == _heroInfo["Key"])
			{
				return false;
			}
		}

		if(_empty != -1)
		{
			mSetHeroInfo[_empty] = _heroInfo;
		}
		else if(mSetHeroInfo.Count < HERO_MAX)
		{
			mSetHeroInfo.Add(_heroInfo);
		}
		else
		{
			return false;
		}

		mHeroSettingPopup.ShowPopup(mSetHeroInfo, mFirstSetting);
		return true;
	}

	// The last hero of the line-up stays.
	public bool SubHeroInfo(int _index)
	{
		if(CheckPlayerOnce() <= 1)
		{
			return false;
		}
		mSetHeroInfo[_index] = null;
		return true;
	}

	public void SetItemInfo(Dictionary<string, string> _info)
	{
		mSetItemInfo.Add(_info);
		mItemSettingPopup.ShowItemPopup(mSetItemInfo);
	}

	public void SubItemInfo(string _itemKey, bool _refresh)
	{
		for(int i = 0; i < mSetItemInfo.Count; i++)
		{
			if(mSetItemInfo[i] != null && mSetItemInfo[i]["Key"] == _itemKey)
			{
				mSetItemInfo.RemoveAt(i);
				break;
			}
		}

		if(_refresh)
		{
			mItemSettingPopup.ShowItemPopup(mSetItemInfo);
		}
	}

	/// <summary>
	/// Keeps the line-up and sends it to the server. After the first hero setting the items are
	/// set next.
	/// </summary>
	public void ServerSaveData(bool _firstSetting)
	{
		List<Dictionary<string, string>> _heroes = new List<Dictionary<string, string>>();
		for(int i = 0; i < mSetHeroInfo.Count; i++)
		{
			if(mSetHeroInfo[i] != null && mSetHeroInfo[i].Count > 0)
			{
				_heroes.Add(mSetHeroInfo[i]);
			}
		}
		mSetHeroInfo = _heroes;
		csPlayerSecure.GetInstance().SetString("PvpHeroSetInfo", ListToJson(_heroes));

		StartCoroutine(PvpInfoToServer());

		if(_firstSetting)
		{
			mFirstSetting = false;
			mItemSettingPopup.ShowItemPopup(mSetItemInfo);
		}
	}

	IEnumerator PvpInfoToServer()
	{
		WWWForm _form = new WWWForm();
		_form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		_form.AddField("userNick", csPlayerSecure.GetInstance().GetString("UserNickName"));
		_form.AddField("heroInfo", ListToJson(mSetHeroInfo));
		_form.AddField("itemInfo", ListToJson(mSetItemInfo));
		_form.AddField("etcInfo", new JSONObject(EtcInfo()).ToString());

		WWW _www = new WWW("http://api.game.example:8888/pvp/setPvpInfo", _form);
		yield return _www;

		if(_www.text != string.Empty)
		{
			JSONObject _json = new JSONObject(_www.text);
			if(_json.GetField("status").ToString().Replace("\"", string.Empty) == "1")
			{
				Dictionary<string, string> _result = _json.GetField("result").ToDictionary();
				csPlayerSecure.GetInstance().SetString("PvpRank", "Rank_" + _result["GRADE_KEY"]);
				csPlayerSecure.GetInstance().SetString("PvpPoint", "Point_" + _result["POINT"]);
			}
		}
	}

	/// <summary>
	/// The start button: the server picks another player's line-up and a match key, and the
	/// match is played in ScenePvp.
	/// </summary>
	public void ButtonActionPvpStart()
	{
		if(mMatchState)
		{
			return;
		}

		if(CheckPlayerOnce() == 0)
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_735"), 3f);
			mHeroSettingPopup.ShowPopup(mSetHeroInfo, mFirstSetting);
			return;
		}

		if(!csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			return;
		}

		mMatchState = true;
		StartCoroutine(PvpMatchFromServer());
	}

	public void ButtonActionHeroSetting()
	{
		mHeroSettingPopup.ShowPopup(mSetHeroInfo, mFirstSetting);
	}

	public void ButtonActionItemSetting()
	{
		mItemSettingPopup.ShowItemPopup(mSetItemInfo);
	}

	IEnumerator PvpMatchFromServer()
	{
		WWWForm _form = new WWWForm();
		_form.AddField("userId", csStringUtill.GetUniqueKeyCloud());

		WWW _www = new WWW("http://api.game.example:8888/pvp/getPvpEnemy", _form);
		yield return _www;

		JSONObject _result = null;
		if(_www.text != string.Empty)
		{
			JSONObject _json = new JSONObject(_www.text);
			if(_json.GetField("status").ToString().Replace("\"", string.Empty) == "1")
			{
				_result = _json.GetField("result");
			}
		}

		if(_result == null)
		{
			mMatchState = false;
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			yield break;
		}

		Dictionary<string, string> _match = _result.ToDictionary();
		csPlayerSecure.GetInstance().SetString("PvpRoomKey", "Key_" + _match["pvpKey"]);
		csPlayerSecure.GetInstance().SetString("PvpUserNick", _match["enemyNick"]);
		csPlayerSecure.GetInstance().SetString("PvpRank", "Rank_" + _match["myGrade"]);
		csPlayerSecure.GetInstance().SetString("PvpPoint", "Point_" + _match["myPoint"]);
		csPlayerSecure.GetInstance().SetString("HeroRankSprite", RankSprite(_match["myGrade"]));
		csPlayerSecure.GetInstance().SetString("EnemyRankSprite", RankSprite(_match["enemyGrade"]));
		// PvP fighters get 10 times their HP and a tenth of their attack (csPvPController.mHpAddValue, mAtkAddValue).
		csPlayerSecure.GetInstance().SetString("PvpHpAdd", "Value_10");
		csPlayerSecure.GetInstance().SetString("PvpAtkAdd", "Value_0.1");

		List<Dictionary<string, string>> _heroEtc = new List<Dictionary<string, string>>();
		_heroEtc.Add(EtcInfo());
		csGameInfoController.GetInstance().SetPvpHeroInfo("Hero", new List<Dictionary<string, string>>(mSetHeroInfo));
		csGameInfoController.GetInstance().SetPvpHeroInfo("Item", new List<Dictionary<string, string>>(mSetItemInfo));
		csGameInfoController.GetInstance().SetPvpHeroInfo("Etc", _heroEtc);

		List<Dictionary<string, string>> _enemyEtc = new List<Dictionary<string, string>>();
		_enemyEtc.Add(_result.GetField("etcInfo").ToDictionary());
		csGameInfoController.GetInstance().SetPvpEnemyInfo("Hero", JsonToList(_result.GetField("heroInfo")));
		csGameInfoController.GetInstance().SetPvpEnemyInfo("Item", JsonToList(_result.GetField("itemInfo")));
		csGameInfoController.GetInstance().SetPvpEnemyInfo("Etc", _enemyEtc);

		csPlayerSecure.GetInstance().SetString("PvpState", "Y");
		csPlayerSecure.GetInstance().SetString("HouseState", "N");
		SceneManager.LoadScene("ScenePvp");
	}

	// The levels of the upgrades and pet that work in PvP, and the emblem of the player's grade.
	private Dictionary<string, string> EtcInfo()
	{
		Dictionary<string, string> _etc = new Dictionary<string, string>();
		_etc.Add("Item_03_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level"));
		_etc.Add("Item_05_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level"));
		_etc.Add("Item_12_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level"));
		_etc.Add("Item_2_02_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));

		string _pet = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
		_etc.Add("Pet_2_EquipState", _pet == "Y" ? "Y" : "N");

		string _grade = csPlayerSecure.GetInstance().GetString("PvpRank").Replace("Rank_", string.Empty);
		_etc.Add("Emblem", _grade == string.Empty ? "1" : _grade);
		return _etc;
	}

	private string RankSprite(string _grade)
	{
		string[] _sprite = { "Ui_Icon_Rank_Bronze", "Ui_Icon_Rank_Silver", "Ui_Icon_Rank_Gold", "Ui_Icon_Rank_Pla", "Ui_Icon_Rank_Em", "Ui_Icon_Rank_Sap", "Ui_Icon_Rank_Ruby", "Ui_Icon_Rank_Dia" };
		int _index = int.Parse(_grade) - 1;
		if(_index < 0 || _index >= _sprite.Length)
		{
			_index = 0;
		}
		return _sprite[_index];
	}

	// A list as one JSON object with a field per entry ("0", "1", ...).
	private string ListToJson(List<Dictionary<string, string>> _list)
	{
		if(_list.Count == 0)
		{
			return "{}";
		}
		JSONObject _json = new JSONObject();
		for(int i = 0; i < _list.Count; i++)
		{
			_json.AddField(i.ToString(), new JSONObject(_list[i]));
		}
		return _json.ToString();
	}

	private List<Dictionary<string, string>> JsonToList(JSONObject _json)
	{
		List<Dictionary<string, string>> _list = new List<Dictionary<string, string>>();
		List<JSONObject> _items = _json == null ? null : _json.list;
		for(int i = 0; _items != null && i < _items.Count; i++)
		{
			_list.Add(_items[i].ToDictionary());
		}
		return _list;
	}
}

using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The hero-side data tables (GetXmlData) and the player's records, each list addressed by
/// index: battle heroes, house heroes, stored heroes (house popup) and daily quests. The hero
/// lists are kept in the key store under "HeroInfo" as "&lt;root&gt;&lt;Hero .. /&gt;&lt;HouseHero
/// .. /&gt;&lt;HousePopup .. /&gt;&lt;/root&gt;", the quests (the dove's quest scrolls) under
/// "CurrentUserSubItemList"; every change is written back at once.
/// </summary>
public class csPlayerInfoManager
{
	private static csPlayerInfoManager _instance = null;

	private static readonly string[] LIST_NAME = { "Hero", "HouseHero", "HousePopup", "Quest" };
	private static readonly string[] LIST_SAVE_KEY = { "HeroInfo", "HeroInfo", "HeroInfo", "CurrentUserSubItemList" };

	private const string FIRST_HERO = "Hero_01";

	private Dictionary<string, List<Dictionary<string, string>>> mList = new Dictionary<string, List<Dictionary<string, string>>>();
	private Dictionary<string, string> mLoadedData = new Dictionary<string, string>();

	public static csPlayerInfoManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csPlayerInfoManager();
			_instance.NewPlayerSetting();
		}
		return _instance;
	}

	public Dictionary<string, Dictionary<string, string>> GetXmlData(string _table)
	{
		Dictionary<string, Dictionary<string, string>> _rows = new Dictionary<string, Dictionary<string, string>>();
		foreach (KeyValuePair<string, Dictionary<string, string>> _row in csXMLParserManager.GetInstance().GetXmlTable(_table))
		{
			_rows[_row.Key] = new Dictionary<string, string>(_row.Value);
		}
		return _rows;
	}

	public Dictionary<string, string> GetXmlData(string _table, string _key)
	{
		Dictionary<string, string> _row;
		if (_key == null || !csXMLParserManager.GetInstance().GetXmlTable(_table).TryGetValue(_key, out _row))
		{
			Debug.Log("GetXmlData : no row " + _key + " in " + _table);
			return null;
		}
		return new Dictionary<string, string>(_row);
	}

	public string GetXmlData(string _table, string _key, string _field)
	{
		Dictionary<string, string> _row;
		string _value;
		if (_key != null && csXMLParserManager.GetInstance().GetXmlTable(_table).TryGetValue(_key, out _row) && _row.TryGetValue(_field, out _value))
		{
			return _value;
		}
		Debug.Log("GetXmlData : no " + _field + " of " + _key + " in " + _table);
		return string.Empty;
	}

	// ---- battle heroes

	public List<Dictionary<string, string>> GetHeroInfo()
	{
		return GetList("Hero");
	}

	public Dictionary<string, string> GetHeroInfo(int _index)
	{
		return GetList("Hero")[_index];
	}

	public string GetHeroInfo(int _index, string _field)
	{
		return GetField("Hero", _index, _field);
	}

	public void SetHeroInfo(int _index, string _field, string _value, bool _save = false)
	{
		GetList("Hero")[_index][_field] = _value;
		SaveList("Hero", _save);
	}

	public void SetHeroInfo(List<int> _index, List<string> _field, List<string> _value, bool _save)
	{
		List<Dictionary<string, string>> _list = GetList("Hero");
		for (int i = 0; i < _index.Count; i++)
		{
			_list[_index[i]][_field[i]] = _value[i];
		}
		SaveList("Hero", _save);
	}

	public void AddHeroInfoDic(Dictionary<string, string> _info, bool _save)
	{
		GetList("Hero").Add(new Dictionary<string, string>(_info));
		SaveList("Hero", _save);
	}

	public void SellHero(int _index)
	{
		GetList("Hero").RemoveAt(_index);
		SaveList("Hero", true);
	}

	public int GetHeroCount()
	{
		return GetList("Hero").Count;
	}

	/// <summary>
	/// Gives the hero _key (a mailed hero): one more copy of a hero the player has (battle, house or
	/// stored), else a new battle hero in the next open hero slot, else a stored hero in a free
	/// storage place; false when neither is free.
	/// </summary>
	public bool AddHero(string _key)
	{
		for (int i = 0; i < 3; i++)
		{
			int _index = FindKey(LIST_NAME[i], _key);
			if (_index != -1)
			{
				Dictionary<string, string> _info = GetList(LIST_NAME[i])[_index];
				_info["HeroCount"] = (int.Parse(_info["HeroCount"]) + 1).ToString();
				SaveList(LIST_NAME[i], false);
				return true;
			}
		}
		if (csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + GetHeroCount()) != "Y")
		{
			return AddHousePopupHero(_key);
		}
		GetList("Hero").Add(MakeHeroInfo(_key));
		SaveList("Hero", false);
		return true;
	}

	/// <summary>
	/// Index of the battle hero with this key, -1 when the player has none.
	/// </summary>
	public int HaveHeroState(string _key)
	{
		return FindKey("Hero", _key);
	}

	// ---- house heroes

	public Dictionary<string, string> GetHouseHeroInfo(int _index)
	{
		return GetList("HouseHero")[_index];
	}

	public string GetHouseHeroInfo(int _index, string _field)
	{
		return GetField("HouseHero", _index, _field);
	}

	public void SetHouseHeroInfo(int _index, string _field, string _value)
	{
		GetList("HouseHero")[_index][_field] = _value;
		SaveList("HouseHero", false);
	}

	public void SetHouseHeroInfo(int _index, List<string> _field, List<string> _value)
	{
		Dictionary<string, string> _info = GetList("HouseHero")[_index];
		for (int i = 0; i < _field.Count; i++)
		{
			_info[_field[i]] = _value[i];
		}
		SaveList("HouseHero", false);
	}

	public void AddHouseHeroInfoDic(Dictionary<string, string> _info)
	{
		GetList("HouseHero").Add(new Dictionary<string, string>(_info));
		SaveList("HouseHero", false);
	}

	public void SellHouseHero(int _index)
	{
		GetList("HouseHero").RemoveAt(_index);
		SaveList("HouseHero", true);
	}

	public int GetHouseHeroCount()
	{
		return GetList("HouseHero").Count;
	}

	public int HouseHaveHeroState(string _key)
	{
		return FindKey("HouseHero", _key);
	}

	// ---- stored heroes (house popup)

	public Dictionary<string, string> GetHousePopupInfo(int _index)
	{
		return GetList("HousePopup")[_index];
	}

	public string GetHousePopupInfo(int _index, string _field)
	{
		return GetField("HousePopup", _index, _field);
	}

	public void SetHousePopupInfo(int _index, Dictionary<string, string> _info, bool _save = false)
	{
		GetList("HousePopup")[_index] = new Dictionary<string, string>(_info);
		SaveList("HousePopup", _save);
	}

	public void SetHousePopupInfo(int _index, string _field, string _value)
	{
		GetList("HousePopup")[_index][_field] = _value;
		SaveList("HousePopup", false);
	}

	public void AddHousePopupInfoDic(Dictionary<string, string> _info)
	{
		GetList("HousePopup").Add(new Dictionary<string, string>(_info));
		SaveList("HousePopup", false);
	}

	/// <summary>
	/// Free storage places: the open ones ("HousePopupCount", 3 at the start) less the stored heroes.
	/// </summary>
	public int HousePopupRoom()
	{
		string _open = csPlayerSecure.GetInstance().GetString("HousePopupCount").Replace("Count_", string.Empty);
		return (_open == string.Empty ? 3 : int.Parse(_open)) - GetHousePopupCount();
	}

	/// <summary>
	/// Puts a new hero _key into a free storage place with the fields the storage list reads (as a
	/// house record is built); false when storage is full.
	/// </summary>
	public bool AddHousePopupHero(string _key)
	{
		if (HousePopupRoom() < 1)
		{
			return false;
		}
		Dictionary<string, string> _xml = GetXmlData("Hero", _key);
		Dictionary<string, string> _info = new Dictionary<string, string>();
		_info.Add("Key", _key);
		_info.Add("Level", "1");
		_info.Add("HeroCount", "0");
		_info.Add("HeroUpGradeCount", "0");
		_info.Add("Class", _xml["Class"]);
		_info.Add("ImageIndex", _xml["ImageIndex"]);
		_info.Add("DieTimeAddCount", "0");
		_info.Add("HeroLockState", "UnLock");
		AddHousePopupInfoDic(_info);
		return true;
	}

	public void SellHousePopup(int _index)
	{
		GetList("HousePopup").RemoveAt(_index);
		SaveList("HousePopup", true);
	}

	public int GetHousePopupCount()
	{
		return GetList("HousePopup").Count;
	}

	public int HousePopupHaveHeroState(string _key)
	{
		return FindKey("HousePopup", _key);
	}

	// ---- daily quests

	public int GetQuestCount()
	{
		return GetList("Quest").Count;
	}

	public Dictionary<string, string> GetQuestInfo(int _index)
	{
		return GetList("Quest")[_index];
	}

	public string GetQuestInfo(int _index, string _field)
	{
		return GetField("Quest", _index, _field);
	}

	public void SetQuestInfo(int _index, string _field, string _value)
	{
		GetList("Quest")[_index][_field] = _value;
		SaveList("Quest", false);
	}

	public void AddQuestInfo(Dictionary<string, string> _info)
	{
		GetList("Quest").Add(new Dictionary<string, string>(_info));
		SaveList("Quest", false);
	}

	public void RemoveQuestInfo(int _index)
	{
		GetList("Quest").RemoveAt(_index);
		SaveList("Quest", true);
	}

	/// <summary>
	/// Writes every list back to the key store (records changed in place included).
	/// </summary>
	public void SaveInfo()
	{
		SaveList("Hero", false);
		SaveList("Quest", false);
	}

	/// <summary>
	/// A new hero's record as the game builds one: level 1, ready, no copies, with the attack
	/// fields and prefab from the Hero table; its HP is stored full and its death timer cleared.
	/// </summary>
	private Dictionary<string, string> MakeHeroInfo(string _key)
	{
		Dictionary<string, string> _xml = GetXmlData("Hero", _key);
		Dictionary<string, string> _info = new Dictionary<string, string>();
		_info.Add("Key", _key);
		_info.Add("Level", "1");
		_info.Add("BattleState", "Ready");
		_info.Add("CurrentDieTimeIng", "0");
		csPlayerSecure.GetInstance().SetString("DieTimeIng_" + _key, "Time_0");
		_info.Add("DieServerTime", "0");
		_info.Add("AttackType", _xml["AttackType"]);
		_info.Add("AttackCount", _xml["AttackCount"]);
		_info.Add("HeroLockState", "UnLock");
		string _attackType = _xml["AttackType"];
		if (_attackType == "Short" || _attackType == "Sturn")
		{
			_info.Add("AttackTriger", "Attack");
			_info.Add("HeroObjName", "char/Character_Base");
		}
		else if (_attackType == "Spear")
		{
			_info.Add("AttackTriger", "Degger");
			_info.Add("HeroObjName", "char/Character_Base");
		}
		else if (_attackType == "Gold")
		{
			_info.Add("AttackTriger", "Attack");
			_info.Add("HeroObjName", "char/CharacterGold_Base");
		}
		else
		{
			if (_attackType == "Long")
			{
				_info.Add("AttackTriger", "Arrow");
			}
			else if (_attackType == "Magic")
			{
				_info.Add("AttackTriger", "Magic");
			}
			else if (_attackType == "Bullet")
			{
				_info.Add("AttackTriger", "Bullet");
			}
			_info.Add("HeroObjName", "char/CharacterArrow_Base");
		}
		csPlayerSecure.GetInstance().SetString("CurrentHp_" + _key, "Hp_" + _xml["MaxHp"]);
		_info.Add("DieTimeAddCount", "0");
		_info.Add("CurrentDieTime", _xml["DieTime"]);
		_info.Add("HeroCount", "0");
		_info.Add("HeroUpGradeCount", "0");
		_info.Add("Class", _xml["Class"]);
		return _info;
	}

	/// <summary>
	/// A new player (no HeroInfo stored yet) starts with the first hero of the Hero table, 4 open
	/// hero slots of 12, 3 open quest slots of 8 (the slot price (last open - 1) x 10 gems starts
	/// at 10) and the first map counted as open.
	/// </summary>
	private void NewPlayerSetting()
	{
		if (csPlayerSecure.GetInstance().GetString("HeroInfo") != string.Empty)
		{
			return;
		}
		Dictionary<string, Dictionary<string, string>> _heroTable = csXMLParserManager.GetInstance().GetXmlTable("Hero");
		string _firstHero = FIRST_HERO;
		if (!_heroTable.ContainsKey(_firstHero))
		{
			_firstHero = string.Empty;
			foreach (string _key in _heroTable.Keys)
			{
				_firstHero = _key;
				break;
			}
		}
		if (_firstHero != string.Empty)
		{
			GetList("Hero").Add(MakeHeroInfo(_firstHero));
		}
		else
		{
			Debug.Log("csPlayerInfoManager : no Hero table, a new player starts without heroes");
		}
		SaveInfo();

		SetFirstValue("OpenHeroButtonSlotCount", "Count_4");
		for (int i = 0; i < 4; i++)
		{
			SetFirstValue("OpenHeroButtonSlot_" + i, "Y");
		}
		for (int i = 0; i < 3; i++)
		{
			SetFirstValue("QuestSlotOpen_" + i, "Y");
		}
		SetFirstValue("MapOpenCount", "Count_1");
	}

	private void SetFirstValue(string _key, string _value)
	{
		if (csPlayerSecure.GetInstance().GetString(_key) == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString(_key, _value);
		}
	}

	private string GetField(string _name, int _index, string _field)
	{
		string _value;
		if (GetList(_name)[_index].TryGetValue(_field, out _value))
		{
			return _value;
		}
		return string.Empty;
	}

	private int FindKey(string _name, string _key)
	{
		List<Dictionary<string, string>> _list = GetList(_name);
		for (int i = 0; i < _list.Count; i++)
		{
			string _value;
			if (_list[i].TryGetValue("Key", out _value) && _value == _key)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The list _name, read again with the other lists of its key when the stored text has
	/// changed (e.g. a restored save).
	/// </summary>
	private List<Dictionary<string, string>> GetList(string _name)
	{
		string _saveKey = LIST_SAVE_KEY[System.Array.IndexOf(LIST_NAME, _name)];
		string _data = csPlayerSecure.GetInstance().GetString(_saveKey);
		string _loaded;
		if (!mLoadedData.TryGetValue(_saveKey, out _loaded) || _loaded != _data)
		{
			for (int i = 0; i < LIST_NAME.Length; i++)
			{
				if (LIST_SAVE_KEY[i] == _saveKey)
				{
					mList[LIST_NAME[i]] = csXMLParserManager.GetInstance().ReadRecords(_data, LIST_NAME[i]);
				}
			}
			mLoadedData[_saveKey] = _data;
		}
		return mList[_name];
	}

	// Writes all lists kept under the same key as _name.
	private void SaveList(string _name, bool _save)
	{
		string _saveKey = LIST_SAVE_KEY[System.Array.IndexOf(LIST_NAME, _name)];
		XmlDocument _doc = new XmlDocument();
		XmlElement _root = _doc.CreateElement("root");
		_root.IsEmpty = false;
		_doc.AppendChild(_root);
		for (int i = 0; i < LIST_NAME.Length; i++)
		{
			if (LIST_SAVE_KEY[i] == _saveKey)
			{
				csXMLParserManager.GetInstance().WriteRecords(_root, LIST_NAME[i], GetList(LIST_NAME[i]));
			}
		}
		string _data = _root.OuterXml;
		csPlayerSecure.GetInstance().SetString(_saveKey, _data);
		mLoadedData[_saveKey] = _data;
		if (_save)
		{
			csDataReadWriteManager.GetInstance().SaveData(true);
		}
	}
}

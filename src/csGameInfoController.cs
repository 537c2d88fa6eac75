using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The item-side data tables (GetItemXmlInfo) and the player's items: equipment ("Item"), chests
/// ("Box", and "AddBox" in the extra chest slots) and house items ("HouseItem"). Each list is
/// kept in the key store as "&lt;root&gt;&lt;Item Key=.. /&gt;...&lt;/root&gt;" under the
/// cloud-save keys, and every change is written back at once.
/// </summary>
public class csGameInfoController
{
	private static csGameInfoController _instance = null;

	private static readonly string[] ITEM_TYPE = { "Item", "Box", "AddBox", "HouseItem" };
	private static readonly string[] ITEM_SAVE_KEY = { "CurrentUserWeaponItemList", "CurrentUserArmorItemList", "CurrentUserHorseItemList", "CurrentUserPetItemList" };

	private Dictionary<string, List<Dictionary<string, string>>> mItemList = new Dictionary<string, List<Dictionary<string, string>>>();
	private Dictionary<string, string> mLoadedData = new Dictionary<string, string>();

	// Line-ups of the PvP match about to be played, set by the PvP entry.
	private Dictionary<string, List<Dictionary<string, string>>> mPvpHeroInfo = new Dictionary<string, List<Dictionary<string, string>>>();
	private Dictionary<string, List<Dictionary<string, string>>> mPvpEnemyInfo = new Dictionary<string, List<Dictionary<string, string>>>();

	public static csGameInfoController GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csGameInfoController();
			_instance.NewPlayerSetting();
		}
		return _instance;
	}

	public Dictionary<string, string> GetItemXmlInfo(string _table, string _key)
	{
		Dictionary<string, string> _row;
		if (!csXMLParserManager.GetInstance().GetXmlTable(_table).TryGetValue(_key, out _row))
		{
			Debug.Log("GetItemXmlInfo : no row " + _key + " in " + _table);
			return null;
		}
		return new Dictionary<string, string>(_row);
	}

	public string GetItemXmlInfo(string _table, string _key, string _field)
	{
		Dictionary<string, string> _row;
		string _value;
		if (csXMLParserManager.GetInstance().GetXmlTable(_table).TryGetValue(_key, out _row) && _row.TryGetValue(_field, out _value))
		{
			return _value;
		}
		Debug.Log("GetItemXmlInfo : no " + _field + " of " + _key + " in " + _table);
		return string.Empty;
	}

	/// <summary>
	/// The stored list itself; its records may be changed and handed back through SetItemInfo.
	/// </summary>
	public List<Dictionary<string, string>> GetItemTypeList(string _type)
	{
		return GetList(_type);
	}

	public string GetItemCount(string _type)
	{
		return GetList(_type).Count.ToString();
	}

	/// <summary>
	/// A copy of the record at _index.
	/// </summary>
	public Dictionary<string, string> GetItemInfo(string _type, int _index)
	{
		return new Dictionary<string, string>(GetList(_type)[_index]);
	}

	/// <summary>
	/// The stored record at _index itself, as SellItem takes it.
	/// </summary>
	public Dictionary<string, string> GetRealItemInfo(string _type, int _index)
	{
		return GetList(_type)[_index];
	}

	public void SetItemInfo(string _type, int _index, Dictionary<string, string> _info, bool _save)
	{
		GetList(_type)[_index] = new Dictionary<string, string>(_info);
		SaveList(_type, _save);
	}

	public void AddItemInfo(string _type, Dictionary<string, string> _info, bool _save = true)
	{
		GetList(_type).Add(new Dictionary<string, string>(_info));
		SaveList(_type, _save);
	}

	/// <summary>
	/// Removes exactly the given record (as GetRealItemInfo returned it); a copy removes the first
	/// record with the same fields.
	/// </summary>
	public void SellItem(string _type, Dictionary<string, string> _info)
	{
		List<Dictionary<string, string>> _list = GetList(_type);
		int _index = _list.IndexOf(_info);
		if (_index == -1)
		{
			for (int i = 0; i < _list.Count; i++)
			{
				if (SameRecord(_list[i], _info))
				{
					_index = i;
					break;
				}
			}
		}
		if (_index == -1)
		{
			Debug.Log("SellItem : no such " + _type);
			return;
		}
		_list.RemoveAt(_index);
		SaveList(_type, true);
	}

	/// <summary>
	/// _type "Hero", "Item" or "Etc"; empty until the PvP entry sets it.
	/// </summary>
	public List<Dictionary<string, string>> GetPvpHeroInfo(string _type)
	{
		List<Dictionary<string, string>> _list;
		if (!mPvpHeroInfo.TryGetValue(_type, out _list))
		{
			_list = new List<Dictionary<string, string>>();
		}
		return _list;
	}

	public List<Dictionary<string, string>> GetPvpEnemyInfo(string _type)
	{
		List<Dictionary<string, string>> _list;
		if (!mPvpEnemyInfo.TryGetValue(_type, out _list))
		{
			_list = new List<Dictionary<string, string>>();
		}
		return _list;
	}

	public void SetPvpHeroInfo(string _type, List<Dictionary<string, string>> _info)
	{
		mPvpHeroInfo[_type] = _info;
	}

	public void SetPvpEnemyInfo(string _type, List<Dictionary<string, string>> _info)
	{
		mPvpEnemyInfo[_type] = _info;
	}

	/// <summary>
	/// Writes every list back to the key store (records changed in place included).
	/// </summary>
	public void SaveInfo()
	{
		for (int i = 0; i < ITEM_TYPE.Length; i++)
		{
			SaveList(ITEM_TYPE[i], false);
		}
	}

	/// <summary>
	/// A new player (no item list stored yet) starts with empty lists, 5 open item slots, 1 extra
	/// chest slot and each part-time job's daily count from the Arbeit table.
	/// </summary>
	private void NewPlayerSetting()
	{
		if (csPlayerSecure.GetInstance().GetString(ITEM_SAVE_KEY[0]) != string.Empty)
		{
			return;
		}
		SaveInfo();
		SetFirstValue("OpenHeroItemButtonSlotCount", "Count_5");
		SetFirstValue("OpenAddBoxSlotCount", "Count_1");
		foreach (KeyValuePair<string, Dictionary<string, string>> _row in csXMLParserManager.GetInstance().GetXmlTable("Arbeit"))
		{
			string _count;
			if (_row.Key.StartsWith("Item_Type_") && _row.Value.TryGetValue("Count", out _count))
			{
				SetFirstValue("Arbeit_Count_" + _row.Key.Replace("Item_Type_", string.Empty), "Cash_" + _count);
			}
		}
	}

	private void SetFirstValue(string _key, string _value)
	{
		if (csPlayerSecure.GetInstance().GetString(_key) == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString(_key, _value);
		}
	}

	/// <summary>
	/// The list of _type, read again when its stored text has changed (e.g. a restored save).
	/// </summary>
	private List<Dictionary<string, string>> GetList(string _type)
	{
		int _typeIndex = System.Array.IndexOf(ITEM_TYPE, _type);
		if (_typeIndex == -1)
		{
			Debug.Log("csGameInfoController : unknown item type " + _type);
			return new List<Dictionary<string, string>>();
		}
		string _data = csPlayerSecure.GetInstance().GetString(ITEM_SAVE_KEY[_typeIndex]);
		string _loaded;
		List<Dictionary<string, string>> _list;
		if (!mItemList.TryGetValue(_type, out _list) || !mLoadedData.TryGetValue(_type, out _loaded) || _loaded != _data)
		{
			_list = csXMLParserManager.GetInstance().ReadRecords(_data, _type);
			mItemList[_type] = _list;
			mLoadedData[_type] = _data;
		}
		return _list;
	}

	private void SaveList(string _type, bool _save)
	{
		int _typeIndex = System.Array.IndexOf(ITEM_TYPE, _type);
		if (_typeIndex == -1)
		{
			return;
		}
		XmlDocument _doc = new XmlDocument();
		XmlElement _root = _doc.CreateElement("root");
		_root.IsEmpty = false;
		_doc.AppendChild(_root);
		csXMLParserManager.GetInstance().WriteRecords(_root, _type, GetList(_type));
		string _data = _root.OuterXml;
		csPlayerSecure.GetInstance().SetString(ITEM_SAVE_KEY[_typeIndex], _data);
		mLoadedData[_type] = _data;
		if (_save)
		{
			csDataReadWriteManager.GetInstance().SaveData(true);
		}
	}

	private bool SameRecord(Dictionary<string, string> _a, Dictionary<string, string> _b)
	{
		if (_a.Count != _b.Count)
		{
			return false;
		}
		foreach (KeyValuePair<string, string> _field in _a)
		{
			string _value;
			if (!_b.TryGetValue(_field.Key, out _value) || _value != _field.Value)
			{
				return false;
			}
		}
		return true;
	}
}

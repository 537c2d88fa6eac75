using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Xml;
using Valvivel.JSON;

/// <summary>
/// The key store behind csPlayerSecure. Every value lives in csEncryptedPlayerPrefs. The seven
/// values of the cloud-save bundle (csDataSaveLoadController) are kept under their own names;
/// every other key is also listed in PlayerSecureInfo, which reads as all of them in one
/// &lt;root&gt; and, when written, replaces all of them.
/// </summary>
public class csDataReadWriteManager
{
	private static csDataReadWriteManager _instance = null;

	private const string KEY_LIST = "PlayerSecureKeyList";
	private const string PLAYER_SECURE_INFO = "PlayerSecureInfo";

	private Dictionary<string, string> mValueCache = new Dictionary<string, string>();
	private List<string> mKeyList = null;

	public static csDataReadWriteManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csDataReadWriteManager();
		}
		return _instance;
	}

	/// <summary>
	/// A key never written reads as an empty string.
	/// </summary>
	public string GetStringData(string _key)
	{
		if (_key == PLAYER_SECURE_INFO)
		{
			return GetPlayerSecureInfo();
		}
		string _value;
		if (!mValueCache.TryGetValue(_key, out _value))
		{
			_value = csEncryptedPlayerPrefs.GetString(_key, string.Empty);
			mValueCache[_key] = _value;
		}
		return _value;
	}

	public void SetStringData(string _key, string _value)
	{
		if (_value == null)
		{
			_value = string.Empty;
		}
		if (_key == PLAYER_SECURE_INFO)
		{
			SetPlayerSecureInfo(_value);
			return;
		}
		string _old;
		if (mValueCache.TryGetValue(_key, out _old) && _old == _value)
		{
			return;
		}
		mValueCache[_key] = _value;
		csEncryptedPlayerPrefs.SetString(_key, _value);
		if (!IsBundleKey(_key))
		{
			List<string> _keyList = GetKeyList();
			if (!_keyList.Contains(_key))
			{
				_keyList.Add(_key);
				SaveKeyList();
			}
		}
	}

	/// <summary>
	/// _save writes the store to disk now; _hero and _item first write the hero and item lists
	/// back (their records may have been changed in place); _cloud also backs the data up to the
	/// cloud save.
	/// </summary>
	public void SaveData(bool _save, bool _hero = false, bool _item = false, bool _cloud = false)
	{
		// The cloud payload needs every list stored.
		if (_hero || _cloud)
		{
			csPlayerInfoManager.GetInstance().SaveInfo();
		}
		if (_item || _cloud)
		{
			csGameInfoController.GetInstance().SaveInfo();
		}
		if (_save)
		{
			PlayerPrefs.Save();
		}
		if (_cloud)
		{
			csDataSaveLoadController.GetInstance().DataSave();
		}
	}

	/// <summary>
	/// The player's whole data in the cloud-save &lt;SuperRoot&gt; form, or empty when this
	/// device holds no player data yet.
	/// </summary>
	public string GetGameData()
	{
		if (GetKeyList().Count == 0 && GetStringData("HeroInfo") == string.Empty)
		{
			return string.Empty;
		}
		csPlayerInfoManager.GetInstance().SaveInfo();
		csGameInfoController.GetInstance().SaveInfo();
		csDataSaveLoadController.GetInstance().DataSave();
		return csDataSaveLoadController.GetInstance().GetSaveData();
	}

	/// <summary>
	/// Fetches the copy saved on the game server, restores it over this device's data and
	/// restarts from the intro scene, which loads everything again.
	/// </summary>
	public void LoadUserDataFromServer()
	{
		WWWForm _form = new WWWForm();
		_form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		WWW _www = new WWW("https://api.game.example:8888/check/getGameData", _form);
		while (!_www.isDone)
		{
		}

		Dictionary<string, string> _reply = null;
		if (_www.text != string.Empty)
		{
			_reply = new JSONObject(_www.text).ToDictionary();
		}
		string _status;
		string _userData;
		if (_reply == null)
		{
			Debug.Log("LoadUserDataFromServer : server not reached");
		}
		else if (_reply.TryGetValue("status", out _status) && _status == "1" && _reply.TryGetValue("userData", out _userData) && _userData != string.Empty)
		{
			csDataSaveLoadController.GetInstance().LoadDataSort(_userData);
			string _version;
			if (_reply.TryGetValue("SERVER_DATA_VERSION", out _version))
			{
				csStringUtill.SetCurrentUserDataVersion(_version);
			}
			PlayerPrefs.Save();
			Debug.Log("LoadUserDataFromServer : restored");
		}
		else
		{
			Debug.Log("LoadUserDataFromServer : no saved data");
		}
		SceneManager.LoadScene("SceneIntro");
	}

	/// <summary>
	/// After a Google Play sign-in, keeps the account's player id: it is the user id the game
	/// sends to its server (csStringUtill.GetUniqueKeyCloud). A different account than before
	/// replaces the old id.
	/// </summary>
	public void CheckRepeaterGooglePID()
	{
		string _pid = GPGSMng.GetInstance().GetUserID();
		if (_pid == string.Empty)
		{
			return;
		}
		string _old = csStringUtill.GetUniqueKeyCloud();
		if (_old != _pid)
		{
			Debug.Log("CheckRepeaterGooglePID : " + (_old == string.Empty ? "first sign-in" : "account changed"));
			csStringUtill.SetUniqueKeyCloud(_pid);
			PlayerPrefs.Save();
		}
	}

	private bool IsBundleKey(string _key)
	{
		return _key == "HeroInfo" || _key == "CurrentUserWeaponItemList" || _key == "CurrentUserArmorItemList"
			|| _key == "CurrentUserHorseItemList" || _key == "CurrentUserPetItemList" || _key == "CurrentUserSubItemList";
	}

	private List<string> GetKeyList()
	{
		if (mKeyList == null)
		{
			mKeyList = new List<string>();
			string _list = csEncryptedPlayerPrefs.GetString(KEY_LIST, string.Empty);
			if (_list != string.Empty)
			{
				mKeyList.AddRange(_list.Split('\n'));
			}
		}
		return mKeyList;
	}

	private void SaveKeyList()
	{
		csEncryptedPlayerPrefs.SetString(KEY_LIST, string.Join("\n", GetKeyList()));
	}

	private string GetPlayerSecureInfo()
	{
		XmlDocument _doc = new XmlDocument();
		XmlElement _root = _doc.CreateElement("root");
		_root.IsEmpty = false;
		_doc.AppendChild(_root);
		List<string> _keyList = GetKeyList();
		for (int i = 0; i < _keyList.Count; i++)
		{
			XmlElement _data = _doc.CreateElement("Data");
			_data.SetAttribute("Key", _keyList[i]);
			_data.SetAttribute("Value", GetStringData(_keyList[i]));
			_root.AppendChild(_data);
		}
		return _root.OuterXml;
	}

	/// <summary>
	/// Replaces every listed key with the ones in _xml: keys it does not hold are removed.
	/// </summary>
	private void SetPlayerSecureInfo(string _xml)
	{
		Dictionary<string, string> _values = new Dictionary<string, string>();
		if (_xml != string.Empty)
		{
			XmlDocument _doc = new XmlDocument();
			_doc.XmlResolver = null;
			_doc.LoadXml(_xml);
			foreach (XmlNode _node in _doc.DocumentElement.ChildNodes)
			{
				XmlElement _data = _node as XmlElement;
				if (_data != null && _data.HasAttribute("Key"))
				{
					_values[_data.GetAttribute("Key")] = _data.GetAttribute("Value");
				}
			}
		}
		List<string> _keyList = GetKeyList();
		for (int i = 0; i < _keyList.Count; i++)
		{
			if (!_values.ContainsKey(_keyList[i]))
			{
				csEncryptedPlayerPrefs.DeleteKey(_keyList[i]);
				mValueCache.Remove(_keyList[i]);
			}
		}
		_keyList.Clear();
		foreach (KeyValuePair<string, string> _pair in _values)
		{
			if (_pair.Key == PLAYER_SECURE_INFO || IsBundleKey(_pair.Key))
			{
				continue;
			}
			mValueCache[_pair.Key] = _pair.Value;
			csEncryptedPlayerPrefs.SetString(_pair.Key, _pair.Value);
			_keyList.Add(_pair.Key);
		}
		SaveKeyList();
	}
}

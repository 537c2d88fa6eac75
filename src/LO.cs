using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The game's texts in the player's language (CURRENT_PLAYER_LANGUAGE, "kr" when not chosen),
/// from Resources/Text/&lt;lang&gt;.xml. A key the language lacks falls back to English; a key
/// no file has reads as the key itself, so a missing text shows.
/// </summary>
public class LO
{
	private static LO _instance = null;

	private Dictionary<string, string> mTexts = null;
	private Dictionary<string, string> mDefaultTexts = null;

	public static LO GetInstance()
	{
		if (_instance == null)
		{
			_instance = new LO();
		}
		return _instance;
	}

	/// <summary>
	/// (Re)loads the texts for the language now stored.
	/// </summary>
	public void CustomInit()
	{
		string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if (_language == string.Empty)
		{
			_language = "kr";
		}
		mDefaultTexts = LoadTexts("en");
		mTexts = _language == "en" ? mDefaultTexts : LoadTexts(_language);
	}

	public static string UILabelString(string _key)
	{
		return GetInstance().GetText(_key);
	}

	public static string SysString(string _key)
	{
		return GetInstance().GetText(_key);
	}

	private string GetText(string _key)
	{
		if (mTexts == null)
		{
			CustomInit();
		}
		string _text;
		if (_key != null && (mTexts.TryGetValue(_key, out _text) || mDefaultTexts.TryGetValue(_key, out _text)))
		{
			return _text;
		}
		return _key;
	}

	private Dictionary<string, string> LoadTexts(string _language)
	{
		Dictionary<string, string> _texts = new Dictionary<string, string>();
		TextAsset _asset = Resources.Load<TextAsset>("Text/" + _language);
		if (_asset == null)
		{
			return _texts;
		}
		XmlDocument _doc = new XmlDocument();
		_doc.XmlResolver = null;
		_doc.LoadXml(_asset.text);
		foreach (XmlNode _node in _doc.DocumentElement.ChildNodes)
		{
			XmlElement _row = _node as XmlElement;
			if (_row != null && _row.HasAttribute("Key"))
			{
				_texts[_row.GetAttribute("Key")] = _row.GetAttribute("Value");
			}
		}
		return _texts;
	}
}

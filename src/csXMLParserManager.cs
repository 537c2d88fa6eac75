using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Loads the game's XML resources: whole documents by file name (Resources/Xml/&lt;name&gt;) and
/// the data tables (Resources/Data/&lt;Table&gt;, one &lt;Row Key=".."/&gt; a row, every field an
/// attribute) that csGameInfoController and csPlayerInfoManager read.
/// </summary>
public class csXMLParserManager
{
	private static csXMLParserManager _instance = null;

	private Dictionary<string, Dictionary<string, Dictionary<string, string>>> mTables = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

	public static csXMLParserManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csXMLParserManager();
		}
		return _instance;
	}

	/// <summary>
	/// A fresh document each call; null when there is no such file.
	/// </summary>
	public XmlDocument GetXmlDocumentFileName(string _fileName)
	{
		TextAsset _asset = Resources.Load<TextAsset>("Xml/" + _fileName);
		if (_asset == null)
		{
			Debug.Log("csXMLParserManager : no Xml/" + _fileName);
			return null;
		}
		XmlDocument _doc = new XmlDocument();
		_doc.XmlResolver = null;
		_doc.LoadXml(_asset.text);
		return _doc;
	}

	/// <summary>
	/// Rows of a data table by their Key, loaded once. A missing table is empty.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> GetXmlTable(string _table)
	{
		Dictionary<string, Dictionary<string, string>> _rows;
		if (mTables.TryGetValue(_table, out _rows))
		{
			return _rows;
		}
		_rows = new Dictionary<string, Dictionary<string, string>>();
		TextAsset _asset = Resources.Load<TextAsset>("Data/" + _table);
		if (_asset == null)
		{
			Debug.Log("csXMLParserManager : no table Data/" + _table);
		}
		else
		{
			XmlDocument _doc = new XmlDocument();
			_doc.XmlResolver = null;
			_doc.LoadXml(_asset.text);
			foreach (XmlNode _node in _doc.DocumentElement.ChildNodes)
			{
				XmlElement _row = _node as XmlElement;
				if (_row == null || !_row.HasAttribute("Key"))
				{
					continue;
				}
				Dictionary<string, string> _fields = new Dictionary<string, string>();
				foreach (XmlAttribute _attribute in _row.Attributes)
				{
					_fields[_attribute.Name] = _attribute.Value;
				}
				_rows[_row.GetAttribute("Key")] = _fields;
			}
		}
		mTables[_table] = _rows;
		return _rows;
	}

	/// <summary>
	/// The records named _name in a key-store text "&lt;root&gt;...&lt;/root&gt;", each element's
	/// attributes as the fields of one record, in stored order.
	/// </summary>
	public List<Dictionary<string, string>> ReadRecords(string _xml, string _name)
	{
		List<Dictionary<string, string>> _list = new List<Dictionary<string, string>>();
		if (_xml == string.Empty)
		{
			return _list;
		}
		XmlDocument _doc = new XmlDocument();
		_doc.XmlResolver = null;
		_doc.LoadXml(_xml);
		foreach (XmlNode _node in _doc.DocumentElement.ChildNodes)
		{
			if (_node.NodeType != XmlNodeType.Element || _node.Name != _name)
			{
				continue;
			}
			Dictionary<string, string> _fields = new Dictionary<string, string>();
			foreach (XmlAttribute _attribute in _node.Attributes)
			{
				_fields[_attribute.Name] = _attribute.Value;
			}
			_list.Add(_fields);
		}
		return _list;
	}

	public void WriteRecords(XmlElement _root, string _name, List<Dictionary<string, string>> _list)
	{
		for (int i = 0; i < _list.Count; i++)
		{
			XmlElement _record = _root.OwnerDocument.CreateElement(_name);
			foreach (KeyValuePair<string, string> _field in _list[i])
			{
				_record.SetAttribute(_field.Key, _field.Value);
			}
			_root.AppendChild(_record);
		}
	}
}

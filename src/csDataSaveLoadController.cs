/*
 * Packs the stored item lists, PlayerSecureInfo and HeroInfo into one XML string for the cloud
 * save, and unpacks such a string back into those keys. DataSave builds the string into
 * mSaveLoadData and calls SaveToCloud. GetSaveData hands that string out and builds it when it is
 * empty. DataReset leaves a "Reset" marker that makes GetSaveData return an empty string once.
 * LoadDataSort maps the children of a loaded document onto the seven keys by position.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
public class csDataSaveLoadController : MonoBehaviour
{
    public static csDataSaveLoadController _instance = null;
    public bool mSaveState;
    /// <summary>
    /// Empty means not built yet, "Reset" means a reset is pending, and anything else is the last
    /// built payload.
    /// </summary>
    private string mSaveLoadData = string.Empty;
    /// <summary>
    /// The first call creates a GameObject carrying this component and keeps it as the shared
    /// instance.
    /// </summary>
    public static csDataSaveLoadController GetInstance()
    {
        if (_instance == null)
        {
            GameObject _go = new GameObject("csDataSaveLoadController");
            _go.AddComponent<csDataSaveLoadController>();
            _instance = _go.GetComponent<csDataSaveLoadController>();
        }
        return _instance;
    }

    public void DataSave()
    {
        List<string> _folderList = new List<string>();
        _folderList.Add("Weapon");
        _folderList.Add("Armor");
        _folderList.Add("Horse");
        _folderList.Add("Pet");
        _folderList.Add("Sub");
        // LoadDataSort writes each key as a "<root>…</root>" element, which then becomes one child
        // of SuperRoot; the order here must match the key order in LoadDataSort.
        mSaveLoadData = "<SuperRoot>";
        for (int i = 0; i < _folderList.Count; i++)
        {
            mSaveLoadData += csPlayerSecure.GetInstance().GetString("CurrentUser" + _folderList[i] + "ItemList");
            string _xx = csPlayerSecure.GetInstance().GetString("CurrentUser" + _folderList[i] + "ItemList");
        }
        mSaveLoadData += csPlayerSecure.GetInstance().GetString("PlayerSecureInfo");
        string _xx1 = csPlayerSecure.GetInstance().GetString("PlayerSecureInfo");
        mSaveLoadData += csPlayerSecure.GetInstance().GetString("HeroInfo");
        _xx1 = csPlayerSecure.GetInstance().GetString("HeroInfo");
        mSaveLoadData += "</SuperRoot>";

        csGoogleplayGameServiceManager.SaveToCloud();
    }

    public void DataReset()
    {
        mSaveLoadData = "Reset";
        Debug.Log("DataReset");
        csGoogleplayGameServiceManager.SaveToCloud();
    }

    public string GetSaveData()
    {
        if (mSaveLoadData == string.Empty)
        {
            DataSave();
        }
        else if (mSaveLoadData == "Reset")
        {
            // The marker is cleared and the now empty string is returned, so the next call builds
            // a real payload.
            mSaveLoadData = string.Empty;
        }
        return mSaveLoadData;
    }

    public void LoadDataSort(string _data)
    {
        XmlDocument DataXml = new XmlDocument();
        // Without a resolver the parser fetches no external DTDs or entities.
        DataXml.XmlResolver = null;
        DataXml.LoadXml(_data);
        XmlNode RootNode = DataXml.DocumentElement;
        List<string> _folderList = new List<string>();
        _folderList.Add("CurrentUserWeaponItemList");
        _folderList.Add("CurrentUserArmorItemList");
        _folderList.Add("CurrentUserHorseItemList");
        _folderList.Add("CurrentUserPetItemList");
        _folderList.Add("CurrentUserSubItemList");
        _folderList.Add("PlayerSecureInfo");
        _folderList.Add("HeroInfo");
        List<string> _saveData = new List<string>();
        if (RootNode.HasChildNodes)
        {
            XmlNodeList TagNode = RootNode.ChildNodes;
            for (int i = 0; i < TagNode.Count; i++)
            {
                // Each child is one saved wrapper, and the OuterXml of its children is joined; an
                // empty wrapper records an empty entry so later positions keep their keys.
                XmlNodeList DataNode = TagNode[i].ChildNodes;
                string _data1 = string.Empty;
                if (DataNode.Count == 0)
                {
                    Debug.Log("Data == Null");
                    _saveData.Add(string.Empty);
                }
                else
                {
                    for (int j = 0; j < DataNode.Count; j++)
                    {
                        XmlNode PlayerNode = DataNode[j];
                        _data1 += PlayerNode.OuterXml;
                    }
                    Debug.Log("DataLoad =====" + _data1);
                    _saveData.Add(_data1);
                }
            }
        }
        // Entry i goes to key i, so for "<SuperRoot><root><a/></root><root></root>…" Weapon gets
        // "<root><a/></root>" and Armor gets "<root></root>".
        for (int i = 0; i < _saveData.Count; i++)
        {
            if (_saveData[i] == string.Empty)
            {
                csPlayerSecure.GetInstance().SetString(_folderList[i], "<root></root>");
            }
            else
            {
                csPlayerSecure.GetInstance().SetString(_folderList[i], "<root>" + _saveData[i] + "</root>");
                Debug.Log("DataSetString  Key  ====  " + _folderList[i] + "----Value ==="+ _saveData[i] );
            }
        }
        csGameInfoController _csGame = csGameInfoController.GetInstance();
        csPlayerInfoManager _csPlayer = csPlayerInfoManager.GetInstance();
    }

}

/*
 * Assigns an Arbeit to a house hero whose saved ArbeitState is not "Y". Check picks a range of
 * Arbeit numbers from the hero's Class and tries them in ascending order. An Arbeit qualifies when
 * its "Stage" entry in the Arbeit item XML is "0" or names a cleared map stage, when no house hero
 * holds it, and when its "Arbeit_Count_<n>" item count is above zero. The first qualifying number
 * is written to the global "Arbeit_State_<n>" flag, to the hero's saved ArbeitState and
 * ArbeitIndex, and to the hero object through ArbeitSetting.
 */
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class csArbeitController : MonoBehaviour
{

    /// <summary>
    /// Supplies mHouseHeroList, the live house heroes scanned to find who already holds an Arbeit;
    /// it must be assigned before Check runs.
    /// </summary>
    public csHouseController mHouseControler;

    void Start()
    {

    }

    public void CheckArbeit(int _index, csHouseHeroController _house)
    {
        Dictionary<string, string> _arbeitDic = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_index);
        if (_arbeitDic["ArbeitState"] != "Y")
        {
            Check(_arbeitDic["Class"], _index, _house);
        }
    }

    /// <summary>
    /// Heroes earlier in the list choose first, since each assignment sets the flag and the saved
    /// ArbeitIndex that the checks for later heroes read.
    /// </summary>
    public void RefreshArbeit(List<GameObject> _hero)
    {
        for (int i = 0; i < _hero.Count; i++)
        {
            csHouseHeroController _house = _hero[i].GetComponent<csHouseHeroController>();
            int _index = _house.mHouseIndex;
            Dictionary<string, string> _arbeitDic = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_index);
            if (_arbeitDic["ArbeitState"] != "Y")
            {
                Check(_arbeitDic["Class"], _index, _house);
            }
        }
    }

    void Check(string _class, int _houseIndex, csHouseHeroController _house)
    {
        string _charClass = _class;
        // Any Class other than B, A, S or SS, including an empty one, uses Arbeit 1 and 2; for
        // example Class "A" tries 5 then 6, and "SS" tries only 9.
        int _arbeitStart = 1;
        int _arbeitEnd = 2;
        if (_charClass == "B")
        {
            _arbeitStart = 3;
            _arbeitEnd = 4;

        }
        else if (_charClass == "A")
        {
            _arbeitStart = 5;
            _arbeitEnd = 6;
        }
        else if (_charClass == "S")
        {
            _arbeitStart = 7;
            _arbeitEnd = 8;
        }
        else if (_charClass == "SS")
        {
            _arbeitStart = 9;
            _arbeitEnd = 9;
        }
        // The loop stops at the first assignment, so one call gives a hero at most one Arbeit.
        for (int i = _arbeitStart; i <= _arbeitEnd; i++)
        {
            bool _arbeitOpen = false;
            Dictionary<string, string> _xmlDic = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", "Item_Type_" + i);
            string _arbeitOpenStage = _xmlDic["Stage"];
            // "0" means the Arbeit needs no cleared stage.
            if (_arbeitOpenStage == "0")
            {
                _arbeitOpen = true;
            }
            else
            {
                // Stage has the form "<map>_<stage>"; a leading zero in the stage part is dropped,
                // so "3_05" reads the key "Map_3_5_State".
                string[] _stageInfo = _arbeitOpenStage.Split('_');
                if (_stageInfo[1][0] == '0')
                {
                    _stageInfo[1] = _stageInfo[1].Replace("0", string.Empty);
                }
                string _stageState= csPlayerSecure.GetInstance().GetString("Map_" + _stageInfo[0] + "_" + _stageInfo[1] + "_State");
                if (_stageState == "Y")
                {
                    _arbeitOpen = true;
                }
               
            }
            if (_arbeitOpen)
            {
                string _state = csPlayerSecure.GetInstance().GetString("Arbeit_State_" + i);
                // The flag is not "Y", so the Arbeit counts as taken only if a live hero's
                // mArbeitIndex matches it.
                if (_state != "Y")
                {
                    List<GameObject> _heroHouse = mHouseControler.mHouseHeroList;
                    bool _stateCheck = false;
                    for (int j = 0; j < _heroHouse.Count; j++)
                    {
                        csHouseHeroController _heroC = _heroHouse[j].GetComponent<csHouseHeroController>();
                        if (_heroC.mArbeitIndex == i.ToString())
                        {
                            _stateCheck = true;
                        }
                    }
                    if (!_stateCheck)
                    {
                        // The count item is kept as a string; a count of zero or less leaves this
                        // Arbeit unassigned and moves on to the next number.
                        int _itemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + i));
                        if (_itemCount > 0)
                        {
                            // Check reads both the global flag and the saved hero records, so the
                            // flag, the records and the hero object are all set before the loop
                            // ends.
                            csPlayerSecure.GetInstance().SetString("Arbeit_State_" + i, "Y");
                            csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_houseIndex, "ArbeitState", "Y");
                            csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_houseIndex, "ArbeitIndex", i.ToString());
                            _house.ArbeitSetting(i.ToString());
                            break;
                        }
                    }
                    else
                    {
                        // A live hero holds this Arbeit while the flag says "N", so the flag is
                        // brought back to "Y" and the next number is tried.
                        csPlayerSecure.GetInstance().SetString("Arbeit_State_" + i, "Y");
                    }
                }
                else
                {
                    // The flag says "Y", so it is confirmed against both live objects and saved
                    // records; with no holder the flag is left over, so it is reset to "N" and the
                    // Arbeit is offered again, staying "N" if its count is zero.
                    List<GameObject> _heroHouse = mHouseControler.mHouseHeroList;
                    bool _stateCheck = false;
                    for (int j = 0; j < _heroHouse.Count; j++)
                    {
                        csHouseHeroController _heroC = _heroHouse[j].GetComponent<csHouseHeroController>();
                        // A hero that has not started yet holds its job only in its saved record.
                        Dictionary<string, string> _heroDic = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_heroC.mHouseIndex);
                        if (_heroC.mArbeitIndex == i.ToString() || (_heroDic["ArbeitState"] == "Y" && _heroDic["ArbeitIndex"] == i.ToString()))
                        {
                            _stateCheck = true;
                        }
                    }
                    if (!_stateCheck)
                    {
                        csPlayerSecure.GetInstance().SetString("Arbeit_State_" + i, "N");
                        int _itemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + i));
                        if (_itemCount > 0)
                        {
                            csPlayerSecure.GetInstance().SetString("Arbeit_State_" + i, "Y");
                            csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_houseIndex, "ArbeitState", "Y");
                            csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_houseIndex, "ArbeitIndex", i.ToString());
                            _house.ArbeitSetting(i.ToString());
                            break;
                        }
                    }
                }
            }
        }
    }

}

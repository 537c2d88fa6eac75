/*
 * Keeps a player's mailbox as a JSON map saved through csPlayerSecure under
 * "UserLocalMailReadState". The map is keyed "key_"+pid, and each entry is a string map whose
 * STATE is NEW, READ, GETITEM or DELETE. LoadMailData posts the user id to the mail server and
 * runs GetMailFromServer, which parses the reply, merges it into the saved map with
 * SyncronizeMailData and passes a filtered, pid-sorted list to the caller's FunctionListener; with
 * no id or no usable reply, the saved map alone is listed. DeleteMail, GetRewarded and
 * ChangeReadState each reload the saved map, change one entry's STATE, save the whole map back and
 * return the refreshed list, while AddLocalMail puts game-made mail into the same store with pids
 * from a saved counter.
 */
using UnityEngine;
using System.Collections;
using Valvivel.JSON;
using System.Collections.Generic;

/// <summary>
/// 메일 관련 처리
/// </summary>
public class csSolrofenMailController : MonoBehaviour
{
    //##가져온 서버 정보##
    public List<Dictionary<string, string>> mInfoContainer = new List<Dictionary<string, string>>();


    //##초기화 Func##-----------------------------------------------------------------

    void Start()
    {
    }

    void Update()
    {
    }

    //##데이타 로드 관련##-----------------------------------------------------------------
    /// <summary>
    /// 메일 데이타 로드
    /// </summary>
    /// <param name="_listener"></param>
    public void LoadMailData(FunctionListener _listener)
    {
        string userId = string.Empty;
        string device = string.Empty;

        // The id used for the request comes from csStringUtill.GetUniqueKeyCloud; the device value
        // is fixed below, whatever the platform.
        userId = csStringUtill.GetUniqueKeyCloud();

        userId = csStringUtill.GetUniqueKeyCloud();

        //안드로이드만 진행
        device = "A"; // iOS도 사실상 메일기능이 없다
        Debug.Log("DeviceType :" + device);

        Debug.Log("LoadMailData :" + userId);
        // An empty id skips the network request and lists the saved mails instead, but only when
        // at least one is stored, so with an empty store the listener is never called.
        if (userId != string.Empty )
        {
            // 유저 아이디 입력 후 메일 불러오기 
            WWWForm postForm = new WWWForm();
            // The form carries userId and device "A"; GetMailFromServer runs as a coroutine, so
            // this method returns before any mail arrives and the result only reaches the caller
            // through the listener.
            postForm.AddField("userId", userId);
            postForm.AddField("device", device);

            StartCoroutine(GetMailFromServer(new WWW("https://mail-api.example:8888/mail/load", postForm), _listener));
        }
        else // 잘못됨 유저아이디가 없다
        {
            Dictionary<string, Dictionary<string, string>> mailList = csSolrofenMailController.GetReadMailDic();
            if (mailList.Count > 0)
            {
                _listener(CovertDictionaryToList(mailList));
            }
        }

    }

    /// <summary>
    /// Callback that receives the final mail list; each entry is a flat string map with keys such
    /// as pid, title, message, item, desc, count and STATE.
    /// </summary>
    public delegate void FunctionListener(List<Dictionary<string, string>> _itemList);


    public IEnumerator GetMailFromServer(WWW _www, FunctionListener _listener )
    {
        // Yields the request until it reports done, so the code below only runs on a finished
        // download.
        while (!_www.isDone)
        {
            yield return _www;
        }

        // An empty body, as from a failed request, skips parsing entirely and falls through to the
        // saved-mail fallback at the end.
        string resultString = _www.text;

        //#2
        if (resultString != string.Empty)
        {
            Debug.Log("GetMailFromServer:" + WWW.UnEscapeURL(resultString));
            JSONObject serverJson = new JSONObject(resultString);
            // Quote marks are stripped from the serialized field, so a status sent as the number 1
            // or as the string "1" both match.
            string Status = serverJson.GetField("status").ToString().Replace("\"", string.Empty);
            if (Status == "1")
            {
                //## 다른 컨테이너로 이동 처리
                Dictionary<string, Dictionary<string, string>> MailInfo = new Dictionary<string, Dictionary<string, string>>();
                // Each element of "result" becomes a flat string map; every field is converted
                // with ToString and has its quotes removed, and TITLE and MESSAGE also go through
                // csStringUtill.DecodeEncodedNonAsciiCharacters.
                for (int i = 0; i < serverJson.GetField("result").list.Count; i++)
                {
                    Dictionary<string, string> TempInfo = new Dictionary<string, string>();
                    string Pid = serverJson.GetField("result").list[i].GetField("MAIL_UNIQ_NO").ToString().Replace("\"", string.Empty);
                    TempInfo.Add("pid", Pid);

                    string Title = serverJson.GetField("result").list[i].GetField("TITLE").ToString().Replace("\"", string.Empty);
                    Title = csStringUtill.DecodeEncodedNonAsciiCharacters(Title);

                    string Msg = serverJson.GetField("result").list[i].GetField("MESSAGE").ToString().Replace("\"", string.Empty);
                    Msg = csStringUtill.DecodeEncodedNonAsciiCharacters(Msg);

                    TempInfo.Add("title", Title);
                    TempInfo.Add("message", Msg);
                    TempInfo.Add("item", serverJson.GetField("result").list[i].GetField("ITEM").ToString().Replace("\"", string.Empty));
                    TempInfo.Add("desc", serverJson.GetField("result").list[i].GetField("DESC").ToString().Replace("\"", string.Empty));
                    TempInfo.Add("count", serverJson.GetField("result").list[i].GetField("COUNT").ToString().Replace("\"", string.Empty));

                    // Keys get the "key_" prefix used throughout the saved store, e.g.
                    // MAIL_UNIQ_NO 52 becomes "key_52"; the same pid twice in one reply makes Add
                    // throw ArgumentException and ends the coroutine.
                    MailInfo.Add("key_" + Pid , TempInfo);
                }

                //#3
                Dictionary<string, Dictionary<string, string>> result = SyncronizeMailData(MailInfo);

                //#4
                Dictionary<string, Dictionary<string, string>> container = new Dictionary<string, Dictionary<string, string>>();
                // result holds the saved mails plus any new server mails; for a key already saved,
                // the saved entry with its STATE is what appears here, not the fresh server copy.
                foreach (string key in result.Keys)
                {
                    // Keeps only entries whose item is one of the listed names and whose title and
                    // message both lack "테스트"; CovertDictionaryToList repeats these checks and
                    // also filters by STATE and the Hero rule.
                    if (
                        result[key]["item"] == "Gem" || result[key]["item"] == "Gold" || result[key]["item"] == "Honor" || result[key]["item"] == "RainBow" || result[key]["item"] == "ItemBox" || 
                        result[key]["item"] == "RandomHero" || result[key]["item"] == "Hero" || result[key]["item"] == "NOTICE" || result[key]["item"] == "Item" || result[key]["item"] == "Month" || 
                        result[key]["item"] == "Starting" || result[key]["item"] == "Legend" || result[key]["item"] == "Class_S_Package" || result[key]["item"] == "Class_SS_Package" || 
                        result[key]["item"] == "Class_SS_Random" || result[key]["item"] == "Class_S_Random" || result[key]["item"] == "Honor_Package" || result[key]["item"] == "Devil_Package" || 
                        result[key]["item"] == "AutoBoxOpen"|| result[key]["item"] == "AutoBoxOpen_Coupon" || result[key]["item"] == "DungeonTicket" || result[key]["item"] == "salarywarrior_package_rank_ss3" || 
                        result[key]["item"] == "salarywarrior_package_rank_ss6" || result[key]["item"] == "ValentineHero" || result[key]["item"] == "BigThree" || result[key]["item"] == "RandomItem" || 
                        result[key]["item"] == "DarkGem"
                        )
                    {
                        if (!result[key]["title"].Contains("테스트") && !result[key]["message"].Contains("테스트"))
                        {
                            container.Add(key, result[key]);
                        }
                    }
                }
                //#5
                _listener( CovertDictionaryToList(container));
                // Ending the coroutine here keeps the fallback below from calling the listener a
                // second time.
                yield break;
            }
        }

        // No answer, or any status but 1: the stored local mails are shown.
        Dictionary<string, Dictionary<string, string>> mailList = csSolrofenMailController.GetReadMailDic();
        // As in LoadMailData, an empty store means the listener is not called at all.
        if (mailList.Count > 0)
        {
            _listener(CovertDictionaryToList(mailList));
        }
    }


    /// <summary>
    /// 딕셔너리 리스트로 전환
    /// </summary>
    /// <param name="_data"></param>
    /// <returns></returns>
    public List<Dictionary<string, string>> CovertDictionaryToList(Dictionary<string, Dictionary<string, string>> _data)
    {
        // Every entry must carry STATE, item, title and message keys, plus desc when item is
        // "Hero"; a missing key throws KeyNotFoundException.
        List<Dictionary<string, string>> container = new List<Dictionary<string, string>>();

        //#7
        foreach (string key in _data.Keys)
        {
            // DELETE entries stay in the store as markers so they can be matched against later
            // server replies, but they are never listed.
            if (_data[key]["STATE"] != "DELETE" )
            {
                if (_data[key]["item"] == "Gem" || _data[key]["item"] == "Gold" || _data[key]["item"] == "Honor" || _data[key]["item"] == "RainBow" || _data[key]["item"] == "ItemBox" ||
                            _data[key]["item"] == "RandomHero" || _data[key]["item"] == "Hero" || _data[key]["item"] == "NOTICE" || _data[key]["item"] == "Item" || _data[key]["item"] == "Month" ||
                            _data[key]["item"] == "Starting" || _data[key]["item"] == "Legend" || _data[key]["item"] == "Class_S_Package" || _data[key]["item"] == "Class_SS_Package" ||
                            _data[key]["item"] == "Class_SS_Random" || _data[key]["item"] == "Class_S_Random" || _data[key]["item"] == "Honor_Package" || _data[key]["item"] == "Devil_Package" ||
                            _data[key]["item"] == "AutoBoxOpen" || _data[key]["item"] == "AutoBoxOpen_Coupon" || _data[key]["item"] == "DungeonTicket" || _data[key]["item"] == "salarywarrior_package_rank_ss3" ||
                            _data[key]["item"] == "salarywarrior_package_rank_ss6" || _data[key]["item"] == "ValentineHero" || _data[key]["item"] == "BigThree" || _data[key]["item"] == "RandomItem" ||
                            _data[key]["item"] == "DarkGem"

                   )
                {
                    if (!_data[key]["title"].Contains("테스트") && !_data[key]["message"].Contains("테스트"))
                    {
                        // 빅쓰리 패키지 전송만 막기 
                        if( _data[key]["item"] == "Hero"){
                            // A "Hero" mail is listed only when its desc is not "BigThree"; e.g.
                            // item Hero with desc BigThree is dropped, while a mail whose item is
                            // BigThree still passes.
                            if(_data[key]["desc"] != "BigThree")
                                container.Add(_data[key]);
                        }else
                        {
                            container.Add(_data[key]);
                        }
                    }

                }
            }
        }

        //#8
        container.Sort(CompareClass);

        // The list is sorted by CompareClass before returning, so callers receive the highest pid
        // first.
        return container;
    }
    //날짜순으로 정렬
    private static int CompareClass(Dictionary<string, string> _c1, Dictionary<string, string> _c2)
    {
        // Orders by pid as a number, larger first: pids "1000001" and "52" put 1000001 ahead. Any
        // "key_" text is removed before parsing; a pid that is not an integer or exceeds the int
        // range makes int.Parse throw during the sort.
        string pid1 = _c1["pid"].Replace("key_", string.Empty);
        string pid2 = _c2["pid"].Replace("key_", string.Empty);

        int no1 = int.Parse(pid1);
        int no2 = int.Parse(pid2);

        // Returning 1 when the first pid is smaller places it after the second, which gives
        // descending order.
        if (no1 < no2)
            return 1;

        if (no1 > no2)
            return -1;

        return 0;
    }

    /// <summary>
    ///  기존 정보와 비교후 새로운 정보는 기존 정보에 추가
    /// </summary>
    /// <param name="_item"></param>
    /// <param name="_delete"></param>
    /// <returns></returns>
    static Dictionary<string, Dictionary<string, string>> SyncronizeMailData(Dictionary<string, Dictionary<string, string>> _item, bool _delete = true)
    {
        //#1
        Dictionary<string, Dictionary<string, string>> resultContainer = GetReadMailDic();

        //#2 - 새로운 메일 추가
        if (_item != null)
        {
            // Only keys not yet saved are added, marked NEW; a saved mail keeps its stored fields
            // and STATE even if the server copy differs. STATE is written into the incoming entry
            // itself, so the caller's map is changed too.
            foreach (string key in _item.Keys)
            {
                if (!resultContainer.ContainsKey(key))
                {
                    Dictionary<string, string> info = _item[key];
                    info["STATE"] = "NEW";
                    resultContainer[key] = info;

                }
            }
        }

        //#3 메일 삭제 여부 판단
        if (_delete)
        {
            // A DELETE entry is removed only once its key is absent from _item; while the server
            // keeps sending a mail, its DELETE marker stays, so the mail is not added back as NEW.
            // A local mail marked DELETE is absent from any server reply, so it goes at the next
            // server sync.
            List<string> deleteKeys = new List<string>();
            foreach (string key in resultContainer.Keys)
            {
                Dictionary<string, string> info = resultContainer[key];
                if (info.ContainsKey("STATE"))
                {
                    string state = info["STATE"];
                    if (state == "DELETE" && !_item.ContainsKey(key))
                    {
                        deleteKeys.Add(key);
                    }
                }
            }

            //#4 삭제 리스트가 존재하면 삭제 처리
            foreach (string deleteKey in deleteKeys)
            {
                // Removal waits until the scan is finished because changing a Dictionary while
                // enumerating it throws InvalidOperationException.
                resultContainer.Remove(deleteKey);
            }
        }

        //#4
        UpdateMailState(resultContainer);

        // The returned map has already been saved by UpdateMailState, so the store and the caller
        // hold the same mails.
        return resultContainer;
    }

    /// <summary>
    ///  기존 정보와 비교후 새로운 정보는 기존 정보에 추가
    /// </summary>
    /// <param name="_item"></param>
    /// <param name="_delete"></param>
    /// <returns></returns>
    static Dictionary<string, Dictionary<string, string>> SyncronizeMailData(JSONObject _item, bool _delete = true)
    {
        //#1
        Dictionary<string, Dictionary<string, string>> resultContainer = GetReadMailDic();
        Debug.Log("-------" + _item);
        //#2 - 새로운 메일 추가
        if (_item != null)
        {
            // Same merge as the dictionary overload, but each entry is built from a JSONObject
            // field with ToDictionary; AddLocalMail passes _delete false, so the removal pass
            // below is skipped there.
            foreach (string key in _item.keys)
            {
                if (!resultContainer.ContainsKey(key))
                {
                    Dictionary<string, string> info = _item.GetField(key).ToDictionary();
                    info["STATE"] = "NEW";
                    resultContainer[key] = info;
                }
            }
        }

        //#3 메일 삭제 여부 판단
        if (_delete)
        {
            List<string> deleteKeys = new List<string>();
            foreach (string key in resultContainer.Keys)
            {
                Dictionary<string, string> info = resultContainer[key];
                if (info.ContainsKey("STATE"))
                {
                    string state = info["STATE"];
                    if (state == "DELETE" && !_item.keys.Contains(key))
                    {
                        deleteKeys.Add(key);
                    }
                }
            }

            //#4 삭제 리스트가 존재하면 삭제 처리
            foreach (string deleteKey in deleteKeys)
            {
                resultContainer.Remove(deleteKey);
            }
        }

        //#4
        UpdateMailState(resultContainer);

        return resultContainer;
    }

    /// <summary>
    /// 해당 메일 삭제 처리
    /// </summary>
    /// <param name="_mailPid"></param>
    /// <returns></returns>
    public List<Dictionary<string, string>> DeleteMail(string _mailPid)
    {
        // _mailPid must be the full stored key including "key_"; an unknown key changes nothing,
        // yet the map is still saved and the list returned.
        Dictionary<string, Dictionary<string, string>> mailList = csSolrofenMailController.GetReadMailDic();
        if (mailList.ContainsKey(_mailPid))
        {
            mailList[_mailPid]["STATE"] = "DELETE";
        }

        //상태 저장
        UpdateMailState(mailList);

        return CovertDictionaryToList(mailList);
    }

    /// <summary>
    /// 해당 메일 아이템 받기 처리
    /// </summary>
    /// <param name="_mailPid"></param>
    /// <returns></returns>
    public List<Dictionary<string, string>> GetRewarded(string _mailPid)
    {
        Dictionary<string, Dictionary<string, string>> mailList = csSolrofenMailController.GetReadMailDic();
        if (mailList.ContainsKey(_mailPid))
        {
            Dictionary<string, string> tempInfo = mailList[_mailPid];

            // GETITEM marks the reward as taken; the mail stays in the returned list because only
            // DELETE entries are filtered out.
            mailList[_mailPid]["STATE"] = "GETITEM";
        }

        //상태 저장
        UpdateMailState(mailList);

        return CovertDictionaryToList(mailList);
    }

    /// <summary>
    /// 해당 메일 확인 처리
    /// </summary>
    /// <param name="_mailPid"></param>
    /// <returns></returns>
    public List<Dictionary<string, string>> ChangeReadState(string _mailPid) {
        Dictionary<string, Dictionary<string, string>> mailList = csSolrofenMailController.GetReadMailDic();
        if (mailList.ContainsKey(_mailPid)) {
            Dictionary<string, string> tempInfo = mailList[_mailPid];
            // READ is set whatever the previous state was, so calling this on a mail already
            // marked GETITEM or DELETE replaces that state with READ.
            mailList[_mailPid]["STATE"] = "READ";
        }

        //상태 저장
        UpdateMailState(mailList);

        return CovertDictionaryToList(mailList);
    }

    //## 저장 데이타 처리 ##-------------------------------------------------

    static Dictionary<string, Dictionary<string, string>> GetReadMailDic()
    {
        // Each call builds a fresh map from the saved string, so edits made to it count only after
        // UpdateMailState writes them back.
        string savedString = csPlayerSecure.GetInstance().GetString("UserLocalMailReadState");
        // When nothing has been saved yet, an empty map is returned, which every caller treats as
        // having no mail.
        if (savedString != string.Empty)
        {
            JSONObject streamJson = new JSONObject(savedString);
            Dictionary<string, Dictionary<string, string>> container = new Dictionary<string, Dictionary<string, string>>();

            if (streamJson.Count > 0)
            {
                foreach (string key in streamJson.keys)
                {
                    container[key] = streamJson.GetField(key).ToDictionary();
                }
            }

            return container;
        }
        else
        {
            return new Dictionary<string, Dictionary<string, string>>();
        }
    }

    /// <summary>
    /// Replaces the saved mailbox with exactly the given map, so any key left out of _container is
    /// gone from the store afterwards.
    /// </summary>
    public static void UpdateMailState(Dictionary<string, Dictionary<string, string>> _container)
    {
        JSONObject saveJson = new JSONObject();

        foreach (string key in _container.Keys)
        {
            saveJson.AddField(key, new JSONObject(_container[key]));
        }

        Debug.Log("UpdateMailState : " + saveJson.ToString());
        csPlayerSecure.GetInstance().SetString("UserLocalMailReadState", saveJson.ToString());
    }
	
	/// <summary>
	/// Keys are rebuilt as "key_"+pid, e.g. pid "52" gives "key_52", matching the keys the
	/// dictionary overload writes; every entry must contain "pid", and the whole store is replaced
	/// by this list.
	/// </summary>
	public static void UpdateMailState(List<Dictionary<string, string>> _container)
    {
        JSONObject saveJson = new JSONObject();

		for( int i =0; i < _container.Count; i++ ) {
			saveJson.AddField("key_"+_container[i]["pid"], new JSONObject(_container[i]));
		}
		
		Debug.Log("UpdateMailState : " + saveJson.ToString());
        csPlayerSecure.GetInstance().SetString("UserLocalMailReadState", saveJson.ToString());
    }

    /// <summary>
    /// 유저 저장 로컬 메일 추가 #일일퀘스트 완료 메일
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_message"></param>
    /// <param name="_item"></param>
    /// <param name="_desc"></param>
    /// <param name="_count"></param>
    public static void AddLocalMail(string _title, string _message, string _item, string _desc, string _count)
    {
        // Each local mail takes a fresh pid from the saved counter, so it does not clash with an
        // earlier local mail.
        string pid = CreateLocalMailPid();
        csSolrofenMailController.AddLocalMail(
               new Dictionary<string, string>()
                   {
                       {"pid", pid},
                       {"title",_title},         
                       {"message",_message},
                       {"item",_item},
                       {"desc",_desc},
                       {"count",_count}
                   }
               );
    }

    /// <summary>
    /// 유저 저장 로컬 메일 추가 # 컨테이너 전용
    /// </summary>
    /// <param name="_container"></param>
    static void AddLocalMail(Dictionary<string, string> _container)
    {
        //#1
        Dictionary<string, Dictionary<string, string>> keyContainer = new Dictionary<string, Dictionary<string, string>>();
        keyContainer[_container["pid"]] = _container;

        //#2
        JSONObject serverJson = new JSONObject();
        // Wrapping the mail under its "key_" key lets it go through the same merge as server mail,
        // which saves it with STATE NEW unless that key is already stored.
        serverJson.AddField("key_"+_container["pid"], new JSONObject(_container));

        //#3
        Dictionary<string, Dictionary<string, string>> result = SyncronizeMailData(serverJson, false);
    }

    /// <summary>
    /// 로컬메일 
    /// </summary>
    /// <returns></returns>
    static string CreateLocalMailPid()
    {
        // Counter of the last local pid, treated as 1000000 when unset: the first call returns
        // "1000001" and the next "1000002". The new value is saved before returning, so later
        // calls continue from it.
        string recentTempPid = csPlayerSecure.GetInstance().GetString("RECENT_LOCAL_MAIL_PID");
        if (recentTempPid == string.Empty)
            recentTempPid = "1000000";

        BigInteger recentTempPidNum = new BigInteger(recentTempPid, 10) + 1;

        //저장 처리
        csPlayerSecure.GetInstance().SetString("RECENT_LOCAL_MAIL_PID", recentTempPidNum.ToString());

        return recentTempPidNum.ToString();

    }
}

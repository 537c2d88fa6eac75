/*
 * Reads and writes currency and item counts as decimal strings stored through csPlayerSecure, with
 * each saved value carrying a "Cash_" prefix that is stripped again on read. The component is a
 * lazily created singleton that survives scene loads. AddItemCount and SubItemCount parse the
 * stored text as int, or as float when _float is set, and then write it back. Spending gems can
 * also post the amount to a server when the stored EVENT_GEMUSE flag is "Y", and spending gold
 * feeds a weekly quest counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csCashItemInfoManager : MonoBehaviour {
	public static csCashItemInfoManager _instance					= null;



	void Awake()
	{
		// Keeping the object across scene loads keeps the cached _instance valid as well.
		DontDestroyOnLoad(transform.gameObject);
	}

	public static csCashItemInfoManager GetInstance()
	{
		if(_instance == null)
		{
			GameObject newObj = new GameObject("CashItemInfoManager");
			newObj.AddComponent<csCashItemInfoManager>();
			_instance = newObj.GetComponent<csCashItemInfoManager>();
			
			_instance.CustomInit();
		}
		
		return _instance;
	}

	public void CustomInit()
	{

	}

	// 입력된 InfoCash 키 정보로 현재 아이템 보유개수를 반환합니다.
	// 만약 처음 플레이해서 점수가 없는 경우라면 0을 반환합니다.
	public string GetItemCount(string _key)
	{
		string itemCountStr				= csPlayerSecure.GetInstance().GetString(_key);
		// Stripping the prefix turns "Cash_120" into "120". An empty result, as before any value
		// was saved, is reported as "0".
		itemCountStr 					= itemCountStr.Replace("Cash_", string.Empty);

		if(itemCountStr == string.Empty)
		{
			itemCountStr				= "0";
		}
	
		return itemCountStr;
	}

	public string SetItemCount(string _key, string _count)
	{
		// _count is stored as given. AddItemCount and SubItemCount later read it with int.Parse or
		// float.Parse, which throw on text that isn't a number.
		csPlayerSecure.GetInstance().SetString(_key, "Cash_" + _count);

		return _count;
	}

	// 입력된 InfoCash 키 정보로 현재 아이템 보유개수를 입력된 수량만큼 증가시킵니다.
	// 만약 처음 플레이해서 점수가 없는 경우라면 입력된 수량을 대입해서 정보를 작성하고 그 수량을 반환합니다.
	public string AddItemCount(string _key, string _count, bool _float = false)
	{
		string itemCountStr				= csPlayerSecure.GetInstance().GetString(_key);
		itemCountStr 					= itemCountStr.Replace("Cash_", string.Empty);
		
		// With no stored value, the amount is written and returned as is, without parsing.
		if(itemCountStr == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString(_key, "Cash_" + _count);
			return _count;
		}

        // 재화 계산 처리방식
		if(_float == false)
		{
			// Example: stored "Cash_120" plus "30" writes "Cash_150" and returns "150". Unlike
			// SubItemCount, there is no clamp here, so a negative _count lowers the total.
			int itemCountInt			= int.Parse(itemCountStr);
			
			itemCountInt 				+= int.Parse(_count);
			
			csPlayerSecure.GetInstance().SetString(_key, "Cash_" + itemCountInt);
			return itemCountInt.ToString();
		}
		else
		{
			float itemCountFloat		= float.Parse(itemCountStr);
			
			itemCountFloat 				+= float.Parse(_count);
			
			csPlayerSecure.GetInstance().SetString(_key, "Cash_" + itemCountFloat);
			return itemCountFloat.ToString();
		}		
	}

    public void EventGemUse(string _count)
    {
        // StartCoroutine needs this component on an active object, which GetInstance provides.
        StartCoroutine(EventGemUseServer(_count));
    }

    public IEnumerator EventGemUseServer(string _count)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
        // The form carries the cloud user key and the spent amount as given by the caller.
        form.AddField("eventData", _count);

        WWW www = new WWW("http://api.game.example:8888/event/gem", form);

        yield return www;
    }
	
	// 입력된 InfoCash 키 정보로 현재 아이템 보유개수를 입력된 수량만큼 차감합니다.
	// 만약 처음 플레이해서 점수가 없는 경우라면 아무동작도 하지 않고 null을 반환합니다.
	public string SubItemCount(string _key, string _count, bool _float = false)
	{
		string itemCountStr				= csPlayerSecure.GetInstance().GetString(_key);
		itemCountStr 					= itemCountStr.Replace("Cash_", string.Empty);
		
		// If no value is stored, the method returns null before any event or quest hook runs.
		if(itemCountStr == string.Empty)
		{
			return null;
		}

        // 젬 재화 사용이 이루어진 경우
        if(_key == "CurrentGem")
        {
            string eventCheck = csPlayerSecure.GetInstance().GetString("EVENT_GEMUSE");
            if (eventCheck == "Y")
            {
                EventGemUse(_count);
            }
        }
        // 골드 재화 사용이 이루어진 경우
        else if (_key == "CurrentGold")
        {
            // _count is parsed as int here even when _float is true.
            int goldNum = int.Parse(_count);

            csWeekQuestController.GetInstance().SetQuestCount("3", goldNum);
        }


        // 재화 계산 처리 방식
		if(_float == false)
		{
			int itemCountInt			= int.Parse(itemCountStr);
			int		countInt			= int.Parse(_count);
			
			// Example: with 50 stored, spending 80 saves 0, and spending -10 is treated as 0, so
			// 50 stays.
			if(countInt < 0)
				countInt				= 0;
			
			itemCountInt 				-= countInt;
			
			if(itemCountInt < 0)
				itemCountInt			= 0;

			csPlayerSecure.GetInstance().SetString(_key, "Cash_" + itemCountInt);
            if (_key == "CurrentGem")
            {
                // Gem changes are saved at once through csDataReadWriteManager, right after the
                // secure value is written.
                csDataReadWriteManager.GetInstance().SaveData(true, false, false, true);
            }

			return itemCountInt.ToString();
		}
		else
		{
			// The float path applies the same two clamps as the int path, at zero.
			float itemCountFloat		= float.Parse(itemCountStr);
			float		countFloat		= float.Parse(_count);
			
			if(countFloat < 0f)
				countFloat				= 0f;
			
			itemCountFloat 				-= countFloat;
			
			if(itemCountFloat < 0f)
				itemCountFloat			= 0f;
			
			csPlayerSecure.GetInstance().SetString(_key, "Cash_" + itemCountFloat);
            if (_key == "CurrentGem")
            {
                csDataReadWriteManager.GetInstance().SaveData(true, false, false, true);
            }
			return itemCountFloat.ToString();
		}

	}

}

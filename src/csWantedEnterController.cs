/*
 * Drives the wanted-boss entry screen. On enable it reads "WantedKey" and uses that hero's data to
 * show the icon, localised name, an HP bar and a cleared marker. Entering spends one dungeon
 * ticket, sets the wanted and house state flags and loads "SceneWanted". Back hides this screen
 * and shows the dungeon selection again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class csWantedEnterController : MonoBehaviour
{
	public csMainGameController					mMainController;
	public csDungeonPopupController				mDungeonController;

	public GameObject							mWantedClearObj;
	public UILabel								mWantedNameLabel;
	public UISprite								mWantedSprite;
	public UILabel								mCurrentHp;
	public UILabel								mMaxHp;
	public UISlider								mHpSlider;
	public UILabel								mPerLabel;

	private string								mWantedKey = string.Empty;
	/// <summary>
	/// These fixed level and strength values feed the HP formula in WantedHpSetting.
	/// </summary>
	private int									mWantedLevel = 100;
	private int									mWantedStrongLevel = 10;

	public void OnEnable()
	{
		mWantedKey		= csPlayerSecure.GetInstance().GetString("WantedKey");
		WantedSetting();
	}

	private void WantedSetting()
	{
		Dictionary<string,string> tHeroIcon		=  csPlayerInfoManager.GetInstance().GetXmlData("Hero", mWantedKey);
		mWantedSprite.spriteName				= tHeroIcon["Icon"];

		string tLanguage						= csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(tLanguage == string.Empty)
		{
			// With no saved language, "kr" is used, and the name is read from the "Name_" plus
			// language key of the hero data.
			tLanguage							= "kr";
		}
		mWantedNameLabel.text					= tHeroIcon["Name_"+tLanguage];
		
		WantedHpSetting();

		//지명수배 클리어 여부 확인
		string tClearState						= csPlayerSecure.GetInstance().GetString("WantedClearState");
		if(tClearState == "Y")
		{
			mWantedClearObj.SetActive(true);
		}
	}

	public void ButtonActionWantedEnter()
	{
		string tClearState				= csPlayerSecure.GetInstance().GetString("WantedClearState");
		if(tClearState == "Y")
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_567"), 3);
		}
		else
		{
			string tTicketCount				= csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
			tTicketCount					= tTicketCount.Replace("Count_", string.Empty);
			// The ticket count must be numeric once "Count_" is removed, or int.Parse throws.
			int tTicketNumber				= int.Parse(tTicketCount);

			if(tTicketNumber >= 1)
			{
				tTicketNumber					-= 1;
				csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_"+tTicketNumber.ToString());
				csPlayerSecure.GetInstance().SetString("WantedState", "Y");
				csPlayerSecure.GetInstance().SetString("HouseState", "N");
				SceneManager.LoadScene("SceneWanted");
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_563"), 3);
			}
		}
	}

	// Return Normal Dungeon List
	public void ButtonActionBack()
	{
		gameObject.SetActive(false);
		mDungeonController.mSelectBaseObj.SetActive(true);
	}

	/// <summary>
	/// The level step gives B + ceil(B * 9.9) for base MaxHp B. The class step scales B by (100 +
	/// class bonus level - 1) * 0.1 the same way and multiplies by 1.0. With no class bonus the sum
	/// is about 21.8 * B, which is then scaled by 60000.
	/// </summary>
	private void WantedHpSetting()
	{
		Dictionary<string,string> tHeroItem		= csPlayerInfoManager.GetInstance().GetXmlData("Hero", mWantedKey);

		float tPercentage						= mWantedLevel;
		tPercentage								-= 1;
		tPercentage								*= 0.1f;
		
		int tReturnMaxHP						= int.Parse(tHeroItem["MaxHp"]);
		int tMaxHPValue							= int.Parse(tHeroItem["MaxHp"]);
		int tSlotValue							= 0;
		int tBuyItemCount						= mWantedStrongLevel;
		
		//해당 영잉 체력 가져와서 몇 레벨 성장 시키는지 확인
		if(tPercentage != 0.0f)
		{
			tReturnMaxHP						= MultiplicationInfo(tReturnMaxHP, tPercentage);
		}
		
		//해당 영잉 지명수배 직급 가져와서 직급 적용 
		if(tBuyItemCount > 0)
		{
			float tClassPer						= tBuyItemCount * 0.1f;
			int tLevel							= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_"+tHeroItem["Class"] +"_MaxLevelPlus"));
			float tClassPercentage				= mWantedLevel;
			tClassPercentage					+= tLevel;
			tClassPercentage					-= 1;
			tClassPercentage					*= 0.1f;
			int tReturnClassHP					= int.Parse(tHeroItem["MaxHp"]);
			tReturnClassHP						= MultiplicationInfo(tReturnClassHP, tClassPercentage);
			tMaxHPValue							= UpGradeValue(tReturnClassHP, tClassPer);
			tReturnMaxHP						+= tMaxHPValue + tSlotValue;
		}
		// The displayed maximum, and the full-HP default below, are the summed value multiplied by
		// 60000.
		tReturnMaxHP							*= 60000;
		//Current HP
		string tCurrentHp						= csPlayerSecure.GetInstance().GetString("WantedHp");
		tCurrentHp								= tCurrentHp.Replace("Hp_", string.Empty);

		//초기 HP맥스치로 변경
		if(tCurrentHp == string.Empty)
		{
			tCurrentHp							= tReturnMaxHP.ToString();
		}
		mCurrentHp.text							= tCurrentHp;
		mMaxHp.text								= "/"+tReturnMaxHP.ToString();

		float tCurrent							= float.Parse(tCurrentHp);
		float tMax								= tReturnMaxHP;

		mHpSlider.value							= tCurrent / tMax;

		float tPercentSlider = mHpSlider.value;
		// The percent label truncates the slider fraction, so 0.999 shows "99%".
		int tPercentage2		= (int)(tPercentSlider*100);
		mPerLabel.text			=  tPercentage2.ToString() + "%";

	}

	//가변 함수 생성
	private int UpGradeValue(int _value, float _add)
	{
		float tMarlet							= (_value * _add);
		tMarlet									= Mathf.Ceil(tMarlet);
		_value									= (int)tMarlet;
		
		return _value;
	}
	
	//증폭 함수
	private int MultiplicationInfo(int _value, float _add)
	{
		float tMarlet							= (_value * _add);
		tMarlet									= Mathf.Ceil(tMarlet);
		_value									+= (int)tMarlet;
		return _value;
	}
}

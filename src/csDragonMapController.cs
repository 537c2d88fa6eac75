/*
 * Runs the dragon dungeon battle scene. At start it sets the dragon's sprites, attacks, HP and
 * damage reduction from the selected type and level, the owned upgrade items and the dragon data
 * table. Button events arrive through Listener, where GameStart enables the dragon and starts a
 * once-per-second countdown chained through Invoke. The battle ends in one of two ways: DragonDie
 * cancels the countdown, rolls and grants rewards and shows the clear panel, or the countdown
 * reaches zero and the fail panel appears. Leaving resets the scene-state flags and loads
 * SceneHouse.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class csDragonMapController : csEventReceiver
{
	public csMainGameController mMainController;
	
	public List<GameObject> mHeroList = new List<GameObject>();
	public List<SpriteRenderer> mDragonSprite = new List<SpriteRenderer>();

	public List<csHeroBase> mRightCharacter = new List<csHeroBase>();
	
	public csEnemyDragonController mDragonController;
	
	// 10음 체크를 위한 카메라 참조   //2016.12.02
	public Camera mUiCam;
	public Camera mMainCam;
	
	// 현상금킬 줍 시스템 추가 //2016.12.04
	public List<csHeroBase> mLeftCharacter = new List<csHeroBase>();
	
	public Animator mMapAnim;
	public Transform mHeroHpbarPanel;
	
	// 씬 무브
	public bool mSceneMoveState;
	public Animator mSceneMoveAnim;
	
	// 드래곤
	public GameObject mDragonObj;
	public csEnemyBase mDragonBase;
	
	// 시작
	public GameObject mStartObj;
	public GameObject mStartCover;
	
	// 남은시간
	public UILabel mTimeLabel;
	/// <summary>
	/// Total battle length in seconds; mIngTime counts elapsed seconds, so the label shows mTime
	/// minus mIngTime.
	/// </summary>
	int mTime = 300;
	int mIngTime = 0;
	
	public List<GameObject> mTargetObj = new List<GameObject>();
	
	public bool mIsDragonSkillState = false;
	
	// 2017.04.06 강화 아이템 추가
	public float mHeroRefreshHpAdd = 0;
	/// <summary>
	/// Fractions (0.07 means 7%) taken from the best owned item of types 114 and 115;
	/// mDragonBoxPerAdd stays a percentage because type 116 skips the division by 100.
	/// </summary>
	public float mDragonDamageDown = 0;
	public float mDragonHpDown = 0;
	public float mDragonBoxPerAdd = 0;
	
	//데미지 다운
	int mMagicDamageDown = 0;
	/// <summary>
	/// Whole-number percentages of damage the dragon ignores (physical and magic), after upgrade
	/// items are subtracted; these are what the labels show.
	/// </summary>
	int mDamageDown = 0;
	
	/// <summary>
	/// Base percentages of 10 per dungeon level, kept apart so item reductions are always applied
	/// to the untouched base.
	/// </summary>
	int mTempMagic = 0;
	int mTempDamage = 0;
	
	/// <summary>
	/// The same percentages as fractions, handed to the dragon's csEnemyBase.
	/// </summary>
	float mMagicDamageDownValue = 0;
	float mDamageDownValue = 0;
	
	// 현상금 링크
	public string mSelectLevel = string.Empty;
	public string mSelectType = string.Empty;
	
	bool mSkill81AttSpdDown = false;
	
	// 2017.04.24 각종 팝업 UI 추가 아이템 연계
	public UISprite mDragonBossSprite;
	public UILabel mDamageDownLabel;
	public UILabel mMagicDownLabel;
	
	//2017.11.27 주인공 체력 회복
	public float mHeroRefreshHpTime = 6f;
	
	void Start()
	{
		DragonSetting();
		mSceneMoveAnim.SetTrigger("Off");
		
		DragonTimeLabelSetting(mIngTime);
	}
	
	/// <summary>
	/// Schedules one call of BattleHeroHpRefresh after mHeroRefreshHpTime seconds, only when the
	/// Item_05_Level count is not "0"; the IsInvoking check keeps repeated calls from stacking
	/// several pending refreshes.
	/// </summary>
	public void BattleHeroHpRefreshSetting()
	{
		string _jewel = csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level");
		
		if(_jewel != "0")
		{
			if(!IsInvoking("BattleHeroHpRefresh")){
				Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
			}
		}
	}
	
	/// <summary>
	/// Scans every owned item and keeps the highest value for each upgrade type: the table Value
	/// plus ValueAdd for each level above 1. For example Value 5 and ValueAdd 1 at level 3 give 5 +
	/// 2 = 7, which types 114 and 115 turn into 0.07. Fields are only overwritten when a positive
	/// value was found, so without such items they keep their inspector values.
	/// </summary>
	void DragonItemValueSetting()
	{
		List<Dictionary<string, string>> _itemInfoList = csGameInfoController.GetInstance().GetItemTypeList("Item");
		float _dragonDamageDown = 0f;
		float _dragonHpDown = 0f;
		float _dragonBoxPerAdd = 0f;
		for(int i=0; i<_itemInfoList.Count; i++)
		{
			Dictionary<string, string> _itemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _itemInfoList[i]["Key"]);
			int _itemLevel = int.Parse(_itemInfoList[i]["Level"]);
			float _itemValue = float.Parse(_itemInfo["Value"]);
			float _itemValueAdd = 0;
			
			// The numeric type comes from the key, so every key in this list must have the form
			// Item_Type_ followed by a number, or int.Parse throws.
			int _itemType = int.Parse(_itemInfoList[i]["Key"].Replace("Item_Type_", string.Empty));
			if(_itemType == 114 ||
			   _itemType == 115 ||
			   _itemType == 116)
			{
				_itemValueAdd = float.Parse(_itemInfo["ValueAdd"]);
				if(_itemLevel > 1)
				{
					_itemValueAdd *= (_itemLevel-1);
					_itemValue += _itemValueAdd;
				}
				
				if(_itemType != 116)
				{
					_itemValue *=0.01f;
					// Rounds the fraction up to the next hundredth.
					_itemValue = Mathf.Ceil(_itemValue / 0.01f)*0.01f;
				}
				
				if(_itemType == 114)
				{
					if(_dragonDamageDown < _itemValue)
					{
						_dragonDamageDown = _itemValue;
					}
				}
				else if(_itemType == 115)
				{
					if(_dragonHpDown < _itemValue)
					{
						_dragonHpDown = _itemValue;
					}
				}
				else if(_itemType == 116)
				{
					if(_dragonBoxPerAdd < _itemValue)
					{
						_dragonBoxPerAdd	=	_itemValue;
					}
				}
			}
		}
		
		if(_dragonDamageDown > 0f)
		{
			mDragonDamageDown	=	_dragonDamageDown;
		}
		
		if(_dragonHpDown > 0f)
		{
			mDragonHpDown	=	_dragonHpDown;
		}
		
		if(_dragonBoxPerAdd > 0f)
		{
			mDragonBoxPerAdd	=	_dragonBoxPerAdd;
		}
	}
	
	/// <summary>
	/// Order matters: item values must be computed before attack and HP are reduced, and
	/// mTempDamage and mTempMagic must be set before DamageDownSetting reads them.
	/// </summary>
	void DragonSetting()
	{
		DragonItemValueSetting();
		
		mSelectLevel = csPlayerSecure.GetInstance().GetString("DragonDungeonLevel");
		mSelectLevel = mSelectLevel.Replace("Level_", string.Empty);
		
		mSelectType = csPlayerSecure.GetInstance().GetString("DragonDungeonType");
		
		// The type letter selects the sprite-name suffix: B gives 2, G gives 3, W gives 4, any
		// other type 1.
		string _der = "1";
		if(mSelectType == "B")
		{
			_der = "2";
		}
		else if(mSelectType == "G")
		{
			_der = "3";
		}
		else if(mSelectType == "W")
		{
			_der = "4";
		}
		
		mDragonBossSprite.spriteName = "Drgaon_Boss_" + mSelectType;
		
		Sprite[] _sprites = Resources.LoadAll<Sprite>("images/PackingImage/MonsterSprite_02");
		int _spriteN = 0;
		// Fills mDragonSprite slots in order by matching only the name for the next slot number
		// (Dragon_01_d, then Dragon_02_d, and so on). The sheet must therefore list those sprites
		// in ascending order, or an out-of-order sprite is skipped. mDragonSprite needs at least
		// as many slots as there are matching sprites.
		for(int i=0;i<_sprites.Length;i++)
		{
			string _stageN = (_spriteN+1).ToString();
			if(_stageN.Length == 1)
			{
				_stageN = "0" + _stageN;
			}
			
			if(_sprites[i].name.Equals("Dragon_" + _stageN + "_" + _der)) 
			{
				mDragonSprite[_spriteN].sprite = _sprites[i];
				_spriteN++;
			}
		}
		
		GameObject _obj = mDragonController.gameObject;
		mDragonObj = _obj;
		
		Dictionary<string, string> _infos = csPlayerInfoManager.GetInstance().GetXmlData("Dragon", mSelectType + "_" + mSelectLevel);
		
		int _att1 = int.Parse(_infos["Atk_1"]);
		int _att2 = int.Parse(_infos["Atk_2"]);
		int _att3 = int.Parse(_infos["Atk_3"]);
		
		int _hp = int.Parse(_infos["MaxHp"]);
		
		int _level = int.Parse(_infos["Level"]);
		
		// Each attack loses its truncated share: attack 100 with a 0.07 reduction loses (int)7 and
		// becomes 93.
		if(mDragonDamageDown > 0f)
		{
			int _dragonDamageTemp = _att1;
			_dragonDamageTemp = (int)((float)_dragonDamageTemp*mDragonDamageDown);
			_att1 -= _dragonDamageTemp;
			
			_dragonDamageTemp = _att2;
			_dragonDamageTemp = (int)((float)_dragonDamageTemp*mDragonDamageDown);
			_att2 -= _dragonDamageTemp;
			
			_dragonDamageTemp = _att3;
			_dragonDamageTemp = (int)((float)_dragonDamageTemp*mDragonDamageDown);
			_att3 -= _dragonDamageTemp;
		}
		
		// HP is cut the same way: 5000 with 0.05 loses 250 and becomes 4750.
		if(mDragonHpDown > 0f)
		{
			float _hpTemp = (float)_hp;
			_hpTemp *= mDragonHpDown;
			_hp -= (int)_hpTemp;
		}
		
		
		csEnemyBase _base = _obj.GetComponent<csEnemyBase>();
		mDragonBase = _base;
		
		_base.mEnemyKey = string.Empty;
		_base.mRange = 0;
		_base.mMaxHp = _hp;
		_base.mCurrHp = _hp;
		_base.mMoney = 0; // 2016.12.23 배틀 골드 데미지에서만 추가 획득 하도록 수정.
		
		// 10음 체크추가 //2016.12.02
		_base.mUiCam = mUiCam;
		_base.mMainCam = mMainCam;
		
		csEnemyDragonController _dragon = _obj.GetComponent<csEnemyDragonController>();
		_dragon.mAtk_1 = _att1;
		_dragon.mAtk_2 = _att2;
		_dragon.mAtk_3 = _att3;
		
		//2017.04.06 강화 아이템
		int _level1 = int.Parse(mSelectLevel);
		// Base reduction is 10% per dungeon level, so Level_3 gives 30% for both physical and
		// magic before items.
		mTempDamage = 10*_level1;
		mDamageDown = 10*_level1;
		
		mTempMagic = 10*_level1;
		mMagicDamageDown = 10*_level1;
		DamageDownSetting();
		_base.mDamageDown = mDamageDownValue;
		_base.mMagicDamageDown = mMagicDamageDownValue;
		
		_dragon.mType = mSelectType;
	}
	
	// 2017.04.06 감소치 계산
	void DamageDownSetting()
	{
		// Recomputes the percentages from the base, then shows them and converts them to
		// fractions, so 23 becomes the label "23%" and the value 0.23.
		DamageDownItemSetting();
		
		//2017.04.24 각종 팝업 UI 추가
		mDamageDownLabel.text = mDamageDown.ToString() + "%";
		mMagicDownLabel.text = mMagicDamageDown.ToString() + "%";
		
		if(mDamageDown != 0)
		{
			mDamageDownValue = mDamageDown;
			//1%
			mDamageDownValue *= 0.01f;
			mDamageDownValue = Mathf.Ceil(mDamageDownValue / 0.01f)*0.01f;
		}
		else
		{
			mDamageDownValue = 0;
		}
		
		if(mMagicDamageDown != 0)
		{
			mMagicDamageDownValue = mMagicDamageDown;
			//1%
			mMagicDamageDownValue *= 0.01f;
			mMagicDamageDownValue = Mathf.Ceil(mMagicDamageDownValue / 0.01f)*0.01f;
		}
		else
		{
			mMagicDamageDownValue = 0;
		}
	}
	
	/// <summary>
	/// Lowers each base percentage by an owned item's strength, clamped at 0. The strength is Value
	/// plus Value_Add for each item level above 1. Base 30 with Item_18 at level 2, Value 5 and
	/// Value_Add 2 gives 30 - 7 = 23. Item_16 lowers the magic value and Item_18 the physical one.
	/// </summary>
	void DamageDownItemSetting()
	{
		int _value = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_16_Level"));
		if(_value != 0)
		{
			int _itemValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_16", "Value"));
			int _itemValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_16", "Value_Add"));
			_itemValue = _itemValue + ((_value-1)*_itemValueAdd);
			
			int _percent = mTempMagic;
			_percent -= _itemValue;
			mMagicDamageDown = _percent;
		}
		else
		{
			mMagicDamageDown = mTempMagic;
		}
		if(mMagicDamageDown < 0)
		{
			mMagicDamageDown = 0;
		}
		
		_value = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_18_Level"));
		if(_value != 0)
		{
			int _itemValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_18", "Value"));
			int _itemValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_18", "Value_Add"));
			_itemValue = _itemValue + ((_value-1)*_itemValueAdd);
			
			int _percent = mTempDamage;
			_percent -= _itemValue;
			mDamageDown = _percent;
		}
		else
		{
			mDamageDown = mTempDamage;
		}
		if(mDamageDown < 0)
		{
			mDamageDown = 0;
		}
	}
	
	
	
	// 2017.04.06 곱하기 처리
	int MultiplicationInfo(int _value, float _add)
	{
		// Adds the rounded-up product: value 50 with add 0.1 gives 50 + 5 = 55, and add -0.1 gives
		// 50 - 5 = 45.
		float _returnF = _value * _add;
		_returnF = Mathf.Ceil(_returnF);
		
		_value += (int)_returnF;
		return _value;
	}
	
	// ////////////////////////////////////////////////// Listener
	
	// /// <summary>
	// Listener에는 Button Action Event가 들어옵니다.
	// Button에 의해 제어되는 객체는 csEventReceiver 를 상속받고 Listener 를 override 해서 구현 해야 합니다.
	// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// MoveMent leaves for SceneHouse when mSceneMoveState is set; otherwise it hides the
		// scene-move animation and shows the start object.
		if(_tag == "MoveMent")
		{
			if(mSceneMoveState)
			{
				csPlayerSecure.GetInstance().SetString("HouseState", "Y");
				csPlayerSecure.GetInstance().SetString("WantedState", "N");
				csPlayerSecure.GetInstance().SetString("DragonState", "N");
				SceneManager.LoadScene("SceneHouse");
			}
			else
			{
				mStartObj.SetActive(true);
				mSceneMoveAnim.gameObject.SetActive(false);
			}
		}
		else if(_tag == "GameStart")
		{
			csBGMManager.PlayBGM("Snd_BGM");
			mStartCover.SetActive(false);
			mDragonBase.mIsPlay = true;
			
			// Starts the countdown chain; each DragonTimeRefresh schedules the next one.
			Invoke("DragonTimeRefresh", 1f);
			
		}
		else if(_tag == "ExitYes")
		{
			// ExitYes comes from the confirmation popup opened by ButtonActionExit.
			TimeOverGameEnd();
		}
		else if(_tag == "TimeOver")
		{
			TimeOverGameEnd();
		}
	}
	
	//2016.09.14 드래곤 적이 다 죽었다면
	public void DragonDie()
	{
		// Cancelling first keeps the countdown from reaching zero and opening the fail panel after
		// a win.
		CancelInvoke("DragonTimeRefresh");
		HeroStop();
		csWeekQuestController.GetInstance().SetQuestCount("11", 1);
		
		DungeonRankSet();
		
		//2018.03.06 드래곤 클리어 보상 UI 추가
		List<string> _keys = new List<string>();
		List<string> _values = new List<string>();
		
		Dictionary<string, string> _infos = csPlayerInfoManager.GetInstance().GetXmlData("Dragon", mSelectType + "_" + mSelectLevel);
		string _gold = _infos["Gold"];
		// Reward ranges are stored as "min-max". Unity's integer Random.Range excludes the
		// maximum, so "100-200" yields 100 to 199.
		string[] _goldCut = _gold.Split('-');
		int _goldValue = Random.Range(int.Parse(_goldCut[0]), int.Parse(_goldCut[1]));
		
		_keys.Add("Gold");
		_values.Add(_goldValue.ToString());
		
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", _goldValue.ToString(), false);
		
		string _honor = _infos["Honor"];
		string[] _honorCut = _honor.Split('-');
		int _honorValue = Random.Range(int.Parse(_honorCut[0]), int.Parse(_honorCut[1]));
		
		_keys.Add("Honor");
		_values.Add(_honorValue.ToString());
		
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", _honorValue.ToString(), false);
		
		// Gem
		if(_infos["Gem"] != "Null")
		{
			// "Null" in the table means no gem reward. Otherwise GemPer is a percent chance
			// checked against a roll of 0 to 99, so GemPer 30 succeeds on 30 of the 100 possible
			// rolls.
			int _gemPer = int.Parse(_infos["GemPer"]);
			int _gemPerRandom = Random.Range(0,100);
			if(_gemPer > _gemPerRandom)
			{
				string _gem = _infos["Gem"];
				string[] _gemCut = _gem.Split('-');
				int _gemValue = Random.Range(int.Parse(_gemCut[0]), int.Parse(_gemCut[1]));
				
				_keys.Add("Ui_Icon_Dia");
				_values.Add(_gemValue.ToString());
				
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", _gemValue.ToString(), false);
			}
		}
		
		// RainBow
		if(_infos["RainBow"] != "Null")
		{
			int _rainBowPer = int.Parse(_infos["RainBowPer"]);
			int __rainBowPerRandom = Random.Range(0,100);
			if(_rainBowPer > __rainBowPerRandom)
			{
				string _rainBow = _infos["RainBow"];
				string[] _rainBowCut = _rainBow.Split('-');
				int _rainBowValue = Random.Range(int.Parse(_rainBowCut[0]), int.Parse(_rainBowCut[1]));
				
				_keys.Add("Ui_Icon_RainDia");
				_values.Add(_rainBowValue.ToString());
				
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", _rainBowValue.ToString(), false);
			}
		}
		
		// Box
		if(_infos["Box"] != "Null")
		{
			float _box = float.Parse(_infos["BoxPer"]);
			float _boxPerRandom = Random.Range(0,100);
			// The roll above uses the integer overload, so it is a whole number from 0 to 99. The
			// box bonus raises the chance in proportion: BoxPer 10 with a bonus of 20 gives 0.1 +
			// 0.1 × 0.2 = 0.12, so 12.
			if(mDragonBoxPerAdd > 0f)
			{
				_box *= 0.01f;
				mDragonBoxPerAdd *= 0.01f;
				_box = _box + (_box*mDragonBoxPerAdd);
				_box *= 100f;
			}
			
			float _percent = _box;
			if(_percent > _boxPerRandom)
			{
				// Keys and values are parallel lists, and the clear popup receives them in the
				// same order.
				_keys.Add("Ui_Icon_DragonBox_" + mSelectType);
				_values.Add("1");
				
				// 우편함 지급
				//2018.02.26 우편함 한글 텍스트화
				csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_653"),
												   LO.UILabelString("Text_1_654"),
													"ItemBox", "D_" + mSelectType, "1");
			}
		}
		
		mDragonBase.mIsPlay = false;
		
		GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DragonClearPanel");
		_obj.transform.parent = mMainController.mAnchor_Center;
		_obj.transform.localScale = new Vector3(1f, 1f, 1f);
		_obj.transform.localPosition = Vector3.zero;
		_obj.GetComponent<csDragonClearPopup>().mDragonController = this;
		
		_obj.GetComponent<csDragonClearPopup>().ShowClearReward(_keys, _values);
		
		// The achievement is reported only once; the saved flag blocks it on later clears.
		string _google = csPlayerSecure.GetInstance().GetString("GoogleDragonClear");
		if(_google != "Y")
		{
			// 100%
			csGoogleplayGameServiceManager.GoogleAchievement(100f, "YOUR_ACHIEVEMENT_ID");
			csPlayerSecure.GetInstance().SetString("GoogleDragonClear", "Y");
		}
	}
	
	// 2016.12.20 다이아 던전 랭킹
	public void DungeonRankSet()
	{
		
		// The count is saved as "Count_N", and an empty stored value counts as 0. The incremented
		// count is saved before the rank post starts.
		string _bossCount = csPlayerSecure.GetInstance().GetString("DragonHuntingCount");//Count_0
		_bossCount = _bossCount.Replace("Count_", string.Empty);
		if(_bossCount == string.Empty)
		{
			_bossCount = "0";
		}
		
		int _huntingCount = int.Parse( _bossCount );
		_huntingCount++;
		csPlayerSecure.GetInstance().SetString("DragonHuntingCount", "Count_" + _huntingCount.ToString());
		StartCoroutine(RankSign(_huntingCount.ToString()));
	}
	
	// 2016.12.20 다이아 던전 랭킹 등록
	public IEnumerator RankSign(string _count)
	{
		WWWForm form = new WWWForm();
		
		string UID = csStringUtill.GetUniqueKeyCloud();
		
		// The post is skipped when no unique key is available; the response is awaited but not
		// read.
		if(UID != string.Empty) 
		{
			 form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
			 form.AddField("rankGb", "D");
			 form.AddField("rankFloor", _count);
			 form.AddField("rankTime", "1");
			
			WWW www = new WWW("http://api.game.example:8888/rank/userResult", form);
        	yield return www;
		}
	}
	
	/// <summary>
	/// Sets the same scene-state flags as the MoveMent exit, so the house scene loads with only the
	/// house state on.
	/// </summary>
	public void TimeOverGameEnd()
	{
		HeroStop();
		
		csPlayerSecure.GetInstance().SetString("HouseState", "Y");
		csPlayerSecure.GetInstance().SetString("WantedState", "N");
		csPlayerSecure.GetInstance().SetString("DragonState", "N");
		
		SceneManager.LoadScene("SceneHouse");
	}
	
	//2016.12.10 남은시간 표시
	void DragonTimeLabelSetting(int _ing)
	{
		// With 65 seconds elapsed, 235 remain, giving 3 minutes and 55 seconds, shown as "03:55";
		// the length checks add the leading zero.
		int _restTime = mTime - _ing;
		
		int _min = _restTime / 60;
		int _sec = _restTime % 60;
		
		// 2016.12.13 타임텍스트 수정 
		string _m = string.Format("{0:D2}", _min.ToString());
		string _s = string.Format("{0:D2}", _sec.ToString());
		
		if(_m.Length == 1)
		{
			_m = "0" + _m;
		}
		if(_s.Length == 1)
		{
			_s = "0" + _s;
		}
		
		mTimeLabel.text = _m + ":" + _s;
	}
	
	//2016.12.10 1초
	void DragonTimeRefresh()
	{
		// Reschedules itself every second until mIngTime reaches mTime. At that point it opens the
		// fail panel with this controller as its mListener and stops the heroes instead.
		mIngTime++;
		DragonTimeLabelSetting(mIngTime);
		
		if(mIngTime < mTime)
		{
			Invoke("DragonTimeRefresh", 1f);
		}
		else
		{
			GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DragonFailPanel");
			_obj.transform.parent = mMainController.mAnchor_Center;
			_obj.transform.localScale = new Vector3(1f, 1f, 1f);
			_obj.transform.localPosition = Vector3.zero;
			_obj.GetComponent<csWantedTimeOverController>().mListener = this;
			
			HeroStop();
		}
	}
	
	//2016.09.12 주인공 정지 or 승리.
	void HeroStop()
	{
		for(int i=0; i<mHeroList.Count; i++)
		{
			// Null entries are skipped.
			if(mHeroList[i] != null)
			{
				mHeroList[i].GetComponent<csHeroBase>().ResetInfo();
			}
		}
	}
	
	// 2016.12.20 팝업 종료버튼 연결
	public void ButtonActionExit()
	{
		// 슬롯확장 팝업 활용
		GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
		_obj.transform.parent = mMainController.mAnchor_Center;
		_obj.transform.position = Vector3.zero;
		_obj.transform.localScale = new Vector3(1f, 1f, 1f);
		// Listener has a branch only for ExitYes; ExitNo reaches it and does nothing there.
		_obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_564"), "ExitYes", "ExitNo"); // 2016.12.28 타임오버 메세지로 연출
		
		// 2016.12.09 팝업 연결
		if(mMainController.mPopupController.mPopupBase_1 == null)
		{
			// The popup takes the first free of the three popup slots; when all three are filled
			// it is not registered.
			mMainController.mPopupController.mPopupBase_1 = _obj.GetComponent<csSlotBuyPopup>();
		}
		else if(mMainController.mPopupController.mPopupBase_2 == null)
		{
			mMainController.mPopupController.mPopupBase_2 = _obj.GetComponent<csSlotBuyPopup>();
		}
		else if(mMainController.mPopupController.mPopupBase_3 == null)
		{
			mMainController.mPopupController.mPopupBase_3 = _obj.GetComponent<csSlotBuyPopup>();
		}
	}
	
	//2016.09.12 주인공 사망 처리.
	public void HeroDie(GameObject _obj, csHeroBase _base)
	{
		// Removes the hero from the hero list and from whichever side list holds it, checking the
		// right side first.
		mHeroList.Remove(_obj);
		if(mRightCharacter.Contains(_base))
		{
			mRightCharacter.Remove(_base);
		}
		else if(mLeftCharacter.Contains(_base))
		{
			mLeftCharacter.Remove(_base);
		}
	}
}

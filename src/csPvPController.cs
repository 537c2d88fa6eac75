/*
 * Runs one timed PvP match between the player's roster and an opponent's roster, both loaded at
 * Start as lists of string dictionaries. Once Listener gets "GameStart", each side spawns units
 * one by one on Invoke timers, up to mMaxHeroCount or mMaxEnemyCount alive at once. Each spawn
 * derives stats from level, upgrades, emblems and items, applies the side's skill auras, and wires
 * up HP bars and UI slots. HeroDie and EnemyDie free slots, queue respawns and end the match when
 * a side has no units left. PvPTimeRefresh scores the match when time runs out, and a coroutine
 * posts the outcome and uses the reply for the result and rank-up popups.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valvivel.JSON;


/// <summary>
/// Other objects drive this class through the Listener override with string tags; ButtonActionHome,
/// for example, passes this instance to a csSlotBuyPopup as its listener.
/// </summary>
public class csPvPController : csEventReceiver
{

	// 메인 Controller
	public csMainGameController mMainController;

	/// <summary>
	/// Multiplier on every unit's final max HP in HeroValueSetting. Start replaces this default
	/// with the stored "PvpHpAdd" string minus its "Value_" prefix, which must then parse as an
	/// int.
	/// </summary>
	public int mHpAddValue = 10;

	/// <summary>
	/// Multiplier on final attack in HeroValueSetting. The product is truncated to an int and
	/// raised to 1 if it is 0 or below. Start loads it from "PvpAtkAdd" the same way as
	/// mHpAddValue.
	/// </summary>
	public float mAtkAddValue = 0.1f;

	/// <summary>
	/// Both cameras go to every spawned unit and to its floating HP bar controller, which takes
	/// them as its UI and game camera.
	/// </summary>
	public Camera mUiCam;
	public Camera mMainCam;

	public Animator mMapMoveAnim;
	public Animator mMapAnim;

	public UILabel mTimeLabel;

	/// <summary>
	/// Shown by the "MoveMent" tag when the scene is not being left, and hidden again by
	/// "GameStart".
	/// </summary>
	public GameObject mStartObj; 

	public UISprite mHeroEmblem;
	public UISprite mEnemyEmblem;

 	/// <summary>
 	/// Grade key read from the server reply after the result is posted. RankUpState maps "2" to "8"
 	/// to the new rank's text key and sprite.
 	/// </summary>
 	private string mServerRank = string.Empty;
 	/// <summary>
 	/// Player's rank before the match, taken from "PvpRank" without its "Rank_" prefix. RankUpState
 	/// maps "1" to "7" to the previous rank's text key and sprite.
 	/// </summary>
 	private string mMyRank = string.Empty;

	// PvP 가 끝나는 시간
	private int mEndTime = 180;

	// 영웅 리스트입니다.
	private List<Dictionary<string, string>> mHeroInfo = new List<Dictionary<string, string>>();			// 영웅 기본 정보
	/// <summary>
	/// Item entries carry "Key" in the form "Item_Type_N" and a "Level", and may carry
	/// "UpgradeValue", "StatusType" and "StatusValue". ItemValueAdd reads them for every hero that
	/// spawns.
	/// </summary>
	private List<Dictionary<string, string>> mHeroItemInfo = new List<Dictionary<string, string>>();	// 영웅 아이템 정보
	/// <summary>
	/// Only entry 0 is read. It holds side-wide values such as "Emblem" and the item levels that
	/// HeroBattle copies to every unit.
	/// </summary>
	private List<Dictionary<string, string>> mHeroEtcInfo = new List<Dictionary<string, string>>();	
	/// <summary>
	/// Every spawned hero's csHeroBase is appended here, and this class never removes any. While a
	/// unit is being set up, it is therefore the last entry. HeroValueSetting and
	/// SkillAllTypeSetting write to Count - 1, and entries of dead heroes remain, which is why
	/// HeroAttSpdDwonSetting checks for null.
	/// </summary>
	private List<csHeroBase> mHeroBaseList = new List<csHeroBase>();
	/// <summary>
	/// XML of the unit currently being spawned, shared by both sides. HeroCreate and EnemyCreate
	/// overwrite it just before the battle call. HeroValueSetting and ItemValueAdd then read
	/// MaxLevel, Att, MaxHp, Money, Class, AttackType and Type_kr from it, so it must be set first.
	/// </summary>
	private Dictionary<string, string> mXml = new Dictionary<string, string>();							// 영웅 기본 정보

	/// <summary>
	/// Opponent roster. Entry order is spawn order, and Count is the opponent's total number of
	/// units.
	/// </summary>
	private List<Dictionary<string, string>> mEnemyInfo = new List<Dictionary<string, string>>();			// 적 기본 정보
	private List<Dictionary<string, string>> mEnemyItemInfo = new List<Dictionary<string, string>>();	// 적 아이템 정보
	/// <summary>
	/// Opponent counterpart of mHeroEtcInfo. Only entry 0 is read, including the "Item_05_Level",
	/// "Item_22_Level" and "Item_2_05_Level" values used by the enemy heal loop.
	/// </summary>
	private List<Dictionary<string, string>> mEnemyEtcInfo = new List<Dictionary<string, string>>();	
	/// <summary>
	/// Plays the same role as mHeroBaseList for the opponent's units, with the newest unit as the
	/// last entry.
	/// </summary>
	private List<csHeroBase> mEnemyBaseList = new List<csHeroBase>();
	private Dictionary<string, string> mEnemyXml = new Dictionary<string, string>();

	/// <summary>
	/// Bottom-row HP bars, indexed by roster position. HeroBattle gives entry mCreateHeroIndex to
	/// each new hero, so this list needs an entry for every hero that can spawn.
	/// </summary>
	public List<UISlider> mHeroBottomHpSlider = new List<UISlider>();		// 하단 영웅 홤면 HpBar
	public List<UISprite> mHeroBottomSprite = new List<UISprite>();		// 하단 영웅 아이콘
	/// <summary>
	/// InitInfoSetting loops over this list's Count. It therefore decides how many bottom slots are
	/// initialised and how many times the top-row checks run.
	/// </summary>
	public List<GameObject> mHeroBottomCover = new List<GameObject>();		// 하단 영웅 커버
	public List<UILabel> mHeroBottomStateLabel = new List<UILabel>();	// 하단 영웅 홤면 현재 상태 Text

	/// <summary>
	/// Top-row index layout shared by the four top lists: slot 3 previews the next roster entry in
	/// InitInfoSetting and NextHeroInfoSetting, and a spawning unit takes the first slot whose
	/// state is false.
	/// </summary>
	public List<GameObject> mHeroTopObj = new List<GameObject>();		// 상단 영웅 Object 리스트
	public List<UISlider> mHeroTopHpSlider = new List<UISlider>();	// 상단 영웅 HpBar 리스트
	public List<UISprite> mHeroTopSprite = new List<UISprite>();		// 상단 영웅 아이콘 리스트
	/// <summary>
	/// True while a live unit holds that top slot. NextHeroInfoSetting sets it, HeroDie clears it
	/// through the unit's mTopIndex, and HeroBattle gives a new hero the first slot that is false.
	/// </summary>
	public List<bool> mHeroTopState = new List<bool>();				// 상단 영웅 상태 리스트

	public List<GameObject> mEnemyTopObj = new List<GameObject>();	 // 상단 적 Object 리스트
	public List<UISlider> mEnemyTopHpSlider = new List<UISlider>();	// 상단 적 HpBar 리스트
	public List<UISprite> mEnemyTopSprite = new List<UISprite>();	 // 상단 적 아이콘 리스트
	/// <summary>
	/// Enemy counterpart of mHeroTopState, set by NextEnemyInfoSetting and cleared by EnemyDie.
	/// </summary>
	public List<bool> mEnemyTopState = new List<bool>();			 // 상단 적 상태 리스트

	// 현재 존재하는 영웅 Object 리스트
	public List<GameObject> mHeroObj;
	/// <summary>
	/// Live unit objects of each side. HeroBattle and EnemyBattle add them at the end; HeroDie and
	/// EnemyDie remove them. These lists feed the skill auras, the heal targets and HeroStop. An
	/// empty list after the roster is used up ends the match.
	/// </summary>
	public List<GameObject> mEnemyObj;

	/// <summary>
	/// Decides what the "MoveMent" tag does: true loads the house scene, false shows the start
	/// panel.
	/// </summary>
	public bool mSceneMoveState;
	public Animator mSceneMoveAnim; 

	public UILabel mHeroNickNameLabel;
	public UILabel mEnemyNickNameLabel;


	/// <summary>
	/// Shows only mHeroKillCount. EnemyDie updates it on each enemy death.
	/// </summary>
	public UILabel mKillCountLabel;			// 적 처치 수
		
	/// <summary>
	/// Both kill counters hold plain kill counts until time runs out. PvPTimeRefresh then turns
	/// them into scores. mEnemyKillCount goes up for each hero lost.
	/// </summary>
	private int mHeroKillCount;				// 적 처치 수
	/// <summary>
	/// The remaining counts start at the roster sizes and drop by one per death, stopping at 0.
	/// They only feed the two count labels.
	/// </summary>
	private int mHeroRemainingCount;		// 남은 영웅 수
	private int mEnemyKillCount;			// 영웅 처치 수
	private int mEnemyRemainingCount;		// 남은 적 수

	public UILabel mHeroCount;				// 남은 영웅 수
	public UILabel mEnemyCount;				// 남은 적 수

	// PvP 시작부터 흐른 시간
	private int mIngTime = 0;

	// 영웅 생성 최대치
	private int mMaxHeroCount = 3;

	// 영웅 생성 간격
	private float mHeroCreateTime = 5.0f;

	// 적 생성 최대치
	private int mMaxEnemyCount = 3;

	// 적 생성 간격
	private float mEnemyCreateTime = 5.0f;

	// 영웅 초당 체력 증가 타임
	public float mHeroRefreshHpTime = 6.0f;

	// 적 초당 체력 증가 타임
	public float mEnemyRefreshHpTime = 6.0f;

	// 게임 종료 상태
	private bool mGameState = false;
	
	// 승급 팝업 상태
	private bool mRankUpState = false;
	/// <summary>
	/// Rank-up popup widgets. RankUpState fills and shows them only when the server reply marked a
	/// rank-up.
	/// </summary>
	public GameObject mRankUpObj;				
	public UILabel mRankUpLabel;				
	public UISprite mAgoRankSprite;				
	public UISprite mCurrRankSprite;				

	/// <summary>
	/// Live hero count. HeroCreate caps it at mMaxHeroCount, and HeroDie keeps it from going
	/// negative.
	/// </summary>
	private int mCurrentHeroCount = 0;
	/// <summary>
	/// Roster position of the next hero to spawn. It only grows, so each roster entry spawns at
	/// most once. Once it reaches mHeroInfo.Count, no respawns are left and the next death with
	/// nobody alive ends the match.
	/// </summary>
	private int mCreateHeroIndex = 0;

	/// <summary>
	/// Enemy counterparts of the live count and spawn position, kept by EnemyCreate and EnemyDie
	/// under the same rules.
	/// </summary>
	private int mCurrentEnemyCount = 0;
	private int mCreateEnemyIndex = 0;
	/// <summary>
	/// "W", "L" or "D", set by GameWin, GameLose or GameDraw. It is sent to the server and then
	/// mapped to result panel state 1, 2 or 3.
	/// </summary>
	private string mEndGameState = string.Empty;

	private float mHeroSkillHpAdd = 0;
	private float mEnemySkillHpAdd = 0;
	private float mHeroItemHpAdd = 0;
	private float mEnemyItemHpAdd = 0;
	/// <summary>
	/// Parent transform for the floating HP bar prefabs of both sides.
	/// </summary>
	public Transform mHeroHpbarPanel;

	/// <summary>
	/// Extra fraction on top of the hero side's natural heal. Skill_56 adds to it, and
	/// BattleHeroHpRefresh applies it after the item bonuses. Example: a heal of 84 with 0.1
	/// becomes 84 + 8 = 92.
	/// </summary>
	public float mHeroRefreshHpAdd = 0;
	/// <summary>
	/// Enemy counterpart of mHeroRefreshHpAdd, applied in BattleEnemyHpRefresh.
	/// </summary>
	public float mEnemyRefreshHpAdd = 0;

	// 스킬 81번 적 공속 감소 관련
	private bool mSkill81AttSpdDown = false;
	/// <summary>
	/// Works with mSkill81AttSpdDown, one flag per side. The attack speed setters apply their 0.5
	/// change only when the requested state differs from the flag.
	/// </summary>
	private bool mSkill81AttSpdDownHero = false;

	/// <summary>
	/// Set by "GameStart". ButtonActionHome opens its forfeit popup only after this is true.
	/// </summary>
	private bool mIsPlay = false;

	// 초기화
	void Start()
	{
		csBGMManager.PlayBGM("BGM_Renich_Mi_changa");

		// The flag stays "Y" until the server accepts the result, when GameStateSendFromServer
		// sets it to "N".
		csPlayerSecure.GetInstance().SetString("PvpGameState", "Y");

		mHeroNickNameLabel.text = csPlayerSecure.GetInstance().GetString("UserNickName");
		mEnemyNickNameLabel.text = csPlayerSecure.GetInstance().GetString("PvpUserNick");

		// Stored values are "Value_" followed by a number. The prefix is stripped before parsing,
		// and any other content throws.
		mHpAddValue = int.Parse(csPlayerSecure.GetInstance().GetString("PvpHpAdd").Replace("Value_", string.Empty));
		mAtkAddValue = float.Parse(csPlayerSecure.GetInstance().GetString("PvpAtkAdd").Replace("Value_", string.Empty));

		// 영웅 정보 리스트 가져오기 ( 정보 )
		mHeroInfo = csGameInfoController.GetInstance().GetPvpHeroInfo("Hero");

		// 영웅 정보 리스트 가져오기 ( 아이템 )
		mHeroItemInfo = csGameInfoController.GetInstance().GetPvpHeroInfo("Item");

		// 영웅 정보 리스트 가져오기 ( 기타 )
		mHeroEtcInfo = csGameInfoController.GetInstance().GetPvpHeroInfo("Etc");
		// 적 정보 리스트 가져오기 ( 정보 )
		mEnemyInfo = csGameInfoController.GetInstance().GetPvpEnemyInfo("Hero");

		// 적 정보 리스트 가져오기 ( 아이템 )
		mEnemyItemInfo = csGameInfoController.GetInstance().GetPvpEnemyInfo("Item");

				// 적 정보 리스트 가져오기 ( 기타 )
		mEnemyEtcInfo = csGameInfoController.GetInstance().GetPvpEnemyInfo("Etc");

		mMapMoveAnim.SetTrigger("Off");
		
		// Must run after the six lists above are loaded, because it sizes the counts and icons
		// from mHeroInfo and mEnemyInfo.
		InitInfoSetting();

		// Only the number after "Rank_" is kept. The coroutine later parses it as an int, and
		// RankUpState compares it as a string.
		mMyRank = csPlayerSecure.GetInstance().GetString("PvpRank").Replace("Rank_", string.Empty);

	}

	// 하단 & 상단 영웅 정보 초기 설정
	private void InitInfoSetting()
	{
		// 처치 킬 카운트 초기 설정.
		mKillCountLabel.text = "0";
		// Both counters restart from zero. When time runs out they become the scores compared in
		// PvPTimeRefresh.
		mHeroKillCount = 0;
		mEnemyKillCount = 0;

		// 영웅 아이콘 초기설정.
		mHeroRemainingCount = mHeroInfo.Count;
		// The remaining counts start at the full roster sizes, not at the number of units on the
		// field.
		mEnemyRemainingCount = mEnemyInfo.Count;

		mHeroCount.text = mHeroRemainingCount.ToString();
		mEnemyCount.text = mEnemyRemainingCount.ToString();


		// 하단 우측 보유 영웅 리스트 정보
		for (int i = 0;i < mHeroBottomCover.Count;i++)
		{
			// Bottom slot i shows roster entry i while one exists. Slots past the roster get the
			// empty icon, an empty bar, the cover and the text "None".
			if (i < mHeroInfo.Count)
			{
				mHeroBottomSprite[i].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo[i]["Key"], "SlotIcon");
				
				// Before play, only the first two roster entries reach the top row: entry 0 goes
				// to slot 0 and entry 1 to slot 3, the next-in-line preview. Example: with three
				// heroes, slot 0 shows hero 0 and slot 3 shows hero 1.
				if (i < 2)
				{
					int t_index = i;
					// 상단 좌측
					if (i == 1)
					{
						t_index = 3;
					}
					mHeroTopSprite[t_index].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo[i]["Key"], "SlotIcon");
				}
			}
			else 
			{
				// If this branch runs with i below 2, the roster has fewer than two heroes, so the
				// preview slot 3 is hidden below.
				mHeroBottomSprite[i].spriteName = "Icon_Hero_None";
				mHeroBottomHpSlider[i].value = 0;
				mHeroBottomCover[i].SetActive(true);
				mHeroBottomStateLabel[i].text = "None";

				// 상단 좌측
				if (i < 2)
				{
					// 상태 변경
					mHeroTopObj[3].SetActive(false);
				}
			}
			
			// The enemy top row uses the same 0 and 3 mapping. It is checked inside this loop, so
			// it is set up only for i below mHeroBottomCover.Count.
			if (i < 2)
			{
				// 몬스터 
				if (i < mEnemyInfo.Count)
				{
					int t_index = i;
					// 상단 좌측
					if (i == 1)
					{
						t_index = 3;
					}
					mEnemyTopSprite[t_index].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mEnemyInfo[i]["Key"], "SlotIcon");
				}
				else
				{
					// A roster shorter than two hides the empty slot and the preview. With one
					// enemy, i = 1 hides slots 1 and 3; with none, i = 0 hides slots 0 and 3.
					mEnemyTopObj[i].SetActive(false);
					if (mEnemyInfo.Count < 2)
					{
						mEnemyTopObj[3].SetActive(false);
					}
				}
			}
		}
	}


	// 영웅 정보 슬롯에 영웅 정보 설정
	// _topIndex   : 선택할 영웅 번호 슬롯 ( 0 ~ 3 )
	// _createIndex: 생성할 영웅 정보 슬롯
	// _nextIndex  : 그 다음 영웅 정보 슬롯
	private void NextHeroInfoSetting(int _topIndex, int _createIndex, int _nextIndex)
	{
		// 다음 영웅 변경

		// 명단 리스트와 다음 영웅 번호가 있는지 판별.
		if (_nextIndex < mHeroInfo.Count && mHeroInfo.Count > _nextIndex)
		{
			// Slot 3 previews the entry after the spawning one, at a full bar. Once _nextIndex
			// reaches the roster end, the preview is hidden. Example: a roster of 3 spawning index
			// 2 gives _nextIndex 3, so slot 3 hides.
			mHeroTopSprite[3].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo[_nextIndex]["Key"], "SlotIcon");
			mHeroTopHpSlider[3].value = 1.0f;
		}
		else
		{
			mHeroTopObj[3].SetActive(false);
		}

		// 생성번호가 명단 안에 있으면 슬롯에 정보를 설정합니다.
		if (_createIndex < mHeroInfo.Count)
		{
			// A slot hidden earlier by InitInfoSetting or by the preview rule is shown again when
			// a new unit takes it.
			if (!mHeroTopObj[_topIndex].activeSelf)
			{
				// 새로운 영웅이 생성 됐다는 것을 표시.
				mHeroTopObj[_topIndex].SetActive(true);
			}
			// The taken slot shows the new unit's icon at full HP and is marked busy. HeroBattle
			// then skips it until HeroDie frees it.
			mHeroTopSprite[_topIndex].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo[_createIndex]["Key"], "SlotIcon");
			mHeroTopHpSlider[_topIndex].value = 1.0f;

			// 현재 영웅 슬롯 상태 변경
			mHeroTopState[_topIndex] = true;
		}
		else
		{
		}
	}

	// 몬스터 정보 슬롯에 영웅 정보 설정
	// _topIndex   : 선택할 영웅 번호 슬롯 ( 0 ~ 3 )
	// _createIndex: 생성할 영웅 정보 슬롯
	// _nextIndex  : 그 다음 영웅 정보 슬롯
	private void NextEnemyInfoSetting(int _topIndex, int _createIndex, int _nextIndex)
	{
		// 다음 영웅 변경

		// 명단 리스트와 다음 영웅 번호가 있는지 판별.
		if (_nextIndex > -1 && mEnemyInfo.Count > _nextIndex)
		{
			// Same preview rule as the hero side, with the lower bound of _nextIndex checked as
			// well.
			mEnemyTopSprite[3].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mEnemyInfo[_nextIndex]["Key"], "SlotIcon");
			mEnemyTopHpSlider[3].value = 1.0f;
		}
		else
		{
			mEnemyTopObj[3].SetActive(false);
		}

		// 생성번호가 0 이상이면 슬롯에 정보를 설정합니다.
		if (_createIndex > -1)
		{
			// _createIndex comes from mCreateEnemyIndex, which EnemyCreate has already checked
			// against the roster size before this call.
			if (!mEnemyTopObj[_topIndex].activeSelf)
			{
				// 새로운 영웅이 생성 됐다는 것을 표시.
				mEnemyTopObj[_topIndex].SetActive(true);
			}
			mEnemyTopSprite[_topIndex].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mEnemyInfo[_createIndex]["Key"], "SlotIcon");
			mEnemyTopHpSlider[_topIndex].value = 1.0f;

			// 현재 영웅 슬롯 상태 변경
			mEnemyTopState[_topIndex] = true;
		}
		else
		{
		}
	}

	// 리스너 재설정
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{

		// When staying, "MoveMent" plays the start effect, fills both rank emblems from stored
		// sprite names and shows mStartObj in place of the scene move animation.
		if (_tag == "MoveMent")
		{ 
			if (mSceneMoveState)
			{ 
				csPlayerSecure.GetInstance().SetString("HouseState", "Y");
				csPlayerSecure.GetInstance().SetString("WantedState", "N");
				csPlayerSecure.GetInstance().SetString("DragonState", "N");
				SceneManager.LoadScene("SceneHouse");
			}
			else
			{ 
				csBGMManager.PlayEffect("Start");
				mHeroEmblem.spriteName = csPlayerSecure.GetInstance().GetString("HeroRankSprite"); 
				mEnemyEmblem.spriteName = csPlayerSecure.GetInstance().GetString("EnemyRankSprite"); 

				mStartObj.SetActive(true);
				mSceneMoveAnim.gameObject.SetActive(false);
			}
		}
		else if (_tag == "GameStart")
		{
			// The one-second clock starts, mIsPlay enables the home button's popup, and PvPSetting
			// then spawns the first units of both sides.
			mStartObj.SetActive(false);
			Invoke("PvPTimeRefresh", 1.0f);
			mIsPlay = true;
			PvPSetting();
		}
		else if (_tag == "ExitYes")
		{
			// "ExitYes" and "TimeOver" both go straight to the house scene through
			// TimeOverGameEnd, without posting a result.
			TimeOverGameEnd();
		}
		else if (_tag == "TimeOver")
		{ 
			TimeOverGameEnd();
		}
		else if (_tag == "GoToHome")
		{
			// "GoToHome" comes back from the popup opened by ButtonActionHome. The mGameState
			// check keeps it from ending a match that is already over, and the match is recorded
			// as a loss.
			if (!mGameState)
			{ 
				// Units are stopped and the flag is set before GameLose, so no spawn or clock tick
				// acts after the forfeit.
				HeroStop();
				mGameState = true;
				
				if (IsInvoking("PvPTimeRefresh"))
				{
					CancelInvoke("PvPTimeRefresh");
				}
				GameLose();
			}
		}
	}








	// PvP 설정 함수
	public void PvPSetting()
	{
		// 영웅 생성.
		HeroCreate();
		// Each create call spawns one unit at once and queues its own next call, so these two
		// calls start both spawn chains.
		EnemyCreate();

		// 영웅 체력 자연회복 설정
		BattleHeroHpRefreshSetting();
	}



	// 영웅 생성 함수.
	public void HeroCreate()
	{
		// 게임이 진행중이고 최대 보유 영웅 수보다 생성 번호가 크지 않을 경우
		if (!mGameState && mCurrentHeroCount < mMaxHeroCount && mCreateHeroIndex < mHeroInfo.Count)
		{
			// 영웅 Xml 정보를 가져옵니다.
			mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo[mCreateHeroIndex]["Key"]);

			// 영웅의 Prefab 정보
			string t_objName = mHeroInfo[mCreateHeroIndex]["HeroObjName"];

			// The two shared base prefabs are swapped for PvP variants. Any other prefab name is
			// used as given.
			if (t_objName == "char/Character_Base")
			{
				t_objName = "char/PvpCharacter_Base";
			}

			if (t_objName == "char/CharacterArrow_Base")
			{
				t_objName = "char/PvpCharacterArrow_Base";
			}

			// HeroBattle reads mCreateHeroIndex and mXml, so both counters go up only after it
			// returns.
			HeroBattle(t_objName);

			// Example with the defaults: spawns at 0 s, 5 s and 10 s fill three places. The third
			// brings the count to 3 and queues nothing until HeroDie frees a place. The IsInvoking
			// check keeps this method and HeroDie from queuing two spawns.
			mCurrentHeroCount++;
			mCreateHeroIndex++;

			// 현재 보유 영웅 수가 최대 보유 영웅 수보다 적을경우.
			if (mCurrentHeroCount < mMaxHeroCount && !(IsInvoking("HeroCreate")))
			{
				// 다음 영웅 생성
				// 일정시간이 지난후 영웅을 생성하도록 지정.
				Invoke("HeroCreate", mHeroCreateTime);
			}
		}
	}


	// 적 생성 함수.
	public void EnemyCreate()
	{
		// 게임이 진행중이고 최대 보유 영웅 수보다 생성 번호가 크지 않을 경우
		if (!mGameState && mCurrentEnemyCount < mMaxEnemyCount && mCreateEnemyIndex < mEnemyInfo.Count)
		{
			// 영웅 Xml 정보를 가져옵니다.
			mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mEnemyInfo[mCreateEnemyIndex]["Key"]);

			// 영웅의 Prefab 정보
			string t_objName = mEnemyInfo[mCreateEnemyIndex]["HeroObjName"];

			// Enemy units use their own PvP variants of the same two base prefabs. Other names
			// pass through unchanged.
			if (t_objName == "char/Character_Base")
			{
				t_objName = "char/EnemyPvpCharacter_Base";
			}

			if (t_objName == "char/CharacterArrow_Base")
			{
				t_objName = "char/EnemyPvpArrow_Base";
			}

			// As on the hero side, the counters move only after EnemyBattle has used the current
			// index and mXml.
			EnemyBattle(t_objName);

			mCurrentEnemyCount++;
			mCreateEnemyIndex++;

			// 현재 보유 영웅 수가 최대 보유 영웅 수보다 적을경우.
			if (mCurrentEnemyCount < mMaxEnemyCount && !(IsInvoking("EnemyCreate")))
			{
				// 다음 영웅 생성
				// 일정시간이 지난후 영웅을 생성하도록 지정.
				Invoke("EnemyCreate", mEnemyCreateTime);
			}
		}
	}

	// 영웅 Destroy
	public void HeroDie(GameObject _obj)
	{
		// Each hero death is a point for the opponent in the time-out score.
		mEnemyKillCount++;

		// 남아 있는 영웅 수 표시 UI
		if (mHeroRemainingCount > 0)
		{
			mHeroRemainingCount--;
			mHeroCount.text = mHeroRemainingCount.ToString();
		}

		// The live count drops before the respawn check. This lets a queued HeroCreate pass its
		// mMaxHeroCount test.
		mCurrentHeroCount--;

		// 상단 Index 설정 ( 푯말 정보 변경을 위해 )
		int t_top_index = _obj.GetComponent<csHeroBase>().mTopIndex;
		// The unit's mTopIndex lets HeroBattle give the freed top slot to the next hero.
		mHeroTopState[t_top_index] = false;

		if (mHeroObj.Contains(_obj))
		{
			mHeroObj.Remove(_obj);
		}

		// 현재 영웅 수가 음수일 경우를 표시하지 않기위해
		if (mCurrentHeroCount < 0)
		{
			mCurrentHeroCount = 0;
		}

		// 일정시간이 지나면 영웅을 생성하도록 지정.
		if (mCreateHeroIndex < mHeroInfo.Count)
		{
			// While roster entries remain, the next hero follows after mHeroCreateTime, unless a
			// spawn is already queued.
			if (!(IsInvoking("HeroCreate")))
			{
				// 다음 영웅 생성
				// 일정시간이 지난후 영웅을 생성하도록 지정.
				Invoke("HeroCreate", mHeroCreateTime);
			}
		}
		else
		{
			// With the roster used up, the loss comes only when no hero is alive and the match is
			// not over yet. Cancelling the clock keeps PvPTimeRefresh from scoring the match a
			// second time.
			if (mHeroObj.Count == 0 && !mGameState)
			{
				mGameState = true;
				// 불필요 타이머 제거
				if (IsInvoking("PvPTimeRefresh"))
				{
					CancelInvoke("PvPTimeRefresh");
				}
				GameLose();
			}
		}
	}

	// 몬스터 Destroy
	public void EnemyDie(GameObject _obj)
	{
		// Hero kills update the kill label at once, unlike enemy kills, which only count toward
		// the time-out score.
		mHeroKillCount++;

		// 몬스터 처치 수 표시
		mKillCountLabel.text = mHeroKillCount.ToString();

		// 남아 있는 몬스터 수 표시 UI
		if (mEnemyRemainingCount > 0)
		{
			mEnemyRemainingCount--;
			mEnemyCount.text = mEnemyRemainingCount.ToString();
		}

		mCurrentEnemyCount--;

		// 상단 Index 설정 ( 푯말 정보 변경을 위해 )
		int t_top_index = _obj.GetComponent<csHeroBase>().mTopIndex;
		mEnemyTopState[t_top_index] = false;

		if (mEnemyObj.Contains(_obj))
		{
			mEnemyObj.Remove(_obj);
		}

		// 현재 몬스터 수가 음수일 경우를 표시하지 않기위해
		if (mCurrentEnemyCount < 0)
		{
			mCurrentEnemyCount = 0;
		}

		// 일정시간이 지나면 영웅을 생성하도록 지정.
		if (mCreateEnemyIndex < mEnemyInfo.Count)
		{
			// Same respawn rule as HeroDie, using mEnemyCreateTime.
			if (!(IsInvoking("EnemyCreate")))
			{
				// 다음 영웅 생성
				// 일정시간이 지난후 영웅을 생성하도록 지정.
				Invoke("EnemyCreate", mEnemyCreateTime);
			}
		}
		else
		{
			// Mirror of the hero case: the last enemy dying with none left to spawn wins the match
			// for the player.
			if (mEnemyObj.Count == 0 && !mGameState)
			{
				mGameState = true;
				// 불필요 타이머 제거
				if (IsInvoking("PvPTimeRefresh"))
				{
					CancelInvoke("PvPTimeRefresh");
				}
				GameWin();
			}
		}
	}

	// 실제 영웅 생성 작업
	private void HeroBattle(string _objName)
	{
		GameObject t_prefab = null;

		// Prefab 정보를 가져와 Object 생성.
		t_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_objName, string.Empty);

		// Prefab Localposition, localScale 을 지정
		t_prefab.transform.localScale = new Vector3(0.26f, 0.26f, 1.0f);
		// Heroes appear on the left at x = -1.6 and enemies on the right at x = 1.6, both at the
		// same scale.
		t_prefab.transform.position = new Vector3(-1.6f, 0.02f, 0.0f);

		// 영웅의 기본 Script 추출
		mHeroBaseList.Add(t_prefab.GetComponent<csHeroBase>());

		// 제일 최근에 생성된 영웅의 Index
		int t_index = mHeroBaseList.Count - 1;

		// The base was appended to mHeroBaseList above, before any stats were set, because
		// HeroValueSetting and SkillAllTypeSetting find the new unit as the last entry. The four
		// etc values go into mHeroEtcInfo in this fixed order.
		List<string> t_hero_info = new List<string>();
		t_hero_info.Add(mHeroEtcInfo[0]["Item_12_Level"].ToString());
		t_hero_info.Add(mHeroEtcInfo[0]["Item_03_Level"].ToString());
		t_hero_info.Add(mHeroEtcInfo[0]["Item_2_02_Level"].ToString());
		t_hero_info.Add(mHeroEtcInfo[0]["Pet_2_EquipState"].ToString());

		mHeroBaseList[t_index].mHeroEtcInfo = t_hero_info;

		// 영웅의 초기 정보를 설정.
		mHeroBaseList[t_index].mUiCam = mUiCam;
		mHeroBaseList[t_index].mMainCam = mMainCam;
		mHeroBaseList[t_index].mMainController = mMainController;
		mHeroBaseList[t_index].mHeroKey = mHeroInfo[mCreateHeroIndex]["Key"];
		
		// Hero_68, Hero_72 and Hero_76 are typed "Angel" before HeroValueSetting runs, because
		// ItemValueAdd checks mHeroType for item key 100.
		if (mHeroInfo[mCreateHeroIndex]["Key"] == "Hero_68" ||
		    mHeroInfo[mCreateHeroIndex]["Key"] == "Hero_72" ||
		    mHeroInfo[mCreateHeroIndex]["Key"] == "Hero_76") 
		{
			mHeroBaseList[t_index].mHeroType = "Angel";
		}

		// 영웅의 방향 설정.
		mHeroBaseList[t_index].mWantedState = false;

		// Fills stats, items and skill auras into the newest base. It runs while the new object is
		// not yet in mHeroObj, so the aura scan in SkillAllTypeSetting sees only heroes that were
		// already alive.
		string t_money = HeroValueSetting(mHeroInfo[mCreateHeroIndex]);

		mHeroBaseList[t_index].mAnimation.mPackerString = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo[mCreateHeroIndex]["Key"], "Packer");

		mHeroBaseList[t_index].Setting();

		// 프로그래스 바 설정.
		mHeroBaseList[t_index].mBottomHpBar = mHeroBottomHpSlider[mCreateHeroIndex];

		// The new hero gets the first free top slot, and NextHeroInfoSetting marks it busy and
		// moves the preview to mCreateHeroIndex + 1. If every slot is busy, no top slot or top bar
		// is assigned.
		for (int i = 0; i < mHeroTopState.Count; i++)
		{
			if (!mHeroTopState[i])
			{
				mHeroBaseList[t_index].mTopIndex = i;
				mHeroBaseList[t_index].mTopHpBar = mHeroTopHpSlider[i];

				NextHeroInfoSetting(i, mCreateHeroIndex, mCreateHeroIndex + 1);

				break;
			}
		}

		// Added only here, after the skill setup above has scanned the heroes that were already
		// alive.
		mHeroObj.Add(t_prefab);


		// Each unit gets its own HP bar prefab under mHeroHpbarPanel, targeted at the unit's
		// transform, with its money object hidden.
		GameObject t_progress_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHpBar", string.Empty);
		t_progress_prefab.transform.parent = mHeroHpbarPanel;
		t_progress_prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		t_progress_prefab.transform.position = Vector3.zero;
		t_progress_prefab.GetComponent<csHeroProgressBarController>().target = t_prefab.transform;
		t_progress_prefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
		t_progress_prefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
		t_progress_prefab.GetComponent<csHeroProgressBarController>().mMoneyObj.SetActive(false);

		mHeroBaseList[t_index].mProgressController = t_progress_prefab.GetComponent<csHeroProgressBarController>();

		// 돈 획득 정보 추가.
		mHeroBaseList[t_index].HeroMoneyAdd();
		// HeroMoneyAdd and HeroHpItemAdd run only after mProgressController has been attached.
		mHeroBaseList[t_index].HeroHpItemAdd(true);

		// Emblem "5" adds to the mSkillPer that HeroValueSetting has already halved, so the emblem
		// value itself is not halved.
		if (mHeroEtcInfo[0]["Emblem"] == "5")
		{ 
			int t_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "5", "Value"));

			mHeroBaseList[t_index].mSkillPer += t_value;
		}
	}

	// 실제 적 생성 작업
	private void EnemyBattle(string _objName)
	{
		GameObject t_prefab = null;

		// Prefab 정보를 가져와 Object 생성.
		t_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_objName, string.Empty);

		// Prefab Localposition, localScale 을 지정
		t_prefab.transform.localScale = new Vector3(0.26f, 0.26f, 1.0f);
		t_prefab.transform.position = new Vector3(1.6f, 0.02f, 0.0f);

		// 영웅의 기본 Script 추출
		mEnemyBaseList.Add(t_prefab.GetComponent<csHeroBase>());

		// 제일 최근에 생성된 영웅의 Index
		int t_index = mEnemyBaseList.Count - 1;


		List<string> t_hero_info = new List<string>();
		t_hero_info.Add(mEnemyEtcInfo[0]["Item_12_Level"].ToString());
		t_hero_info.Add(mEnemyEtcInfo[0]["Item_03_Level"].ToString());
		t_hero_info.Add(mEnemyEtcInfo[0]["Item_2_02_Level"].ToString());
		t_hero_info.Add(mEnemyEtcInfo[0]["Pet_2_EquipState"].ToString());

		mEnemyBaseList[t_index].mHeroEtcInfo = t_hero_info;


		// 영웅의 초기 정보를 설정.
		mEnemyBaseList[t_index].mUiCam = mUiCam;
		mEnemyBaseList[t_index].mMainCam = mMainCam;
		mEnemyBaseList[t_index].mMainController = mMainController;
		mEnemyBaseList[t_index].mHeroKey = mEnemyInfo[mCreateEnemyIndex]["Key"];
		
		if (mEnemyInfo[mCreateEnemyIndex]["Key"] == "Hero_68" ||
		    mEnemyInfo[mCreateEnemyIndex]["Key"] == "Hero_72" ||
		    mEnemyInfo[mCreateEnemyIndex]["Key"] == "Hero_76") 
		{
			mEnemyBaseList[t_index].mHeroType = "Angel";
		}

		// 적의 방향 설정.
		mEnemyBaseList[t_index].mWantedState = true;
		// Enemy units are set with mWantedState true and mCurrentDir false, unlike heroes.
		mEnemyBaseList[t_index].mCurrentDir = false;

		// Same stat, item and aura pass as for heroes. The true flag makes it use the enemy lists,
		// emblems and newest entry of mEnemyBaseList.
		string t_money = HeroValueSetting(mEnemyInfo[mCreateEnemyIndex], true);

		mEnemyBaseList[t_index].mAnimation.mPackerString = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mEnemyInfo[mCreateEnemyIndex]["Key"], "Packer");

		mEnemyBaseList[t_index].Setting();

		// Takes the first free enemy top slot and moves the enemy preview to the next roster
		// entry.
		for (int i = 0; i < mEnemyTopState.Count; i++)
		{
			if (!mEnemyTopState[i])
			{
				mEnemyBaseList[t_index].mTopIndex = i;
				mEnemyBaseList[t_index].mTopHpBar = mEnemyTopHpSlider[i];

				NextEnemyInfoSetting(i, mCreateEnemyIndex, mCreateEnemyIndex + 1);

				break;
			}
		}

		// Added after the skill setup, so the aura scan covered only enemies that were already
		// alive.
		mEnemyObj.Add(t_prefab);

		GameObject t_progress_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHpBar", string.Empty);
		t_progress_prefab.transform.parent = mHeroHpbarPanel;
		t_progress_prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		t_progress_prefab.transform.position = Vector3.zero;
		t_progress_prefab.GetComponent<csHeroProgressBarController>().target = t_prefab.transform;
		t_progress_prefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
		t_progress_prefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
		t_progress_prefab.GetComponent<csHeroProgressBarController>().mMoneyObj.SetActive(false);

		mEnemyBaseList[t_index].mProgressController = t_progress_prefab.GetComponent<csHeroProgressBarController>();

		// 돈 획득 정보 추가.
		mEnemyBaseList[t_index].HeroMoneyAdd();
		mEnemyBaseList[t_index].HeroHpItemAdd(true);

		// This check reads the player's emblem from mHeroEtcInfo, so a player emblem "3" cuts each
		// enemy's max HP by the stored fraction. Example: mMaxHp 1000 with a value of 0.1 gives
		// 100, leaving 900.
		if (mHeroEtcInfo[0]["Emblem"] == "3")
		{ 
			int t_hp = mEnemyBaseList[t_index].mMaxHp;
			float t_debuff_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "3", "Value"));
			t_hp = (int)(t_hp * t_debuff_value);
			mEnemyBaseList[t_index].mMaxHp -= t_hp;
		}
	}

	
	// PvP 에 소요되는 시간을 실제 시간처럼 흐르게 하는 함수.
	private void PvPTimeRefresh()
	{
		// Reschedules itself one second at a time rather than repeating. Setting mGameState or
		// cancelling the pending call stops the clock.
		if (!mGameState)
		{
			// 소요시간 증가
			mIngTime++;

			// 남은시간 UI에 표시.
			WantedTimeLabelSetting(mIngTime);

			// 남은 시간이 0이 되지 않았으면 1초후 다시 실행.
			if (mIngTime < mEndTime)
			{
				// Example: mIngTime reaching 180 (mEndTime) stops the chain and scores the match
				// instead.
				Invoke("PvPTimeRefresh", 1.0f);
			}
			// 남은 시간이 0이 되면 점수로 승패 판정.
			else
			{
				if (!mGameState)
				{
					mGameState = true;

					// Units are stopped before the score is worked out.
					HeroStop();

					// Score = kills × 120 plus damage points. For top slots 0 to 2 with a roster
					// entry behind them, the missing share of each opposing bar × 100 is added,
					// truncated. Example: 2 enemy kills give 240, and enemy bars at 0.5, 1.0 and
					// 0.25 add 50 + 0 + 75, for 365.
					mHeroKillCount *= 120;
					mEnemyKillCount *= 120;
					int t_hero_left_hp_count = 0;
					int t_enemy_left_hp_count = 0;

					for (int i = 0; i < 3; i++)
					{
						if (i < mEnemyInfo.Count)
						{
							float t_hp = mEnemyTopHpSlider[i].value;
							t_hp = 1 - t_hp;
							t_hero_left_hp_count += (int)(t_hp * 100.0f);
						}

						if (i < mHeroInfo.Count)
						{
							float t_hp = mHeroTopHpSlider[i].value;
							t_hp = 1 - t_hp;
							t_enemy_left_hp_count += (int)(t_hp * 100.0f);	
						}
					}

					mHeroKillCount += t_hero_left_hp_count;
					mEnemyKillCount += t_enemy_left_hp_count;

					Debug.Log("Hero Pvp Point == " + mHeroKillCount.ToString());
					Debug.Log("Enemy Pvp Point == " + mEnemyKillCount.ToString());

					// The higher score wins; equal scores give a draw.
					if (mHeroKillCount > mEnemyKillCount)
					{
						GameWin();
					}
					else if (mEnemyKillCount > mHeroKillCount)
					{
						GameLose();
					}
					else
					{
						GameDraw();
					}
				}
			}
		}
	}

	// 남아있는 시간 UI에 표시.
	private void WantedTimeLabelSetting(int _ing)
	{
		// Shows the time left as mm:ss. Example: after 55 seconds, 180 - 55 = 125 gives 2 and 5,
		// padded to "02:05".
		int t_time = mEndTime - _ing;

		int t_minute = t_time / 60;
		int t_second = t_time % 60;

		string t_minute_string = string.Format("{0:D2}", t_minute.ToString());
		string t_second_string = string.Format("{0:D2}", t_second.ToString());


		// The length checks pad single digits with a leading zero.
		if (t_minute_string.Length == 1)
		{
			t_minute_string = "0" + t_minute_string;
		}

		if (t_second_string.Length == 1)
		{
			t_second_string = "0" + t_second_string;
		}
		mTimeLabel.text = t_minute_string + ":" + t_second_string;
	} 

	// 게임이 종료됬을 경우 현재 실행되던 작업을 중지.
	private void HeroStop()
	{
		// Calls ResetInfo on every non-null live unit of both sides. The end paths call this
		// before deciding the outcome.
		for (int i = 0; i < mHeroObj.Count; i++)
		{
			if (mHeroObj[i] != null)
			{
				mHeroObj[i].GetComponent<csHeroBase>().ResetInfo();
			}
		}

		for (int i = 0; i < mEnemyObj.Count; i++)
		{
			if (mEnemyObj[i] != null)
			{
				mEnemyObj[i].GetComponent<csHeroBase>().ResetInfo();
			}
		}
	}

	// 시간이 완료 되었을 경우.
	public void TimeOverGameEnd()
	{
		// Leaves without posting a result. ButtonActionExit sets the same keys and loads the same
		// scene.
		csPlayerSecure.GetInstance().SetString("HouseState", "Y");
		csPlayerSecure.GetInstance().SetString("PvpState", "N");
		SceneManager.LoadScene("SceneHouse");
	}










	// 영웅 기본정보와 영웅 아이템 정보를 이용해 실제 영웅 객체 정보에 값을 입혀줍니다.
	private string HeroValueSetting(Dictionary<string, string> _info, bool _enemy = false)
	{

		// 영웅의 기본 정보를 가져옵니다.
		Dictionary<string, string> t_base_info = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _info["Key"]);

		// The level factor is (Level - 1) × 0.1, so level 1 gives 0 and level 11 gives 1.0.
		float t_level = float.Parse(_info["Level"]);
		t_level -= 1;
		t_level *= 0.1f;

		// The "2" variables start at base values and are replaced by upgrade amounts only when the
		// upgrade count is above 0.
		int t_att = int.Parse(t_base_info["Att"]);
		int t_max_hp = int.Parse(t_base_info["MaxHp"]);
		int t_money = int.Parse(t_base_info["Money"]);
		int t_hp2 = int.Parse(t_base_info["MaxHp"]);
		int t_attack2 = int.Parse(t_base_info["Att"]);
		int t_money2 = int.Parse(t_base_info["Money"]);
		int t_money_add = 0;
		int c_hp_add = 0;
		int c_att_add = 0;
		float c_cri_add = 0;
		// Upgrade count from the entry, plus the value of emblem "6" or "7" of the same side when
		// that emblem is set.
		int t_up_grade_count = int.Parse(_info["HeroUpGradeCount"]);
		int t_emblem_up_grade_count = 0;

		if (!_enemy)
		{
			if (mHeroEtcInfo[0]["Emblem"] == "6")
			{
				t_emblem_up_grade_count = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "6", "Value"));
			}

			if (mHeroEtcInfo[0]["Emblem"] == "7")
			{
				t_emblem_up_grade_count = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "7", "Value"));
			}
		}
		else
		{

			if (mEnemyEtcInfo[0]["Emblem"] == "6")
			{
				t_emblem_up_grade_count = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "6", "Value"));
			}

			if (mEnemyEtcInfo[0]["Emblem"] == "7")
			{
				t_emblem_up_grade_count = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "7", "Value"));
			}
		}

		t_up_grade_count += t_emblem_up_grade_count;


		// MultiplicationInfo adds the rounded-up share. Example: attack 100 at level 11 becomes
		// 100 + 100 = 200.
		if (t_level != 0)
		{
			t_att = MultiplicationInfo(t_att, t_level);
			t_max_hp = MultiplicationInfo(t_max_hp, t_level);
		}

		if (t_up_grade_count > 0)
		{
			// Upgrade amounts are measured against stats at max level. Example: MaxLevel 30 with
			// no cash bonus gives (30 - 1) × 0.1 = 2.9, so Att 100 becomes 390. With 3 upgrades,
			// 0.3 gives ceil(390 × 0.3) = 117 extra attack.
			float t_up_value = t_up_grade_count * 0.1f;

			// A cash item count keyed by class raises that max level. It must parse as an int.
			int t_upgrade_level_plus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + t_base_info["Class"] + "_MaxLevelPlus"));

			float t_max_level = float.Parse(mXml["MaxLevel"]);

			t_max_level += t_upgrade_level_plus;

			t_max_level--;

			t_max_level *= 0.1f;

			int t_max_att = int.Parse(mXml["Att"]);
			int t_max_max_hp = int.Parse(mXml["MaxHp"]);
			int t_max_money = int.Parse(mXml["Money"]);

			t_max_att = MultiplicationInfo(t_max_att, t_max_level);
			t_max_max_hp = MultiplicationInfo(t_max_max_hp, t_max_level);

			t_attack2 = UpGradeValue(t_max_att, t_up_value);
			t_hp2 = UpGradeValue(t_max_max_hp, t_up_value);
			// Upgrade gold is half the base Money, integer-divided, times the count. Example:
			// Money 25 with 3 upgrades gives 12 × 3 = 36.
			t_money2 = (t_max_money / 2) * t_up_grade_count;

			// Status bonuses are fractions of the max-level attack and HP and of the base money,
			// each rounded up. "StatusCri" is added to crit as it is. They apply only with
			// upgrades and a StatusCount above zero.
			if (_info.ContainsKey("StatusCount"))
			{
				int t_status_count = int.Parse(_info["StatusCount"]);

				if (t_status_count > 0)
				{
					float t_status_hp = float.Parse(_info["StatusHp"]);

					float t_status_money = float.Parse(_info["StatusGold"]);

					float t_status_att = float.Parse(_info["StatusAtk"]);

					c_cri_add = float.Parse(_info["StatusCri"]);

					if (t_status_hp > 0)
					{
						c_hp_add = (int)Mathf.Ceil(t_max_max_hp * t_status_hp);
					}

					if (t_status_money > 0)
					{
						t_money_add = (int)Mathf.Ceil(t_money * t_status_money);
					}

					if (t_status_att > 0)
					{
						c_att_add = (int)Mathf.Ceil(t_max_att * t_status_att);
					}
				}
			}

			t_att += t_attack2 + c_att_add;
			t_max_hp += t_hp2 + c_hp_add;
			t_money += t_money2 + t_money_add;
		}

		// HP is scaled after all additions. Example: 500 with mHpAddValue 10 gives 5000.
		t_max_hp *= mHpAddValue;
		// Example: attack 390 with mAtkAddValue 0.1 gives 39. A result of 0 or below becomes 1.
		t_att = (int)(t_att * mAtkAddValue);

		if (t_att <= 0)
		{
			t_att = 1;
		}

		List<csHeroBase> t_temp_base_list = new List<csHeroBase>();

		int t_hero_index = mHeroBaseList.Count - 1;

		// Picks the newest entry of the side's list, which HeroBattle or EnemyBattle appended just
		// before this call.
		if (_enemy)
		{
			t_hero_index = mEnemyBaseList.Count - 1;
			t_temp_base_list = mEnemyBaseList;
		}
		else
		{
			t_hero_index = mHeroBaseList.Count - 1;
			t_temp_base_list = mHeroBaseList;
		}

		// HP, 돈, 공격력, 치명타, 공격 속도 설정.
		t_temp_base_list[t_hero_index].mMaxHp = t_max_hp;
		t_temp_base_list[t_hero_index].mCurrHp = t_max_hp;
		t_temp_base_list[t_hero_index].mItemMaxHp = t_max_hp;
		t_temp_base_list[t_hero_index].mCri = float.Parse(t_base_info["Cri"]);
		t_temp_base_list[t_hero_index].mCri += c_cri_add;
		t_temp_base_list[t_hero_index].mAttack = t_att;
		t_temp_base_list[t_hero_index].mAttackSpeed = float.Parse(t_base_info["AttSpeed"]);
		t_temp_base_list[t_hero_index].mItemAttackSpeed = float.Parse(t_base_info["AttSpeed"]);
		t_temp_base_list[t_hero_index].mRange = float.Parse(t_base_info["Range"]);
		t_temp_base_list[t_hero_index].mIndex = 0;
		
		t_temp_base_list[t_hero_index].mCharDragObj = null;
		
		t_temp_base_list[t_hero_index].mIconName = t_base_info["Icon"];
		
		t_temp_base_list[t_hero_index].mClass = t_base_info["Class"];

		t_temp_base_list[t_hero_index].mMaxMoney = t_money;
		t_temp_base_list[t_hero_index].mItemMaxMoney = t_money;
		t_temp_base_list[t_hero_index].mMoveSpeed = float.Parse(t_base_info["MoveSpeed"]);
		t_temp_base_list[t_hero_index].mItemMoveSpeed = float.Parse(t_base_info["MoveSpeed"]);

		// 스킬 Key 설정.
		t_temp_base_list[t_hero_index].mSkillKey = t_base_info["SkillType"];

		bool t_skill_type2_open = false;

		// A second or third skill key of "NULL" means no skill. An OpenLevel of "NULL" opens the
		// skill at any level; otherwise the hero's Level must reach it.
		if (t_base_info["SkillType2"] != "NULL")
		{
			string t_level_info = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", t_base_info["SkillType2"], "OpenLevel");

			if (t_level_info != "NULL")
			{
				int t_open_level = int.Parse(t_level_info);
				int t_hero_level = int.Parse(_info["Level"]);

				if (t_hero_level >= t_open_level)
				{
					t_skill_type2_open = true;
				}
			}
			else
			{ 
				t_skill_type2_open = true;
			}
		}

		bool t_skill_type3_open = false;

		if (t_base_info["SkillType3"] != "NULL")
		{
			string t_level_info = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", t_base_info["SkillType3"], "OpenLevel");

			if (t_level_info != "NULL")
			{
				int t_open_level = int.Parse(t_level_info);
				int t_hero_level = int.Parse(_info["Level"]);

				if (t_hero_level >= t_open_level)
				{
					t_skill_type3_open = true;
				}
			}
			else
			{ 
				t_skill_type3_open = true;
			}
		}

		t_temp_base_list[t_hero_index].mAttackType = t_base_info["AttackType"];

		// 공격 방식 Key 설정.
		string c_attack_triger = _info["AttackTriger"];

		// Attack counts 8, 10, 12 and 21 replace the entry's "AttackTriger" with "Attack_" plus
		// the count. Other counts keep the entry's trigger.
		int t_attack_count = int.Parse(t_base_info["AttackCount"]);

		// 공격 횟수에 따른 트리거 변경
		if (t_attack_count == 10)
		{
			c_attack_triger = "Attack_10";
		}
		else if (t_attack_count == 8)
		{
			c_attack_triger = "Attack_8";
		}
		else if (t_attack_count == 12)
		{
			c_attack_triger = "Attack_12";
		}
		else if (t_attack_count == 21)
		{
			c_attack_triger = "Attack_21";
		}

		t_temp_base_list[t_hero_index].mAnimation.mAttackType = c_attack_triger;
		t_temp_base_list[t_hero_index].mAnimation.mAttackCount = t_attack_count;
		t_temp_base_list[t_hero_index].mHeroKey = _info["Key"];
		t_temp_base_list[t_hero_index].mHeroButton = null;

		// 스킬 발동 확률 초기화.
		if (t_base_info["SkillType"] != "NULL")
		{
			// Skill chance = SkillPer plus the upgrade bonus from AddSkillPer, then halved.
			// Example: SkillPer 10, SkillPerAdd 1 and 12 upgrades give 10 + 10.5 = 20.5, stored as
			// 10.25.
			float t_skill_per = float.Parse(t_base_info["SkillPer"]);
			float t_skill_per_add = float.Parse(t_base_info["SkillPerAdd"]);

			if (t_up_grade_count > 0)
			{
				t_skill_per_add = AddSkillPer(t_up_grade_count, t_skill_per_add);

				t_skill_per += t_skill_per_add;
			}

			t_temp_base_list[t_hero_index].mSkillPer = t_skill_per;
			t_temp_base_list[t_hero_index].mSkillPer /= 2;
		}

		if (t_skill_type2_open)
		{
			t_temp_base_list[t_hero_index].mSkillKey_1 = t_base_info["SkillType2"];
		}

		if (t_skill_type3_open)
		{
			t_temp_base_list[t_hero_index].mSkillKey_2 = t_base_info["SkillType3"];
		}

		// The third skill key comes only from the roster entry, never from the hero XML.
		if (_info.ContainsKey("SkillKey_3"))
		{
			t_temp_base_list[t_hero_index].mSkillKey_3 = _info["SkillKey_3"];
		}

		string t_image_index = t_base_info["ImageIndex"];

		// A one-digit image index is padded, so "7" becomes "07".
		if (t_image_index.Length == 1)
		{
			t_image_index = "0" + t_image_index;
		}

		t_temp_base_list[t_hero_index].mImageIndex = t_image_index;

		// Emblem "4" of the unit's own side sets mEmblemDamageDown from the stored emblem value.
		if ((_enemy ? mEnemyEtcInfo : mHeroEtcInfo)[0]["Emblem"] == "4")
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "4", "Value"));
			t_temp_base_list[t_hero_index].mEmblemDamageDown = t_value;
		}

		// 아이템 추가 정보.
		ItemValueAdd(t_temp_base_list[t_hero_index], _enemy);

		// Items are applied before this call because ItemValueAdd begins with ResetAddValue. The
		// skill pass then uses the skill keys set above.
		SkillAllTypeSetting(t_skill_type2_open, t_skill_type3_open, _info, _enemy);

		// Returns the final money total, including upgrade and status gold, as a string.
		return t_money.ToString();
	}


	/// <summary>
	/// Applies skill-driven buffs between the newest unit of a side and that side's live units. For
	/// aura skills, a new holder adds the value to every live ally and to itself, and a new unit
	/// receives the value once if any live ally holds the skill. Pair skills 36, 38 and 39 give a
	/// damage-up value only when their partner hero is on the side.
	/// </summary>
	private void SkillAllTypeSetting(bool _skill_1_state, bool _skill_2_state, Dictionary<string, string> _info, bool _enemy = false)
	{
		// 영웅 정보.
		Dictionary<string, string> t_base_info = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _info["Key"]);

		// 아군 스킬 상태 체크.
		bool t_skill_cri_bk_state = false;
		bool t_skill_cri_at_state = false;
		bool t_skill_cri_sp_state = false;
		bool t_skill_fr_at_state = false;
		bool c_skill_angel_cri_state = false;
		bool t_skill_68_state = false;
		bool t_skill_80_state = false;
		bool t_skill_36_state = false;
		bool t_hero_71_state = false;
		bool t_skill_38_state = false;
		bool t_hero_63_state = false;
		bool t_skill_39_state = false;
		bool t_hero_67_state = false;
		bool t_skill_58_hp_state = false;
		bool t_hero_69_state = false;
		bool t_skill_45_state = false;


		// The live list is read through mMainController.mPvpController. HeroBattle and EnemyBattle
		// add the new object only after this method, so the scan covers units that were already
		// alive.
		List<GameObject> t_hero_obj = new List<GameObject>();
		List<csHeroBase> t_base_data = new List<csHeroBase>();

		int t_set_index = 0;


		if (_enemy)
		{
			t_hero_obj = mMainController.mPvpController.mEnemyObj;
			t_set_index = mEnemyBaseList.Count - 1;
			t_base_data = mEnemyBaseList;

			// The newest unit's own hero key sets the pair flags that the scan below checks
			// against allies' skills.
			if (mEnemyBaseList[t_set_index].mHeroKey == "Hero_71") 
			{
				t_hero_71_state = true;
			}

			if (mEnemyBaseList[t_set_index].mHeroKey == "Hero_63") 
			{
				t_hero_63_state = true;
			}

			if (mEnemyBaseList[t_set_index].mHeroKey == "Hero_67") 
			{
				t_hero_67_state = true;
			}

			if (mEnemyBaseList[t_set_index].mHeroKey == "Hero_69") 
			{
				t_hero_69_state = true;
			}
		}
		else
		{
			t_hero_obj = mMainController.mPvpController.mHeroObj;
			t_set_index = mHeroBaseList.Count - 1;
			t_base_data = mHeroBaseList;

			if (mHeroBaseList[t_set_index].mHeroKey == "Hero_71") 
			{
				t_hero_71_state = true;
			}

			if (mHeroBaseList[t_set_index].mHeroKey == "Hero_63") 
			{
				t_hero_63_state = true;
			}

			if (mHeroBaseList[t_set_index].mHeroKey == "Hero_67") 
			{
				t_hero_67_state = true;
			}

			if (mHeroBaseList[t_set_index].mHeroKey == "Hero_69") 
			{
				t_hero_69_state = true;
			}
		}

		// Hero 영역.
		if (t_hero_obj.Count > 0)
		{ 
			// The scan sets one flag per skill held by any live ally. Each flag is a bool, so
			// several holders still count once.
			for (int t_index = 0;t_index < t_hero_obj.Count;t_index++)
			{ 
				csHeroBase t_temp_base = t_hero_obj[t_index].GetComponent<csHeroBase>();

				if (t_temp_base.mSkillKey_1 == "Skill_25" || t_temp_base.mSkillKey_2 == "Skill_25")
				{
					t_skill_cri_bk_state = true;
				}

				if (t_temp_base.mSkillKey_1 == "Skill_34" || t_temp_base.mSkillKey_2 == "Skill_34")
				{
					t_skill_cri_at_state = true;
				}
				
				if (t_temp_base.mSkillKey_1 == "Skill_43" || t_temp_base.mSkillKey_2 == "Skill_43")
				{
					t_skill_cri_sp_state = true;
				}
				
				if (t_temp_base.mSkillKey_1 == "Skill_50" || t_temp_base.mSkillKey_2 == "Skill_50")
				{
					t_skill_fr_at_state = true;
				}
				
				if (t_temp_base.mSkillKey_1 == "Skill_54" || t_temp_base.mSkillKey_2 == "Skill_54")
				{
					c_skill_angel_cri_state = true;
				}

				if (t_temp_base.mSkillKey_1 == "Skill_68" || t_temp_base.mSkillKey_2 == "Skill_68")
				{
					t_skill_68_state = true;
				}

				if (t_temp_base.mSkillKey_3 == "Skill_80")
				{
					t_skill_80_state = true;
				}

				// An ally with Skill_36 gets the damage-up value when the new unit is Hero_71.
				// mDamageUpSkill keeps the larger value instead of summing.
				if (t_temp_base.mSkillKey_1 == "Skill_36" || t_temp_base.mSkillKey_2 == "Skill_36")
				{
					if (t_hero_71_state)
					{
						float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));

						t_value *= 0.01f;

						t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

						if (t_temp_base.mDamageUpSkill < t_value)
						{
							t_temp_base.mDamageUpSkill = t_value;
						}
					}
				}

				if (t_temp_base.mSkillKey_1 == "Skill_41" || t_temp_base.mSkillKey_2 == "Skill_41")
				{
					t_skill_58_hp_state = true;
				}

				if (t_temp_base.mSkillKey_1 == "Skill_45" || t_temp_base.mSkillKey_2 == "Skill_45")
				{
					t_skill_45_state = true;
				}

				if (t_temp_base.mHeroKey == "Hero_69")
				{
					t_hero_69_state = true;
				}

				// 새로 생성되는 영웅을 제외한 기존 영웅 체크.
				if (t_temp_base.mHeroKey == "Hero_71" && t_temp_base != t_base_data[t_set_index])
				{
					t_skill_36_state = true;
				}

				if (t_temp_base.mSkillKey_1 == "Skill_38" || t_temp_base.mSkillKey_2 == "Skill_38")
				{
					if (t_hero_63_state)
					{
						float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));

						t_value *= 0.01f;

						t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

						if (t_temp_base.mDamageUpSkill < t_value)
						{
							t_temp_base.mDamageUpSkill = t_value;
						}
					}
				}

				// 새로 생성되는 영웅을 제외한 기존 영웅 체크.
				if (t_temp_base.mHeroKey == "Hero_63" && t_temp_base != t_base_data[t_set_index])
				{
					t_skill_38_state = true;
				}

				if (t_temp_base.mSkillKey_1 == "Skill_39" || t_temp_base.mSkillKey_2 == "Skill_39")
				{
					if (t_hero_67_state)
					{
						float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));

						t_value *= 0.01f;

						t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

						if (t_temp_base.mDamageUpSkill < t_value)
						{
							t_temp_base.mDamageUpSkill = t_value;
						}
					}
				}

				// 새로 생성되는 영웅을 제외한 기존 영웅 체크.
				if (t_temp_base.mHeroKey == "Hero_67" && t_temp_base != t_base_data[t_set_index])
				{
					t_skill_39_state = true;
				}
			}
		}


		// 전체 일반공격력 증가 보호막 1티어
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_25" || t_base_data[t_set_index].mSkillKey_2 == "Skill_25")
		{
			// SkillPer is a percentage turned into a fraction rounded up to two decimals, e.g.
			// 12.5 → 0.125 → 0.13. The same steps recur below.
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			for (int i = 0;i < t_hero_obj.Count;i++)
			{
				csHeroBase t_hero_base = t_hero_obj[i].GetComponent<csHeroBase>();

				t_hero_base.mFriendAttAdd += t_value;
			}

			t_base_data[t_set_index].mFriendAttAdd += t_value;
		}


		// The new unit receives an ally's Skill_25 value once, even if several allies hold it.
		if (t_skill_cri_bk_state)
		{
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			t_base_data[t_set_index].mFriendAttAdd += t_value;
		}

		// 보호막 34번 ( 피해 감소 ) 버프
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_34" || t_base_data[t_set_index].mSkillKey_2 == "Skill_34")
		{
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;
			
			for (int i = 0;i < t_hero_obj.Count;i++)
			{
				csHeroBase t_hero_base = t_hero_obj[i].GetComponent<csHeroBase>();

				t_hero_base.mAllDamageDown += t_value;
			}

			t_base_data[t_set_index].mAllDamageDown += t_value;
		}

		if (t_skill_cri_at_state)
		{
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			t_base_data[t_set_index].mAllDamageDown += t_value;
		}

		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_35" || t_base_data[t_set_index].mSkillKey_2 == "Skill_35")
		{
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_35", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			if (_enemy)
			{ 
				// Skills 35, 53 and 44 add to a side-wide total on mPvpSkillController instead of
				// to units.
				mMainController.mPvpSkillController.mEnemySkillAdd += t_value; 
			}
			else
			{ 
				mMainController.mPvpSkillController.mSkillAdd += t_value; 
			}
		}

		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_53" || t_base_data[t_set_index].mSkillKey_2 == "Skill_53")
		{
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_53", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			if (_enemy)
			{ 
				mMainController.mPvpSkillController.mEnemySkillAdd += t_value; 
			}
			else
			{ 
				mMainController.mPvpSkillController.mSkillAdd += t_value; 
			}
		}

		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_44" || t_base_data[t_set_index].mSkillKey_2 == "Skill_44")
		{
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_44", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			if (_enemy)
			{ 
				mMainController.mPvpSkillController.mEnemySkillAdd += t_value; 
			}
			else
			{ 
				mMainController.mPvpSkillController.mSkillAdd += t_value; 
			}
		}


		// 치명타 확률 증가 보호막 1티어
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_43" || t_base_data[t_set_index].mSkillKey_2 == "Skill_43")
		{ 
			// Skill_43 and Skill_50 add the raw SkillPer value, with no fraction conversion.
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));

			for (int i = 0;i < t_hero_obj.Count;i++)
			{
				csHeroBase t_hero_base = t_hero_obj[i].GetComponent<csHeroBase>();

				t_hero_base.mAllCriAddSkill += t_value;
			}

			t_base_data[t_set_index].mAllCriAddSkill += t_value;
		}

		if (t_skill_cri_sp_state)
		{ 
			// This branch parses the value as an int, so the stored SkillPer for Skill_43 must be
			// a whole number.
			int t_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));
			t_base_data[t_set_index].mAllCriAddSkill += t_value;
		}

		// 치명타 데미지 증가 보호막 1티어
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_50" || t_base_data[t_set_index].mSkillKey_2 == "Skill_50")
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));

			for (int i = 0;i < t_hero_obj.Count;i++)
			{
				csHeroBase t_hero_base = t_hero_obj[i].GetComponent<csHeroBase>();

				t_hero_base.mSkill_50_CriAtkAdd += t_value;
			}

			t_base_data[t_set_index].mSkill_50_CriAtkAdd += t_value;
		}
		
		//치명타 데미지 증가 보호막 체크
		if (t_skill_fr_at_state)
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));
			t_base_data[t_set_index].mSkill_50_CriAtkAdd += t_value;
		}

		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_58" || t_base_data[t_set_index].mSkillKey_2 == "Skill_58")
		{
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_58", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			// Skill_58 buffs only its holder.
			t_base_data[t_set_index].mSkillHpAdd += t_value;
		}

		// 적 저항 감소 스킬
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_41" || t_base_data[t_set_index].mSkillKey_2 == "Skill_41")
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			for (int i = 0;i < t_hero_obj.Count;i++)
			{
				csHeroBase t_hero_base = t_hero_obj[i].GetComponent<csHeroBase>();

				t_hero_base.mEnemyResistDown += t_value;
			}

			t_base_data[t_set_index].mEnemyResistDown += t_value;

			// Skill_41 also adds to mResistDown on mPvpSkillController, for either side.
			mMainController.mPvpSkillController.mResistDown += t_value;
		}

		// 적 저항 감소 스킬
		if (t_skill_58_hp_state)
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			t_base_data[t_set_index].mEnemyResistDown += t_value;
		}

		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_54" || t_base_data[t_set_index].mSkillKey_2 == "Skill_54")
		{
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));

			for (int i = 0;i < t_hero_obj.Count;i++)
			{
				csHeroBase t_hero_base = t_hero_obj[i].GetComponent<csHeroBase>();

				t_hero_base.mSkillPerAdd += t_value;
			}

			t_base_data[t_set_index].mSkillPerAdd += t_value;
		}

		if (c_skill_angel_cri_state)
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));
			t_value *= 0.01f;
			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;
			t_base_data[t_set_index].mSkillPerAdd += t_value;
		}

		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_68" || t_base_data[t_set_index].mSkillKey_2 == "Skill_68") 
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_68", "SkillPer"));
			t_value *= 0.01f;
			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f; 

			for (int i = 0;i < t_hero_obj.Count;i++)
			{
				csHeroBase t_hero_base = t_hero_obj[i].GetComponent<csHeroBase>();

				// Skill_68 sets the value rather than adding to it, and RefreshHeroHpAdd is called
				// on each affected unit after the change.
				t_hero_base.mSkill_68_Value = t_value;
				t_hero_base.mSkill_68_State = true;

				t_hero_base.RefreshHeroHpAdd();
			}

			t_base_data[t_set_index].mSkill_68_Value = t_value;
			t_base_data[t_set_index].mSkill_68_State = true;

			t_base_data[t_set_index].RefreshHeroHpAdd();
		}

		if (t_skill_68_state)
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_68", "SkillPer"));
			t_value *= 0.01f;
			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;
			t_base_data[t_set_index].mSkill_68_Value = t_value;
			t_base_data[t_set_index].mSkill_68_State = true;
			t_base_data[t_set_index].RefreshHeroHpAdd();
		}

		// Third-slot keys such as Skill_80 come only from the roster entry's "SkillKey_3".
		if (t_base_data[t_set_index].mSkillKey_3 == "Skill_80") 
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
			t_value *= 0.01f;
			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;
				
			for (int i = 0;i < t_hero_obj.Count;i++)
			{
				csHeroBase t_hero_base = t_hero_obj[i].GetComponent<csHeroBase>();

				t_hero_base.mSkill80HealAdd += t_value;
			}

			t_base_data[t_set_index].mSkill80HealAdd += t_value;
		}

		if (t_skill_80_state)
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
			t_value *= 0.01f;
			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;
			t_base_data[t_set_index].mSkill80HealAdd += t_value;
		}

		// Skill_81 slows the opposing side through the attack speed setters: an enemy holder
		// changes the heroes, a hero holder changes the enemies.
		if (t_base_data[t_set_index].mSkillKey_3 == "Skill_81") 
		{
			if (_enemy) 
			{ 
				mMainController.mPvpController.HeroAttSpdDwonSetting(true);
			}
			else 
			{ 
				mMainController.mPvpController.EnemyAttSpdDonwSetting(true);
			}
		}

		// Skills 30, 47 and 67 stack on mDamageDown. Skills 31 and 60 set mDamageUp, so the one
		// checked later wins if both are held.
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_30" || t_base_data[t_set_index].mSkillKey_2 == "Skill_30") 
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_30", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			t_base_data[t_set_index].mDamageDown += t_value;
		}

		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_47" || t_base_data[t_set_index].mSkillKey_2 == "Skill_47") 
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_47", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			t_base_data[t_set_index].mDamageDown += t_value;
		}

		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_31" || t_base_data[t_set_index].mSkillKey_2 == "Skill_31") 
		{ 
			int t_value = t_base_data[t_set_index].mAttack;

			float t_value_2 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_31", "SkillPer"));

			t_value_2 *= 0.01f;

			t_value_2 = Mathf.Ceil(t_value_2 / 0.01f) * 0.01f;

			t_base_data[t_set_index].mDamageUp = t_value_2;
		}


		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_36" || t_base_data[t_set_index].mSkillKey_2 == "Skill_36")
		{ 
			if (t_skill_36_state)
			{
				float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));

				t_value *= 0.01f;

				t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

				if (t_base_data[t_set_index].mDamageUpSkill < t_value)
				{
					t_base_data[t_set_index].mDamageUpSkill = t_value;
				}
			}
		}


		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_38" || t_base_data[t_set_index].mSkillKey_2 == "Skill_38") 
		{
			if (t_skill_38_state)
			{ 
				float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));

				t_value *= 0.01f;

				t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

				if (t_base_data[t_set_index].mDamageUpSkill < t_value)
				{
					t_base_data[t_set_index].mDamageUpSkill = t_value;
				}
			}
		}


		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_39" || t_base_data[t_set_index].mSkillKey_2 == "Skill_39") 
		{ 
			if (t_skill_39_state)
			{ 
				float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));

				t_value *= 0.01f;

				t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

				if (t_base_data[t_set_index].mDamageUpSkill < t_value)
				{
					t_base_data[t_set_index].mDamageUpSkill = t_value;
				}
			}
		}


		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_45" || t_base_data[t_set_index].mSkillKey_2 == "Skill_45") 
		{
			t_skill_45_state = true;
		}


		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_48" || t_base_data[t_set_index].mSkillKey_2 == "Skill_48") 
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_48", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			t_base_data[t_set_index].mBossDamageAdd = t_value;
		}
		

		// Skill_45 needs a Hero_69 on the side, either new or alive. Each unit gets the bonus
		// once, guarded by mSkill45State.
		if (t_skill_45_state == true && t_hero_69_state == true) 
		{
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_45", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			for (int i = 0;i < t_hero_obj.Count;i++)
			{
				csHeroBase t_hero_base = t_hero_obj[i].GetComponent<csHeroBase>();

				if (t_hero_base.mSkill45State == false)
				{ 
					t_hero_base.mFriendAttAdd += t_value;
					t_hero_base.mSkill45State = true;
				}
			}
			
			t_base_data[t_set_index].mFriendAttAdd += t_value;
			t_base_data[t_set_index].mSkill45State = true;
		}

		
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_51" || t_base_data[t_set_index].mSkillKey_2 == "Skill_51") 
		{ 
			// The Skill_51 attack bonus is 0.03% of max money. Example: 10000 gives 3.
			float t_value = t_base_data[t_set_index].mMaxMoney * 0.0003f;
			t_base_data[t_set_index].mSkill_51_AtkAdd = t_value;
		}


		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_59" || t_base_data[t_set_index].mSkillKey_2 == "Skill_59") 
		{ 
			// Skill_59 shortens the side's heal interval to 1 s. The heal methods read the
			// interval each time they reschedule, so the change applies from the next tick.
			if (_enemy) 
			{
				mEnemyRefreshHpTime = 1.0f;
			}
			else
			{ 
				mHeroRefreshHpTime = 1.0f;
			}
		}

		
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_56" || t_base_data[t_set_index].mSkillKey_2 == "Skill_56") 
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_56", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			// Skill_56 raises the side's extra heal fraction, which the heal loop multiplies into
			// each heal.
			if (_enemy)
			{ 
				mEnemyRefreshHpAdd += t_value;
			}
			else
			{ 
				mHeroRefreshHpAdd += t_value;
			}
		}


		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_60" || t_base_data[t_set_index].mSkillKey_2 == "Skill_60") 
		{ 
			int t_value = t_base_data[t_set_index].mAttack;

			float t_value_2 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_60", "SkillPer"));

			t_value_2 *= 0.01f;

			t_value_2 = Mathf.Ceil(t_value_2 / 0.01f) * 0.01f;

			t_base_data[t_set_index].mDamageUp = t_value_2;
		}


		// Skill_61 sets mHpMaxAtkAdd from its percentage, replacing any earlier value.
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_61" || t_base_data[t_set_index].mSkillKey_2 == "Skill_61") 
		{ 
			int t_value = t_base_data[t_set_index].mAttack;

			float t_value_add = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_61", "SkillPer"));

			t_value_add *= 0.01f;

			t_value_add = Mathf.Ceil(t_value_add / 0.01f) * 0.01f;

			t_base_data[t_set_index].mHpMaxAtkAdd = t_value_add;
		}


		// Skill_63 halves mSkillPer of every live opposing unit, each time a holder spawns.
		// Opposing units that spawn later are not affected.
		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_63" || t_base_data[t_set_index].mSkillKey_2 == "Skill_63") 
		{ 
			List<GameObject> t_temp_hero_obj = new List<GameObject>();

			if (_enemy)
			{
				t_temp_hero_obj = mMainController.mPvpController.mHeroObj;
			}
			else
			{
				t_temp_hero_obj = mMainController.mPvpController.mEnemyObj;
			}

			for (int i = 0;i < t_temp_hero_obj.Count;i++)
			{ 
				if (t_temp_hero_obj[i] != null)
				{ 
					t_temp_hero_obj[i].GetComponent<csHeroBase>().mSkillPer /= 2;
				}
			}
		}


		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_64" || t_base_data[t_set_index].mSkillKey_2 == "Skill_64") 
		{ 
			t_base_data[t_set_index].mSilenceState = true;		
		}


		if (t_base_data[t_set_index].mSkillKey_1 == "Skill_67" || t_base_data[t_set_index].mSkillKey_2 == "Skill_67") 
		{ 
			float t_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_67", "SkillPer"));

			t_value *= 0.01f;

			t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;

			t_base_data[t_set_index].mDamageDown += t_value;
		}


		if (t_base_data[t_set_index].mSkillKey_3 == "Skill_82") 
		{ 
			t_base_data[t_set_index].mSkill82DoubleSkill = true;
		}


		if (t_base_data[t_set_index].mSkillKey_3 == "Skill_83") 
		{ 
			t_base_data[t_set_index].mSkill83SkillCri = true;
		}

		// 공격력 강화 ( 공격력 증가 )
		if (t_base_data[t_set_index].mSkillKey_3 == "Skill_84") 
		{ 
			t_base_data[t_set_index].mSkill84AttackUp = true;
			// Skill_84 calls HeroAttUpSKill right after setting its flag.
			t_base_data[t_set_index].HeroAttUpSKill();
		}
	}

	// 아이템 정보 설정.
	private void ItemValueAdd(csHeroBase _hero, bool _enemy)
	{
		// 아이템 목록.
		List<Dictionary<string, string>> t_item_info = new List<Dictionary<string, string>>();

		// 영웅과 적을 구분.
		if (_enemy)
		{
			// Picks the item list of the unit's side. Every unit on a side gets the same items.
			t_item_info = mEnemyItemInfo;
		}
		else
		{
			t_item_info = mHeroItemInfo;
		}

		List<float> t_sub_list = new List<float>();

		// 현재 영웅 값 초기화.
		_hero.ResetAddValue();


		// ResetAddValue runs first, so the sums below start from the unit's reset state. These
		// variables keep only the largest value seen for each key from 103 to 113.
		float t_add_att = 0;
		float t_add_hp = 0;
		float t_add_normal_att = 0;
		float t_add_normal_hp = 0;
		float t_add_skill_att = 0;
		float t_add_skill_hp = 0;
		float t_add_heal_att = 0;
		float t_add_heal_hp = 0;
		float t_add_hp_2 = 0;
		float t_add_sub_2 = 0;
		float t_power_up = 0;

		for (int i = 0; i < t_item_info.Count; i++)
		{
			// 아이템의 XML 정보.
			Dictionary<string, string> t_temp_info = csGameInfoController.GetInstance().GetItemXmlInfo("Item", t_item_info[i]["Key"]);

			// 아이템의 레벨.
			int t_level = int.Parse(t_item_info[i]["Level"]);

			// 아이템의 Value.
			float t_value = float.Parse(t_temp_info["Value"]);

			float t_up_grade_value = 0;

			// A ValueAdd containing "-" takes growth from the entry's own "UpgradeValue", which is
			// written back as "0" into the shared roster dictionary when missing. Otherwise growth
			// is ValueAdd × (level - 1). Example: Value 5, ValueAdd 1 and level 4 give 5 + 3 = 8.
			if (t_temp_info["ValueAdd"].Contains("-"))
			{
				if (!t_item_info[i].ContainsKey("UpgradeValue")) 
				{
					t_item_info[i]["UpgradeValue"] = "0";
				}

				t_up_grade_value = float.Parse(t_item_info[i]["UpgradeValue"]);

				t_value += t_up_grade_value;	
			}
			else
			{
				t_up_grade_value = float.Parse(t_temp_info["ValueAdd"]);

				// 아이템의 레벨이 1이상일대 value * ( level - 1 ).
				if (t_level > 1)
				{
					t_up_grade_value *= (t_level - 1);

					t_value += t_up_grade_value;
				}
			}

			// 아이템의 Key.
			int t_item_key = int.Parse(t_item_info[i]["Key"].Replace("Item_Type_", string.Empty));

			// 퍼센트 값인 아이템은 0.01 을 곱함.
			if (t_item_key != 7 &&
			    t_item_key != 8 &&
			    t_item_key != 9 &&
			    t_item_key != 52 &&
			    t_item_key != 53 &&
			    t_item_key != 54 &&
			    t_item_key != 43 &&
			    t_item_key != 44 &&
			    t_item_key != 45 &&
			    t_item_key != 70 &&
			    t_item_key != 71 &&
			    t_item_key != 72 &&
			    t_item_key != 16 &&
			    t_item_key != 17 &&
			    t_item_key != 18 &&
			    t_item_key != 84 &&
			    t_item_key != 86 &&
			    t_item_key != 97 &&
			    t_item_key != 102 &&
			    t_item_key != 105 &&
			    t_item_key != 110)
			{
				// Item keys come from "Item_Type_N". Keys in the list above keep flat values;
				// every other key is a percentage turned into a fraction rounded up to 0.01, e.g.
				// 8 → 0.08.
				t_value *= 0.01f;
				t_value = Mathf.Ceil(t_value / 0.01f) * 0.01f;
			}

			// 최대 공격력 아이템

			if (t_item_key == 1 ||
			    t_item_key == 2 ||
			    t_item_key == 3 ||
			    t_item_key == 98)
			{
				// The base stat items are matched by key, and the chain stops at the first match.
				// The class, attack type and Type_kr checks further down run for every item.
				_hero.mAllAttAdd += t_value;
			}

			else if (t_item_key == 4 ||
			         t_item_key == 5 ||
			         t_item_key == 6 ||
			         t_item_key == 101)
			{
				_hero.mAllCriValueAdd += t_value;
			}

			else if (t_item_key == 7 ||
			         t_item_key == 8 ||
			         t_item_key == 9 ||
			         t_item_key == 102)
			{
				_hero.mAllCriAdd += t_value;
			}

			else if (t_item_key == 10 ||
			         t_item_key == 11 ||
			         t_item_key == 12 ||
			         t_item_key == 99)
			{
				_hero.mAllHpAdd += t_value;
			}

			else if (t_item_key >= 13 && t_item_key <= 15)
			{
				_hero.mAllHealAdd += t_value;
			}

			else if (t_item_key >= 16 && t_item_key <= 18)
			{
				_hero.mAllSkillPerAdd += t_value;
			}

			else if (t_item_key >= 19 && t_item_key <= 21)
			{
				_hero.mAllBossAttAdd += t_value;
			}

			else if (t_item_key >= 22 && t_item_key <= 24)
			{
				_hero.mAllSpeedAdd += t_value;
			}

			else if (t_item_key >= 28 && t_item_key <= 30)
			{
				_hero.mAllSpeedAdd += t_value;
			}

			else if (t_item_key >= 31 && t_item_key <= 33)
			{
				_hero.mAllGoldMaxAttAdd += t_value;
			}

			else if (t_item_key >= 34 && t_item_key <= 36)
			{
				// Keys 34 to 36 are damage reductions, collected for the combined product after
				// the loop.
				t_sub_list.Add(t_value);
			}

			else if (t_item_key == 83)
			{
				_hero.mGetGoldAdd += t_value;
			}

			else if (t_item_key == 90)
			{
				_hero.mGoldMaxMoveSpeed = true;	
			}

			else if (t_item_key == 91)
			{
				_hero.mLightSwordAuraAdd += t_value;
			}

			else if (t_item_key == 92)
			{
				_hero.mAgainSwordAuraAdd += t_value;
			}

			else if (t_item_key == 93)
			{
				_hero.mDarkThunderAdd += t_value;
			}

			else if (t_item_key == 94)
			{
				_hero.mHellBoomAdd += t_value;
			}

			else if (t_item_key == 95)
			{
				_hero.mMeteorAdd += t_value;
			}

			else if (t_item_key == 96)
			{
				_hero.mDarkSwordAuraAdd += t_value;
			}

			else if (t_item_key == 97)
			{
				_hero.mArrowPassAdd += t_value;
			}

			else if (t_item_key == 100)
			{
				// Key 100 counts only for units that HeroBattle or EnemyBattle typed "Angel".
				if (_hero.mHeroType == "Angel") 
				{ 
					_hero.mAngelSkillOff = true; 
					_hero.mAngelSkillOffValue += t_value;
				}
			}

			else if (t_item_key == 103)
			{
				// Keys 103 to 113 keep only their largest value, so owning several such items does
				// not stack them.
				if (t_add_att < t_value)
				{
					t_add_att = t_value;
				}
			}

			else if (t_item_key == 104)
			{
				if (t_add_hp < t_value)
				{
					t_add_hp = t_value;
				}
			}

			else if (t_item_key == 105)
			{
				if (t_add_normal_att < t_value)
				{
					t_add_normal_att = t_value;
				}
			}

			else if (t_item_key == 106)
			{
				if (t_add_normal_hp < t_value)
				{
					t_add_normal_hp = t_value;
				}
			}

			else if (t_item_key == 107)
			{
				if (t_add_skill_att < t_value)
				{
					t_add_skill_att = t_value;
				}
			}

			else if (t_item_key == 108)
			{
				if (t_add_skill_hp < t_value)
				{
					t_add_skill_hp = t_value;
				}
			}

			else if (t_item_key == 109)
			{
				if (t_add_heal_att < t_value)
				{
					t_add_heal_att = t_value;
				}
			}

			else if (t_item_key == 110)
			{
				if (t_add_heal_hp < t_value)
				{
					t_add_heal_hp = t_value;
				}
			}

			else if (t_item_key == 111)
			{
				if (t_add_hp_2 < t_value)
				{
					t_add_hp_2 = t_value;
				}
			}

			else if (t_item_key == 112)
			{
				if (t_add_sub_2 < t_value)
				{
					t_add_sub_2 = t_value;
				}
			}

			else if (t_item_key == 113)
			{
				if (t_power_up < t_value)
				{
					t_power_up = t_value;
				}
			}



			// Every status type except "Cri" and "SkillPer" is a percentage turned into a
			// fraction. "SkillPer" goes straight into mSkillPer.
			if (t_item_info[i].ContainsKey("StatusType"))
			{
				string t_status_type = t_item_info[i]["StatusType"];
				float t_status_value = float.Parse(t_item_info[i]["StatusValue"]);

				if (t_status_type != "Cri" &&
				    t_status_type != "SkillPer")
				{
					t_status_value *= 0.01f;
					t_status_value = Mathf.Ceil(t_status_value / 0.01f) * 0.01f;
				}


				if (t_status_type == "Atk")
				{
					_hero.mAllAttAdd += t_status_value;
				}

				else if (t_status_type == "Cri")
				{
					_hero.mAllCriAdd += t_status_value;
				}

				else if (t_status_type == "Hp")
				{
					_hero.mAllHpAdd += t_status_value;
				}

				else if (t_status_type == "AtkSpeed")
				{
					_hero.mAllSpeedAdd += t_status_value;
				}

				else if (t_status_type == "SkillPer")
				{
					_hero.mSkillPer += t_status_value;
				}
			}

			// 클래스 S 공격력 증가.
			if (t_item_key == 85 && mXml["Class"] == "S")
			{
				// These checks read mXml, so it must still hold the XML of the unit being set up.
				_hero.mAllAttAdd += t_value;
			}

			// 유닛사거리 증가.
			if (t_item_key == 86 && mXml["AttackType"] == "Long")
			{
				_hero.mRange += t_value;
			}

			// 스턴 확률 증가.
			if (t_item_key == 84 && mXml["AttackType"] == "Sturn")
			{
				_hero.mStunPerAdd += t_value;
			}

			// 근거리 범위피해.
			if (t_item_key == 88 && mXml["AttackType"] == "Short")
			{
				_hero.mSwordSplashDamage = true;
			}

			// 마법 범위피해.
			if (t_item_key == 89 && mXml["AttackType"] == "Magic")
			{
				_hero.mMagicSplashDamage = true;
			}

			// Type_kr selects which key ranges between 37 and 81 count for this unit. A unit of
			// another type ignores those items.
			if (mXml["Type_kr"] == "만능형")
			{
				if (t_item_key >= 37 && t_item_key <= 39) 
				{ 
					_hero.mAllAttAdd += t_value;
				}
				if (t_item_key >= 40 && t_item_key <= 42) 
				{ 
					_hero.mAllCriValueAdd += t_value;
				}
				if (t_item_key >= 43 && t_item_key <= 45) 
				{ 
					_hero.mAllCriAdd += t_value;
				}
			}
			else if (mXml["Type_kr"] == "공격형")
			{ 
				if (t_item_key >= 46 && t_item_key <= 48) 
				{ 
					_hero.mAllAttAdd += t_value;
				}
				if (t_item_key >= 49 && t_item_key <= 51) 
				{ 
					_hero.mAllCriValueAdd += t_value;
				}
				if (t_item_key >= 52 && t_item_key <= 54) 
				{ 
					_hero.mAllCriAdd += t_value;
				}
			}
			else if (mXml["Type_kr"] == "방어형")
			{ 
				if (t_item_key >= 55 && t_item_key <= 57) 
				{ 
					_hero.mAllAttAdd += t_value;
				}
				if (t_item_key >= 58 && t_item_key <= 60) 
				{ 
					_hero.mAllHpAdd += t_value;
				}
				if (t_item_key >= 61 && t_item_key <= 63) 
				{ 
					_hero.mAllHealAdd += t_value;
				}
			}
			else if (mXml["Type_kr"] == "회복형")
			{ 
				if (t_item_key >= 64 && t_item_key <= 66) 
				{ 
					_hero.mAllAttAdd += t_value;
				}
				if (t_item_key >= 67 && t_item_key <= 69) 
				{ 
					_hero.mHealerHealAdd += t_value;
				}
				if (t_item_key >= 70 && t_item_key <= 72) 
				{ 
					_hero.mAllCriAdd += t_value;
				}
			}
			else if (mXml["Type_kr"] == "부자형")
			{ 
				if (t_item_key >= 73 && t_item_key <= 75) 
				{ 
					_hero.mRichMoneyAdd += t_value;
				}
				if (t_item_key >= 76 && t_item_key <= 78) 
				{ 
					_hero.mAllHpAdd += t_value;
				}
				if (t_item_key >= 79 && t_item_key <= 81) 
				{ 
					_hero.mAllHealAdd += t_value;
				}
			}
		}

		// After the loop, each largest value for keys 103 to 112 is added once to its stat or to
		// the reduction list. Key 113 sets mDragonAttAdd.
		if (t_add_att > 0)
		{
			_hero.mAllAttAdd += t_add_att;
		}

		if (t_add_hp > 0)
		{
			_hero.mAllCriValueAdd += t_add_hp;
		}

		if (t_add_normal_att > 0)
		{
			_hero.mAllCriAdd += t_add_normal_att;
		}

		if (t_add_normal_hp > 0)
		{
			_hero.mAllHpAdd += t_add_normal_hp;
		}

		if (t_add_skill_att > 0)
		{
			t_sub_list.Add(t_add_skill_att);
		}

		if (t_add_skill_hp > 0)
		{
			_hero.mAllAttAdd += t_add_skill_hp;
		}

		if (t_add_heal_att > 0)
		{
			_hero.mAllCriValueAdd += t_add_heal_att;
		}
		
		if (t_add_heal_hp > 0)
		{
			_hero.mAllCriAdd += t_add_heal_hp;
		}

		if (t_add_hp_2 > 0)
		{
			_hero.mAllHpAdd += t_add_hp_2;
		}

		if (t_add_sub_2 > 0)
		{
			t_sub_list.Add(t_add_sub_2);
		}

		if (t_power_up > 0)
		{
			_hero.mDragonAttAdd = t_power_up;
		}

		// Reductions combine multiplicatively, not by sum. Example: 0.1 and 0.2 give 1 - 0.9 × 0.8
		// = 0.28.
		if (t_sub_list.Count > 0)
		{
			float t_sub_value = 0;

			for (int j = 0; j < t_sub_list.Count; j++)
			{
				float t_temp = 1.0f - t_sub_list[j];

				if (t_sub_value == 0.0f)
				{
					t_sub_value = t_temp;
				}
				else
				{
					t_sub_value *= t_temp;
				}
			}

			t_sub_value = 1.0f - t_sub_value;

			_hero.mAllHitDamageSub = t_sub_value;
		}

		// Speeds are recomputed after all additions are in place.
		_hero.HeroMoveSpeedAdd();
		_hero.HeroAttSpeedAdd();
	}

	// 돈 레벨업 수치 계산.
	private int UpGradeValue(int _value, float _add)
	{
		// Returns only ceil(value × add), without the base. Example: 390 and 0.3 give 117.
		float t_value = _value * _add;

		t_value = Mathf.Ceil(t_value);

		_value = (int)t_value;

		return _value;
	}


	// 레벨 & 업그레이드 수치 계산.
	private int MultiplicationInfo(int _value, float _add)
	{
		// Returns the base plus the rounded-up share. Example: 100 and 2.9 give 100 + 290 = 390.
		float t_value = _value * _add;

		t_value = Mathf.Ceil(t_value);

		_value += (int)t_value;

		return _value;
	}

	// 스킬 확률 증가 계산.
	private float AddSkillPer(int _level, float _add)
	{ 
		// The first 9 levels add the full step, and each level past 9 adds half a step. Example:
		// level 12 with step 1 gives 9 + 1.5 = 10.5, and level 5 gives 5.
		if (_level > 9)
		{
			float t_add = _add / 2.0f;
			_add *= 9;
			t_add *= ((int)_level - 9);
			_add += t_add;
		}
		else
		{ 
			_add *= _level;
		}

		return _add;
	}


	public void BattleHeroHpRefreshSetting()
	{ 
		// The hero side reads the player's own cash item level. The enemy side reads
		// "Item_05_Level" from its etc entry. A level of "0", or a missing enemy key, starts no
		// heal loop for that side.
		string t_level = csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level");
		if (t_level != "0") 
		{
			if (!IsInvoking("BattleHeroHpRefresh")) 
			{ 
				Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
			}
		}

		if (mEnemyEtcInfo[0].ContainsKey("Item_05_Level"))
		{ 
			string t_level_2 = mEnemyEtcInfo[0]["Item_05_Level"];
			if (t_level_2 != "0") 
			{ 
				if (!IsInvoking("BattleEnemyHpRefresh")) 
				{ 
					Invoke("BattleEnemyHpRefresh", mEnemyRefreshHpTime);
				}
			}
		}
	}


	private void BattleHeroHpRefresh()
	{ 
		if (mHeroObj.Count != 0) 
		{ 
			// Picks the live hero with the lowest current-to-max HP ratio. On a tie, the earlier
			// one in mHeroObj wins.
			int t_index = 0;
			for (int i = 1;i < mHeroObj.Count;i++)
			{
				int t_max_hp_2 = mHeroObj[i].GetComponent<csHeroBase>().mMaxHp;
				int t_curr_hp_2 = mHeroObj[i].GetComponent<csHeroBase>().mCurrHp;
				int t_max_hp = mHeroObj[t_index].GetComponent<csHeroBase>().mMaxHp;
				int t_curr_hp = mHeroObj[t_index].GetComponent<csHeroBase>().mCurrHp;
				float t_per_2 = (float)t_curr_hp_2 / (float)t_max_hp_2;
				float t_per = (float)t_curr_hp / (float)t_max_hp;

				if (t_per_2 < t_per) 
				{ 
					t_index = i;
				}
			}

			// 아이템을 장착한 레벨.
			int t_level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level"));

			// Heal = Value + (level - 1) × Value_Add. Owning Item_22 raises it by that item's
			// percentage (plus Item_2_05 when owned), rounded up to 0.01, and mHeroRefreshHpAdd is
			// applied last. Example: Value 50, Value_Add 10 and level 3 give 70; 20% adds 14 for
			// 84.
			int t_heal_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value"));

			int t_heal_value_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value_Add"));

			// 레벨만큼 업그레이드.
			t_heal_value += (t_level - 1) * t_heal_value_add;

			// 아이템을 장착한 레벨.
			int t_skill_level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_22_Level"));

			if (t_skill_level > 0) 
			{ 
				int t_skill_per = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value"));
				
				int t_skill_per_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value_Add"));

				// 레벨만큼 업그레이드.
				t_skill_per += (t_skill_level - 1) * t_skill_per_add;

				// 아이템을 장착한 레벨.
				int t_temp_level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_05_Level"));
				
				if (t_temp_level > 0) 
				{ 
					int t_temp_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value"));
					
					int t_temp_value_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value_Add"));

					if (t_temp_level > 1)
					{ 
						t_temp_value += (t_temp_level - 1) * t_temp_value_add;
					}

					t_skill_per += t_temp_value;
				}

				float t_up_value = t_skill_per * 0.01f;
				
				t_up_value = Mathf.Ceil(t_up_value / 0.01f) * 0.01f;
				
				t_heal_value += (int)(t_heal_value * t_up_value);
			}

			if (mHeroRefreshHpAdd > 0)
			{ 
				float t_temp_refresh_add = t_heal_value * mHeroRefreshHpAdd;
				t_heal_value += (int)t_temp_refresh_add;
			}

			csHeroBase t_temp_hero_base = mHeroObj[t_index].GetComponent<csHeroBase>();

			// NaturalHeal gets false as its third argument here and true in the enemy version.
			t_temp_hero_base.NaturalHeal(t_heal_value, true, false);
		}

		// Reschedules after every tick, whether or not a hero was healed, using the interval
		// current at that moment.
		Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
	}


	private void BattleEnemyHpRefresh()
	{ 
		if (mEnemyObj.Count != 0) 
		{ 
			int t_index = 0;
			for (int i = 1;i < mEnemyObj.Count;i++)
			{
				int t_max_hp_2 = mEnemyObj[i].GetComponent<csHeroBase>().mMaxHp;
				int t_curr_hp_2 = mEnemyObj[i].GetComponent<csHeroBase>().mCurrHp;
				int t_max_hp = mEnemyObj[t_index].GetComponent<csHeroBase>().mMaxHp;
				int t_curr_hp = mEnemyObj[t_index].GetComponent<csHeroBase>().mCurrHp;
				float t_per_2 = (float)t_curr_hp_2 / (float)t_max_hp_2;
				float t_per = (float)t_curr_hp / (float)t_max_hp;

				if (t_per_2 < t_per) 
				{ 
					t_index = i;
				}
			}

			// 아이템을 장착한 레벨.
			int t_level = int.Parse(mEnemyEtcInfo[0]["Item_05_Level"]);

			// Same formula as the hero side, with levels taken from mEnemyEtcInfo entry 0, which
			// must hold numeric "Item_22_Level" and "Item_2_05_Level" values.
			int t_heal_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value"));

			int t_heal_value_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value_Add"));

			// 레벨만큼 업그레이드.
			t_heal_value += (t_level - 1) * t_heal_value_add;

			// 아이템을 장착한 레벨.
			int t_skill_level = int.Parse(mEnemyEtcInfo[0]["Item_22_Level"]);
			
			if (t_skill_level > 0) 
			{ 
				int t_skill_per = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value"));
				
				int t_skill_per_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value_Add"));

				// 레벨만큼 업그레이드.
				t_skill_per += (t_skill_level - 1) * t_skill_per_add;
				
				// 아이템을 장착한 레벨.
				int t_temp_level = int.Parse(mEnemyEtcInfo[0]["Item_2_05_Level"]);
				
				if (t_temp_level > 0) 
				{ 
					int t_temp_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value"));
					
					int t_temp_value_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value_Add"));

					if (t_temp_level > 1)
					{
						t_temp_value += (t_temp_level - 1) * t_temp_value_add;
					}

					t_skill_per += t_temp_value;
				}

				float t_up_value = t_skill_per * 0.01f;
				
				t_up_value = Mathf.Ceil(t_up_value / 0.01f) * 0.01f;

				t_heal_value += (int)(t_heal_value * t_up_value);
			}

			if (mEnemyRefreshHpAdd > 0)
			{ 
				float t_temp_refresh_add = t_heal_value * mEnemyRefreshHpAdd;
				t_heal_value += (int)t_temp_refresh_add;
			}

			csHeroBase t_temp_hero_base = mEnemyObj[t_index].GetComponent<csHeroBase>();

			t_temp_hero_base.NaturalHeal(t_heal_value, true, true);
		}

		Invoke("BattleEnemyHpRefresh", mEnemyRefreshHpTime);
	}




	// 게임 승리시 팝업 표시
	private void GameWin()
	{
		csBGMManager.CompusionStopBGM();

		mEndGameState = "W";
		// Only a win adds 1 to weekly quest "12".
		csWeekQuestController.GetInstance().SetQuestCount("12", 1);

		csBGMManager.PlayEffect("Victory");

		// All three end paths stop the BGM, set mEndGameState, play an effect and post the result.
		GaemStateSend();

		Debug.Log("GameWin");
	}

	// 게임 패배시 팝업 표시.
	private void GameLose()
	{
		csBGMManager.CompusionStopBGM();

		mEndGameState = "L";

		csBGMManager.PlayEffect("Depeat");

		GaemStateSend();

		Debug.Log("GameLosd");
	}

	// 게임 비김.
	private void GameDraw()
	{
		csBGMManager.CompusionStopBGM();

		mEndGameState = "D";

		csBGMManager.PlayEffect("Draw");

		GaemStateSend();

		Debug.Log("GameDraw");
	}

	public void GaemStateSend()
	{
		StartCoroutine(GameStateSendFromServer());
	}

	public IEnumerator GameStateSendFromServer()
	{
		// PvP 결과 송신
		WWWForm form_2 = new WWWForm();
		// The form sends the user key, the outcome letter and the room key.
		form_2.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		form_2.AddField("type", mEndGameState);

		string t_room_key = csPlayerSecure.GetInstance().GetString("PvpRoomKey");
		// The stored room key is sent without its "Key_" prefix.
		t_room_key = t_room_key.Replace("Key_", string.Empty);
		form_2.AddField("pvpKey", t_room_key);

		Debug.Log("CheckEventHeroFromServer Start");
		WWW www_2 = new WWW("http://api.game.example:8888/pvp/setPvpResult", form_2);
		yield return www_2;

		// Success needs no error and a non-empty body. Otherwise ButtonActionExit returns to the
		// house scene without a result panel.
		if (string.IsNullOrEmpty(www_2.error) && www_2.text != string.Empty)
		{
			JSONObject JsonTemp = new JSONObject(www_2.text, -2, false, false);

			// JSONObject.ToString keeps the quotes of string fields, so they are stripped with
			// Replace.
			mServerRank = JsonTemp.GetField("result").GetField("maxGradeInfo").GetField("rankInfo").GetField("GRADE_KEY").ToString().Replace("\"",string.Empty);

			csPlayerSecure.GetInstance().SetString("PvpGameState", "N");

			GameObject t_temp_3 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/PvpResultPanel", string.Empty);
			t_temp_3.transform.parent = mMainController.mAnchor_Center;
			t_temp_3.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			t_temp_3.transform.localPosition = Vector3.zero;

			string t_user_nick = csPlayerSecure.GetInstance().GetString("PvpUserNick");

			string t_my_point = csPlayerSecure.GetInstance().GetString("PvpPoint");

			t_my_point = t_my_point.Replace("Point_", string.Empty);

			string t_server_point = JsonTemp.GetField("result").GetField("maxGradeInfo").GetField("rankInfo").GetField("POINT").ToString().Replace("\"",string.Empty);

			int t_server_point2 = int.Parse(t_server_point);

			int t_my_point2 = int.Parse(t_my_point);

			// The points change shown is the absolute gap between the stored PvpPoint and the
			// server's POINT. Example: 1200 and 1230 give 30.
			int t_get_point = t_my_point2 - t_server_point2;
			
			if (t_get_point < 0)
			{
				t_get_point *= (-1);
			}

			// The outcome maps to the panel state: "W" is 1, "L" is 2 and "D" is 3.
			int t_state = 1;

			if (mEndGameState.Equals("L"))
			{
				t_state = 2;
			}
			else if (mEndGameState.Equals("D")) 
			{
				t_state = 3;
			}
			else if (mEndGameState.Equals("W")) 
			{
				t_state = 1;
			}

			string t_my_nick = csPlayerSecure.GetInstance().GetString("UserNickName");

			// The panel receives this controller before SettingResult is called.
			t_temp_3.GetComponent<csPvpResultController>().mPvpController = this;
			t_temp_3.GetComponent<csPvpResultController>().SettingResult(t_state, t_my_point, t_get_point.ToString(), t_my_nick, t_user_nick);

			string t_rankUp_value = JsonTemp.GetField("result").GetField("maxGradeInfo").GetField("type").ToString().Replace("\"",string.Empty);

			// Both ranks are parsed as ints here, so a non-numeric rank throws before the rank-up
			// state is set.
			int t_my_rank = int.Parse(mMyRank);

			Debug.Log("MyRank === " + mMyRank);
			int t_server_rank = int.Parse(mServerRank);
			Debug.Log("ServerRank === " + mServerRank);
			// A reply type of "2" marks a rank-up for RankUpState, and "1" clears it. Any other
			// value leaves the state as it was.
			if (t_rankUp_value == "2")
			{
				mRankUpState = true;
			}
			else if (t_rankUp_value == "1")
			{
				mRankUpState = false;
			}
		}
		else
		{
			ButtonActionExit();
		}
	}

	// 승급 판단.
	public void RankUpState()
	{ 
		// Without a rank-up, this goes home the same way ButtonActionExit does. Otherwise it fills
		// and shows the rank-up popup.
		if (!mRankUpState) 
		{ 	
			csPlayerSecure.GetInstance().SetString("HouseState", "Y");
			csPlayerSecure.GetInstance().SetString("PvpState", "N");
			SceneManager.LoadScene("SceneHouse");
		}
		else 
		{ 
			string t_state_string = string.Empty;
			string t_server_string = string.Empty;
			string t_sprite_one = string.Empty;
			string t_sprite_two = string.Empty;

			// Old ranks "1" to "7" and new ranks "2" to "8" map to text keys and sprites. Any
			// other value leaves that text key and sprite empty.
			if (mMyRank == "1") 
			{
				t_state_string = "Text_1_757";
				t_sprite_one = "Ui_Icon_Rank_Bronze";
			}
			else if (mMyRank == "2") 
			{ 
				t_state_string = "Text_1_758";
				t_sprite_one = "Ui_Icon_Rank_Silver";
			}
			else if (mMyRank == "3") 
			{ 
				t_state_string = "Text_1_759";
				t_sprite_one = "Ui_Icon_Rank_Gold";
			}
			else if (mMyRank == "4") 
			{ 
				t_state_string = "Text_1_760";
				t_sprite_one = "Ui_Icon_Rank_Pla";
			}
			else if (mMyRank == "5") 
			{ 
				t_state_string = "Text_1_761";
				t_sprite_one = "Ui_Icon_Rank_Em";
			}
			else if (mMyRank == "6") 
			{ 
				t_state_string = "Text_1_762";
				t_sprite_one = "Ui_Icon_Rank_Sap";
			}
			else if (mMyRank == "7") 
			{ 
				t_state_string = "Text_1_763";
				t_sprite_one = "Ui_Icon_Rank_Ruby";
			}

			if (mServerRank == "2")
			{
				t_server_string = "Text_1_758";
				t_sprite_two = "Ui_Icon_Rank_Silver";
			}
			else if (mServerRank == "3") 
			{
				t_server_string = "Text_1_759";
				t_sprite_two = "Ui_Icon_Rank_Gold";
			}
			else if (mServerRank == "4") 
			{
				t_server_string = "Text_1_760";
				t_sprite_two = "Ui_Icon_Rank_Pla";
			}
			else if (mServerRank == "5") 
			{
				t_server_string = "Text_1_761";
				t_sprite_two = "Ui_Icon_Rank_Em";
			}
			else if (mServerRank == "6") 
			{
				t_server_string = "Text_1_762";
				t_sprite_two = "Ui_Icon_Rank_Sap";
			}
			else if (mServerRank == "7")
			{
				t_server_string = "Text_1_763";
				t_sprite_two = "Ui_Icon_Rank_Ruby";
			}
			else if (mServerRank == "8")
			{
				t_server_string = "Text_1_764";
				t_sprite_two = "Ui_Icon_Rank_Dia";
			}

			// "[VALUE]" is not a substring of "[VALUE_1]", so replacing it first leaves the second
			// placeholder intact.
			string t_rank_up_string = LO.UILabelString("Text_1_765");

			t_rank_up_string = t_rank_up_string.Replace("[VALUE]", LO.UILabelString(t_state_string));
			t_rank_up_string = t_rank_up_string.Replace("[VALUE_1]", LO.UILabelString(t_server_string));

			mRankUpLabel.text = t_rank_up_string;
			mAgoRankSprite.spriteName = t_sprite_one;
			mCurrRankSprite.spriteName = t_sprite_two;

			mRankUpObj.SetActive(true);
		}
	}

	public void ButtonActionExit()
	{
		csPlayerSecure.GetInstance().SetString("HouseState", "Y");
		csPlayerSecure.GetInstance().SetString("PvpState", "N");
		SceneManager.LoadScene("SceneHouse");
	}

	public void ButtonActionHome() {
	
		// Before "GameStart" the button does nothing.
		if(mIsPlay) {

			GameObject t_temp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
			t_temp.transform.parent = mMainController.mAnchor_Center;
			t_temp.transform.position = Vector3.zero;
			t_temp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// The popup's confirm action sends "GoToHome" back to this Listener.
			t_temp.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_755"), "GoToHome", "No", false);

			// The popup is stored in the first empty of three popup slots. If all three are taken,
			// it is not stored.
			if (mMainController.mPopupController.mPopupBase_1 == null)
			{
				mMainController.mPopupController.mPopupBase_1 = t_temp.GetComponent<csSlotBuyPopup>();
			}
			else if (mMainController.mPopupController.mPopupBase_2 == null)
			{
				mMainController.mPopupController.mPopupBase_2 = t_temp.GetComponent<csSlotBuyPopup>();
			}
			else if (mMainController.mPopupController.mPopupBase_3 == null)
			{
				mMainController.mPopupController.mPopupBase_3 = t_temp.GetComponent<csSlotBuyPopup>();
			}
		}
	}

	// 적 공격 속도 감소.
	public void EnemyAttSpdDonwSetting(bool _state) 
	{
		// The change applies only when the state differs, so repeated true calls add 0.5 once.
		// Only enemy units already in mEnemyBaseList change.
		if (mSkill81AttSpdDown != _state) 
		{
			mSkill81AttSpdDown = _state;

			for (int i = 0; i < mEnemyBaseList.Count; i++) 
			{
				if (mEnemyBaseList[i] != null) 
				{
					if (_state) 
					{
						mEnemyBaseList[i].mAttackSpeed += 0.5f;
					}
					else 
					{
						mEnemyBaseList[i].mAttackSpeed -= 0.5f;
					}
				}
			}
		}
	}

	// 영웅 공격 속도 감소.
	public void HeroAttSpdDwonSetting(bool _state) 
	{ 
		// Hero counterpart: only heroes already in mHeroBaseList change, and only when the flag
		// flips.
		if (mSkill81AttSpdDownHero != _state) 
		{
			mSkill81AttSpdDownHero = _state;

			for (int i = 0; i < mHeroBaseList.Count; i++)
			{
				if (mHeroBaseList[i] != null)
				{
					if (_state)
					{
						mHeroBaseList[i].mAttackSpeed += 0.5f;
					}
					else
					{
						mHeroBaseList[i].mAttackSpeed -= 0.5f;
					}
				}
			}
		}
	}
}

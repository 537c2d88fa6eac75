/*
 * Coordinates the main game screen across its modes (house, wanted, PvP, dragon and the default
 * battle map). Awake, OnEnable and Start read mode and feature flags from csPlayerSecure string
 * keys and set up the sub-controllers and popups to match; Awake runs before Start, so the mode
 * booleans are already set when Start branches on them. Button handlers mostly forward to
 * mPopupController or a mode controller, and popups call back through the string-tagged Listener
 * override. Rewarded-ad flows store the reward kind under UnityAddState first and pay it out in
 * UnityAddEnd. Auto skill, hero speed-up, white dove and auto box opening run as self-rescheduling
 * one-second Invoke chains whose counters are saved as "Time_N" strings and read back on the next
 * start. Gold pickups count up on the label in GetGoldOne up to GoldMaxValue, and ItemValueAdd
 * rebuilds each hero's item bonuses in the active controller's list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Popups and spawned objects hold a reference to this component and report back through Listener
/// with string tags. Most mode and timer state lives in csPlayerSecure keys rather than in fields,
/// so the methods below re-read those keys each time they need them.
/// </summary>
public class csMainGameController : csEventReceiver {

    public csMessagePopup mMessagePopup;
    public Animator mSceneMoveAnim;

    public csArbeitController mArbeitController;
    public csHouseController mHouseController;
    public csHeroButtonController mHeroButtonController;
    public csItemButtonController mItemButtonController;
    public csSystemMessageController mSysMessageController;
    public csEnemyCreateController mEnemyCreateController;
    public csHeroSkillController mSkillController;
    public csBottomTapController mBottomTapController;
    public csWantedController mWantedController;
    public csHeroEnemySkillController mWantedSkillController;
    public csDragonMapController mDragonController;
    public csHeroDragonSkillController mDragonSkillController;
    /// <summary>
    /// When true, Awake does nothing and Start only restores the auto-skill buttons.
    /// SettingDoveTime leaves the dove label alone, and ButtonActionSkillOn shows a message instead
    /// of the ad prompt.
    /// </summary>
    public bool mIsDragon;
    public csPvPController mPvpController;
    public csPvpSkillController mPvpSkillController;
    public csPopupController mPopupController;
    public csMapButtonController mMapButtonController;
    public csPetController mPetController;

    public GameObject mOneDayObj;
    public UILabel mYearSalaryLabel;
    public UILabel mOnedaySalaryLabel;

    public UIGrid mDragGrid;

    public UILabel mGoldLabel;
    public UILabel mGemLabel;
    public UILabel mHonorLabel;

    public Transform mDamagePanel;

    public Transform mChestAnchor;
    public Transform mAnchor_Center;
    public Transform mUiCameraTransform;
    public Transform mUiRoot;
    public csTutorialController mTutorialListener;

    /// <summary>
    /// Shown by Listener for Gold and Gem button results and hidden again through UnderCoverOff.
    /// </summary>
    public GameObject mUnderBlackCover;

    public GameObject mAutoSkillOn;
    public GameObject mAutoSkillOff;

    public GameObject mTutorial_2_Obj;
    public GameObject mTutorial_3_Obj;
    public GameObject mTutorial_4_Obj;
    public GameObject mTutorial_5_Obj;
    public GameObject mTutorial_8_Obj;
    public GameObject mTutorial_9_Obj;

    public csDefaultButtonListener mOneDayButton;
    /// <summary>
    /// Set true when this class opens the nickname, rank reward, honor or auto-skill prompts. Set
    /// false by the honor and skill prompt answers that arrive in Listener.
    /// </summary>
    public bool mPopupState;
    
    /// <summary>
    /// Gold earned but not yet counted up on the label. GetGoldInvoke adds to it, and each
    /// GetGoldOne tick drains part of it until it reaches zero.
    /// </summary>
    private int mGetGold;

    public GameObject mTapHeroNewObj;
    public GameObject mTapItemNewObj;
    public GameObject mTapMapNewObj;

    /// <summary>
    /// Awake sets at most one of these three, checking in the order house, wanted, PvP; none is set
    /// on the default battle map.
    /// </summary>
    public bool mHouseState;
    public bool mWantedState;
    public bool mPvpState;

    /// <summary>
    /// mWhiteDoveTime counts one-second WhiteDoveCreateSetting ticks while mWhiteDoveState is true.
    /// Reaching mWhiteDoveMaxTime (180 ticks by default, about three minutes) triggers the
    /// quest-slot check that may spawn a white dove.
    /// </summary>
    public bool mWhiteDoveState;
    private int mWhiteDoveTime;
    public int mWhiteDoveMaxTime = 180;
    /// <summary>
    /// Holds the spawned black dove. While it is non-null, BlackDoveCreate will not spawn another
    /// and ButtonActionDove shows a message instead of the popup.
    /// </summary>
    private GameObject mBlackDoveObj;
	public GameObject mSpeedIcon;
	public GameObject mAutoBoxIcon;

	public UILabel mDoveTimeLabel;

	public GameObject mLeftLuckyButton;
	public GameObject mLeftTreeButton;
	public GameObject mLeftGoldTopButton;
	public GameObject mRightChristmasButton;
	public GameObject mRightNewYearButton;
	public GameObject mRightHalloweenButton;
	public GameObject mRightValentineButton;
	public GameObject mRightGoblinButton;
	public UILabel mRightGoblinCountLabel;
	public GameObject mRightQuartzButton;
	public UILabel mRightQuartzCountLabel;

    /// <summary>
    /// Local wall-clock seconds since 1970, captured in OnApplicationPause when the app pauses and
    /// compared on resume to measure the time away.
    /// </summary>
    private int mPauseStartTime;
    /// <summary>
    /// Seconds elapsed in the current 24-hour auto box opening window. AutoBoxOpenTimeSetting
    /// rebuilds it from stored times, and AutoBoxOpenTimeRefresh adds one each second.
    /// </summary>
    private int mAutoBoxOpenIng;

    /// <summary>
    /// Shows the lucky box, Christmas tree and gold top event buttons when their EVENT_ flags are
    /// "Y". This method only ever activates them and never hides them.
    /// </summary>
    public void OnEnable() { 
        string _house = csPlayerSecure.GetInstance().GetString("HouseState"); 
        string _wanted = csPlayerSecure.GetInstance().GetString("WantedState");
        string _dragon = csPlayerSecure.GetInstance().GetString("DragonState");
        string _pvp = csPlayerSecure.GetInstance().GetString("PvpState");

        // Any of the four mode flags being "Y" means a house, wanted, dragon or PvP scene; there
        // the event buttons are left as they are.
        if(_house != "Y" && _wanted != "Y" && _dragon != "Y" && _pvp != "Y") {
			string _event_lucky = csPlayerSecure.GetInstance().GetString("EVENT_LUCKYBOX");
			if(_event_lucky == "Y"){
				mLeftLuckyButton.SetActive(true);
			}

			string _event_christmas = csPlayerSecure.GetInstance().GetString("EVENT_CHRISTMAS");
			if(_event_christmas == "Y"){
				mLeftTreeButton.SetActive(true);
			}

			string _event_gold = csPlayerSecure.GetInstance().GetString("EVENT_GOLDTOP");
			if(_event_gold == "Y"){
				mLeftGoldTopButton.SetActive(true);
			}
		}
    }

    /// <summary>
    /// With mIsDragon true nothing happens here. Otherwise Awake records the first start time,
    /// makes sure a server time is being fetched, and picks this scene's mode from the stored
    /// flags.
    /// </summary>
    void Awake() {
        if(!mIsDragon) {
            // Only the access matters here; the returned manager is not used.
            csPlayerInfoManager.GetInstance();

            int _time = csTimerCheckedUtill.GetInstance().GetTime();
            // Written once: the first Awake stores "Time_" plus the current time, and later runs
            // find a non-empty value and keep it.
            string _gameStart = csPlayerSecure.GetInstance().GetString("ShopFreeBoxStartTime");
            if(_gameStart == string.Empty) {
                csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", "Time_" + _time.ToString());
            }
            int _local = csTimerCheckedUtill.GetInstance().GetTime();
            // A zero from GetTime is treated as having no time yet, so GetServerTime is called to
            // fetch one.
            if(_local == 0) {
                csTimerCheckedUtill.GetInstance().GetServerTime();
            }

            string _house = csPlayerSecure.GetInstance().GetString("HouseState");
            string _wanted = csPlayerSecure.GetInstance().GetString("WantedState");
            string _pvp = csPlayerSecure.GetInstance().GetString("PvpState");
            // Mode precedence is house, then wanted, then PvP, then the default map. Every mode
            // except the house registers this component as the timer utility's mMainController.
            if(_house == "Y") {
                mOneDayButton.mListener = this;
                string _one = csPlayerSecure.GetInstance().GetString("IntroSceneState");
                // Unless IntroSceneState is "Y", the transition animator gets the "Off" trigger.
                // When it is "Y", the transition object is disabled outright instead.
                if(_one != "Y") {
                    mSceneMoveAnim.SetTrigger("Off");
                }
                else {
                    mSceneMoveAnim.gameObject.SetActive(false);
                }
                mHouseState = true;
            }
            else if(_wanted == "Y") {
                mWantedState = true;
                csTimerCheckedUtill.GetInstance().mMainController = this;
            }
            else if(_pvp == "Y"){
                mPvpState = true;
                csTimerCheckedUtill.GetInstance().mMainController = this;
            }
            else {
                mSceneMoveAnim.SetTrigger("Off");
                csTimerCheckedUtill.GetInstance().mMainController = this;
            }
        }
        else {

        }
    }

	/// <summary>
	/// Shows the dove timer as HH:MM from an hour up and 00:MM below. Both PvP and dragon modes skip
	/// the update entirely.
	/// </summary>
	public void SettingDoveTime(int _time){
		// A YearSalary of 2,000,000,000 or more, or a time of zero or less, shows "00:00" instead
		// of a countdown. ButtonActionDove and BlackDoveCreate use the same salary cap.
		if(!mPvpState && !mIsDragon){
			int _salary = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
			if(_salary < 2000000000){
				if(_time > 0){
					// Hours and leftover minutes come from integer division, and seconds are
					// dropped. For example, 4500 gives hour 1, leaves 900 and gives minute 15,
					// shown as "01:15". The length checks pad each part to two digits, and 100
					// hours or more prints three hour digits.
					if(_time >= 3600){
						int _hour = (int)(_time / 3600);
						_time -= (3600 * _hour);
						int _min = (int)(_time / 60);
						string _min_string = string.Format("{0:D2}" ,_min.ToString());
						if(_min_string.Length == 1){
							_min_string = "0" + _min_string;
						}
						string _hour_string = _hour.ToString();
						if(_hour_string.Length == 1){
							_hour_string = "0" + _hour_string;
						}
						mDoveTimeLabel.text = _hour_string +":" +_min_string;
					}
					else{
						// Below an hour, a zero minute count is bumped to 1 before padding, so a
						// running timer reads "00:01" rather than "00:00". For example, 45 seconds
						// shows "00:01" and 600 shows "00:10".
						int _min = (int)(_time / 60);
						string _min_string = string.Format("{0:D2}" ,_min.ToString());
						if(_min_string.Length == 1){
							if(_min_string == "0")
							{
								_min_string = "1";
							}
							_min_string = "0" + _min_string;
						}
						mDoveTimeLabel.text = "00:"+_min_string;
					}
				}
				else{
					mDoveTimeLabel.text = "00:00";
				}
			}
			else{
				mDoveTimeLabel.text = "00:00";
			}
		}
	}

    /// <summary>
    /// Start resets BattleHeroCount and applies the stored sound option. It then takes the
    /// battle/house path, the dragon path, or neither when the scene is PvP.
    /// </summary>
    void Start() {       
        csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_0");
        
        string _bgm = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
        // An empty BGM_AudioOption counts as on: BGM and Sound both go to full volume, and the
        // empty value is then stored as "Y". Any value other than "Y" or empty mutes both
        // categories.
        if(_bgm == "Y" || _bgm == string.Empty){
            AudioController.SetCategoryVolume("BGM", 1.0f);
            AudioController.SetCategoryVolume("Sound", 1.0f);
        }else{
            AudioController.SetCategoryVolume("BGM", 0.0f);
            AudioController.SetCategoryVolume("Sound", 0.0f);
        }
        if(_bgm == string.Empty){
            csPlayerSecure.GetInstance().SetString("BGM_AudioOption", "Y");
        }

        if(!mIsDragon && !mPvpState) {
			// The returned instance is not used here.
			csSolrofenInAppManager.GetInstance();

			List<string> _saveKey = new List<string>();
			List<string> _saveValue = new List<string>();
			string _btAction = csPlayerSecure.GetInstance().GetString("KakaoButtonAction");
			// One-time bonus: a stored "Y" is rewritten to "YY" and 50 CurrentGem are added, so a
			// later Start sees "YY" and grants nothing.
			if(_btAction == "Y"){
				csPlayerSecure.GetInstance().SetString("KakaoButtonAction", "YY");
				_saveKey.Add("KakaoButtonAction");
				_saveValue.Add("YY");
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "50", false);
			}
			// Writes Unity's PlayerPrefs to disk right after the bonus step.
			PlayerPrefs.Save();


            // HeroState rewrites heroes left in "Battle" to "Refresh" and refreshes the hero
            // buttons. RefreshCharge then fills the gold, gem and honor labels.
            HeroState();
            RefreshCharge();
            // Map buttons are prepared only outside the house scene, and only when a map button
            // controller is linked.
            if (!mHouseState && mMapButtonController != null)
            {
                mMapButtonController.CustomStart();
            }

            string _autobox = csPlayerSecure.GetInstance().GetString("BoxAutoOpenState");
            // Any pending AutoBoxOpenTimeRefresh is cancelled before AutoBoxOpenTimeSetting
            // restarts it, so only one one-second chain ticks the auto box window.
            if(_autobox == "Y") {
                if(IsInvoking("AutoBoxOpenTimeRefresh")) {
                    CancelInvoke("AutoBoxOpenTimeRefresh");
                }

                AutoBoxOpenTimeSetting();
				if(mAutoBoxIcon != null){
					mAutoBoxIcon.SetActive(true);
				}
            }
            else{
				if(mAutoBoxIcon != null){
					mAutoBoxIcon.SetActive(false);
				}
			}

            // Non-house scenes restore auto skill, the tutorial, the speed-up and the doves here;
            // the house scene takes the else branch.
            if(!mHouseState) {
                string _skillAuto = csPlayerSecure.GetInstance().GetString("SkillAutoState");
                // With auto skill on, the AutoSkillTime countdown resumes a second later. The
                // exception is SkillAutoUnityAds being "Y", in which case no countdown is
                // scheduled.
                if(_skillAuto == "Y") {
                    string _add = csPlayerSecure.GetInstance().GetString("SkillAutoUnityAds");
                    if(_add != "Y") {
                        Invoke("AutoSkillTime", 1.0f);
                    }
                    mAutoSkillOn.SetActive(true);
                    mAutoSkillOff.SetActive(false);
                }
                else {
                    mAutoSkillOn.SetActive(false);
                    mAutoSkillOff.SetActive(true);
                }

                string _tuto = csPlayerSecure.GetInstance().GetString("TutorialSate");
                // Until the tutorial flag is "Y", a tutorial prefab is spawned under the center
                // anchor and started. In that case the speed-up and dove restoration below is
                // skipped for this run.
                if(_tuto != "Y") {
                    GameObject _tutoObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("popup/Tuto", string.Empty);
                    _tutoObj.transform.parent = mAnchor_Center;
                    _tutoObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    _tutoObj.transform.localPosition = Vector3.zero;
                    _tutoObj.GetComponent<csEventReceiver>().Listener("TutorialStart", null, null);
                    mTutorialListener = _tutoObj.GetComponent<csTutorialController>();
                    mTutorialListener.mMainController = this;
                }
                else {
                    string _speed = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
                    // A speed-up bought earlier is reapplied to the heroes, and RefreshHeroSpeedUp
                    // resumes its timer.
                    if(_speed == "Y"){
                        RefreshHeroSpeedUp(true);
                    }

                    // Doves are never restored in the wanted scene.
                    if(!mWantedState) {
                        string _black = csPlayerSecure.GetInstance().GetString("BlackDoveCreateState");
                        // A pending black dove is recreated at once, with its label reset.
                        if(_black == "Y") {
                            mDoveTimeLabel.text = "00:00";
                            BlackDoveCreate();
                        }

                        // If no white dove is pending and QuestCount is above zero, the
                        // mWhiteDoveMaxTime-tick countdown starts after one second. If one was
                        // already pending (flag "Y"), it is spawned immediately.
                        _black = csPlayerSecure.GetInstance().GetString("WhiteDoveCreateState");
                        if(_black != "Y") {
                            int _white = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));
                            if(_white > 0) {
                                mWhiteDoveState = true;
                                Invoke("WhiteDoveCreateSetting", 1.0f);
                            }
                        }
                        else {
                            int _white = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));
                            if(_white > 0) {
                                WhiteDoveCreate();
                            }
                        }
                    }
                    
                }                
            }
            else {
                // In the house scene, the house BGM plays first. Item develop then opens once if
                // ButtonActionGoldYes requested it before loading this scene, and its flag is
                // cleared to "N". Otherwise the event popup opens when IntroSceneState is "Y".
                csBGMManager.PlayBGM("BGM_Scott_Holmes_03_Mother_Nature");

                string _show = csPlayerSecure.GetInstance().GetString("ShowItemDevelopState");
                if(_show == "Y") {
                    ButtonActionShowItemDevelop();
                    csPlayerSecure.GetInstance().SetString("ShowItemDevelopState", "N");
                }
                else {
                    string _one = csPlayerSecure.GetInstance().GetString("IntroSceneState");
                    if(_one == "Y") {
                        ButtonActionEventPopup();
                    }
                }
            }
        }
        else if(mIsDragon) {
            // The dragon scene restores only the auto-skill buttons and countdown, the same way as
            // the battle branch.
            string _skillAuto = csPlayerSecure.GetInstance().GetString("SkillAutoState");
            if(_skillAuto == "Y") {
                string _add = csPlayerSecure.GetInstance().GetString("SkillAutoUnityAds");
                if(_add != "Y") {
                    Invoke("AutoSkillTime", 1.0f);
                }
                mAutoSkillOn.SetActive(true);
                mAutoSkillOff.SetActive(false);
            }
            else {
                mAutoSkillOn.SetActive(false);
                mAutoSkillOff.SetActive(true);
            }
        }
        
    }    

    /// <summary>
    /// Marks every hero whose BattleState is "Battle" as "Refresh", using the list index as the
    /// hero index for SetHeroInfo. It then rebuilds the hero buttons if that controller exists.
    /// </summary>
    private void HeroState() {
        List<Dictionary<string, string>> _list = csPlayerInfoManager.GetInstance().GetHeroInfo();
        for(int i=0; i<_list.Count; i++) {
            string _state = _list[i]["BattleState"];
            if(_state == "Battle") {
                csPlayerInfoManager.GetInstance().SetHeroInfo(i, "BattleState", "Refresh");
            }
        }

        if(mHeroButtonController != null) {
            mHeroButtonController.RefreshList();
        }
    }
    /// <summary>
    /// Polling loop: while the timer utility's mUpdate is false, it asks for server time and
    /// re-invokes itself every 10 seconds. Once mUpdate is true, the chain stops.
    /// </summary>
    private void GetServerTime() {        
        if(!csTimerCheckedUtill.GetInstance().mUpdate) {
            csTimerCheckedUtill.GetInstance().GetServerTime();
            Invoke("GetServerTime", 10.0f);
        }
    }

    public void HeroDieTimeSetting() {
        if(mHeroButtonController != null) {
            mHeroButtonController.DieServerTime();
        }
    }

    /// <summary>
    /// The cast requires Google Play Games to be the active Social platform; with any other
    /// platform the cast throws before the leaderboard opens.
    /// </summary>
    public void ButtonActionLeaderBoardOne() {	
		csBGMManager.PlayEffect("Sound_0_01_button1");
		((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
    }

    /// <summary>
    /// Requires a csTutorialFindObject on this same GameObject; otherwise GetComponent returns null
    /// and the forwarded call throws.
    /// </summary>
    public void FindHeirachyTransform(Transform _object, bool _enable, string _tag = "") {
        csTutorialFindObject _find = this.gameObject.GetComponent<csTutorialFindObject>();
        _find.FindHeirachyTransform(_object, _enable, _tag);
    }    

    /// <summary>
    /// Approximates current/max from the string forms of both values, using their digit counts. If
    /// max has more than three digits more than current, the ratio is treated as 0.
    /// </summary>
    public float GetFloatFromBigintegerBase(BigInteger _maxValue, BigInteger _currentValue) {

        int _maxCount = _maxValue.ToString().Length;
        int _currentCount = _currentValue.ToString().Length;
        int _minus = _maxCount - _currentCount;
        if(_minus > 3) {
            return 0.0f;
        }
        else {
            // When max has fewer than five digits, both values are parsed whole: max 1234 and
            // current 617 give 0.5.
            if(_maxCount < 5) {
                return float.Parse(_currentValue.ToString()) / float.Parse(_maxValue.ToString());
            }
            else { 
                // From five digits up, the first two digits of current are divided by the leading
                // (maxCount − currentCount + 2) digits of max, which keeps the scale. For example,
                // max 100000 and current 50000 give 50 / 100 = 0.5. The earlier digit check
                // ensures current has at least two digits here.
                return float.Parse(_currentValue.ToString().Substring(0, 2)) / float.Parse(_maxValue.ToString().Substring(0, (_maxCount - (_currentCount - 2))));
            }            
        }
    }

    /// <summary>
    /// Tells the ad plugin the app has started, then requests a "GameStart" interstitial through
    /// TryToShowTnk.
    /// </summary>
    public void TnkStart() {
        TnkAd.Plugin.Instance.applicationStarted();

        TryToShowTnk("GameStart");
    }

    /// <summary>
    /// Cancels any pending call of itself and schedules EndingLabelAnimation by name two seconds
    /// later; Invoke looks the method up on this component when it fires.
    /// </summary>
    public void TryToShowString() {
        CancelInvoke("TryToShowString");
        Invoke("EndingLabelAnimation", 2.0f);
    }

    //==================== Listener ==============================
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null) {
        // Dispatches popup and button callbacks by tag. "ButtonActionListener" and "MapInfo" read
        // _info["RESULT"], so their callers must pass a dictionary holding that key. Unknown tags
        // fall through and do nothing.
        if(_tag == "ButtonActionListener") {
            string _result = _info["RESULT"];
            // Gold and Gem results only raise the black cover; UnderCoverOff lowers it.
            if(_result == "Gold") {
				mUnderBlackCover.SetActive(true);
            }
			else if(_result == "Gem") {
				mUnderBlackCover.SetActive(true);  
			}                
            else if(_result == "OneDayReward") {
				// Once the one-day reward is accepted, the panel closes and the labels refresh.
				// Next, either the monthly gem pass pays out, or the quit-time reward panel or
				// NickNameCreate follows, after first ending an exhausted pass if there is one.
				csBGMManager.PlayEffect("Sound_0_01_button1");
				mOneDayObj.SetActive(false);
                RefreshCharge();

                string _month = csPlayerSecure.GetInstance().GetString("GemMonthState");
                // The monthly pass pays only while three conditions hold: GemMonthState is "Y",
                // GetMonthGemState is not yet "Y", and the remaining count stored as "Count_N" is
                // above zero. An empty count is read as 0.
                if(_month == "Y") { 
                    string _get = csPlayerSecure.GetInstance().GetString("GetMonthGemState");
                    if(_get != "Y") {
                        string _countString = csPlayerSecure.GetInstance().GetString("GemMonthCount");
                        _countString = _countString.Replace("Count_", string.Empty);
                        if(_countString == string.Empty) {
                            _countString = "0";
                        }
                        int _count = int.Parse(_countString);
                        if(_count > 0) {
                            string _date = csPlayerSecure.GetInstance().GetString("GemMonthBuyDate");
                            // When no buy date is stored, it is rebuilt from the "year-month-day"
                            // server time as day − (14 − count), wrapping into a 30-day month. For
                            // example, count 10 on day 20 gives day 16, while count 10 on day 3
                            // gives 4 − 3 = 1 and so day 29. The month part is copied unchanged.
                            if(_date == string.Empty) {
                                string _server = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_SERVER_TIME");
                                string[] _time = _server.Split('-');
                                int _month_1 = int.Parse(_time[1]);
                                int _day = int.Parse(_time[2]);
                                int _buyDay = 14 - _count;
                                if(_day > _buyDay) {
                                    _day -= _buyDay;
                                }
                                else {
                                    _buyDay -= _day;
                                    _day = 30 - _buyDay;
                                }
                                csPlayerSecure.GetInstance().SetString("GemMonthBuyDate", _time[0] + "-" + _time[1] + "-" + _day);
                            }

                            // Pays one installment: the count drops by one, 100 CurrentGem are
                            // added, the claim flag is set, GetMonthCount goes up by one and the
                            // labels refresh.
                            _count -= 1;
                            csPlayerSecure.GetInstance().SetString("GemMonthCount", "Count_" + _count);
                            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);
                            csPlayerSecure.GetInstance().SetString("GetMonthGemState", "Y");
                            csCashItemInfoManager.GetInstance().AddItemCount("GetMonthCount", "1", false);
                            RefreshCharge();

                            // The popup's [VALUE] placeholder gets the installments left after
                            // this payout. mIsMonth and mMainController are set on the popup
                            // before SettingPopup.
                            GameObject _panel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DailyDiaPanel", string.Empty);
                            _panel.transform.parent = mAnchor_Center;
                            _panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            _panel.transform.position = Vector3.zero;

                            string _descedn = LO.UILabelString("Text_1_297");
                            _descedn = _descedn.Replace("[VALUE]", _count.ToString());
                            _panel.GetComponent<csGoodsGetPopup>().mIsMonth = true;
                            _panel.GetComponent<csGoodsGetPopup>().mMainController = this;
                            _panel.GetComponent<csGoodsGetPopup>().SettingPopup(LO.UILabelString("Text_1_295"), LO.UILabelString("Text_1_296"), _descedn, 
                                LO.UILabelString("Text_1_298"), "100", "Ui_Icon_Dia");
                        }
                        else {
                            // Pass exhausted: the state, remaining count and GetMonthCount are
                            // reset. The same quit-reward-or-nickname step as in the other
                            // branches then runs.
                            csPlayerSecure.GetInstance().SetString("GemMonthState", "N");
                            csPlayerSecure.GetInstance().SetString("GemMonthCount", "Count_0");
                            csCashItemInfoManager.GetInstance().SetItemCount("GetMonthCount", "0");

                            // QuitRewardState "Y" opens the time reward panel with this controller
                            // attached; otherwise NickNameCreate decides between the nickname and
                            // rank reward prompts. This step repeats in all three non-payout
                            // branches.
                            string _state = csPlayerSecure.GetInstance().GetString("QuitRewardState");
                            if(_state == "Y") {
                                GameObject _rewardObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TimeRewardPanel", string.Empty);
                                _rewardObj.transform.parent = mAnchor_Center;
                                _rewardObj.transform.position = Vector3.zero;
                                _rewardObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                                _rewardObj.GetComponent<csTimeRewardPopup>().mMainController = this;
                            }
                            else {
                                NickNameCreate();
                            }                            
                        }
                    }
                    else {
                        string _state = csPlayerSecure.GetInstance().GetString("QuitRewardState");
                        if(_state == "Y") {
                            GameObject _rewardObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TimeRewardPanel", string.Empty);
                            _rewardObj.transform.parent = mAnchor_Center;
                            _rewardObj.transform.position = Vector3.zero;
                            _rewardObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            _rewardObj.GetComponent<csTimeRewardPopup>().mMainController = this;
                        }
                        else {
                            NickNameCreate();
                        }
                    }
                }
                else {
                    string _state = csPlayerSecure.GetInstance().GetString("QuitRewardState");
                    if(_state == "Y") {
                        GameObject _rewardObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TimeRewardPanel", string.Empty);
                        _rewardObj.transform.parent = mAnchor_Center;
                        _rewardObj.transform.position = Vector3.zero;
                        _rewardObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        _rewardObj.GetComponent<csTimeRewardPopup>().mMainController = this;
                    }
                    else {
                        NickNameCreate();
                    }
                }
            }         
        }
        else if(_tag == "UnityAddGoldYes") {
            csPlayerSecure.GetInstance().SetString("UnityAddState", "Gold");
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }        
        else if(_tag == "UnityAddGoldNo") {

        }
        else if(_tag == "UnityAddHonorYes") {
            mPopupState = false;
            csPlayerSecure.GetInstance().SetString("UnityAddState", "Honor");
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if(_tag == "UnityAddHonorYes_NoHave") {
            // The _NoHave tags come from prompts built when no ad was ready. This one stores the
            // kind and pays out through UnityAddEnd directly, without an ad.
            mPopupState = false;
            csPlayerSecure.GetInstance().SetString("UnityAddState", "Honor");
            UnityAddEnd();
        }
        else if(_tag == "UnityAddHonorNo") {
            mPopupState = false;
        }
        else if(_tag == "UnityAddSkillYes") {
            mPopupState = false;
            csPlayerSecure.GetInstance().SetString("UnityAddState", "Skill");
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if(_tag == "UnityAddSkillYes_NoHave") {
            // Without a ready ad, auto skill is switched on directly through AutoSkillUnityAdsOn,
            // skipping UnityAddEnd.
            mPopupState = false;
            AutoSkillUnityAdsOn();
        }
        else if(_tag == "UnityAddSkillNo") {
            mPopupState = false;
        }
        else if(_tag == "UnityAddArbeitCount") {
            // Both arbeit paths spend one AddArbeitCountChargeCount before the reward. The plain
            // tag then shows an ad; the _NoHave tag pays out at once.
            csPlayerSecure.GetInstance().SetString("UnityAddState", "ArbeitCount");
            csCashItemInfoManager.GetInstance().SubItemCount("AddArbeitCountChargeCount", "1", false);
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if(_tag == "UnityAddArbeitCount_NoHave") {
            csPlayerSecure.GetInstance().SetString("UnityAddState", "ArbeitCount");
            csCashItemInfoManager.GetInstance().SubItemCount("AddArbeitCountChargeCount", "1", false);
            UnityAddEnd();
        }
        else if(_tag == "ButtonActionGoldYes") {
            // Flags the house scene to open item develop on arrival and marks the house mode that
            // Awake reads, then loads SceneHouse.
            csPlayerSecure.GetInstance().SetString("ShowItemDevelopState", "Y");
            csPlayerSecure.GetInstance().SetString("HouseState", "Y");
            UnityEngine.SceneManagement.SceneManager.LoadScene("SceneHouse");
        }
        else if(_tag == "BetteryEmpty") {
            // BetteryEmpty and IPhone_UserCode both just close the message popup.
            mMessagePopup.gameObject.SetActive(false);
        }
        else if(_tag == "IPhone_UserCode") {
            mMessagePopup.gameObject.SetActive(false);
        }
        else if(_tag == "MapInfo") {
            // Opens the map info popup for the value carried in RESULT.
            string _result = _info["RESULT"];
            mPopupController.CreateMapInfoPopup(_result);
        }
        
    }

    /// <summary>
    /// Runs only when a cloud unique key exists. A nickname that is empty, "-" or "NoName" brings
    /// up the nickname panel. Otherwise, a RankEndState of "Y" shows the rank reward panel. Either
    /// panel sets mPopupState.
    /// </summary>
    void NickNameCreate() {
        string _key = csStringUtill.GetUniqueKeyCloud();

        if(_key != string.Empty) {
            string _fbName = csPlayerSecure.GetInstance().GetString("UserNickName");
            if(_fbName == string.Empty || _fbName == "-" || _fbName == "NoName") {
                mPopupState = true;
                GameObject _panel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
                _panel.transform.parent = mAnchor_Center;
                _panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                _panel.transform.localPosition = Vector3.zero;
                _panel.GetComponent<csNickNameCreateController>().mMainController = this;
            }
            else {
                string _end = csPlayerSecure.GetInstance().GetString("RankEndState");
                if(_end == "Y") {
                    mPopupState = true;
                    GameObject _panel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel", string.Empty);
                    _panel.transform.parent = mAnchor_Center;
                    _panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    _panel.transform.localPosition = Vector3.zero;
                    _panel.GetComponent<csRankRewardController>().mMainController = this;
                    _panel.GetComponent<csRankRewardController>().ShowRankReward();
                }
            }
            
        }
    }

    /// <summary>
    /// Index 0 of the auto popup's on/off object lists is switched here; index 1 is switched in the
    /// HeroSpeedUp payout of UnityAddEnd.
    /// </summary>
    public void AutoSkillUnityAdsOn() {
        if(mPopupController.mAutoPopupControlelr != null) {
            mPopupController.mAutoPopupControlelr.mOnObjList[0].SetActive(true);
            mPopupController.mAutoPopupControlelr.mOffObjList[0].SetActive(false);
        }

        // Enables the auto-skill button on at most the first three heroes of the battle list. The
        // count check handles shorter lists.
        for(int i = 0; i < 3; i++) {
            if(mEnemyCreateController != null && mEnemyCreateController.mHeroObj.Count > i) {
                mEnemyCreateController.mHeroObj[i].GetComponent<csHeroBase>().SkillAutobuttonActive();
            }
        }

        // Stores the on state, then starts the one-second AutoSkillTime countdown.
        csPlayerSecure.GetInstance().SetString("SkillAutoState", "Y");
        Invoke("AutoSkillTime", 1.0f);
    }

    /// <summary>
    /// Remaining auto-skill seconds are stored in "AutoSkillTime" as "Time_N" (1800 when empty) and
    /// saved every tick, so a restart resumes where it stopped. With 1800 stored, a tick saves 1799
    /// and reschedules while SkillAutoState is "Y". If the state was turned off elsewhere, the
    /// counter goes back to 1800 and the chain ends. Reaching 0 calls AutoSkillOff.
    /// </summary>
    void AutoSkillTime() {
        string _autoTime = csPlayerSecure.GetInstance().GetString("AutoSkillTime");
        _autoTime = _autoTime.Replace("Time_", string.Empty);
        if(_autoTime == string.Empty) {
            _autoTime = "1800";
        }
        int _time = int.Parse(_autoTime);
        _time -= 1;
        csPlayerSecure.GetInstance().SetString("AutoSkillTime", "Time_" + _time.ToString());
        if(_time > 0) {
            string _autoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
            if(_autoState == "Y") {
                Invoke("AutoSkillTime", 1.0f);
            }
            else {
                csPlayerSecure.GetInstance().SetString("AutoSkillTime", "Time_1800");
            }
        }
        else {
            AutoSkillOff();
        }        
    }

	/// <summary>
	/// Applies the state to every non-null hero. It then starts the HeroSpeedTime ticker if the
	/// stored state is "Y" and HeroSpeedUpState_Always is not, leaving an existing ticker alone.
	/// mSpeedIcon is activated whatever _state is, which is why HeroSpeedUpTimeOut hides it
	/// afterwards.
	/// </summary>
	public void RefreshHeroSpeedUp(bool _state){
		if(mEnemyCreateController != null){
			List<GameObject> _heros = mEnemyCreateController.mHeroObj;
			for(int i = 0; i < _heros.Count; i++){
				if(_heros[i] != null){   
					_heros[i].GetComponent<csHeroBase>().RefreshSpeedUp(_state);
				}
			}	
        }

		string _heroSpeedUpState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
		if(_heroSpeedUpState == "Y"){
			string _speedTime_1800 = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState_Always");
			if(_speedTime_1800 != "Y"){
				if(!IsInvoking("HeroSpeedTime")){
					Invoke("HeroSpeedTime", 1.0f);
				}
			}
		}
		if(mSpeedIcon != null){
			mSpeedIcon.SetActive(true);
		}
	}

	/// <summary>
	/// Counts elapsed speed-up seconds in HeroSpeedUpIngTime (0 when empty) against the limit in
	/// HeroSpeedUpTime, which must hold a number once "Time_" is stripped. With a 1200 limit, ticks
	/// raise elapsed from 0 to 1200, and the tick after that times out.
	/// </summary>
	public void HeroSpeedTime(){
		string _timeString_ing = string.Empty;
		_timeString_ing = csPlayerSecure.GetInstance().GetString("HeroSpeedUpIngTime");
		_timeString_ing = _timeString_ing.Replace("Time_", string.Empty);
		if(_timeString_ing == string.Empty) {
			_timeString_ing = "0";
		}
		int _intTimeIng = int.Parse(_timeString_ing);

		string _speedTime = csPlayerSecure.GetInstance().GetString("HeroSpeedUpTime");
		_speedTime = _speedTime.Replace("Time_", string.Empty);
		int _speedState = int.Parse(_speedTime);
		if(_intTimeIng >= _speedState){
			HeroSpeedUpTimeOut();
		}
		else{
			_intTimeIng += 1;
			csPlayerSecure.GetInstance().SetString("HeroSpeedUpIngTime", "Time_"+_intTimeIng.ToString());
			if(!IsInvoking("HeroSpeedTime")){
				Invoke("HeroSpeedTime", 1.0f);
			}
		}
	}

	/// <summary>
	/// Clears the stored state before calling RefreshHeroSpeedUp(false), so that call does not
	/// restart the ticker. Because that call also activates mSpeedIcon, the icon is hidden only
	/// after it.
	/// </summary>
	public void HeroSpeedUpTimeOut(){
		csPlayerSecure.GetInstance().SetString("HeroSpeedUpIngTime", "Time_0");
		csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "N");
		csPlayerSecure.GetInstance().SetString("EventSlot_1", "N");
		csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_0");
        RefreshHeroSpeedUp(false);
        
        mSpeedIcon.SetActive(false);
        if(IsInvoking("HeroSpeedTime")) {
            CancelInvoke("HeroSpeedTime");
        }
	}

    /// <summary>
    /// Stores a chest if a slot is free and returns true; otherwise it shows a full-storage message
    /// and returns false. Extra AddBox slots are tried first, but only when GetIncentiveState_12 is
    /// "Y" and there are fewer AddBox entries than OpenAddBoxSlotCount (1 when empty).
    /// </summary>
    public bool BoxGet(GameObject _object, string _class, int _map, string _mapName, bool _noTime = false) {
        string _add = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
        _add = _add.Replace("Count_", string.Empty);
        if(_add == string.Empty) {
            _add = "1";
        }
        int _addSlot = int.Parse(_add);
        int _currentAddCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
        string _type = string.Empty;
        if(_addSlot > _currentAddCount) {
            string _incentive = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
            if(_incentive == "Y") {
                _type = "AddBox";
            }
        }

        if(_type == string.Empty) {
            // Otherwise the chest goes to regular storage if boxes plus items are below the hero
            // item slot count. For example, "Count_6" with 2 boxes and 3 items gives 6 > 5, so
            // "Box". This count has no empty default and must be numeric.
            string _slot = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            _slot = _slot.Replace("Count_", string.Empty);
            int _itemSlot = int.Parse(_slot);
            int _currentCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
            int _itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
            if(_itemSlot > _currentCount + _itemCount) {
                _type = "Box";
            }
        }        

        if(_type != string.Empty) {
            if(_object != null) {
                _object.GetComponent<csChestButtonSetting>().mAnim.SetTrigger("Get");
            }

            // SettingImage returns [bottom sprite, top sprite, key suffix]. _class must be one it
            // knows, because an unknown class yields an empty list and the indexing below fails.
            // Map 12 with "PVP" builds the key "Box_12_1".
            List<string> _imageList = SettingImage(_class);

            Dictionary<string, string> _saveBoxInfo = new Dictionary<string, string>();
            Debug.Log("BoxGet Key == Box_" + _map + _imageList[2]);
            _saveBoxInfo.Add("Key", "Box_" + _map + _imageList[2]);
            _saveBoxInfo.Add("Top", _imageList[1]);
            _saveBoxInfo.Add("Bottom", _imageList[0]);
            // New entries start with StartServerTime and OpenIngTime at "0" and OpenBoxPushIndex
            // at "100".
            _saveBoxInfo.Add("StartServerTime", "0");
            _saveBoxInfo.Add("OpenIngTime", "0");
            _saveBoxInfo.Add("OpenBoxPushIndex", "100");

            // J_E, J_D and PVP chests always skip the timer, whatever _noTime was.
            if(_class == "J_E" || _class == "J_D" || _class == "PVP") {
                _noTime = true;
            }
            if(!_noTime) {
                Debug.Log("Box Time Setting");
                // With Item_10 owned, its chance is Value + (level − 1) × Value_Add percent. A
                // roll from 0 to 100 at or under that chance makes the chest open instantly
                // (EndTime "0"). For example, Value 5, Value_Add 1 and level 3 give 7%.
                string _box10 = csCashItemInfoManager.GetInstance().GetItemCount("Item_10_Level");
                if(_box10 != "0") {
                    int _level = int.Parse(_box10);
                    float _valueGame = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_10", "Value"));
                    float _valueAdd = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_10", "Value_Add"));
                    _valueGame += (_level - 1) * _valueAdd;
                    float _rate = UnityEngine.Random.Range(0.0f, 100.0f);
                    if(_rate <= _valueGame) {
                        _saveBoxInfo.Add("EndTime", "0");
                    }
                    else {
                        // Otherwise EndTime is the class's wait in seconds: C 60, B 300, A 1800, S
                        // 6000, and every other listed class 7200. A class in none of these lists,
                        // such as D_E, gets no EndTime entry.
                        if(_class == "C") {
                            _saveBoxInfo.Add("EndTime", "60");
                        }
                        else if(_class == "B") {
                            _saveBoxInfo.Add("EndTime", "300");
                        }
                        else if(_class == "A") {
                            _saveBoxInfo.Add("EndTime", "1800");
                        }
                        else if(_class == "S") {
                            _saveBoxInfo.Add("EndTime", "6000");
                        }
                        else if(_class == "SS") {
                            _saveBoxInfo.Add("EndTime", "7200");
                        }
                        else if(_class == "W") {
                            _saveBoxInfo.Add("EndTime", "7200");
                        }
                        else if(_class == "X") {
                            _saveBoxInfo.Add("EndTime", "7200");
                        }
                        else if(_class == "XX") {
                            _saveBoxInfo.Add("EndTime", "7200");
                        }
                        else if(_class == "Y") {
                            _saveBoxInfo.Add("EndTime", "7200");
                        }
						else if(_class == "Q") {
							_saveBoxInfo.Add("EndTime", "7200");
						}
						else if(_class == "D_R" || _class == "D_B" || _class == "D_W" || _class == "D_G" || _class == "DDR" || _class == "J_E" || _class == "J_D") {
							_saveBoxInfo.Add("EndTime", "7200");
						}
					}
                }
                else {
                    // Same class table as above, used when Item_10 is not owned.
                    if(_class == "C") {
                        _saveBoxInfo.Add("EndTime", "60");
                    }
                    else if(_class == "B") {
                        _saveBoxInfo.Add("EndTime", "300");
                    }
                    else if(_class == "A") {
                        _saveBoxInfo.Add("EndTime", "1800");
                    }
                    else if(_class == "S") {
                        _saveBoxInfo.Add("EndTime", "6000");
                    }
                    else if(_class == "SS") {
                        _saveBoxInfo.Add("EndTime", "7200");
                    }
                    else if(_class == "W") {
                        _saveBoxInfo.Add("EndTime", "7200");
                    }
                    else if(_class == "X") {
                        _saveBoxInfo.Add("EndTime", "7200");
                    }
                    else if(_class == "XX") {
                        _saveBoxInfo.Add("EndTime", "7200");
                    }
					else if(_class == "Y") {
						_saveBoxInfo.Add("EndTime", "7200");
					}
					else if(_class == "Q") {
						_saveBoxInfo.Add("EndTime", "7200");
					}
					else if(_class == "D_R" || _class == "D_B" || _class == "D_W" || _class == "D_G" || _class == "DDR" || _class == "J_E" || _class == "J_D") {
						_saveBoxInfo.Add("EndTime", "7200");
					}
				}
            }
            else {
                // Untimed chests are ready at once.
                _saveBoxInfo.Add("EndTime", "0");
            }
            Debug.Log("BoxTimeSetting End");

            string _chestAuto = csPlayerSecure.GetInstance().GetString("BoxAutoOpenState");
            // With auto open on, the chest starts opening now: OpenState is "Ing", and
            // StartServerTime is the current time when that is known (above zero). Otherwise the
            // chest waits as "Ready".
            if(_chestAuto == "Y") {
                _saveBoxInfo.Add("OpenState", "Ing");
                int _time = csTimerCheckedUtill.GetInstance().GetTime();
                if(_time > 0) {
                    _saveBoxInfo["StartServerTime"] = _time.ToString();
                }
            }
            else {
                _saveBoxInfo.Add("OpenState", "Ready");
            }
            
            _saveBoxInfo.Add("Name", _mapName);
            _saveBoxInfo.Add("Class", _class);
            // Saves the entry under the chosen type and refreshes the item list. The item tab is
            // marked as new unless tab 1 is already selected.
            csGameInfoController.GetInstance().AddItemInfo(_type, _saveBoxInfo, false);
            if(mItemButtonController != null) {
                mItemButtonController.RefreshList();
            }

            if(mBottomTapController.mSelectIndex != 1 && mTapItemNewObj != null) {
                mTapItemNewObj.SetActive(true);
            }

            Debug.Log("BoxGet End");
            return true;
        }
        else {
            ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
            return false;
        }        
    }

    /// <summary>
    /// Maps a chest class to [bottom sprite, top sprite, key suffix]. Several classes share sprites
    /// or suffixes (Q reuses Y's sprites with suffix _5, and DDR reuses R's sprites), so the key
    /// alone does not identify the class; BoxGet saves the class separately. Unknown classes return
    /// an empty list.
    /// </summary>
    List<string> SettingImage(string _class)
    {
        List<string> _list = new List<string>();

 
        if (_class == "C")
        {

            _list.Add("box_D_1");
            _list.Add("box_D_2");
            _list.Add("_1");
        }
        else if (_class == "B")
        {
            _list.Add("box_C_1");
            _list.Add("box_C_2");
            _list.Add("_2");
        }
        else if (_class == "A")
        {
            _list.Add("box_B_1");
            _list.Add("box_B_2");
            _list.Add("_3");
        }
        else if (_class == "S")
        {
            _list.Add("box_A_1");
            _list.Add("box_A_2");
            _list.Add("_4");
        }
        else if (_class == "SS")
        {
            _list.Add("box_S_1");
            _list.Add("box_S_2");
            _list.Add("_5");
        }
        else if (_class == "W")
        {
            _list.Add("box_W_1");
            _list.Add("box_W_2");
            _list.Add("_5");
        }
        else if (_class == "X")
        {
            _list.Add("box_X_1");
            _list.Add("box_X_2");
            _list.Add("_5");
        }
        else if (_class == "XX")
        {
            _list.Add("box_XX_1");
            _list.Add("box_XX_2");
            _list.Add("_6");
        }
        else if (_class == "Y")
        {
            _list.Add("box_Y_1");
            _list.Add("box_Y_2");
            _list.Add("_7");
        }
        else if (_class == "Q")
        {
            _list.Add("box_Y_1");
            _list.Add("box_Y_2");
            _list.Add("_5");
        }
        else if (_class == "D_R")
        {
            _list.Add("box_R_1");
            _list.Add("box_R_2");
            _list.Add("_1");
        }
        else if (_class == "D_B")
        {
            _list.Add("box_DB_1");
            _list.Add("box_DB_2");
            _list.Add("_2");
        }
        else if (_class == "D_G")
        {
            _list.Add("box_G_1");
            _list.Add("box_G_2");
            _list.Add("_3");
        }
        else if (_class == "D_W")
        {
            _list.Add("box_DW_1");
            _list.Add("box_DW_2");
            _list.Add("_4");
        }
        else if (_class == "DDR")
        {
            _list.Add("box_R_1");
            _list.Add("box_R_2");
            _list.Add("_6");
        }
        else if (_class == "D_E")
        {
            _list.Add("box_A_1");
            _list.Add("box_A_2");
            _list.Add("_7");
        }
        else if (_class == "J_E")
        {
            _list.Add("box_J_1");
            _list.Add("box_J_2");
            _list.Add("_1");
        }
        else if (_class == "J_D")
        {
            _list.Add("box_J_1");
            _list.Add("box_J_2");
            _list.Add("_2");
        }
        else if (_class == "PVP")
        {
            _list.Add("box_P_1");
            _list.Add("box_P_2");
            _list.Add("_1");
        }
        return _list;     
    }

    /// <summary>
    /// Needs mEnemyCreateController; unlike HeroDie, it does not check it for null.
    /// </summary>
    public void EnemyDie(GameObject _object) {
        mEnemyCreateController.EnemyDie(_object);
    }

    /// <summary>
    /// Forwards to the first non-null of the enemy, wanted and dragon controllers, then refreshes
    /// the hero buttons.
    /// </summary>
    public void HeroDie(GameObject _obj) {
        if(mEnemyCreateController != null) {
            mEnemyCreateController.HeroDie(_obj);
        }
        else if(mWantedController != null) {
            mWantedController.HeroDie(_obj);
        }
        else if(mDragonController != null) {
            mDragonController.HeroDie(_obj, _obj.GetComponent<csHeroBase>());
        }

        if(mHeroButtonController != null) {
            mHeroButtonController.RefreshList();
        }

        // The all-dead check runs only on the battle map. The loop stops at the first hero not in
        // "Die", so _dieHero ends true only when every hero is dead, and false for an empty list.
        // mIsDavilStage stages never show the popup.
        if(mEnemyCreateController != null) {

            bool _dieHero = false;
            List<Dictionary<string, string>> _heroList = csPlayerInfoManager.GetInstance().GetHeroInfo();
            for(int i = 0; i < _heroList.Count; i++) {
                if(_heroList[i]["BattleState"] == "Die") {
                    _dieHero = true;
                }
                else {
                    _dieHero = false;
                    break;
                }
            }
            
            if(_dieHero && !mEnemyCreateController.mIsDavilStage) {
                mPopupController.AllDiePopupCreate();
            }
        }
    }

    /// <summary>
    /// Assumes mListButton has at least GetHeroCount entries. Each button respawns its hero, then
    /// the list is refreshed.
    /// </summary>
    public void AllHeroRespawn(){
		int _heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
		for(int i=0; i<_heroCount; i++){
			mHeroButtonController.mListButton[i].AllRespawn();
		}
		mHeroButtonController.RefreshList();
	}

	/// <summary>
	/// Maps below 7 open the gold box upgrade popup, and later maps show a message. Without an
	/// enemy controller, nothing happens.
	/// </summary>
	public void ButtonActionGoldPlus(){
        
		if(mEnemyCreateController != null)
        {
            if(mEnemyCreateController.mMapNumber < 7)
            {
                mPopupController.GoldBoxUpgradePopupCreate();
            }
            else
            {
                ShowSysMessage(LO.UILabelString("Text_1_259"), 3.0f);
            }
		}
	}

	public void ButtonActionGemPlus(){	
        ButtonActionShowShop();
	}

	/// <summary>
	/// Opens the honor ad prompt except on maps 7 and 12; without an enemy controller the map reads
	/// as 0, which is allowed. The remaining honor ad count (3 when empty) is shown as "(n / 3 )".
	/// </summary>
	public void ButtonActionHonorPlus(){
		int _map = 0;
		if(mEnemyCreateController != null){
			_map = mEnemyCreateController.mMapNumber;
		}
		if(_map != 7 && _map != 12)
        {
            mPopupState = true;
            GameObject _panel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/AddGetPanel", string.Empty);
            _panel.transform.parent = mAnchor_Center;
            _panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _panel.transform.position = Vector3.zero;

            string _countSave = csPlayerSecure.GetInstance().GetString("UnityAddHonorCount");
            _countSave = _countSave.Replace("Count_", string.Empty);
            if(_countSave == string.Empty) {
                _countSave = "3";
            }
            int _count = int.Parse(_countSave);
            string _description = LO.UILabelString("Text_1_193");
            _description = _description.Replace("[VALUE]", LO.UILabelString("Text_1_211"));
            _countSave = LO.UILabelString("Text_1_60") + " (" + _countSave + " / 3 )";

            // The new panel takes the first empty slot of the popup controller's three base slots.
            // If all three are full, it is shown but not registered.
            if(mPopupController.mPopupBase_1 == null)
            {
                mPopupController.mPopupBase_1 = _panel.GetComponent<csUnityAddGetItemPopup>();
            }
            else if(mPopupController.mPopupBase_2 == null)
            {
                mPopupController.mPopupBase_2 = _panel.GetComponent<csUnityAddGetItemPopup>();
            }
            else if(mPopupController.mPopupBase_3 == null)
            {
                mPopupController.mPopupBase_3 = _panel.GetComponent<csUnityAddGetItemPopup>();
            }

            string _ok = LO.UILabelString("Text_1_224");
            // The final flag is true exactly when no honor ads remain (count ≤ 0), in both
            // branches. The _NoHave yes-tag is used only when no ad is ready and some remain, so
            // the reward is paid without an ad.
            bool _readyUnityAD = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
            if(_readyUnityAD) {
                if(_count <= 0) {
                    _panel.GetComponent<csUnityAddGetItemPopup>().ShowPopup(this, _description, _ok, "Ui_Icon_Badge", _countSave, "UnityAddHonorYes", "UnityAddHonorNo", "50 ~ 300", true);
                }
                else {
                    _panel.GetComponent<csUnityAddGetItemPopup>().ShowPopup(this, _description, _ok, "Ui_Icon_Badge", _countSave, "UnityAddHonorYes", "UnityAddHonorNo", "50 ~ 300", false);
                }
            }
            else {
                if(_count > 0) {
                    _panel.GetComponent<csUnityAddGetItemPopup>().ShowPopup(this, _description, _ok, "Ui_Icon_Badge", _countSave, "UnityAddHonorYes_NoHave", "UnityAddHonorNo", "50 ~ 300", false);
                }
                else {
                    _panel.GetComponent<csUnityAddGetItemPopup>().ShowPopup(this, _description, _ok, "Ui_Icon_Badge", _countSave, "UnityAddHonorYes", "UnityAddHonorNo", "50 ~ 300", true);
                }
            }

        }
		else
		{
			ShowSysMessage(LO.UILabelString("Text_1_384"), 3.0f);
        }

	}

    public void ButtonActionEventPopup() {
        mPopupController.EventPopupCreate();
    }

    /// <summary>
    /// Pays out the reward kind stored in UnityAddState, either after an ad or directly from a
    /// _NoHave prompt. It first refreshes the server time and clears UnityAdsViewState to "N",
    /// which OnApplicationPause checks after a long absence.
    /// </summary>
    public void UnityAddEnd() {
        csTimerCheckedUtill.GetInstance().GetServerTime();
        string _unityAdd = csPlayerSecure.GetInstance().GetString("UnityAddState");
        csPlayerSecure.GetInstance().SetString("UnityAdsViewState", "N");

        // Gold: the remaining count (5 when empty) drops by one, and 1000–4000 gold is added,
        // because Random.Range excludes its integer max of 4001. A first use shows "( 4 / 5 )".
        if(_unityAdd == "Gold") {
            string _countSave = csPlayerSecure.GetInstance().GetString("UnityAddGoldCount");
            _countSave = _countSave.Replace("Count_", string.Empty);
            if(_countSave == string.Empty) {
                _countSave = "5";
            }
            int _count = int.Parse(_countSave);
            _count -= 1;
            csPlayerSecure.GetInstance().SetString("UnityAddGoldCount", "Count_" + _count.ToString());
            int _gold = UnityEngine.Random.Range(1000, 4001);

            GameObject _panel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DailyDiaPanel", string.Empty);
            _panel.transform.parent = mAnchor_Center;
            _panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _panel.transform.position = Vector3.zero;

            _panel.GetComponent<csGoodsGetPopup>().SettingPopup(LO.UILabelString("Text_1_194"), LO.UILabelString("Text_1_195") + "   :", "( " + _count + " / 5 )", 
                LO.UILabelString("Text_1_196") + "   :", _gold.ToString(), "Ui_Icon_Gold");
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", _gold.ToString(), false);
            RefreshCharge();
        }
        else if(_unityAdd == "Honor") {
            // Honor: the same pattern, with 3 uses and 50–300 honor.
            string _countSave = csPlayerSecure.GetInstance().GetString("UnityAddHonorCount");
            _countSave = _countSave.Replace("Count_", string.Empty);
            if(_countSave == string.Empty) {
                _countSave = "3";
            }
            int _count = int.Parse(_countSave);
            _count -= 1;
            csPlayerSecure.GetInstance().SetString("UnityAddHonorCount", "Count_" + _count.ToString());
            int _gold = UnityEngine.Random.Range(50, 301);

            GameObject _panel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DailyDiaPanel", string.Empty);
            _panel.transform.parent = mAnchor_Center;
            _panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _panel.transform.position = Vector3.zero;

            _panel.GetComponent<csGoodsGetPopup>().SettingPopup(LO.UILabelString("Text_1_197"), LO.UILabelString("Text_1_195") + "   :", "( " + _count + " / 3 )", 
                LO.UILabelString("Text_1_198") + "   :", _gold.ToString(), "Ui_Icon_Badge");
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", _gold.ToString(), false);
            RefreshCharge();

        }
        else if(_unityAdd == "BoxOpen") {
            // Box opening: the remaining uses (10 when empty) drop by one. The stored list index
            // and box type then pick the button whose UnityAddEnd finishes the opening. AddBox
            // buttons are reached only while the add box popup exists.
            string _countSave = csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenCount");
            _countSave = _countSave.Replace("Count_", string.Empty);
            if(_countSave == string.Empty) {
                _countSave = "10";
            }
            int _count = int.Parse(_countSave);
            _count -= 1;
            csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenCount", "Count_" + _count.ToString());

            string _indexString = csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenListIndex");
            _indexString = _indexString.Replace("Index_", string.Empty);
            int _index = int.Parse(_indexString);

            string _type = csPlayerSecure.GetInstance().GetString("UnityAddBoxType");
            if(_type == "Box") {
                mItemButtonController.mListButton[_index].UnityAddEnd();
            }
            else if(_type == "AddBox") {
                csAddBoxPopupController _add = mPopupController.mAddBoxPopupController;
                if(_add != null) {
                    _add.mListButton[_index].UnityAddEnd();
                }
            }
        }
        else if(_unityAdd == "AllRespawn") {
            // AllRespawn revives every hero; the Respawn kind below revives only the one at
            // UnityAddRespawnIndex, if the hero button controller exists.
            AllHeroRespawn();
        }
        else if(_unityAdd == "Skill") {
            mAutoSkillOn.SetActive(true);
            mAutoSkillOff.SetActive(false);

            AutoSkillUnityAdsOn();
        }
        else if(_unityAdd == "Respawn") {
            string _indexString = csPlayerSecure.GetInstance().GetString("UnityAddRespawnIndex");
            _indexString = _indexString.Replace("Index_", string.Empty);
            int _index = int.Parse(_indexString);

            if(mHeroButtonController != null) {
                mHeroButtonController.mListButton[_index].AllRespawn();
            }
        }
        else if(_unityAdd == "ArbeitCount") {
            // Arbeit: Arbeit_Count_<index> is set to the stored charge count, and a village popup
            // in base slot 1 is refreshed if present. The arbeit list is then rebuilt from the
            // house hero list, so this kind needs both house controllers.
            string _index = csPlayerSecure.GetInstance().GetString("ArbeitChargeIndex");
            _index = _index.Replace("Index_", string.Empty);

            string _chargeCount = csPlayerSecure.GetInstance().GetString("ArbeitChargeCount");
            _chargeCount = _chargeCount.Replace("Count_", string.Empty);

            csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_" + _index, _chargeCount);
            if(mPopupController.mPopupBase_1 != null) {
                csVillageController _control = mPopupController.mPopupBase_1.GetComponent<csVillageController>();
                if(_control != null) {
                    _control.RefreshList();
                }
            }
            mArbeitController.RefreshArbeit(mHouseController.mHouseHeroList);
        }
        else if(_unityAdd == "HeroSpeedUp"){
			// The state and the 1200-second limit are stored before RefreshHeroSpeedUp(true),
			// which needs the state to be "Y" to start the HeroSpeedTime ticker. EventSlot_1, the
			// shop event list and index 1 of the auto popup are updated afterwards.
			csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
			csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200");
			RefreshHeroSpeedUp(true);
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            if(mPopupController.mShopController != null) {
                mPopupController.mShopController.mEventPopupController.RefreshList();
            }

            if(mPopupController.mAutoPopupControlelr != null) {
                mPopupController.mAutoPopupControlelr.mOnObjList[1].SetActive(true);
                mPopupController.mAutoPopupControlelr.mOffObjList[1].SetActive(false);
            }
        }
    }

	public void ButtonActionShowOptionPopup() {
        mPopupController.OptionPopupCreate();
    }

    public void ButtonActionShowQuestPopup() {
        mPopupController.QuestPopupCreate();
    }

    public void ButtonActionShowItemDevelop() {
        mPopupController.ItemDevelopPopupCreate();
    }

    public void ButtonActionShowArbeit() {
        mPopupController.ArbeitPopupCreate();
    }

    

    /// <summary>
    /// Coroutine that loads SceneBattle asynchronously and yields once per frame until the load
    /// completes; MovePlayScene below loads the same scene synchronously.
    /// </summary>
    IEnumerator LoadBattleScene() {
        UnityEngine.AsyncOperation async = Application.LoadLevelAsync("SceneBattle");
        while(!async.isDone) {
            yield return true;
        }
    }

    public void MovePlayScene() {
        Application.LoadLevel("SceneBattle");
    }

    /// <summary>
    /// Gives the ad plugin the unique user key and calls queryPoint, naming the receiving handler
    /// by string.
    /// </summary>
    public void OnApplicationFocus() {
        string _userKey = csStringUtill.GetUniqueKey();
        TnkAd.Plugin.Instance.setUserName(_userKey);
        TnkAd.Plugin.Instance.queryPoint("TNKReceiveHandler");
    }

    public void UnderCoverOff() {
        this.mUnderBlackCover.SetActive(false);
    }

    /// <summary>
    /// Picks the hero list of the first non-null mode controller (enemy, wanted, then dragon). With
    /// none of them, the empty list makes ItemValueAdd do nothing.
    /// </summary>
    public void HeroItemRefresh() {
        List<GameObject> _heroArray = new List<GameObject>();
        if(mEnemyCreateController != null) {
            _heroArray = mEnemyCreateController.mHeroObj;
        }
        else if(mWantedController != null) {
            _heroArray = mWantedController.mHeroObj;
        }
        else if(mDragonController != null) {
            _heroArray = mDragonController.mHeroList;
        }

        ItemValueAdd(_heroArray);
    }

    /// <summary>
    /// Rebuilds each hero's item bonuses from scratch. ResetAddValue clears them, then every owned
    /// item is applied (the same list for all heroes), and finally the hero recomputes its derived
    /// values. Item keys are "Item_Type_N", and N selects the stat.
    /// </summary>
    void ItemValueAdd(List<GameObject> _hero) {
        List<Dictionary<string, string>> _itemSave = csGameInfoController.GetInstance().GetItemTypeList("Item");

        for(int l = 0; l < _hero.Count; l++) {
            if(_hero.Count > l && _hero[l] != null) {
                csHeroBase _base = _hero[l].GetComponent<csHeroBase>();
                _base.ResetAddValue();

                int _index = _base.mIndex;

                Dictionary<string, string> _heroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(_index);
                Dictionary<string, string> _heroXmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _heroInfo["Key"]);

                #region ITEM
                // Damage-reduction values are collected here and combined multiplicatively after
                // the loop instead of being summed.
                List<float> _hitSubList = new List<float>();

                // Types 103–113 use these holders. For each type, only the largest value among the
                // owned items counts, and it is applied once after the loop.
                float _allAddSpeedTemp = 0.0f;
                float _allAddHpTemp = 0.0f;
                float _allAddCriAddTemp = 0.0f;
                float _allAddCriTemp = 0.0f;
                float _allAddAttAddTemp = 0.0f;
                float _allAddDefAddTemp = 0.0f;
                float _allAddHitDamaegSubValue_D = 0.0f;
                float _allAddHealValueTemp_D = 0.0f;
                float _allAddAllHealTemp_D = 0.0f;

                float _allMoveAddTemp_2 = 0.0f;

                float _dragonAddTemp = 0.0f;

                for(int i = 0; i < _itemSave.Count; i++) {
                    Dictionary<string, string> _itemXmlData = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _itemSave[i]["Key"]);
                    int _level = int.Parse(_itemSave[i]["Level"]);
                    float _tempValueFloat = float.Parse(_itemXmlData["Value"]);
                    int _itemType = int.Parse(_itemSave[i]["Key"].Replace("Item_Type_", string.Empty));
                    float _addValue = 0.0f;
                    // The base value comes from the item XML. A ValueAdd containing "-" marks
                    // per-item upgrades: the saved UpgradeValue is added, and a missing one is
                    // written as "0" into the saved entry. Otherwise ValueAdd × (level − 1) is
                    // added; for example, Value 5, ValueAdd 0.5 and level 5 give 7.
                    if(_itemXmlData["ValueAdd"].Contains("-")) {
                        if(!_itemSave[i].ContainsKey("UpgradeValue")) {
                            _itemSave[i]["UpgradeValue"] = "0";
                        }
                        _addValue = float.Parse(_itemSave[i]["UpgradeValue"]);
                        _tempValueFloat += _addValue;
                    }
                    else {
                        _addValue = float.Parse(_itemXmlData["ValueAdd"]);
                        if(_level > 1) {
                            _addValue *= (_level - 1);
                            _tempValueFloat += _addValue;
                        }
                    }

                    // Types outside this list are percentages. The value is multiplied by 0.01 and
                    // rounded up to two decimals, so 7 becomes 0.07 and 7.25 becomes 0.08; listed
                    // types keep their raw value.
                    if(_itemType != 7 && _itemType != 8 && _itemType != 9 && _itemType != 52 && _itemType != 53 && _itemType != 54 && _itemType != 43 && _itemType != 44 && _itemType != 45
                        && _itemType != 70 && _itemType != 71 && _itemType != 72 && _itemType != 16 && _itemType != 17 && _itemType != 18
                        && _itemType != 84 && _itemType != 86 && _itemType != 97 && _itemType != 102 && _itemType != 105 && _itemType != 110
                        ) {
						_tempValueFloat *= 0.01f;
						_tempValueFloat = Mathf.Ceil(_tempValueFloat / 0.01f) * 0.01f;
					}

                    #region TYPE
                    // These general types add to hero fields whatever the hero is, mostly in
                    // groups of three type numbers per stat.
                    if(_itemType == 1 || _itemType == 2 || _itemType == 3 || _itemType == 98) {
                        _base.mAllAttAdd += _tempValueFloat;
                    }
                    else if(_itemType == 4 || _itemType == 5 || _itemType == 6 || _itemType == 101) {
                        _base.mAllCriValueAdd += _tempValueFloat;
                    }
                    else if(_itemType == 7 || _itemType == 8 || _itemType == 9 || _itemType == 102) {
                        _base.mAllCriAdd += _tempValueFloat;
                    }
                    else if(_itemType == 10 || _itemType == 11 || _itemType == 12 || _itemType == 99) {
                        _base.mAllHpAdd += _tempValueFloat;
                    }
                    else if(_itemType >= 13 && _itemType <= 15) {
                        _base.mAllHealAdd += _tempValueFloat;
                    }
                    else if(_itemType >= 16 && _itemType <= 18) { // 스킬 발동 증가
                        _base.mAllSkillPerAdd += _tempValueFloat;
                    }
                    else if(_itemType >= 19 && _itemType <= 21) { // 보스 공격력 증가
                        _base.mAllBossAttAdd += _tempValueFloat;
                    }
                    else if(_itemType >= 22 && _itemType <= 24) { // 공격 속도 
                        _base.mAllSpeedAdd += _tempValueFloat;
                    }
                    else if(_itemType >= 28 && _itemType <= 30) { // 공격 속도 
                        _base.mAllSpeedAdd += _tempValueFloat;
                    }
                    else if(_itemType >= 31 && _itemType <= 33) { // 골드 최대 공격력 증가
                        _base.mAllGoldMaxAttAdd += _tempValueFloat;
                    }
                    else if(_itemType >= 34 && _itemType <= 36) { // 피해 감소
                        // Damage reduction is deferred to the combining step after the loop.
                        _hitSubList.Add(_tempValueFloat);
                    }
                    else if(_itemType == 83) { //골드 획득 증가
                        _base.mGetGoldAdd += _tempValueFloat;
                    }
                    else if(_itemType == 90) { //골드 최대 이동 속도 증가
                        _base.mGoldMaxMoveSpeed = true;
                    }
                    else if(_itemType == 91) { //빛 검기 
                        _base.mLightSwordAuraAdd += _tempValueFloat;
                    }
                    else if(_itemType == 92) { //다중 검기
                        _base.mAgainSwordAuraAdd += _tempValueFloat;
                    }
                    else if(_itemType == 93) { //어둠 번개
                        _base.mDarkThunderAdd += _tempValueFloat;
                    }
                    else if(_itemType == 94) { //지옥 폭발
                        _base.mHellBoomAdd += _tempValueFloat;
                    }
                    else if(_itemType == 95) { // 운석
                        _base.mMeteorAdd += _tempValueFloat;
                    }
                    else if(_itemType == 96) { //어둠 검기
                        _base.mDarkSwordAuraAdd += _tempValueFloat;
                    }
                    else if(_itemType == 97) {
                        _base.mArrowPassAdd += _tempValueFloat;
                    }
                    else if(_itemType == 100) {
                        // Applies only to heroes whose mHeroType is "Angel".
                        if(_base.mHeroType == "Angel") {
                            _base.mAngelSkillOff = true;
                            _base.mAngelSkillOffValue += _tempValueFloat;
                        }
                    }

                    else if(_itemType == 103) {
                        if(_allAddSpeedTemp < _tempValueFloat) {
                            _allAddSpeedTemp = _tempValueFloat;
                        }
                    }
                    else if(_itemType == 104) {
                        if(_allAddHpTemp < _tempValueFloat) {
                            _allAddHpTemp = _tempValueFloat;
                        }
                    }
                    else if(_itemType == 105) {
                        if(_allAddCriAddTemp < _tempValueFloat) {
                            _allAddCriAddTemp = _tempValueFloat;
                        }
                    }
                    else if(_itemType == 106) {
                        if(_allAddCriTemp < _tempValueFloat) {
                            _allAddCriTemp = _tempValueFloat;
                        }
                    }
                    else if(_itemType == 107) {
                        if(_allAddAttAddTemp < _tempValueFloat) {
                            _allAddAttAddTemp = _tempValueFloat;
                        }
                    }
                    else if(_itemType == 108) {
                        if(_allAddDefAddTemp < _tempValueFloat) {
                            _allAddDefAddTemp = _tempValueFloat;
                        }
                    }
                    else if(_itemType == 109) {
                        if(_allAddHitDamaegSubValue_D < _tempValueFloat) {
                            _allAddHitDamaegSubValue_D = _tempValueFloat;
                        }
                    }
                    else if(_itemType == 110) {
                        if(_allAddHealValueTemp_D < _tempValueFloat) {
                            _allAddHealValueTemp_D = _tempValueFloat;
                        }
                    }
                    else if(_itemType == 111) {
                        if(_allAddAllHealTemp_D < _tempValueFloat) {
                            _allAddAllHealTemp_D = _tempValueFloat;
                        }
                    }

                    else if(_itemType == 112) {
                        if(_allMoveAddTemp_2 < _tempValueFloat) {
                            _allMoveAddTemp_2 = _tempValueFloat;
                        }
                    }
                    else if(_itemType == 113) { // 드래곤
                        if(_dragonAddTemp < _tempValueFloat) {
                            _dragonAddTemp = _tempValueFloat;
                        }
                    }
                    #endregion

                    // An item's StatusType/StatusValue bonus is scaled to a two-decimal fraction
                    // like the percent types, except Cri and SkillPer, which stay raw.
                    if(_itemSave[i].ContainsKey("StatusType")) {
                        string _type = _itemSave[i]["StatusType"];
                        float _value = float.Parse(_itemSave[i]["StatusValue"]);

                        if(_type != "Cri" && _type != "SkillPer")
                        {
							_value *= 0.01f;
							_value = Mathf.Ceil(_value / 0.01f) * 0.01f;
						}

                        if(_type == "Atk") {
                            _base.mAllAttAdd += _value;
                        }
                        else if(_type == "Cri") {
                            _base.mAllCriAdd += _value;
                        }
                        else if(_type == "Hp") {
                            _base.mAllHpAdd += _value;
                        }
                        else if(_type == "AtkSpeed") {
                            _base.mAllSpeedAdd += _value;
                        }
                        else if(_type == "SkillPer") {
                            _base.mSkillPer += _value;
                        }
                    }

                    #region CLASS
                    // The class, attack-type and category bonuses below apply only when the hero's
                    // XML entry matches; for example, type 86 raises mRange only for "Long"
                    // attackers.
                    if(_heroXmlInfo["Class"] == "S" && _itemType == 85) {
                        _base.mAllAttAdd += _tempValueFloat;
                    }
                    #endregion.
                    #region TYPE
                    if(_heroXmlInfo["AttackType"] == "Long" && _itemType == 86) {
                        _base.mRange += _tempValueFloat;
                    }
                    else if(_heroXmlInfo["AttackType"] == "Sturn" && _itemType == 84) {
                        _base.mStunPerAdd += _tempValueFloat;
                    }
                    #endregion.
                    #region ATTACK
                    if(_heroXmlInfo["AttackType"] == "Short" && _itemType == 88) {
                        _base.mSwordSplashDamage = true;
                    }
                    else if(_heroXmlInfo["AttackType"] == "Magic" && _itemType == 89) {
                        _base.mMagicSplashDamage = true;
                    }
                    #endregion

                    #region SPECIAL
                    // Each Type_kr category has its own three-wide item type ranges, so an item in
                    // another category's range adds nothing for this hero.
                    if(_heroXmlInfo["Type_kr"] == "만능형") {
                        if(_itemType >= 37 && _itemType <= 39) {
                            _base.mAllAttAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 40 && _itemType <= 42) {
                            _base.mAllCriValueAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 43 && _itemType <= 45) {
                            _base.mAllCriAdd += _tempValueFloat;
                        }
                    }
                    else if(_heroXmlInfo["Type_kr"] == "공격형") {
                        if(_itemType >= 46 && _itemType <= 48) {
                            _base.mAllAttAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 49 && _itemType <= 51) {
                            _base.mAllCriValueAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 52 && _itemType <= 54) {
                            _base.mAllCriAdd += _tempValueFloat;
                        }
                    }
                    else if(_heroXmlInfo["Type_kr"] == "방어형") {
                        if(_itemType >= 55 && _itemType <= 57) {
                            _base.mAllAttAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 58 && _itemType <= 60) {
                            _base.mAllHpAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 61 && _itemType <= 63) {
                            _base.mAllHealAdd += _tempValueFloat;
                        }
                    }
                    else if(_heroXmlInfo["Type_kr"] == "회복형") {
                        if(_itemType >= 64 && _itemType <= 66) {
                            _base.mAllAttAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 67 && _itemType <= 69) {
                            _base.mHealerHealAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 70 && _itemType <= 72) {
                            _base.mAllCriAdd += _tempValueFloat;
                        }
                    }
                    else if(_heroXmlInfo["Type_kr"] == "부자형") {
                        if(_itemType >= 73 && _itemType <= 75) {
                            _base.mRichMoneyAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 76 && _itemType <= 78) {
                            _base.mAllHpAdd += _tempValueFloat;
                        }
                        else if(_itemType >= 79 && _itemType <= 81) {
                            _base.mAllHealAdd += _tempValueFloat;
                        }
                    }
                    #endregion
                }

                // Each kept maximum for types 103–113 is added once, either to one hero field or
                // to the damage-reduction list. Type 113 replaces mDragonAttAdd rather than adding
                // to it.
                if(_allAddSpeedTemp > 0.0f) {
                    _base.mAllAttAdd += _allAddSpeedTemp;
                }

                if(_allAddHpTemp > 0.0f) {
                    _base.mAllCriValueAdd += _allAddHpTemp;
                }

                if(_allAddCriAddTemp > 0.0f) {
                    _base.mAllCriAdd += _allAddCriAddTemp;
                }

                if(_allAddCriTemp > 0.0f) {
                    _base.mAllHpAdd += _allAddCriTemp;
                }

                if(_allAddAttAddTemp > 0.0f) {
                    _hitSubList.Add(_allAddAttAddTemp);
                }

                if(_allAddDefAddTemp > 0.0f) {
                    _base.mAllAttAdd += _allAddDefAddTemp;
                }

                if(_allAddHitDamaegSubValue_D > 0.0f) {
                    _base.mAllCriValueAdd += _allAddHitDamaegSubValue_D;
                }

                if(_allAddHealValueTemp_D > 0.0f) {
                    _base.mAllCriAdd += _allAddHealValueTemp_D;
                }

                if(_allAddAllHealTemp_D > 0.0f) {
                    _base.mAllHpAdd += _allAddAllHealTemp_D;
                }

                if(_allMoveAddTemp_2 > 0.0f) {
                    _hitSubList.Add(_allMoveAddTemp_2);
                }

                if(_dragonAddTemp > 0.0f)
                {
                    _base.mDragonAttAdd = _dragonAddTemp;
                }
                #endregion

                // Reductions combine as 1 − Π(1 − r), so 0.1 and 0.2 give 1 − 0.9 × 0.8 = 0.28,
                // not 0.3.
                if(_hitSubList.Count > 0) {
                    float _temp = 0.0f;
                    for(int cl = 0; cl < _hitSubList.Count; cl++) {
                        float _maxTemp = 1.0f - _hitSubList[cl];
                        if(_temp == 0.0f) {
                            _temp = _maxTemp;
                        }
                        else {
                            _temp *= _maxTemp;
                        }
                    }
                    _temp = 1.0f - _temp;
                    _base.mAllHitDamageSub = _temp;
                }

                // With the bonuses in place, the hero recomputes its HP, speed and money values.
                _base.HeroHpItemAdd(false);
                _base.HeroMoveSpeedAdd();
                _base.HeroAttSpeedAdd();
                _base.HeroMoneyAdd();

                _base.HeroMoveSpeedAdd();
                _base.HeroAttSpeedAdd();
            }
        }
    }

    public void ButtonActionShowShop(){
		mPopupController.ShopPopupCreate();
	}

	/// <summary>
	/// Skipped in dragon mode. The gold label shows current/max in the label's color markup, with
	/// one color below the cap and another at or above it; for example, 500 of 1000 gives
	/// "[FEEBBDFF]500[-][BBAE8BB8]/1000". GetGoldOne parses this exact format back, so the two must
	/// change together.
	/// </summary>
	public void RefreshCharge(){
		if(mDragonController == null)
        {
            if(mGoldLabel != null)
            {
                int _max = GoldMaxValue();
                int _current = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));
                if(_current < _max)
                {
                    mGoldLabel.text = "[FEEBBDFF]" + _current;
                }
                else if(_current >= _max)
                {
                    mGoldLabel.text = "[FF4F16FF]" + _current;
                }
                mGoldLabel.text += "[-][BBAE8BB8]/" + _max;
                mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
                mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
            }

            if(mPopupController.mShopController != null)
            {
                mPopupController.mShopController.RefreshCharge(false);
            }
		}
		
	}

    /// <summary>
    /// Adds to the pending amount and starts a GetGoldOne chain if none is pending, so repeated
    /// pickups only enlarge the amount.
    /// </summary>
    public void GetGoldInvoke(int _get) {
        // Every gold a hero earns counts toward the yearly salary (daily salary, incentives, dove prices).
        csCashItemInfoManager.GetInstance().AddItemCount("YearSalary", _get.ToString());
        mGetGold += _get;
        if(!IsInvoking("GetGoldOne")) {
            Invoke("GetGoldOne", 0.02f);
        }
    }

    /// <summary>
    /// Animates only the label; the stored CurrentGold is not touched. Each 0.02-second tick reads
    /// the number before "/", strips the color tags and adds a step: 50 while more than 100 is
    /// pending, 3 while more than 40, else 1. For example, 130 pending drops to 80, then by 3 down
    /// to 38, then by 1 per tick.
    /// </summary>
    void GetGoldOne() {
        int _max = GoldMaxValue();
        int _getInt = 0;
        if(mGetGold > 100) {
            mGetGold -= 50;
            string[] _goldArray = mGoldLabel.text.Split('/');
            _goldArray[0] = _goldArray[0].Replace("[FEEBBDFF]", string.Empty);
            _goldArray[0] = _goldArray[0].Replace("[FF4F16FF]", string.Empty);
            _goldArray[0] = _goldArray[0].Replace("[-][BBAE8BB8]", string.Empty);
            _getInt = int.Parse(_goldArray[0]);
            _getInt += 50;
        }
        else if(mGetGold > 40) {
            mGetGold -= 3;
            string[] _goldArray = mGoldLabel.text.Split('/');
            _goldArray[0] = _goldArray[0].Replace("[FEEBBDFF]", string.Empty);
            _goldArray[0] = _goldArray[0].Replace("[FF4F16FF]", string.Empty);
            _goldArray[0] = _goldArray[0].Replace("[-][BBAE8BB8]", string.Empty);
            _getInt = int.Parse(_goldArray[0]);
            _getInt += 3;
        }
        else {
            mGetGold -= 1;
            string[] _goldArray = mGoldLabel.text.Split('/');
            _goldArray[0] = _goldArray[0].Replace("[FEEBBDFF]", string.Empty);
            _goldArray[0] = _goldArray[0].Replace("[FF4F16FF]", string.Empty);
            _goldArray[0] = _goldArray[0].Replace("[-][BBAE8BB8]", string.Empty);
            _getInt = int.Parse(_goldArray[0]);
            _getInt += 1;
        }
        if(_getInt < _max){
            mGoldLabel.text = "[FEEBBDFF]" + _getInt;
        }else if(_getInt >= _max){
			mGoldLabel.text = "[FF4F16FF]" + _getInt;
		}
        mGoldLabel.text += "[-][BBAE8BB8]/" + _max;


        // The chain ends once nothing is pending, and GetGoldInvoke restarts it.
        if(mGetGold > 0) {
            Invoke("GetGoldOne", 0.02f);
        }
    }

    /// <summary>
    /// The gold cap starts from Value + Value_Add × Item_01 level. Three optional percent bonuses
    /// follow in turn, each worth Value + (level − 1) × Value_Add percent of the running total,
    /// rounded up: Item_11, Item_21 and Item_2_01. For example, base 1000 with Item_11 at 10% gives
    /// 1100, and Item_21 at 5% then adds 55 for 1155.
    /// </summary>
    int GoldMaxValue() {
        string _goldPlus = csCashItemInfoManager.GetInstance().GetItemCount("Item_01_Level");
        string _valueGame = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value");
        string _valueAdd = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value_Add");
        int _countPlus = int.Parse(_goldPlus);
        int _intGame = int.Parse(_valueGame);
        int _intAdd = int.Parse(_valueAdd);
        _intGame += _intAdd * _countPlus;

        string _itemValue = csCashItemInfoManager.GetInstance().GetItemCount("Item_11_Level");
        if(_itemValue != "0") {
            int _count = int.Parse(_itemValue);
            int _goldCounter = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value"));
            int _goldCounterValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value_Add"));
            _goldCounter += (_count - 1) * _goldCounterValue;
			float _addFloat = _goldCounter;
			_addFloat *= 0.01f;
			_addFloat = Mathf.Ceil(_addFloat / 0.01f) * 0.01f;
			float _goldAdd = _intGame * _addFloat;
            _goldAdd = Mathf.Ceil(_goldAdd);
            _intGame += (int)_goldAdd;
        }

        int _getCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_21_Level"));
        if(_getCount != 0) {
            int _getPlus = _getCount;
            int _getValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value"));
            int _getAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value_Add"));
            _getValue += (_getPlus - 1) * _getAdd;
			float _getFloat = _getValue;
			_getFloat *= 0.01f;
			_getFloat = Mathf.Ceil(_getFloat / 0.01f) * 0.01f;
			float _get = _intGame * _getFloat;
            _get = Mathf.Ceil(_get);
            _intGame += (int)_get;
        }

        _getCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_01_Level"));
        if(_getCount > 0) {
            int _getPlus = _getCount;
            int _getValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value"));
            int _getAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value_Add"));
            _getValue += (_getPlus - 1) * _getAdd;
			float _getFloat = _getValue;
			_getFloat *= 0.01f;
			_getFloat = Mathf.Ceil(_getFloat / 0.01f) * 0.01f;
			float _get = _intGame * _getFloat;
            _get = Mathf.Ceil(_get);
            _intGame += (int)_get;
        }

        return _intGame;
    }

    /// <summary>
    /// A "NOTEnoughHeart" answer schedules ButtonActionHeart by name 0.2 seconds later; other
    /// answers are ignored.
    /// </summary>
    public void MessageOKListener(string _result) {
        if(_result == "NOTEnoughHeart") {
            Invoke("ButtonActionHeart", 0.2f);
        }
    }

    /// <summary>
    /// Sets the ad user name to the unique key, then prepares and shows an interstitial for the
    /// given placement name.
    /// </summary>
    public void TryToShowTnk(string _type) {
        string _userKey = csStringUtill.GetUniqueKey();
        TnkAd.Plugin.Instance.setUserName(_userKey);

        TnkAd.Plugin.Instance.prepareInterstitialAd(_type);
        TnkAd.Plugin.Instance.showInterstitialAd();
    }

    /// <summary>
    /// Plays the click sound and opens an external page through the Android plug-in manager.
    /// </summary>
    public void ButtonActionKakao() {
        csBGMManager.PlayEffect("sound_0_09_ui_click");        
        csAndroidPlugInManager.GetInstance().MoveOtherProcess("http://channel.example/@gamestudio");
    }

    public void ShowHeroInfo(int _index) {
        mPopupController.HeroInfoBookPopupCreate(_index);
    }

    /// <summary>
    /// The hero buy popup is not offered in the wanted scene.
    /// </summary>
    public void ShowHeroBuyPopup() {
        if(mWantedController == null) {
            mPopupController.HeroBuyPopupCreate();
        }
    }

    /// <summary>
    /// Pays the daily salary: YearSalary / 365 gold, capped at 1,500,000 before item bonuses, plus
    /// the summed type-82 item percent, rounded up. For example, a salary of 3,650,000 gives
    /// 10,000, and a type-82 item with Value 10 at level 1 adds 1,000 for 11,000. The gold goes
    /// straight into CurrentGold.
    /// </summary>
    public void ShowOneDayReward() {
        csPlayerSecure.GetInstance().SetString("OneDayRewardState", "Y");
        string _year = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
        int _yearValue = int.Parse(_year);
        // The year label shows the salary in units of 10,000, rounded up, so 123,456 becomes 13.
        float _intAdd = _yearValue;
        _intAdd *= 0.0001f;
        _intAdd = Mathf.Ceil(_intAdd);
        _yearValue = (int)_intAdd;
        int _oneday = int.Parse(_year) / 365;
		if(_oneday > 1500000)
			_oneday = 1500000;
        List<Dictionary<string, string>> _itemSave = csGameInfoController.GetInstance().GetItemTypeList("Item");
		float _goldPlus = 0.0f;
		for(int i = 0; i < _itemSave.Count; i++){
			Dictionary<string, string> _itemXmlData = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _itemSave[i]["Key"]);
			int _itemType = int.Parse(_itemSave[i]["Key"].Replace("Item_Type_", string.Empty));
			if(_itemType == 82){
				int _level = int.Parse(_itemSave[i]["Level"]);
				float _tempValueFloat = float.Parse(_itemXmlData["ValueAdd"]);
				float _tempValue = float.Parse(_itemXmlData["Value"]);
				if(_level > 1){
					_tempValueFloat *= (_level - 1);
					_tempValue += _tempValueFloat;
				}
				_tempValue *= 0.01f;
				_tempValue = Mathf.Ceil(_tempValue / 0.01f) * 0.01f;
				_goldPlus += _tempValue;
			}
		}		
		if(_goldPlus > 0){
			_oneday += (int)Mathf.Ceil(_oneday * _goldPlus);
		}
		
        mOneDayObj.SetActive(true);
        mYearSalaryLabel.text = _yearValue.ToString() + " " + LO.UILabelString("Text_1_199") + " G";
        mOnedaySalaryLabel.text = _oneday.ToString();
        csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", _oneday.ToString(), false);
        RefreshCharge();
    }

    public void ShowSysMessage(string _msg, float _time = 3.0f) {
        mSysMessageController.ShowSysMessage(_msg, _time);
    }

    /// <summary>
    /// Forwards to the bottom tab counter for "Hero", "Item" or "Map"; any other value does
    /// nothing.
    /// </summary>
    public void TapCountRefresh(string _type) {
        if(_type == "Hero") {
            mBottomTapController.HeroCount();            
        }
        else if(_type == "Item") {
            mBottomTapController.ItemCount();
        }
        else if(_type == "Map") {
			mBottomTapController.MapCount();
		}
    }

    /// <summary>
    /// If SkillAutoUnityAds is "Y", auto skill just turns on and no countdown is started here.
    /// Otherwise the ad prompt is blocked on maps 7, 8, 12 and 20 and in dragon or wanted scenes.
    /// When allowed, the prompt takes the first free popup slot and answers UnityAddSkillYes if an
    /// ad is ready, or UnityAddSkillYes_NoHave if not.
    /// </summary>
    public void ButtonActionSkillOn() {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        string _ads = csPlayerSecure.GetInstance().GetString("SkillAutoUnityAds");
        if(_ads != "Y") {
            int _map = 0;
            if(mEnemyCreateController != null) {
                _map = mEnemyCreateController.mMapNumber;
            }
            if(_map != 7 && _map != 8 && _map != 20 && _map != 12 && !mIsDragon && !mWantedState)
            {
                mPopupState = true;
                GameObject _panel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                _panel.transform.parent = mAnchor_Center;
                _panel.transform.position = Vector3.zero;
                _panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                if(mPopupController.mPopupBase_1 == null)
                {
                    mPopupController.mPopupBase_1 = _panel.GetComponent<csSlotBuyPopup>();
                }
                else if(mPopupController.mPopupBase_2 == null)
                {
                    mPopupController.mPopupBase_2 = _panel.GetComponent<csSlotBuyPopup>();
                }
                else if(mPopupController.mPopupBase_3 == null)
                {
                    mPopupController.mPopupBase_3 = _panel.GetComponent<csSlotBuyPopup>();
                }

                bool _readyUnityAD = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
                if(_readyUnityAD) {
                    _panel.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_256"), "UnityAddSkillYes", "UnityAddSkillNo", false);
                }
                else {
                    _panel.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_256"), "UnityAddSkillYes_NoHave", "UnityAddSkillNo", true);
                }
            }
			else
			{
				ShowSysMessage(LO.UILabelString("Text_1_384"), 3.0f);
			}
        }
        else {
            csPlayerSecure.GetInstance().SetString("SkillAutoState", "Y");
            mAutoSkillOn.SetActive(true);
            mAutoSkillOff.SetActive(false);
        }

    }

    /// <summary>
    /// Resets the stored countdown to 1800, so the next activation starts from the full duration.
    /// </summary>
    public void AutoSkillOff() {
        csPlayerSecure.GetInstance().SetString("AutoSkillTime", "Time_1800");
        csPlayerSecure.GetInstance().SetString("SkillAutoState", "N");
        mAutoSkillOn.SetActive(false);
        mAutoSkillOff.SetActive(true);
    }

    /// <summary>
    /// The pending tick is cancelled first, so AutoSkillTime cannot fire after the state is turned
    /// off.
    /// </summary>
    public void ButtonActionSkillOff() {
        if(IsInvoking("AutoSkillTime")) {
            CancelInvoke("AutoSkillTime");
        }

        AutoSkillOff();
    }

    //======================================== CREATE ===============================
    public void ButtonActionShowAutoPopup() {
        mPopupController.CreateAutoPopup();
    }

    /// <summary>
    /// Both moves reactivate the transition, play its "On" trigger and set mSceneMoveState on
    /// mHouseController; the dragon move also sets mDragonMoveState.
    /// </summary>
    public void ButtonActionMainMove() {
        mSceneMoveAnim.gameObject.SetActive(true);
        mSceneMoveAnim.SetTrigger("On");
        mHouseController.mSceneMoveState = true;   
    }

    public void ButtonActionDragonMove(){
        mSceneMoveAnim.gameObject.SetActive(true);
        mSceneMoveAnim.SetTrigger("On");
        mHouseController.mSceneMoveState = true;
        mHouseController.mDragonMoveState = true;
    }

    /// <summary>
    /// The black dove popup is offered only while no black dove exists and YearSalary is below
    /// 2,000,000,000. Each failing check shows its own message.
    /// </summary>
    public void ButtonActionDove() {
        if(mBlackDoveObj == null) {
            int _salary = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
            if(_salary < 2000000000) {
                mPopupController.BlackDovePopupCreate();
            }
            else {
                ShowSysMessage(LO.UILabelString("Text_1_363"), 3.0f);
            }
        }
        else {
            ShowSysMessage(LO.UILabelString("Text_1_273"), 3.0f);
        }
    }

    /// <summary>
    /// Ticks once per second while mWhiteDoveState is true. At mWhiteDoveMaxTime it looks up
    /// QuestSlotOpen_&lt;quest count&gt;; when that is "Y", the counter resets, the pending flag is
    /// saved and a dove spawns. Once the limit is reached, no further tick is scheduled either way.
    /// </summary>
    public void WhiteDoveCreateSetting() {
        if(mWhiteDoveState) {
            mWhiteDoveTime += 1;
            if(mWhiteDoveTime >= mWhiteDoveMaxTime) {
                int _countRef = csPlayerInfoManager.GetInstance().GetQuestCount();
                string _quest = csPlayerSecure.GetInstance().GetString("QuestSlotOpen_" + _countRef);
                if(_quest == "Y") {
                    mWhiteDoveTime = 0;
                    csPlayerSecure.GetInstance().SetString("WhiteDoveCreateState", "Y");
                    WhiteDoveCreate();
                }
            }
            else {
                if(!IsInvoking("WhiteDoveCreateSetting")) {
                    Invoke("WhiteDoveCreateSetting", 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// Not used in house or wanted scenes. Spawns the dove prefab at a fixed spot and links it to
    /// this controller and to the enemy controller's UI camera, which must exist; white doves are
    /// not kept in a field.
    /// </summary>
    public void WhiteDoveCreate() {
        if(!mHouseState && !mWantedState) {
            GameObject _dove = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Dove_Base", string.Empty);
            _dove.transform.position = new Vector3(0.0f, 0.433f, 0.0f);
            _dove.GetComponent<csDoveAnimation>().mMoveString = "pigeon_white_";
            _dove.GetComponent<csDoveAnimation>().DoveImageSetting();
            _dove.GetComponent<csDoveController>().mMainController = this;
            _dove.GetComponent<csDoveController>().mUiCam = mEnemyCreateController.mUiCam;
            _dove.GetComponent<csDoveController>().mDoveState = "White";
            _dove.GetComponent<csDoveController>().mIsPlay = true;
        }
    }

    /// <summary>
    /// Spawns at most one black dove, outside house and wanted scenes and only below the salary
    /// cap. It resets the timer label, cancels a client push event before spawning, and keeps the
    /// object in mBlackDoveObj.
    /// </summary>
    public void BlackDoveCreate() {
        if(mBlackDoveObj == null && !mHouseState && !mWantedState) {
            mDoveTimeLabel.text = "00:00";
            int _salary = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
            if(_salary < 2000000000) {
				IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(500);
				mBlackDoveObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Dove_Base", string.Empty);
                mBlackDoveObj.transform.position = new Vector3(0.0f, 0.433f, 0.0f);
                mBlackDoveObj.GetComponent<csDoveAnimation>().mMoveString = "pigeon_black_";
                mBlackDoveObj.GetComponent<csDoveAnimation>().DoveImageSetting();
                mBlackDoveObj.GetComponent<csDoveController>().mMainController = this;
                mBlackDoveObj.GetComponent<csDoveController>().mUiCam = mEnemyCreateController.mUiCam;
                mBlackDoveObj.GetComponent<csDoveController>().mDoveState = "Black";
                mBlackDoveObj.GetComponent<csDoveController>().mIsPlay = true;
            }
        }
    }

    /// <summary>
    /// On pause, it saves local seconds since 1970 in mPauseStartTime and the server time as
    /// QuitServerTime. On resume, an absence of 180 seconds or more loads SceneIntro, unless
    /// UnityAdsViewState or TwitterState is "Y". For example, a pause at 1000 and a resume at 1200
    /// is 200 seconds, so the intro loads.
    /// </summary>
    void OnApplicationPause(bool _pause) {
        if(_pause) {
            DateTime _time = System.DateTime.Now.ToLocalTime();
            TimeSpan _span = (_time - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
            mPauseStartTime = (int)_span.TotalSeconds;
            int _server = csTimerCheckedUtill.GetInstance().GetTime();
            csPlayerSecure.GetInstance().SetString("QuitServerTime", "Time_" + _server);
            Debug.Log("Pause Start === " + mPauseStartTime);
        }
        else {
            int _server = csTimerCheckedUtill.GetInstance().GetTime();
            DateTime _time = System.DateTime.Now.ToLocalTime();
            TimeSpan _span = (_time - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
            int _endTime = (int)_span.TotalSeconds;
            Debug.Log("Pause End === " + _endTime);

            if(mPauseStartTime + 180 <= _endTime) {
                string _unity = csPlayerSecure.GetInstance().GetString("UnityAdsViewState");
                if(_unity != "Y") {
                    string _twitState = csPlayerSecure.GetInstance().GetString("TwitterState");
                    if(_twitState != "Y") {
                        Debug.Log("Go To Intro");
                        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneIntro");
                    }
                    else {
                        Debug.Log("Twitter Send");
                    }
                }
                else {
                    if(mPauseStartTime + 300 <= _endTime) {
                    }
                }
            }

            // On the battle map, time away outside an ad view is added to the battle and boss
            // timers. LoadScene takes effect only after this frame, so this step also runs when
            // the intro is being loaded.
            if(mEnemyCreateController != null) {
                string _unity = csPlayerSecure.GetInstance().GetString("UnityAdsViewState");
                if(_unity != "Y") {
                    int _dummy = _endTime - mPauseStartTime;
                    mEnemyCreateController.mIngTimer += _dummy;
                    mEnemyCreateController.mDavilBossTime += _dummy;
                }
            }
        }
    }

    public void ShowMessagePopup(string _msg, csEventReceiver _listener, string _tag, string _buttonMsg) {
        mMessagePopup.ShowMessage(_msg, _listener, _tag, _buttonMsg);
    }

    public void ButtonActionHouseInventory() {
        mPopupController.HouseItemPopupCreate();
    }

    public void ButtonActionMailBox() {
        mPopupController.CreateMailBox();
    }

    public void ButtonActionDungeonEnterPopup() {
        mPopupController.CreateDungeonPopup();
    }

    public void ButtonActionBlackMarket() {
        mPopupController.CreateBlackMarket();
    }

	public void ButtonActionHousePopup(){
		mPopupController.CreateHousePopup();
	}

	/// <summary>
	/// Requires Map_6_1_State to be "Y"; otherwise the message is prefixed with "6-1 ".
	/// </summary>
	public void ButtonActionDungeonPopup(){
		string _state = csPlayerSecure.GetInstance().GetString("Map_6_1_State");
		if(_state == "Y")
		{
			mPopupController.CreateDungeonEnterPopup();
		}
		else
		{
			ShowSysMessage("6-1 " + LO.UILabelString("Text_1_262"), 3.0f);
		}
	}

	/// <summary>
	/// Uses the same GetIncentiveState_12 flag that lets BoxGet place chests in AddBox slots.
	/// </summary>
	public void ButtonActionAddBox(){
		string _state = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
		if(_state == "Y"){
			mPopupController.CreateAddBoxPopup();
		}else{
			ShowSysMessage(LO.UILabelString("Text_1_385"), 3.0f);
		}
	}

	/// <summary>
	/// Grants a PVP chest for map 12 through BoxGet, which forces it to be untimed.
	/// </summary>
	public void ButtonActionTestBoxGet(){
		BoxGet(null, "PVP", 12, "PVP", false);
	}

	/// <summary>
	/// Debounced save: each call restarts a 5-second wait, so a burst of box openings leads to one
	/// DataSave 5 seconds after the last call.
	/// </summary>
	public void BoxOpenSaveData() {
      
        if(IsInvoking("DataSave")) {
            CancelInvoke("DataSave");
        }

        Invoke("DataSave", 5.0f);
    }

    void DataSave() {
		csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
    }

    public void MacroPopupCreate() {
        mPopupController.MacroPopupCreate();
    }

	public void DontClosePopupCreate(){
		mPopupController.DontClosePoopupCreate();
	}

	/// <summary>
	/// Begins a fresh 24-hour auto box window. The start time is saved when server time is known,
	/// elapsed time is reset, and AutoBoxOpenTimeSetting starts the ticker.
	/// </summary>
	public void AutoBoxOpenStart(){
		int _time = csTimerCheckedUtill.GetInstance().GetTime();
		if(_time > 0) {
			csPlayerSecure.GetInstance().SetString("AutoBoxOpenStartTime", "Time_"+_time.ToString());
		}
		csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_0");
		AutoBoxOpenTimeSetting();
		if(mAutoBoxIcon != null){
			mAutoBoxIcon.SetActive(true);
		}
	}

	/// <summary>
	/// With a stored start time and a known server time, elapsed = now − start; for example, now
	/// 100000 and start 96400 give 3600. Otherwise the stored elapsed value is used, and if server
	/// time is known the start is back-computed as now − elapsed, so later runs can take the first
	/// path.
	/// </summary>
	public void AutoBoxOpenTimeSetting(){
		string _startTime = csPlayerSecure.GetInstance().GetString("AutoBoxOpenStartTime");
		_startTime = _startTime.Replace("Time_", string.Empty);
		int _currentTime = csTimerCheckedUtill.GetInstance().GetTime();
		if(_startTime != string.Empty && _startTime != "0" && _currentTime > 0) {
			int _startInt = int.Parse(_startTime);
			mAutoBoxOpenIng = _currentTime - _startInt;
			csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_"+mAutoBoxOpenIng.ToString());
		}
		else {
			string _ingTime = csPlayerSecure.GetInstance().GetString("AutoBoxOpenIngTime");
			_ingTime = _ingTime.Replace("Time_", string.Empty);
			if(_ingTime == string.Empty) {
				_ingTime = "0";
			}
			mAutoBoxOpenIng = int.Parse(_ingTime);

			if(_currentTime > 0) {
				int _startTemp = _currentTime - mAutoBoxOpenIng;
				csPlayerSecure.GetInstance().SetString("AutoBoxOpenStartTime", "Time_"+_startTemp.ToString());
			}
		}

		// Starts the one-second refresh chain unless one is already pending.
		if(!IsInvoking("AutoBoxOpenTimeRefresh")) {
			Invoke("AutoBoxOpenTimeRefresh", 1.0f);
		}
	}

	/// <summary>
	/// Each tick adds one second. At 86400 (24 hours), the auto open flags and times are cleared,
	/// the shop event list refreshes, the icon hides and the chain stops. Otherwise the elapsed
	/// value is saved and the next tick is scheduled.
	/// </summary>
	public void AutoBoxOpenTimeRefresh(){
		mAutoBoxOpenIng += 1;
		if(mAutoBoxOpenIng >= 86400) {
			csPlayerSecure.GetInstance().SetString("EventSlot_12", "N");
			csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "N");
			csPlayerSecure.GetInstance().SetString("AutoBoxOpenStartTime", "Time_0");
			csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_0");
            if(mPopupController.mShopController != null) {
                mPopupController.mShopController.mEventPopupController.RefreshList();
            }
            if(mAutoBoxIcon != null) {
                mAutoBoxIcon.SetActive(false);
            }

        }
		else {
			csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_"+mAutoBoxOpenIng.ToString());
			if(!IsInvoking("AutoBoxOpenTimeRefresh")) {
				Invoke("AutoBoxOpenTimeRefresh", 1.0f);
			}
		}
	}

	/// <summary>
	/// Needs mEnemyCreateController. Outside a boss stage it requests an event boss and, if one was
	/// created, hides all six right-side event buttons. During a boss stage it shows a message
	/// instead.
	/// </summary>
	public void EventBoss(){
		if(!mEnemyCreateController.mBossStage)
        {
			bool _state = mEnemyCreateController.EventBossCreate();
			if(_state)
            {
                mRightChristmasButton.SetActive(false);
                mRightNewYearButton.SetActive(false);
                mRightHalloweenButton.SetActive(false);
                mRightValentineButton.SetActive(false);
                mRightGoblinButton.SetActive(false);
                mRightQuartzButton.SetActive(false);
            }
        }
        else
        {
            ShowSysMessage(LO.UILabelString("Text_1_429"), 3.0f);
        }
    }

    /// <summary>
    /// These three act as if the map button controller had received "ButtonReady" with the given
    /// RESULT value.
    /// </summary>
    public void EventTreeMap()
    {
        Dictionary<string, string> _info = new Dictionary<string, string>();
        _info.Add("RESULT", "20");
        mMapButtonController.Listener("ButtonReady", _info, null);
    }

	public void ButtonActionEventLuckBox(){
		Dictionary<string, string> _info = new Dictionary<string, string>();
		_info.Add("RESULT", "30");
		mMapButtonController.Listener("ButtonReady", _info, null);
	}

	public void ButtonActionEventGoldTree(){
		Dictionary<string, string> _info = new Dictionary<string, string>();
		_info.Add("RESULT", "40");
		mMapButtonController.Listener("ButtonReady", _info, null);
	}
}

/*
 * Runs one hero placed in a house. It builds the hero's sprite animation from its class and image
 * index, makes it wander left and right, and runs a timed job whose state lives in
 * csPlayerInfoManager house-hero fields and csPlayerSecure keys. Start either resumes a saved job
 * through ArbeitSetting or passes the hero to the job controller. ArbeitSetting and RefreshArbeit
 * tick a countdown label once a second; at zero they spawn a collect button whose
 * csArbeitGetButton points back here, so ArbeitEnd can pay out. Update stays idle until one second
 * after Start, then handles wandering and touch dragging, which can move the hero back into the
 * hero list and destroy this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class csHouseHeroController : MonoBehaviour {

	public csHouseController mHouseContoller;

	public SpriteRenderer mHeroImage;

	public csHeroAnimation mAnimation;

	/// <summary>
	/// Index of the current job, or empty when there is none; other heroes' Start compares it to
	/// keep a job index on a single hero.
	/// </summary>
	public string mArbeitIndex = string.Empty;

	public string mPackerString = string.Empty;

	public string mClass = string.Empty;

	public string mImageIndex = string.Empty;

	public string mIconName = string.Empty;

	public GameObject mArbeitObjPos;

	public bool mArbeitState = false;

	public GameObject mArbeitObj;

	public GameObject mArbeitTimeObj;

	public UILabel mArbeitTimeLabel;

	public Camera mUiCam;

	public Camera mMainCam;

	public int mHouseIndex = 0;

	/// <summary>
	/// Set when a touch begins on this hero's own collider, and held until that touch ends; it
	/// gates dragging and dropping.
	/// </summary>
	bool mClickMe = false;

	/// <summary>
	/// Wander target. Only x is ever assigned, and it is reset to zero on arrival, so the target y
	/// is always 0.
	/// </summary>
	private Vector3 mMovePos = Vector3.zero;

	private bool mMoveState = false;

	/// <summary>
	/// False until PlayUpdate runs, which keeps Update idle for the first second after Start.
	/// </summary>
	private bool mIsPlay = false;

	/// <summary>
	/// Elapsed and total job time, in the same units as the XML "Time" value; RefreshArbeit adds
	/// one to the elapsed time on each tick.
	/// </summary>
	private int mArbeitIngTime = 0;

	private int mArbeitEndTiem = 0;

	void Start () 
	{
		mAnimation.mPackerString = mPackerString;

		string classString = ClassConverter(mClass);
		// Sprite name prefixes, e.g. class "SS" with image "3" gives "chara_ss_move_3_".
		mAnimation.mMoveString = "chara_" + classString + "_move_" + mImageIndex + "_";
		mAnimation.mAttackString = "chara_" + classString + "_attack_" + mImageIndex + "_";

		// Called only after the packer string and prefixes are set, because mMoveSprite[0] is read
		// right after it.
		mAnimation.SpriteSetting();

		mAnimation.mAnimator.SetTrigger("Drop");

		mHeroImage.sprite = mAnimation.mMoveSprite[0];

		// PlayUpdate runs one second later, and only then does Update begin wandering and reading
		// touches.
		Invoke("PlayUpdate", 1.0f);

		// A saved "Y" means a job was running when the house state was last stored.
		string HeroArbeitState = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex, "ArbeitState");
		if(HeroArbeitState == "Y")
		{
			string houseArbeitIndex = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex, "ArbeitIndex");


			// A job index may be held by only one house hero. If another hero in the list already
			// shows this index, this hero's saved state is cleared instead of resuming.
			List<GameObject> houseList = mHouseContoller.mHouseHeroList;
			bool sameArbeit = false;
			for(int i = 0; i < houseList.Count; ++i)
			{
				csHouseHeroController controller = houseList[i].GetComponent<csHouseHeroController>();
				if(controller != this && controller.mArbeitIndex == houseArbeitIndex.ToString())
				{
					sameArbeit = true;
				}
			}

			if(!sameArbeit)
			{
				// The secure state is cleared first and set back to Y only if a job count remains,
				// so a job with no count left ends as N.
				csPlayerSecure.GetInstance().SetString(("Arbeit_State_" + houseArbeitIndex.ToString()), "N");
				// int.Parse throws if the stored count is not numeric text.
				int currentArbeitCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount(("Arbeit_Count_" + houseArbeitIndex.ToString())));
				if(currentArbeitCount > 0)
				{
					csPlayerSecure.GetInstance().SetString(("Arbeit_State_" + houseArbeitIndex.ToString()), "Y");
					csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex, "ArbeitState", "Y");



					csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex, "ArbeitIndex", houseArbeitIndex.ToString());
					ArbeitSetting(houseArbeitIndex.ToString());
				}
				else
				{
					csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex, "ArbeitState", "N");
					// With no job to resume, the job controller gets this hero and its house
					// index.
					mHouseContoller.mMainController.mArbeitController.CheckArbeit(mHouseIndex, this);
				}
			}
			else
			{
				csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex, "ArbeitState", "N");
			}
		}
		else
		{
			mHouseContoller.mMainController.mArbeitController.CheckArbeit(mHouseIndex, this);
		}

	}

	private void PlayUpdate()
	{
		mIsPlay = true;
		mAnimation.PlayMove();
	}

	void Update () 
	{
		if(mIsPlay == true)
		{
			HeroThouch();

			MoveRrandom();
		}
	}

	/// <summary>
	/// Restores or starts the countdown for job _index. When the job is already done it shows the
	/// collect button; otherwise it shows the job sprite and label and starts the one-second tick.
	/// </summary>
	public void ArbeitSetting(string _index)
	{
		mArbeitIndex = _index;
		int arbeitStartTime = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex, "ArbeitServerStartTime"));

		int arbeitIngTime = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex, "ArbeitIngTime"));
		int arbeitEndTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", ("Item_Type_" + _index), "Time"));
		int remaining = 0;

		// A server time of 0 is treated as unavailable.
		int serverTime = csTimerCheckedUtill.GetInstance().GetTime();
		if(arbeitStartTime == 0 && serverTime != 0)
		{
			// First run with server time: the start time is derived backwards and saved. For
			// example, server time 1000 and a saved elapsed time of 30 give a start of 970; with a
			// Time of 300, the remaining time is 270.
			arbeitStartTime = serverTime - arbeitIngTime;
			csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex, "ArbeitServerStartTime", arbeitStartTime.ToString());

			remaining = (arbeitEndTime - arbeitIngTime);
		}
		else if(serverTime == 0)
		{
			// Without server time, the saved elapsed value is used as is.
			remaining = (arbeitEndTime - arbeitIngTime);
		}
		else
		{
			// Elapsed time is recomputed from the stored start, so time that passed while the game
			// was closed still counts.
			arbeitIngTime = serverTime - arbeitStartTime;
			remaining = (arbeitEndTime - arbeitIngTime);
		}

		// A negative elapsed time, from a server time earlier than the stored start, is flipped to
		// positive.
		if(arbeitIngTime < 0)
		{
			arbeitIngTime = (arbeitIngTime * -1);
		}
		mArbeitIngTime = arbeitIngTime;
		mArbeitEndTiem = arbeitEndTime;

		// The job is already finished, so a collect button and a label reading 00:00 appear at
		// once instead of the job sprite.
		if(remaining <= 0)
		{
			// 늦었다면 0이거나 -값이 나오는데 걍 0으로 고정
			if(remaining < 0)
			{
				remaining = 0;
			}

			string valueType = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", ("Item_Type_" + mArbeitIndex), "ValueType");

			// UIFollowTarget keeps the button over mArbeitObjPos, mapping the main camera's view
			// into the UI camera's.
			GameObject getButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitGetButton", string.Empty);
			getButton.transform.parent = mHouseContoller.mMainController.mAnchor_Center;
			getButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			getButton.transform.position = mArbeitObjPos.transform.position;
			UIFollowTarget fl = getButton.GetComponent<UIFollowTarget>();
			fl.target = mArbeitObjPos.transform;
			fl.uiCamera = mUiCam;
			fl.gameCamera = mMainCam;

			// The icon depends on ValueType; any value other than Gold or Gem gets the badge icon.
			if(valueType == "Gold")
			{
				getButton.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "small_coin";
			}
			else if(valueType == "Gem")
			{
				getButton.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "Ui_Icon_Dia_Noline";
			}
			else
			{
				getButton.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "Ui_Icon_Badge_Noline";
			}

			getButton.GetComponent<csArbeitGetButton>().mHeroController = this;

			GameObject timerLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitTimeLabel", string.Empty);
			timerLabel.transform.parent = mHouseContoller.mMainController.mAnchor_Center;
			timerLabel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			timerLabel.transform.position = mArbeitObjPos.transform.position;
			fl = timerLabel.GetComponent<UIFollowTarget>();
			fl.target = mArbeitObjPos.transform;
			fl.gameCamera = mMainCam;
			fl.uiCamera = mUiCam;

			mArbeitTimeObj = timerLabel;
			mArbeitTimeLabel = timerLabel.GetComponentInChildren<UILabel>();

			ArbeitLabelSetting(remaining);
		}
		else
		{
			// The null checks stop repeated calls, such as ArbeitEnd starting the next run, from
			// stacking extra sprites or labels.
			if(mArbeitObj == null)
			{
				GameObject arbeitObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitSprite", string.Empty);
				arbeitObj.transform.parent = mHouseContoller.mMainController.mAnchor_Center;
				arbeitObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				arbeitObj.transform.position = mArbeitObjPos.transform.position;
				UIFollowTarget fl = arbeitObj.GetComponent<UIFollowTarget>();
				fl.target = mArbeitObjPos.transform;
				fl.gameCamera = mMainCam;
				fl.uiCamera = mUiCam;

				// The job sprite is named by job index, e.g. "Arbeit_3".
				arbeitObj.GetComponentInChildren<UISprite>().spriteName = "Arbeit_" + mArbeitIndex.ToString();

				mArbeitObj = arbeitObj;
			}

			if(mArbeitTimeLabel == null)
			{
				GameObject timerLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitTimeLabel", string.Empty);
				timerLabel.transform.parent = mHouseContoller.mMainController.mAnchor_Center;
				timerLabel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				timerLabel.transform.position = mArbeitObjPos.transform.position;
				UIFollowTarget fl = timerLabel.GetComponent<UIFollowTarget>();
				fl.target = mArbeitObjPos.transform;
				fl.gameCamera = mMainCam;
				fl.uiCamera = mUiCam;

				mArbeitTimeObj = timerLabel;
				mArbeitTimeLabel = timerLabel.GetComponentInChildren<UILabel>();
			}

			ArbeitLabelSetting(remaining);

			// This guard keeps a single RefreshArbeit chain pending.
			if(!IsInvoking("RefreshArbeit"))
			{
				Invoke("RefreshArbeit", 1.0f);
			}
		}
	}

	/// <summary>
	/// One-second tick: it advances elapsed time, updates the label and reschedules itself until
	/// the remaining time reaches 0, then swaps the job sprite for a collect button.
	/// </summary>
	private void RefreshArbeit()
	{
		mArbeitIngTime++;

		int remaining = mArbeitEndTiem - mArbeitIngTime;
		if(remaining < 0)
		{
			remaining = 0;
		}

		ArbeitLabelSetting(remaining);

		if(remaining > 0)
		{
			// Elapsed time is saved on every tick, so a restart without server time resumes from
			// here.
			csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex, "ArbeitIngTime", mArbeitIngTime.ToString());

			if(!IsInvoking("RefreshArbeit"))
			{
				Invoke("RefreshArbeit", 1.0f);
			}
		}
		else
		{
			// Only the job sprite is removed; the time label stays and reads 00:00.
			Destroy(mArbeitObj);

			string valueType = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", ("Item_Type_" + mArbeitIndex), "ValueType");

			GameObject getButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitGetButton", string.Empty);
			getButton.transform.parent = mHouseContoller.mMainController.mAnchor_Center;
			getButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			getButton.transform.position = mArbeitObjPos.transform.position;
			UIFollowTarget fl = getButton.GetComponent<UIFollowTarget>();
			fl.target = mArbeitObjPos.transform;
			fl.uiCamera = mUiCam;
			fl.gameCamera = mMainCam;

			if(valueType == "Gold")
			{
				getButton.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "small_coin";
			}
			else if(valueType == "Gem")
			{
				getButton.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "Ui_Icon_Dia_Noline";
			}
			else
			{
				getButton.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "Ui_Icon_Badge_Noline";
			}

			// The button keeps this controller, which lets the drop-out path in HeroThouch find
			// and remove it.
			getButton.GetComponent<csArbeitGetButton>().mHeroController = this;
		}
	}

	/// <summary>
	/// Splits the remaining time by 60 into two zero-padded groups, e.g. 125 gives "02:05" and 0
	/// gives "00:00".
	/// </summary>
	private void ArbeitLabelSetting(int _remaining)
	{
		int hour = (int)(_remaining / 60);
		int min = (int)(_remaining % 60);

		// The argument is already a string, so the padding comes from the length checks below.
		string hourString = string.Format("{0:D2}", hour.ToString());
		string minString = string.Format("{0:D2}", min.ToString());

		if(hourString.Length == 1)
		{
			hourString = "0" + hourString;
		}
		if(minString.Length == 1)
		{
			minString = "0" + minString;
		}

		// mArbeitTimeLabel must be set before this is called.
		mArbeitTimeLabel.text = hourString + ":" + minString;
	}

	/// <summary>
	/// Pays out a finished job, then either ends it or starts its next run right away. _pos places
	/// the floating reward text.
	/// </summary>
	public void ArbeitEnd(Vector3 _pos)
	{
		// 퀘스트 요소
		csWeekQuestController.GetInstance().SetQuestCount("2", 1);

		List<string> removeList = new List<string>();
		removeList.Add("ArbeitIngTime");
		removeList.Add("ArbeitServerStartTime");
		List<string> removeValueList = new List<string>();
		removeValueList.Add("0");
		removeValueList.Add("0");

		// Resetting elapsed time and start time to 0 sends the next ArbeitSetting call into its
		// fresh-start branch when server time is known.
		csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex, removeList, removeValueList);

		string valueType = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", ("Item_Type_" + mArbeitIndex), "ValueType");
		string value = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", ("Item_Type_" + mArbeitIndex), "Value");

		if(valueType == "Gold")
		{
			// Gold rewards are capped by GoldMaxValue; other value types are added without a cap.
			int goldMaxValue = GoldMaxValue();
			int currentGold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));
			if(goldMaxValue <= currentGold)
			{
				mHouseContoller.mMainController.ShowSysMessage(LO.UILabelString("Text_1_313"), 3.0f);
				// At or above the cap, nothing is added and the reward is shown as +0.
				value = "0";
			}
			else
			{
				int goldValue = int.Parse(value);
				int maxValue = goldValue + currentGold;

				if(maxValue > goldMaxValue)
				{
					// Clamps the reward to the room left under the cap. For example, with a cap of
					// 1000, current gold 900 and a reward of 200, the total 1100 exceeds the cap,
					// so 100 is added.
					goldValue = goldMaxValue - currentGold;
				}

				csCashItemInfoManager.GetInstance().AddItemCount(("Current" + valueType), goldValue.ToString(), false);
				value = goldValue.ToString();
			}
		}
		else
		{
			// The currency key is "Current" plus the type, e.g. "CurrentGem".
			csCashItemInfoManager.GetInstance().AddItemCount(("Current" + valueType), value, false);
		}

		mHouseContoller.mMainController.RefreshCharge();

		// 갯수 삭감
		string count = csCashItemInfoManager.GetInstance().GetItemCount(("Arbeit_Count_" + mArbeitIndex));
		// The count was read before this decrement.
		csCashItemInfoManager.GetInstance().SubItemCount(("Arbeit_Count_" + mArbeitIndex), "1", false);
		// 알바는 1개인데 1개가 남았다면 한번에 2개를 했다는 거니까 그럴때는 남아 있으면 안됨.
		// 0개라도 if문에 걸리는데 Y가 들어가 있으면 안됨.

		if(count == "1" || count == "0")
		{
			// The count is compared as text, so only exactly "1" or "0" ends the job; any other
			// count restarts it through ArbeitSetting.
			csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex, "ArbeitState", "N");
			csPlayerSecure.GetInstance().SetString(("Arbeit_State_" + mArbeitIndex), "N");

			Destroy(mArbeitTimeLabel.transform.parent.gameObject);
			mArbeitIndex = string.Empty;
		}
		else
		{
			ArbeitSetting(mArbeitIndex);
		}

		// The popup text begins with an NGUI color tag: one color for Gem and another for every
		// other type.
		string color = string.Empty;
		if(valueType == "Gem")
		{
			color = "[50ECFFFF]";
		}
		else
		{
			color = "[FEEBBDFF]";
		}

		GameObject label = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitGetLabel", string.Empty);
		label.transform.parent = mHouseContoller.mMainController.mAnchor_Center;
		label.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		label.transform.position = _pos;
		// The popup reads "+" plus the amount actually granted, e.g. "+100" after the clamp above.
		label.GetComponentInChildren<UILabel>().text = color + ("+" + value.ToString());
	}

	/// <summary>
	/// Computes the gold cap: Item_01's Value plus Value_Add for each Item_01 level, then up to
	/// three percentage bonuses, each applied to the running total.
	/// </summary>
	private int GoldMaxValue()
	{
		string powerLevelValue = csCashItemInfoManager.GetInstance().GetItemCount("Item_01_Level");
		string goldValue = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value");
		string goldAddValue = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value_Add");

		int customPower = int.Parse(powerLevelValue);
		int basicPower = int.Parse(goldValue);
		int basicAdd = int.Parse(goldAddValue);

		// For example, a Value of 1000, a Value_Add of 50 and level 4 give 1200.
		basicPower += (basicAdd * customPower);

		string longLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_11_Level");
		// Item_11 is skipped only when its level text is "0"; the other two bonuses are parsed
		// first and then tested as numbers.
		if(longLevel != "0")
		{
			int attLongLevelValue = int.Parse(longLevel);
			int attLongValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value"));
			int attLongAddValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value_Add"));

			// The bonus percent grows by Value_Add for each level above 1. It becomes a fraction
			// by multiplying by 0.01, is rounded up to two decimals, and the resulting gold bonus
			// is rounded up to a whole number.
			attLongValue += ((attLongLevelValue - 1) * attLongAddValue);

			float longValue = (float)attLongValue;
			longValue *= 0.01f;
			longValue = (Mathf.Ceil(longValue / 0.01f) * 0.01f);

			float longMultiplication = (float)basicPower * longValue;
			longMultiplication = Mathf.Ceil(longMultiplication);

			basicPower += (int)longMultiplication;
		}

		int cashIndex = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_21_Level"));
		if(cashIndex != 0)
		{
			int cashLevelValue = cashIndex;
			int cashBasicValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value"));
			int cashAddValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value_Add"));

			cashBasicValue += ((cashLevelValue - 1) * cashAddValue);

			float cashValue = cashBasicValue;
			cashValue *= 0.01f;
			cashValue = (Mathf.Ceil(cashValue / 0.01f) * 0.01f);

			float cashMultiplication = (float)basicPower * cashValue;
			cashMultiplication = Mathf.Ceil(cashMultiplication);

			// Each bonus multiplies the total that already includes the earlier bonuses, so the
			// bonuses compound rather than add.
			basicPower += (int)cashMultiplication;
		}

		// This bonus reads from the GameItem_2 table and applies only when its level is above 0.
		cashIndex = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_01_Level"));
		if(cashIndex > 0)
		{
			int cashLevelValue = cashIndex;
			int cashBasicValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value"));
			int cashAddValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value_Add"));

			cashBasicValue += ((cashLevelValue - 1) * cashAddValue);

			float cashValue = cashBasicValue;
			cashValue *= 0.01f;
			cashValue = (Mathf.Ceil(cashValue / 0.01f) * 0.01f);

			float cashMultiplication = (float)basicPower * cashValue;
			cashMultiplication = Mathf.Ceil(cashMultiplication);

			basicPower += (int)cashMultiplication;
		}

		return basicPower;
	}

	/// <summary>
	/// Alternates between picking a random x target and walking to it; it runs every frame once
	/// mIsPlay is set.
	/// </summary>
	private void MoveRrandom()
	{
		if(mMoveState == true)
		{
			//꼭 이거 넣어 줘야함.
			if(mMovePos.x > this.transform.localPosition.x)
			{
				// Faces right with no rotation when the target is to the right; a 180 degree turn
				// about Y mirrors the sprite otherwise.
				this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			}
			else
			{
				this.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
			}

			// Moves at most 0.2 local units per second; because the target y is 0, the hero also
			// drifts to y 0, and z is forced to 0.
			Vector2 targetManAniPos = Vector2.MoveTowards((Vector2)new Vector3(this.transform.localPosition.x, this.transform.localPosition.y), mMovePos, Time.deltaTime * 0.2f);
			this.transform.localPosition = new Vector3(targetManAniPos.x, targetManAniPos.y, 0.0f);

			// 슬롯과 포지션이 일치하면 슬롯체크를 푼다.
			float dis = Vector2.Distance(this.transform.localPosition, mMovePos);
			// Arriving within 0.01 clears the target, so the next frame picks a new one.
			if(dis < 0.01f)
			{
				mMovePos = Vector3.zero;
				mMoveState = false;
			}
		}
		else
		{
			// The new target x lies anywhere in the range -0.8 to 0.8.
			float xValue = Random.Range(-0.8f, 0.8f);

			mMovePos.x = xValue;

			mMoveState = true;
		}
	}

	//Ipad나 Iphone Touch로 Hero가 눌리는지 안눌리는 지 체크 기능.
	public virtual void HeroThouch()
	{
		//팝업이 안켜져 있다면
		if(mHouseContoller.mMainController.mPopupState == false)
		{
			//터치가 들어 왔을 때는 1, 안들어 왔을 때는 0을 리턴한다.
			if(Input.touchCount > 0)
			{
				//터치가  2개 이상인 경우에는 여러개의 터치가 들어왔다는 것이고, 1개이면 터치가 한곳인 것이다.
				int fingerCount = Input.touchCount;
				//Input.touches는 터치한 곳을 가진 배열이다. 0이면 한곳을 터치한 것이니까, 배열 0인 터치 정보를 가져 온다.
				Touch t = Input.touches[0];
				//터치한 곳의 정보를 넣어 준다.
				Vector3 vec = new Vector3(t.position.x, t.position.y);

				//모바일 포지션을 유니티 Scene에 Rect Transform 좌표로 변환 + x,y만 가져 옴.
				Vector2 touchPos = mUiCam.ScreenToWorldPoint(vec);

				//Ray를 생성하여 CheckZone을 체크 한다.
				if(mClickMe == false)
				{
					// A drag starts only on a touch that begins on this object's own collider
					// tagged "hero".
					if(t.phase == TouchPhase.Began)
					{
						Ray checkRay = mUiCam.ScreenPointToRay(vec);

						RaycastHit2D checkHitResult = Physics2D.Raycast(checkRay.origin, checkRay.direction);
						if (checkHitResult.collider != null)
						{
							if(checkHitResult.collider.tag == "hero")
							{
								if(checkHitResult.collider.gameObject == this.gameObject)
								{
									mHouseContoller.mUnderBlackCover.SetActive(true);

									mClickMe = true;

									// Slows the game almost to a stop while dragging. Invoke runs
									// on scaled time, so the 0.05 delay lasts about five real
									// seconds at this scale.
									Time.timeScale = 0.01f;

									Invoke("DragTimeOut", 0.05f);
								}
							}
						}
					}
				}

				//터치를 땠을 때는 이리로 온다.
				if(t.phase == TouchPhase.Ended)
				{
					//마우스 다운이 체크 되었다.
					if(mClickMe == true)
					{
						// BlackCover Off
						mHouseContoller.mUnderBlackCover.SetActive(false);

						//상점으로 보냈을 때의 표시용 이미지를 끄고.
						mHouseContoller.mDragSprite.gameObject.SetActive(false);

						//이러면 또 Heor선택을 할 수 있다. 
						mClickMe = false;

						// The hero-list slot numbered by the current hero count must be open
						// ("Y"); otherwise message Text_1_133 shows and the hero stays in the
						// house.
						int heroSlotIndex = csPlayerInfoManager.GetInstance().GetHeroCount();
						string heroCheckInfo = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroSlotIndex.ToString());

						string speedUpState = csPlayerSecure.GetInstance().GetString("SpeedUpState");

						// The time scale is restored, to the speed-up rate or to normal, before
						// any transfer.
						if(speedUpState == "Y")
						{
							Time.timeScale = 2.0f;
						}
						else
						{
							Time.timeScale = 1f;
						}

						if(heroCheckInfo == "Y")
						{
							// Only a release below y 0 in the UI camera's world space moves the
							// hero out; a release above leaves it in the house.
							if(touchPos.y < 0.0f)
							{
								// Stops the job countdown, and for a running job sets that job's
								// secure state to N.
								if(IsInvoking("RefreshArbeit"))
								{
									CancelInvoke("RefreshArbeit");
								}

								string arbeitState = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex, "ArbeitState");
								if(arbeitState == "Y")
								{
									csPlayerSecure.GetInstance().SetString(("Arbeit_State_" + mArbeitIndex), "N");
								}

								// House 정보를 가져온다.
								Dictionary<string, string> houseHeroInfo = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex);

								//Key 정보를 뽑아 온다.
								string key = houseHeroInfo["Key"];

								// XML Table에서 ChildKey를 검색하여 정보를 끄집어 낸다.
								Dictionary<string, string> heroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", key);

								//Hero 고용 정보를 만들어 낸다.
								Dictionary<string, string> newHeroInfo = new Dictionary<string, string>();

								//Key / Hero구매 Index를 추가한다.
								newHeroInfo.Add("Key", key);

								//Level
								newHeroInfo.Add("Level", houseHeroInfo["Level"]);

								//BattleState
								newHeroInfo.Add("BattleState", "Ready");

								//현재 부활시간, Key에 맞추어서 Secure 정보로 넣어 줌.
								newHeroInfo.Add("CurrentDieTimeIng", "0");
								// The revive timer starts at zero for the hero's key.
								csPlayerSecure.GetInstance().SetString(("DieTimeIng_" + key), "Time_0");
								newHeroInfo.Add("DieServerTime", "0");

								//For Type
								newHeroInfo.Add("AttackType", heroInfo["AttackType"]);
								newHeroInfo.Add("AttackCount", heroInfo["AttackCount"]);
								if(houseHeroInfo.ContainsKey("HeroLockState"))
								{
									newHeroInfo.Add("HeroLockState", houseHeroInfo["HeroLockState"]);
								}
								else
								{
									newHeroInfo.Add("HeroLockState", "UnLock");
								}

								//현재 체력
								if(houseHeroInfo.ContainsKey("StatusCount"))
								{
									newHeroInfo.Add("StatusCount", houseHeroInfo["StatusCount"]);
									newHeroInfo.Add("StatusHp", houseHeroInfo["StatusHp"]);
									newHeroInfo.Add("StatusGold", houseHeroInfo["StatusGold"]);
									newHeroInfo.Add("StatusAtk", houseHeroInfo["StatusAtk"]);
									newHeroInfo.Add("StatusCri", houseHeroInfo["StatusCri"]);
								}

								if(houseHeroInfo.ContainsKey("SkillKey_3"))
								{
									newHeroInfo.Add("SkillKey_3", houseHeroInfo["SkillKey_3"]);
								}

								// Animation List
								if(heroInfo["AttackType"] == "Short" || heroInfo["AttackType"] == "Sturn" || heroInfo["AttackType"] == "Spear")
								{
									// Short and Sturn use the Attack trigger and Spear uses
									// Degger, all on Character_Base. Gold uses CharacterGold_Base.
									// Any other type uses CharacterArrow_Base, with a trigger only
									// for Long, Magic or Bullet.
									if(heroInfo["AttackType"] == "Short" || heroInfo["AttackType"] == "Sturn")
									{
										newHeroInfo.Add("AttackTriger", "Attack");
									}
									else if(heroInfo["AttackType"] == "Spear")
									{
										newHeroInfo.Add("AttackTriger", "Degger");
									}
									newHeroInfo.Add("HeroObjName", "char/Character_Base");
								}
								else if(heroInfo["AttackType"] == "Gold")
								{
									newHeroInfo.Add("AttackTriger", "Attack");
									newHeroInfo.Add("HeroObjName", "char/CharacterGold_Base");
								}
								else
								{
									if(heroInfo["AttackType"] == "Long")
									{
										newHeroInfo.Add("AttackTriger", "Arrow");
									}
									else if(heroInfo["AttackType"] == "Magic")
									{
										newHeroInfo.Add("AttackTriger", "Magic");
									}
									else if(heroInfo["AttackType"] == "Bullet")
									{
										newHeroInfo.Add("AttackTriger", "Bullet");
									}

									newHeroInfo.Add("HeroObjName", "char/CharacterArrow_Base");
								}

								//공격력 레벨업
								float levelAttValue = float.Parse(houseHeroInfo["Level"]);
								// Level bonus: each level above 1 adds 10% of the base MaxHp,
								// rounded up, e.g. level 3 with MaxHp 100 gives 120.
								levelAttValue -= 1.0f;
								levelAttValue *= 0.1f;

								int att = int.Parse(heroInfo["Att"]);
								int maxhp = int.Parse(heroInfo["MaxHp"]);

								if(levelAttValue != 0)
								{
									maxhp = MultiplicationInfo(maxhp, levelAttValue);
								}

								int maxhpBasic = int.Parse(heroInfo["MaxHp"]);

								//  레벨 업그레이드 값 가져 옮.
								int levelUpGradeValue = int.Parse(houseHeroInfo["HeroUpGradeCount"]);
								// Upgrade bonus: with MaxLevel 11 and no class bonus, a base of
								// 100 scales to 200; an upgrade count of 1 adds ceil(200 × 0.1) =
								// 20, so the level 3 hero above ends at 140.
								if(levelUpGradeValue > 0)
								{
									// 강화 수치를 적용
									float basicUpGradeValue = levelUpGradeValue * 0.1f;
									int heroCashValue = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount(("Class_" + heroInfo["Class"] + "_MaxLevelPlus")));

									float heroLevel = float.Parse(heroInfo["MaxLevel"]);
									heroLevel += heroCashValue;
									heroLevel -= 1.0f;
									heroLevel *= 0.1f;

									int basicMaxHpValue = int.Parse(heroInfo["MaxHp"]);
									basicMaxHpValue = MultiplicationInfo(basicMaxHpValue, heroLevel);

									maxhpBasic = UpGradeValue(basicMaxHpValue, basicUpGradeValue);

									maxhp += maxhpBasic;
								}

								// HP is stored in secure storage as "Hp_" plus the value, under
								// the hero's key.
								csPlayerSecure.GetInstance().SetString(("CurrentHp_" + key), ("Hp_" + maxhp.ToString()));

								//죽은 시간 추가.
								newHeroInfo.Add("DieTimeAddCount", houseHeroInfo["DieTimeAddCount"]);

								//DieTime Set
								newHeroInfo.Add("CurrentDieTime", heroInfo["DieTime"]);

								//고용 Index를 만든다.
								newHeroInfo.Add("HeroCount", houseHeroInfo["HeroCount"]);
								newHeroInfo.Add("HeroUpGradeCount", houseHeroInfo["HeroUpGradeCount"]);
								newHeroInfo.Add("Class", heroInfo["Class"]);

								// 히어로 정보에 정보를 갱신 시킨다.
								csPlayerInfoManager.GetInstance().AddHeroInfoDic(newHeroInfo, false);

								// 히어로 팝업 갱신 시킴.
								mHouseContoller.mHeroButtonController.RefreshList(false);

								//관리 리스트에서 없애고
								mHouseContoller.mHouseHeroList.RemoveAt(mHouseIndex);

								//House Json File에 있는 내용을 지워 준다.
								csPlayerInfoManager.GetInstance().SellHouseHero(mHouseIndex);

								if(mArbeitObj != null)
								{
									Destroy(mArbeitObj);
								}
								if(mArbeitTimeObj != null)
								{
									Destroy(mArbeitTimeObj);
								}
								// Collect buttons are found by searching the scene, because only
								// the button holds the link back to this hero.
								foreach(csArbeitGetButton getButton in FindObjectsOfType<csArbeitGetButton>())
								{
									if(getButton.mHeroController == this)
									{
										Destroy(getButton.gameObject);
									}
								}

								// Destroy takes effect at the end of the frame, so the lines below
								// still run.
								GameObject.Destroy(this.gameObject);

								// 302) 고용 할 수 있는 캐릭터 감소
								mHouseContoller.RefreshHero();
								// HouseHeroCount is stored as "Count_" plus a number; an empty
								// value left after stripping counts as 0, and the number is then
								// lowered by one.
								string SecureSlotInfo = csPlayerSecure.GetInstance().GetString("HouseHeroCount");
								SecureSlotInfo = SecureSlotInfo.Replace("Count_", string.Empty);
								if(SecureSlotInfo == string.Empty)
								{
									SecureSlotInfo = "0";
								}
								int slotValue = int.Parse(SecureSlotInfo);
								slotValue -= 1;
								csPlayerSecure.GetInstance().SetString("HouseHeroCount", "Count_" + slotValue.ToString());
							}
						}
						else
						{
							mHouseContoller.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3.0f);
						}
					}

				}

				// While dragging, the drag icon follows the touch only below y 0, which marks the
				// drop zone.
				if(t.phase == TouchPhase.Moved)
				{
					if(mClickMe == true)
					{
						if(touchPos.y < 0.0f)
						{
							mHouseContoller.mDragSprite.gameObject.SetActive(true);

							mHouseContoller.mDragSprite.spriteName = mIconName;

							//현재 드래그 중인 이미지 위치를 마우스 위치에 놓아 준다.
							mHouseContoller.mDragSprite.transform.position = touchPos;
						}
						else
						{
							mHouseContoller.mDragSprite.gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns only ceil(_value × _add), e.g. 200 and 0.1 give 20.
	/// </summary>
	private int UpGradeValue(int _value, float _add)
	{
		float value = _value * _add;
		value = Mathf.Ceil(value);
		_value =  (int)value;

		return _value;
	}

	//기존 값 하고 곱하기
	private int MultiplicationInfo(int _value, float _add)
	{

		//배운것도 곱해 주고.
		float value = (_value * _add);
		// Unlike UpGradeValue, this adds the rounded-up product to the original, e.g. 100 and 0.2
		// give 120.
		value = Mathf.Ceil(value);
		_value = _value + (int)value;

		return _value;
	}

	// 영웅 에니메이션 타입.
	private string ClassConverter(string _class)
	{
		// Lowercases the known grade letters for sprite names; any other value, including empty,
		// falls back to "c".
		if(_class == "C")
		{
			return "c";
		}

		if(_class == "B")
		{
			return "b";
		}

		if(_class == "A")
		{
			return "a";
		}

		if(_class == "S")
		{
			return "s";
		}

		if(_class == "SS")
		{
			return "ss";
		}

		return "c";
	}
}

/*
 * Runs the scripted tutorial as a state machine keyed by mCurrentIndex, from Tutorial_1 to
 * Tutorial_8. Awake loads each step's dialog lines from the Tutoment XML in the player's language.
 * MentSetting types the next line of the current step through ShowMent; when the step's lines run
 * out, it performs that step's action and advances. Events from animations, buttons and popups
 * arrive through Listener, which either resumes dialog or moves the guide arrow and passes a step
 * tag to the main controller's FindHeirachyTransform. The last step saves TutorialSate, starts
 * enemy and ore spawning, and destroys the controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class csTutorialController : csEventReceiver {

	public csMainGameController mMainController;
	public csHeroBuyController mHeroBuyController;
	public UILabel mMentLabel;
	public GameObject mBaseObj;
	public GameObject mAdviceObj;
	public GameObject mGuideArrow;
	csTutorialAnimationController mAnimationController;

	/// <summary>
	/// Position of the next line in the current step's list. It is reset to 0 whenever the step
	/// changes.
	/// </summary>
	int mMentListIndex = 0;
	/// <summary>
	/// Character position of the typewriter effect within mMentString.
	/// </summary>
	int mMentIndex = 0;
	/// <summary>
	/// True once the current line is fully shown, so the next Enter press advances instead of
	/// completing the line.
	/// </summary>
	bool mMentState = false;

	/// <summary>
	/// Maps each Tutorial_N key to its ordered lines for the chosen language.
	/// </summary>
	Dictionary<string, List<string>> mToturialMent = new Dictionary<string, List<string>>();
	
	string mMentString = string.Empty;
	string mCurrentIndex = string.Empty;

	void Awake(){

		if (mToturialMent.Count == 0) {
		
			string selectLanguage = csPlayerSecure.GetInstance ().GetString ("CURRENT_PLAYER_LANGUAGE");
			
			if (selectLanguage == string.Empty) {
				// With no stored language, the kr column is used. An unrecognised code leaves
				// every line empty.
				selectLanguage = "kr";
			}

			XmlDocument xDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName( "Tutoment" );
			
			XmlNode root = xDoc.DocumentElement;
			
			if( root.HasChildNodes ){
				
				XmlNodeList level =  root.ChildNodes;

				List<string> toturialMentList = new List<string>();

				int currentIndex = 1;
				
				for( int i = 0 ; i < level.Count ; i++ ){
					XmlNode item = level[i];

					// Each item's first child is its key, and children 1 to 9 hold the texts in
					// kr, en, ja, ch, tw, fr, ru, es, de order. An item with fewer children
					// throws.
					string skey = item.ChildNodes[0].InnerXml;
					string kr = item.ChildNodes[1].InnerText;
					string en = item.ChildNodes[2].InnerText;
					string ja = item.ChildNodes[3].InnerText;
					string ch = item.ChildNodes[4].InnerText;
					string tw = item.ChildNodes[5].InnerText;
					string fr = item.ChildNodes[6].InnerText;
					string ru = item.ChildNodes[7].InnerText;
					string es = item.ChildNodes[8].InnerText;
					string de = item.ChildNodes[9].InnerText;

					// Items are grouped by the number after Tutorial_ and must arrive sorted by
					// it. For example, keys 1, 1, 2 store two lines under Tutorial_1 when the 2 is
					// met, and the last item stores the final group. A number that reappears after
					// another group makes Add throw on the duplicate key.
					int index = int.Parse( skey.Replace( "Tutorial_" , string.Empty ) );

					if( currentIndex != index ){
						mToturialMent.Add( "Tutorial_" + currentIndex.ToString() , toturialMentList );
						currentIndex = index;
						toturialMentList = new List<string>();
					}

					string realMent = string.Empty;

					if( selectLanguage == "kr" ){
						realMent = kr;
					} else if( selectLanguage == "en" ){
						realMent = en;
					} else if( selectLanguage == "jp" ){
						realMent = ja;
					} else if( selectLanguage == "ch" ){
						realMent = ch;
					} else if( selectLanguage == "tw" ){
						realMent = tw;
					} else if( selectLanguage == "fr" ){
						realMent = fr;
					} else if( selectLanguage == "ru" ){
						realMent = ru;
					} else if( selectLanguage == "es" ){
						realMent = es;
					} else if( selectLanguage == "de" ){
						realMent = de;
					}

					// Literal backslash-n and backslash-t sequences in the XML become real newline
					// and tab characters.
					realMent = realMent.Replace( "\\n" , "\n" );
					realMent = realMent.Replace( "\\t" , "\t" );

					toturialMentList.Add( realMent );

					if( ( i + 1 ) == level.Count ){
						mToturialMent.Add( "Tutorial_" + currentIndex.ToString() , toturialMentList );
					}

				}
			}

		}
	}

	/// <summary>
	/// Animation-end, box, and tutorial-end events clear the label and call MentSetting through
	/// Invoke. Tap and popup events only show the arrow over a target object and pass that step's
	/// tag on.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null){
		if (_tag == "TutorialStart") {
		
			mCurrentIndex = "Tutorial_1";
			
			MentSetting();

		} else if (_tag == "HeroAnimationEnd") {
			mMentState = false;
			mMentLabel.text = string.Empty;
			Invoke("MentSetting" , 0.0f );
		} else if (_tag == "MoveAnimationEnd") {
			mMentState = false;
			mMentLabel.text = string.Empty;
			Invoke("MentSetting" , 0.0f );
		} else if (_tag == "AttackAnimationEnd") {
			mMentState = false;
			mMentLabel.text = string.Empty;
			Invoke("MentSetting" , 0.0f );
		} else if (_tag == "SkillAnimationEnd") {

			// The skill step hides the first two enemies, shows the third, and fires a sword aura
			// toward x 1.8. The aura starts just right of the hero at y 0, with this controller
			// set as its tutorial listener.
			mAnimationController.mEnemy_1.SetActive( false );
			mAnimationController.mEnemy_2.SetActive( false );
			mAnimationController.mEnemy_3.SetActive( true );

			GameObject aura = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", string.Empty);
			Vector3 targrt = Vector3.zero;
			Vector3 heroPos = mAnimationController.mHeroObj.transform.position;
			heroPos.y = 0.0f;
			heroPos.x += 0.2f;
			targrt.x = 1.8f;
			aura.transform.rotation =  Quaternion.Euler( 0 , 0 , 0 );
			aura.transform.position = heroPos;

			csHeroSwordAuraController auraControll = aura.GetComponent<csHeroSwordAuraController> ();
			auraControll.mHeroObj = null;
			auraControll.mTargetPos = targrt;
			auraControll.mAtt = 9999;
			auraControll.mTutorialListener = this;
			auraControll.mIsPlay = true;

		} else if (_tag == "EnemyDie") {

			mMentState = false;
			mMentLabel.text = string.Empty;

			// The next line starts after 0.5 s, and the chest button and its guide arrow appear at
			// 0.7 s.
			Invoke("MentSetting" , 0.5f );
			Invoke("CreateBox" , 0.7f );

			Destroy( mAnimationController.gameObject );

			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_1" );

		} else if (_tag == "BoxGet") {

			mGuideArrow.SetActive( false );
			mMentState = false;
			mMentLabel.text = string.Empty;

			Invoke("MentSetting" , 0.0f );

		} else if (_tag == "ItemTapClick") { 

			mGuideArrow.SetActive( true );
			mGuideArrow.transform.position = mMainController.mTutorial_3_Obj.transform.position;

			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_3" );
		} else if (_tag == "BoxOpenClear") {

			mGuideArrow.SetActive( false );
			mMentState = false;
			mMentLabel.text = string.Empty;
			
			Invoke("MentSetting" , 0.0f );

		} else if (_tag == "HeroTapClick") { 

			mGuideArrow.SetActive( true );
			mGuideArrow.transform.position = mMainController.mTutorial_5_Obj.transform.position;

			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_5" );
		}  else if (_tag == "HeroBuyPopup") { 

			mGuideArrow.SetActive( true );
			mGuideArrow.transform.position = mHeroBuyController.mTutorial_6_Obj.transform.position;
			
			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_6" );
		} else if (_tag == "HeroBuySuccess") { 
			
			mGuideArrow.SetActive( true );
			mGuideArrow.transform.position = mHeroBuyController.mTutorial_7_Obj.transform.position;
			
			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_7" );
		} else if (_tag == "TutorialMapTap") { 

			mGuideArrow.SetActive( true );
			mGuideArrow.transform.position = mMainController.mTutorial_8_Obj.transform.position;
			
			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_8" );
		} else if (_tag == "TutorialGoTown") { 

			mGuideArrow.SetActive( true );
			mGuideArrow.transform.position = mMainController.mTutorial_9_Obj.transform.position;
			
			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_9" );
		} else if (_tag == "TutorialEnd") {

			Destroy( mGuideArrow );

			mMentState = false;
			mMentLabel.text = string.Empty;
			
			Invoke("MentSetting" , 0.0f );
		} else if (_tag == "AdviceEnd") {
		
			Destroy( mAdviceObj );

			GameObject pl =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/GuidePanel", string.Empty);
			pl.transform.parent = mMainController.mAnchor_Center;
			pl.transform.localScale = new Vector3 (1, 1, 1);
			pl.transform.localPosition = new Vector3 (0, -10, 0);
			mAnimationController = pl.GetComponent<csTutorialAnimationController> ();
			mAnimationController.mController = this;

			mCurrentIndex = "Tutorial_2";
			mMentListIndex = 0;

		}

	}

	/// <summary>
	/// Spawns a tutorial chest button at local x 397 under the chest anchor, with this controller
	/// as its listener. It then creates a new guide arrow over the button, and mGuideArrow now
	/// refers to this new object.
	/// </summary>
	void CreateBox(){

		csBGMManager.PlayEffect ("Sound_0_12_box_drop");

		GameObject chestButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/ChestButton", string.Empty);
		chestButton.transform.parent = mMainController.mChestAnchor;
		chestButton.transform.localScale = new Vector3 (1, 1, 1);
		Vector3 pos = new Vector3 (397, 0 , 0);
		chestButton.transform.localPosition = pos;
		
		string bColor = "B";

		chestButton.GetComponent<csChestButtonSetting>().mTutorial = true;
		chestButton.GetComponent<csChestButtonSetting>().mListener = this;
		chestButton.GetComponent<csChestButtonSetting> ().SettingImage (bColor, 0 , "연습용");
		chestButton.GetComponent<csChestButtonSetting> ().mMainController = mMainController;

		mGuideArrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/Guide_Arrow", string.Empty);
		mGuideArrow.transform.parent = mMainController.mAnchor_Center;
		mGuideArrow.transform.localScale = new Vector3 (1, 1, 1);
		mGuideArrow.transform.position = chestButton.transform.position;

	}

	/// <summary>
	/// A press while a line is still typing cancels the typewriter, shows the whole line, and
	/// counts it as done. The next press moves on to the following line or step action.
	/// </summary>
	public void ButtonActionEnter(){
	
		if (mMentState) {
		
			mMentState = false;

			Invoke("MentSetting" , 0.0f );

		} else {
			CancelInvoke("ShowMent");

			mMentLabel.text = mMentString;
			mMentIndex = 0;
			mMentString = string.Empty;
			mMentListIndex++;
			mMentState = true;
		}

	}
   
	/// <summary>
	/// Called after each finished line and after each resuming event. It starts the next line of
	/// the current step, or, when none are left, runs that step's closing action. The mCurrentIndex
	/// key must exist in the dictionary, or the lookup throws.
	/// </summary>
	void MentSetting(){

		if (!mBaseObj.activeSelf) {
			mBaseObj.SetActive (true);
		}

		if (mToturialMent [mCurrentIndex].Count > mMentListIndex) {
		
			mMentString = mToturialMent [mCurrentIndex] [mMentListIndex];

			mMentLabel.text = string.Empty;
			
			ShowMent ();
		
			return;
		}

		// Tutorial_1 ends by hiding the dialog and showing the advice panel, whose button reports
		// back to Listener.
		if (mCurrentIndex == "Tutorial_1") {
			mBaseObj.SetActive( false );
			mAdviceObj  =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/TutoPanel", string.Empty);
			mAdviceObj.transform.parent = mMainController.mUiCameraTransform;
			mAdviceObj.transform.localScale = new Vector3 (1, 1, 1);
			mAdviceObj.transform.position = Vector3.zero;
			mAdviceObj.GetComponent<csTutoAdvice>().mButton.mListener = this;
			return;
		}

		// Steps 2 to 4 each fire the next guide animation trigger (Move, Enemy, Skill) and advance
		// the step. The matching animation-end event then resumes dialog.
		if (mCurrentIndex == "Tutorial_2") {
			mBaseObj.SetActive( false );
			mAnimationController.mAnimator.SetTrigger( "Move" );

			mCurrentIndex = "Tutorial_3";
			mMentListIndex = 0;
			return;
		}

		if (mCurrentIndex == "Tutorial_3") {
			mBaseObj.SetActive( false );
			mAnimationController.mAnimator.SetTrigger( "Enemy" );

			mCurrentIndex = "Tutorial_4";
			mMentListIndex = 0;
			return;
		}

		if (mCurrentIndex == "Tutorial_4") {
			mBaseObj.SetActive( false );
			mAnimationController.mAnimator.SetTrigger( "Skill" );

			mCurrentIndex = "Tutorial_5";
			mMentListIndex = 0;
			return;
		}

		// Step 5 restores the Tutorial_1 collider setting, adds 10 to CurrentGem, and refreshes
		// the shown currency before the hero-buy steps.
		if (mCurrentIndex == "Tutorial_5") {

			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_1" );
			mBaseObj.SetActive( false );
			mCurrentIndex = "Tutorial_6";
			mMentListIndex = 0;

			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentGem" , "10" , false );
			
			mMainController.RefreshCharge();

			return;
		}

		if (mCurrentIndex == "Tutorial_6") {
			mBaseObj.SetActive( false );
			
			mCurrentIndex = "Tutorial_7";
			mMentListIndex = 0;

			mGuideArrow.SetActive( true );
			mGuideArrow.transform.position = mMainController.mTutorial_2_Obj.transform.position;

			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_2" );
			return;
		}

		if (mCurrentIndex == "Tutorial_7") {
			mBaseObj.SetActive( false );
			mCurrentIndex = "Tutorial_8";
			mMentListIndex = 0;

			mGuideArrow.SetActive( true );
			mGuideArrow.transform.position = mMainController.mTutorial_4_Obj.transform.position;

			mMainController.FindHeirachyTransform( mMainController.mUiRoot , false , "Tutorial_4" );
			return;
		}

		// Final step: everything is re-enabled through the empty tag, the tutorial is saved as
		// done, and spawning starts. The dove timer is primed with the current time and a creation
		// time of 1. Destroy takes effect only after the frame, so the lines below it still run.
		if (mCurrentIndex == "Tutorial_8") {
		
			mMainController.FindHeirachyTransform( mMainController.mUiRoot , true , string.Empty );

			csPlayerSecure.GetInstance().SetString( "TutorialSate" , "Y");

			mMainController.ButtonActionEventPopup();

			mMainController.mEnemyCreateController.CreateEnemySetting ();
			mMainController.mEnemyCreateController.CreateOreSetting ();

			Destroy( gameObject );

			Debug.Log( "끄읏" );

			int currentTime = csTimerCheckedUtill.GetInstance().GetTime();
			csPlayerSecure.GetInstance().SetString("DoveStartServerTime" , "Time_" + currentTime );
			
			csPlayerSecure.GetInstance().SetString("DoevCreateTime" , "Time_1" );
			
			csTimerCheckedUtill.GetInstance().mDoveCreateTime = 1;
			csTimerCheckedUtill.GetInstance().mDoveStartTime = currentTime;
			
			mMainController.mWhiteDoveState = true;
			mMainController.WhiteDoveCreateSetting();
			return;
		}

	}

	/// <summary>
	/// Appends one character every 0.05 s through Invoke. For example, a 3-character line takes
	/// three calls, and the last call resets the index, advances mMentListIndex and sets
	/// mMentState. An empty line takes the first branch and counts as shown at once.
	/// </summary>
	void ShowMent(){

		if (mMentString.Length <= mMentIndex) {
			Debug.Log( "MentString Index Error ==== " + mMentString );
			mMentIndex = 0;
			mMentString = string.Empty;
			mMentListIndex++;
			mMentState = true;
			return;
		}

		char ment = mMentString [mMentIndex];
		mMentLabel.text += ment;
		mMentIndex++;
		if (mMentString.Length > mMentIndex) {
		
			Invoke("ShowMent" , 0.05f );

		} else {

			mMentIndex = 0;
			mMentString = string.Empty;
			mMentListIndex++;

			mMentState = true;
		}

	}

	public void ButtonActionAdviceSuccess(){

		Destroy( mAdviceObj );

		GameObject pl =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/GuidePanel", string.Empty);
		pl.transform.parent = mMainController.mAnchor_Center;
		pl.transform.localScale = new Vector3 (1, 1, 1);
		pl.transform.localPosition = new Vector3 (0, -10, 0);
		mAnimationController = pl.GetComponent<csTutorialAnimationController> ();
		mAnimationController.mController = this;

		mCurrentIndex = "Tutorial_2";
		mMentListIndex = 0;

	}

}

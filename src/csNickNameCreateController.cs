/*
 * Drives a two-step nickname popup. The identify button checks the name's length and asks the
 * server whether the label's current text is acceptable, and only a positive answer sets
 * mIdentifyState so that the create button may post the name. ChangeInput clears that flag, so any
 * edit forces a new check. A successful create stores the nickname in csPlayerSecure and closes
 * the popup, and a failed one shows mExitObj. Both buttons first require carrier or local-network
 * reachability; without it a system message shows for three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csNickNameCreateController : MonoBehaviour {

	public csMainGameController mMainController;
	public UILabel mNickNameLabel;
	public UILabel mNoticeLabel;
	public GameObject mExitObj;
	public bool mPopupSate = false;
	/// <summary>
	/// Set by a positive server check, or when there is no cloud key. Cleared by ChangeInput or a
	/// negative check. CreateNickName runs only while it is true.
	/// </summary>
	bool mIdentifyState = false;

	/// <summary>
	/// Returns true for carrier data or local area network reachability, and false when the network
	/// is not reachable.
	/// </summary>
	bool CheckNetwork(){
		NetworkReachability reachability = Application.internetReachability;
		
		if (reachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			return true;
		} else if (reachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			return true;
		} else {
			return false;
		}
	}

	public void ChangeInput () {
		
		mIdentifyState = false;
	}

	public void ButtonActionNickNameCreate(){

		if (CheckNetwork ()) {
		
			if( mIdentifyState ){
				StartCoroutine(CreateNickName());
			} else {
				mNoticeLabel.text = "[FF5219FF]" + LO.UILabelString("Text_1_553");
			}

		} else {
			
			mMainController.ShowSysMessage( LO.UILabelString( "Text_1_388" ) , 3.0f );
			
		}
	}

	public IEnumerator CreateNickName(){
	
		WWWForm form = new WWWForm();
		form.AddField("userId", csStringUtill.GetUniqueKeyCloud() );
		form.AddField("userNick", mNickNameLabel.text );
		
		WWW www = new WWW("http://api.game.example:8888/user/nick", form);
		
		yield return www;
		
		JSONObject JsonTemp = new JSONObject (www.text);
		
		JSONObject StatusField = JsonTemp.GetField ("status");
		// A missing status field becomes empty and falls to the failure branch. Quotes are
		// stripped so that both a JSON number 1 and the string "1" compare equal to "1".
		string Status = StatusField != null ? StatusField.ToString() : string.Empty;
		Status = Status.Replace( "\"" ,string.Empty );
		
		if (Status == "1") {

			csPlayerSecure.GetInstance().SetString("UserNickName", mNickNameLabel.text);

			ButtonActionClose();

		} else {
		
			mExitObj.SetActive (true);
		
		}

	}

	public void ButtonActionNickNameIdentify(){
	
		if (CheckNetwork ()) {
		
			string nickName = mNickNameLabel.text;
			
			// Accepts 2 to 8 characters. For example, a 9-character name only shows a notice and
			// sends no request.
			if ( nickName.Length < 2 || nickName.Length > 8 ) {
				mNoticeLabel.text = "[FF5219FF]" + LO.UILabelString("Text_1_442");
				
				return;
			}
			
			
			string tempKey = csStringUtill.GetUniqueKeyCloud();
			// With no cloud user key, no server check is made. The notice and the exit object are
			// shown, creation is allowed, and the stored nickname becomes "-", which
			// csTimeRewardPopup counts as having no nickname.
			if (tempKey != string.Empty) {
				
				StartCoroutine (CheckNickName () );
				
			} else {
				mNoticeLabel.text = "[FF5219FF]" + LO.UILabelString("Text_1_552");
				mExitObj.SetActive (true);
				mIdentifyState = true;

				csPlayerSecure.GetInstance().SetString("UserNickName", "-");
			}

		} else {
			
			mMainController.ShowSysMessage( LO.UILabelString( "Text_1_388" ) , 3.0f );
			
		}
	}

	public IEnumerator CheckNickName(){

		WWWForm form = new WWWForm();
		
		form.AddField("userNick", mNickNameLabel.text );
		
		WWW www = new WWW("http://api.game.example:8888/user/nickCheck", form);
		// The name is captured at send time. If the label changed while the request was waiting,
		// the stale answer is dropped, so it cannot mark a different name as checked.
		string checkedNick = mNickNameLabel.text;
		
		yield return www;
		
		if (checkedNick != mNickNameLabel.text) {
			yield break;
		}
		
		Debug.Log ("Result:" + www.text);
		
		JSONObject JsonTemp = new JSONObject (www.text);
		
		Dictionary<string , string> Info = JsonTemp.ToDictionary();
		
		string StatusValue;
		// A reply that does not parse to a dictionary holding both status and message counts as a
		// failed check.
		if (Info == null || !Info.TryGetValue ("status", out StatusValue) || !Info.ContainsKey ("message")) {
			mIdentifyState = false;
			mNoticeLabel.text = "[FF5219FF]" + LO.UILabelString("Text_1_388");
			yield break;
		}
		
		if (Info ["status"] == "1") {
			mIdentifyState = true;
			
			string Msg = Info ["message"];
			
			Msg = csStringUtill.DecodeEncodedNonAsciiCharacters( Msg );
			
			mNoticeLabel.text = "[5DA210FF]" + Msg;
			
		} else {
			
			mIdentifyState = false;
			
			string Msg = Info ["message"];
			
			Msg = csStringUtill.DecodeEncodedNonAsciiCharacters( Msg );
			
			mNoticeLabel.text = "[FF5219FF]" + Msg;
			
		}

	}

	public void ButtonActionClose(){

		// The main controller's popup flag is reset only when mPopupSate is false.
		if (!mPopupSate) {
			mMainController.mPopupState = false;
		}

		Destroy( gameObject );
	}

}

/*
 * Shows progress in a server-side charge event and lets the player claim its current reward. On
 * enable it reads the cloud user key. Without a key it covers the popup and refreshes only the gem
 * and honor labels. Otherwise ChargeRewardInfo fetches the event info, fills the level label, a
 * 60-point progress bar and the reward preview, and arms the claim button. ButtonActionGetItem
 * posts the claim and, on success, runs RefreshList again so the display reflects the server's new
 * state. The remaining buttons hand off to offerwall screens through csSolrofenOfferwallManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csFreeChargePopup : MonoBehaviour {
		
		public csShopController mShopController;
		public GameObject mCoverObj;

		public GameObject mAosBase;
		public GameObject mIosBase;
		
		public UILabel mLevelLabel;
		
		public UISlider mPointSlider;
		public UILabel mPointLabel;
		
		public GameObject mRewardHero;			//hero icon
		public GameObject mRewardObj;			//diamond or badge etc..
		public GameObject mRewardItemObj;		//item
		public UILabel mRewardCountLabel;
		
		public UIButton mGetButton;					//update sprite  state


		public UILabel mGemLabel;
		public UILabel mHonorLabel;
		
		/// <summary>
		/// These hold values from the last info response; mNextLevel is also sent as the reward
		/// tier when claiming.
		/// </summary>
		private int mTotalPoint;
		private int mCurrentPoint;
		private int mNextLevel;
		/// <summary>
		/// Set when the last info response reported at least 60 points; ButtonActionGetItem clears
		/// it while a claim request is pending.
		/// </summary>
		private bool mGetItemState=false;
		
		private string mUserCode = string.Empty;

		void Start() {
			mAosBase.SetActive(true);
			mIosBase.SetActive(false);
		}

		public void OnEnable() {
				mUserCode = csStringUtill.GetUniqueKeyCloud();

				if (mUserCode == string.Empty)
				{
						// With no user key no request is made, and the cover object stays over the
						// popup.
						mCoverObj.SetActive(true);
						RefreshCharge();
				}
				else
				{
						mCoverObj.SetActive(false);
						RefreshList();
				}
		}

		private void RefreshCharge()
		{
				mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
				mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
				mShopController.RefreshCharge(false);
		}
		
		public void RefreshList()
		{
				RefreshCharge();
                StartCoroutine(ChargeRewardInfo());	
		}
		
		//get charge event infomation
        public IEnumerator ChargeRewardInfo()
        {
				string Url = "http://api.game.example:8888/event_accumulate/info?userId=" + mUserCode + "&event_type=charge";
                using (WWW www = new WWW(Url))
                {

                yield return www;


                if (www.text != string.Empty)
                {
                        var JsonTemp = new JSONObject(www.text);

                        // The field's ToString keeps the JSON quotes, so they are stripped before
                        // comparing with 1.
                        string Status = JsonTemp.GetField("status").ToString();
                        Status = Status.Replace("\"", string.Empty);

                        if (Status.Equals("1"))
                        {

                                Dictionary<string, string> Info = JsonTemp.GetField("data").ToDictionary();

                                // A missing key or a non-numeric value throws here and ends the
                                // coroutine before any label is updated.
                                mTotalPoint = int.Parse(Info["TOTAL_POINT"]);
                                mNextLevel = int.Parse(Info["NEXT_TH"]);
                                mCurrentPoint = int.Parse(Info["REMAINING_POINT"]);
                                
                                
                                //label upload
								mLevelLabel.text = LO.UILabelString("Text_1_709").Replace("[VALUE]",mNextLevel.ToString());
								
								// The bar fills toward a fixed 60 points: 45 points gives a slider
								// value of 0.75 and the label 45/60.
								mPointSlider.value = (float)mCurrentPoint/60f;
								mPointLabel.text = mCurrentPoint.ToString()+"/60";
                               

								// Reaching 60 enables claiming and switches the button's normal
								// sprite; below 60 a tap on the button does nothing.
								if(mCurrentPoint >= 60)
								{
										mGetItemState = true;
										mGetButton.normalSprite = "Ui_Button_Popup_02";
								} 
								else
								{
										mGetItemState = false;
										mGetButton.normalSprite = "Ui_Button_Popup_01";
								}
								
								RewardRefresh(mNextLevel.ToString());
							
								
                        }
                }
                }
        }

		/// <summary>
		/// Hides all three reward views, then shows the one for tier 1 to 5 with its fixed icon and
		/// count; any other tier leaves all views hidden and the count label unchanged.
		/// </summary>
		private void RewardRefresh(string _level)
		{
				mRewardHero.SetActive(false);
				mRewardObj.SetActive(false);
				mRewardItemObj.SetActive(false);
				
				if(_level=="1") {
						mRewardObj.SetActive(true);
						mRewardObj.GetComponent<UISprite>().spriteName = "Ui_Icon_Badge";
						mRewardCountLabel.text = "5000";

				} else if(_level=="2") {
						mRewardItemObj.SetActive(true);
						mRewardCountLabel.text = "X 1";
					
				} else if(_level=="3") {
						mRewardObj.SetActive(true);
						mRewardObj.GetComponent<UISprite>().spriteName = "Ui_Icon_Battle";
						mRewardCountLabel.text = "X 5";
						
				} else if(_level=="4") {
						mRewardObj.SetActive(true);
						mRewardObj.GetComponent<UISprite>().spriteName = "Ui_Icon_RainDia";
						mRewardCountLabel.text = "150";
						
				} else if(_level=="5") {
						mRewardHero.SetActive(true);
						mRewardCountLabel.text = "X 1";
				}
		}

		public void ButtonActionGetItem()
		{
				if(mGetItemState)
				{
						// Cleared before the request so repeated taps cannot send a second claim.
						// It is set back only when the response is empty; after a successful
						// claim, RefreshList recomputes it from the new points.
						mGetItemState=false;
                    	StartCoroutine(ChargeInappRewardGetItem());					
				}
		}
		
		//receive charge item.
        public IEnumerator ChargeInappRewardGetItem()
        {
			 	string usa = "http://api.game.example:8888/event_accumulate/getReword";
                WWWForm form = new WWWForm();
                form.AddField("userId", mUserCode);
                form.AddField("event_type", "charge");
                form.AddField("th", mNextLevel.ToString());
                using (WWW www = new WWW(usa, form))
                {

                yield return www;

                if (www.text != string.Empty)
                {
                        var JsonTemp = new JSONObject(www.text);

                        string Status = JsonTemp.GetField("status").ToString();
                        Status = Status.Replace("\"", string.Empty);

                        if (Status == "1")
                        {
                                RefreshList();
                        }

                        // The server's message is shown whether the claim succeeded or not.
                        string Message = JsonTemp.GetField("message").ToString();
                        Message = Message.Replace("\"", string.Empty);

                        mShopController.mMainController.ShowSysMessage(Message);
                }
                else
                {
                        mGetItemState = true;
                }
                }
        }

		//j5 : tnk
		public void ButtonActionTnk()
		{
				csSolrofenOfferwallManager.GetInstance().ShowOfferwallTNK();
		}
		
		//j6 : Popcon
		public void ButtonActionPopcon()
		{
				csSolrofenOfferwallManager.GetInstance().ShowOfferwallAdPopcon();
		}

		//j8 : Tapjoy
		public void ButtonActionTapjoy()
		{
				csSolrofenOfferwallManager.GetInstance().ShowOfferwallTapjoy();
		}		

		//j7 : Nas
		public void ButtonActionNas()
		{
				csSolrofenOfferwallManager.GetInstance().ShowOfferwallNas();
		}
		
}

/*
 * Plays a reveal for heroes drawn from a random box. ButtonActionStart fires the start animation
 * once. When the StartEnd event reaches Listener, it switches to the end view and fills the hero
 * icons and localized names from keys left in the secure store. In normal mode four heroes are
 * read from RandomHeroGetKey_0 to RandomHeroGetKey_3. With mRandom3State set, one hero is read
 * from RandomHero_3_GetKey_0 and slot 1 shows an item instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class csRandomHero_6_Controller : csEventReceiver {

	public GameObject mBaseObj;
	public GameObject mEndObj;
	public Animator mStartAnim;
	public List<UISprite> mHeroSpriteList = new List<UISprite>();
	public List<UILabel> mHeroNameList = new List<UILabel>();
	private string mHeroKey = string.Empty;
	private bool mButtonState = true;
	public bool mRandom3State;

	public override void Listener (string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		if(_tag == "StartEnd"){
			mBaseObj.SetActive(false);
			mEndObj.SetActive(true);
			string LanguageKey = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
			if(LanguageKey == string.Empty){
				LanguageKey = "kr";
			}
			mHeroKey = "RandomHeroGetKey_";
			int Count = 4;
			if(mRandom3State){
				Count = 1;
				mHeroKey = "RandomHero_3_GetKey_";
			}
			for(int i = 0; i < Count; i++){
				string HeroKey = csPlayerSecure.GetInstance().GetString(mHeroKey + i.ToString());
				HeroKey = "Hero_" + HeroKey;
				mHeroSpriteList[i].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", HeroKey, "SlotIcon");
				mHeroNameList[i].text = csPlayerInfoManager.GetInstance().GetXmlData("Hero", HeroKey, "Name_" + LanguageKey);
				// Each key is cleared after it is read, so a second StartEnd would look up "Hero_"
				// with an empty key.
				csPlayerSecure.GetInstance().SetString(mHeroKey + i.ToString(), string.Empty);
			}

			//더블상자일경우 아이템 정보 표시
			if(mRandom3State){
				string ItemKey = csPlayerSecure.GetInstance().GetString("RandomHeroGet_Item");
				mHeroSpriteList[1].spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", ItemKey, "Icon");
				mHeroNameList[1].text = csGameInfoController.GetInstance().GetItemXmlInfo("Item", ItemKey, "Name_" + LanguageKey);
			}
		}
	}

	public void ButtonActionStart()
	{
		// mButtonState is never set back to true, so the trigger fires only once for each
		// instance.
		if(mButtonState){
			mButtonState = false;
			mStartAnim.SetTrigger("Show");
		}
	}

	public void ButtonActionClose()
	{
		Destroy(gameObject);
	}
}

/*
 * Runs a two-step hero draw for class "S" or any other class. ShowRandomHeroRolling stores the won
 * hero's key and class, shows the first panel and fills candidate names in the player's language.
 * ButtonActionRolling then swaps to the second panel. A "RollingHeroEnd" event through Listener
 * hides that panel and reveals the won hero's class, icon and name. ShowRandomHeroRolling must run
 * first, since the later steps read the stored key and class.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroRollingController : csEventReceiver {

	public GameObject mS_FirstObj;
	public GameObject mS_SecondObj;
	public GameObject mSS_FirstObj;
	public GameObject mSS_SecondObj;
	public List<UILabel> mClassSName = new List<UILabel>();
	public List<UILabel> mClassSSName = new List<UILabel>();

	public GameObject mGetHeroObj;
	public UILabel mGetHeroClassLabel;
	public UISprite mGetHeroSprite;
	public UILabel mGetHeroNameLabel;

	private string mKey = string.Empty;
	private string mClass = string.Empty;

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{		
		if(_tag == "RollingHeroEnd")
		{
			// Both second panels are hidden, whatever the class.
			mS_SecondObj.SetActive(false);
			mSS_SecondObj.SetActive(false);

			string anLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
			// An unset language falls back to "kr", so the hero XML lookups read the "Name_kr"
			// field.
			if(anLanguage == string.Empty) anLanguage = "kr";

			mGetHeroObj.SetActive(true);
			mGetHeroClassLabel.text = "[FDB349FF]" + mClass;
			mGetHeroSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mKey, "Icon");
			
			string getHeroName = LO.UILabelString("Text_1_131");
			getHeroName = getHeroName.Replace("[VALUE]", csPlayerInfoManager.GetInstance().GetXmlData("Hero", mKey, "Name_" + anLanguage));
			mGetHeroNameLabel.text = getHeroName;
		}
	}

	public void ShowRandomHeroRolling(string _key, string _class)
	{
		mKey = _key;
		mClass = _class;
		
		string anLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(anLanguage == string.Empty) anLanguage = "kr";
		
		if(_class == "S") 
		{
			mS_FirstObj.SetActive(true);

			for(int i=0; i<mClassSName.Count; i++)
			{
				// Labels map to consecutive hero keys: label 0 reads "Hero_49" and label 3 reads
				// "Hero_52".
				string anKey = "Hero_" + (i+49).ToString();
				string anString = csPlayerInfoManager.GetInstance().GetXmlData("Hero", anKey, "Name_" + anLanguage);
				mClassSName[i].text = anString;
			}
		}
		else
		{
			mSS_FirstObj.SetActive(true);

			for(int i=0; i<mClassSSName.Count; i++)
			{
				// Any class other than "S" takes this branch, and label 0 reads "Hero_59".
				string anKey = "Hero_" + (i+59).ToString();
				string anString = csPlayerInfoManager.GetInstance().GetXmlData("Hero", anKey, "Name_" + anLanguage);
				mClassSSName[i].text = anString;
			}
		}
	}
	
	
	public void ButtonActionRolling()
	{
		if(mClass == "S") 
		{
			mS_FirstObj.SetActive(false);
			mS_SecondObj.SetActive(true);
		}
		else
		{
			mSS_FirstObj.SetActive(false);
			mSS_SecondObj.SetActive(true);
		}
	}

	public void ButtonActionClose()
	{
		Destroy(gameObject);
	}
}

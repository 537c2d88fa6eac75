/*
 * Pages through a hero catalogue of four pages, each with 24 buttons. The buttons show heroes
 * numbered from mListMinIndex to mListMaxIndex, and each key Hero_NN is looked up in the hero XML
 * data for its slot icon. The last page holds only 12 heroes, so the right-arrow object and the
 * last mSubCount buttons are hidden there and shown again when leaving it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class csHeroBookLIstController : MonoBehaviour {
	
	public GameObject mRighObj;
	public UILabel mPageNumber;

	private int mListIndex = 0;
	public List<UIButton> mListButton = new List<UIButton>();
	private Dictionary<string, Dictionary<string,string>> mHeroXmlInfoContainer = new Dictionary<string, Dictionary<string,string>>();
	private int mListMinIndex = 1;
	private int mListMaxIndex = 24;
	private int mPageIndex = 1;
	private int mSubCount = 12;

	void OnEnable () {

		mHeroXmlInfoContainer = csPlayerInfoManager.GetInstance().GetXmlData("Hero");

		mListMinIndex = 1;
		mListMaxIndex = 24;

		mPageIndex = 1;
		// The ranges are 1..24, 25..48, 49..72 and 73..84 for pages 1 to 4.
		mPageNumber.text = mPageIndex + " / 4";

		mRighObj.SetActive(true);
		for(int i = 0;i < 24;i++){
			mListButton[i].gameObject.SetActive(true);
		}

		SettingList(mListMinIndex,mListMaxIndex);
	}

	void SettingList(int _start,int _end){
		mListIndex = 0;
		for(int i = _start;i <= _end;i++){
			string tempHeroNumber = i.ToString();
			// Numbers below 10 get a leading zero, so 5 becomes "05" and matches the key format.
			if(tempHeroNumber.Length == 1){
				tempHeroNumber = "0" + tempHeroNumber;
			}
			if(mListButton.Count <= mListIndex){
				Debug.Log("ArgumentOut");
			}

			// Keys 67 and 68 are swapped, so those two heroes appear in each other's slot.
			if(tempHeroNumber == "67"){
				tempHeroNumber = "68";
			}else if(tempHeroNumber == "68"){
				tempHeroNumber = "67";
			}
			
			mListButton[mListIndex].GetComponent<csHeroBookListButton>().mHeroKey = "Hero_"+tempHeroNumber;
			mListButton[mListIndex].normalSprite = mHeroXmlInfoContainer["Hero_"+tempHeroNumber]["SlotIcon"];
			mListIndex++;
		} 
	}

	public void ButtonActionNextPage(){
		if(mPageIndex < 4){
			csBGMManager.PlayEffect("Sound_0_08_Illustrated");

			mPageIndex++;
			mListMinIndex += 24;
			mListMaxIndex += 24;

			// Page 4 first gets 73..96, then drops by 12 to 73..84, matching the 12 buttons left
			// visible.
			if(mPageIndex == 4){
				mRighObj.SetActive(false);
				mListMaxIndex -= mSubCount;

				for(int i = (24 - mSubCount);i < 24;i++){
					mListButton[i].gameObject.SetActive(false);
				}
			}

			mPageNumber.text = mPageIndex + " / 4";

			SettingList(mListMinIndex,mListMaxIndex);
		}
	}

	public void ButtonActionPrevPage(){
		if(mPageIndex > 1){
			csBGMManager.PlayEffect("Sound_0_08_Illustrated");

			// The 12 removed entries are restored before the shift, so returning to page 3 gives
			// 49..72 again.
			if(mPageIndex == 4){
				mRighObj.SetActive(true);
				mListMaxIndex += mSubCount;
				
				for(int i = (24 - mSubCount);i < 24;i++){
					mListButton[i].gameObject.SetActive(true);
				}
			}

			mPageIndex--;
			mRighObj.SetActive(true);
			mListMinIndex -= 24;
			mListMaxIndex -= 24;

			mPageNumber.text = mPageIndex + " / 4";
			
			SettingList(mListMinIndex,mListMaxIndex);
		}
	}




}

/*
 * Lets the player pick one of nine language codes from a list of buttons and saves the choice in
 * the secure player store under CURRENT_PLAYER_LANGUAGE. OnEnable reads the stored code and
 * highlights its button. Each per-language handler sets the code and moves the highlight through
 * SelectButton. ButtonActionOk saves the code, calls CustomInit on the LO instance, and then
 * either loads SceneIntro or, when mIntroState is set, passes the code to mIntroController and
 * hides the popup. mCheckList needs at least nine buttons in kr, en, jp, ch, tw, fr, ru, es, de
 * order, because the indexes 0 to 8 are tied to those codes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Valvivel.JSON;

public class csLanguagePopupController : MonoBehaviour {

	public bool mIntroState;
	public List<UIButton> mCheckList = new List<UIButton>();
	/// <summary>
	/// Index into mCheckList of the highlighted button. SelectButton reads it to switch off the
	/// previous highlight before overwriting it.
	/// </summary>
	private int mSelectIndex;
	private string mSelectLanguage = "kr";
	public csIntroController mIntroController;

	private void OnEnable()
	{
		string languageKey = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		// An empty stored value falls back to kr. A code not in this chain leaves both fields as
		// they were, which on the first enable is index 0 and kr.
		if(languageKey == string.Empty){
			mSelectIndex = 0;
			mSelectLanguage = "kr";
		}else if(languageKey == "kr"){
			mSelectIndex = 0;
			mSelectLanguage = "kr";
		}else if (languageKey == "en")
		{
			mSelectIndex = 1;
			mSelectLanguage = "en";
		}
		else if (languageKey == "jp")
		{
			mSelectIndex = 2;
			mSelectLanguage = "jp";
		}
		else if (languageKey == "ch")
		{
			mSelectIndex = 3;
			mSelectLanguage = "ch";
		}
		else if (languageKey == "tw")
		{
			mSelectIndex = 4;
			mSelectLanguage = "tw";
		}
		else if (languageKey == "fr")
		{
			mSelectIndex = 5;
			mSelectLanguage = "fr";
		}
		else if (languageKey == "ru")
		{
			mSelectIndex = 6;
			mSelectLanguage = "ru";
		}
		else if (languageKey == "es")
		{
			mSelectIndex = 7;
			mSelectLanguage = "es";
		}
		else if (languageKey == "de")
		{
			mSelectIndex = 8;
			mSelectLanguage = "de";
		}
		mCheckList[mSelectIndex].normalSprite = "Ui_Button_List_Popup_able";
	}
	
	private void SelectButton(int _index)
	{
		mCheckList[mSelectIndex].normalSprite = "Ui_Button_List_Popup_Unable";
		mCheckList[_index].normalSprite = "Ui_Button_List_Popup_able";
		mSelectIndex = _index;
	}

	public void ButtonActionKr()
	{
		mSelectLanguage = "kr";
		SelectButton(0);
	}
	
	public void ButtonActionEn()
	{
		mSelectLanguage = "en";
		SelectButton(1);
	}
	
	public void ButtonActionJp()
	{
		mSelectLanguage = "jp";
		SelectButton(2);
	}
	
	public void ButtonActionCh()
	{
		mSelectLanguage = "ch";
		SelectButton(3);
	}
	
	public void ButtonActionTw()
	{
		mSelectLanguage = "tw";
		SelectButton(4);
	}
	
	public void ButtonActionFr()
	{
		mSelectLanguage = "fr";
		SelectButton(5);
	}
	
	public void ButtonActionRu()
	{
		mSelectLanguage = "ru";
		SelectButton(6);
	}
	
	public void ButtonActionEs()
	{
		mSelectLanguage = "es";
		SelectButton(7);
	}
	
	public void ButtonActionDe()
	{
		mSelectLanguage = "de";
		SelectButton(8);
	}
	
	public void ButtonActionClose()
	{
		// In the option panel the list closes the panel with it.
		csPopupBase _panel = GetComponentInParent<csPopupBase>();
		// GetComponentInParent also checks this object itself, so if it carries a csPopupBase that
		// object is the one destroyed. When none is found, only this object is destroyed.
		Destroy(_panel != null ? _panel.gameObject : gameObject);
	}
	
	public void ButtonActionOk()
	{
		if(!mIntroState){
			csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", mSelectLanguage);
			LO.GetInstance().CustomInit();
			SceneManager.LoadScene ("SceneIntro");
		}else{
			csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", mSelectLanguage);
			LO.GetInstance().CustomInit();
			mIntroController.CustomStart(mSelectLanguage);
			gameObject.SetActive(false);
		}
	}
}

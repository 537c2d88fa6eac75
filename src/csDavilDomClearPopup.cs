/*
 * Fills a stage-clear popup whose title, message and title and wing sprites depend on the type
 * passed to ShowPopup. On OK it tells the enemy controller to run GoldMineClear and then destroys
 * itself.
 */
using System;
using UnityEngine;

public class csDavilDomClearPopup : MonoBehaviour
{
	public csEnemyCreateController mEnemyCreateController;
	public UILabel mTitle;
	public UILabel mMsg;
	public UISprite mTitleSprite;
	public UISprite mWingLeft;
	public UISprite mWingRight;

	public void ShowPopup(int _type)
	{
		// Type 7 selects the dark label and wing sprites, and every other value uses the default
		// set. In both branches the same name string fills the title and the message's [VALUE]
		// placeholder.
		if (_type == 7)
		{
			mTitle.text = LO.UILabelString("Text_1_362") + " CLEAR";
			string clearMessage = LO.UILabelString("Text_1_390");
			clearMessage = clearMessage.Replace("[VALUE]", LO.UILabelString("Text_1_362"));
			mMsg.text = clearMessage;
			mTitleSprite.spriteName = "Ui_Title_Label2";
			mWingLeft.spriteName = "Ui_Title_Darkwing";
			mWingRight.spriteName = "Ui_Title_Darkwing";
		}
		else
		{
			mTitle.text = LO.UILabelString("Text_1_373") + " CLEAR";
			string clearMessage = LO.UILabelString("Text_1_390");
			clearMessage = clearMessage.Replace("[VALUE]", LO.UILabelString("Text_1_373"));
			mMsg.text = clearMessage;
			mTitleSprite.spriteName = "Ui_Title_Label";
			mWingLeft.spriteName = "Ui_Title_wing";
			mWingRight.spriteName = "Ui_Title_wing";
		}
	}

	public void ButtonActionOk()
	{
		mEnemyCreateController.GoldMineClear();
		UnityEngine.Object.Destroy(base.gameObject);
	}
}

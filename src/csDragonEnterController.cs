using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Dragon panel of the dungeon popup: the day's dragon at a level chosen by its buttons. Entry spends a dungeon
/// ticket, as the wanted panel does, and the dragon is fought in SceneDragon.
/// </summary>
public class csDragonEnterController : MonoBehaviour
{
	public csDungeonPopupController				mDungeonController;

	public UISprite								mDragonSprite;
	public UILabel								mDragonNameLabel;
	public UILabel								mLevelLabel;
	public UILabel								mMaxHp;

	// The Dragon rows: <type>_<level>
	private string[]							mDragonType = { "R", "B", "G", "W" };
	private int									mMaxLevel = 5;
	private string								mSelectType = string.Empty;
	private int									mSelectLevel = 1;

	public void OnEnable()
	{
		// The dragon of the day: R, B, G, W in turn
		int _day								= csTimerCheckedUtill.GetInstance().GetTime() / 86400;
		mSelectType								= mDragonType[_day % mDragonType.Length];
		csPlayerSecure.GetInstance().SetString("DragonDungeonType", mSelectType);
		mDragonSprite.spriteName				= "Ui_Dragon_" + mSelectType;
		mDungeonController.mDragonSprite.spriteName	= mDragonSprite.spriteName;
		DragonSetting();
	}

	private void DragonSetting()
	{
		Dictionary<string,string> _dragon		= csPlayerInfoManager.GetInstance().GetXmlData("Dragon", mSelectType + "_" + mSelectLevel.ToString());

		string _language						= csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(_language == string.Empty)
		{
			_language							= "kr";
		}
		mDragonNameLabel.text					= _dragon["Name_"+_language];
		mLevelLabel.text						= "Lv." + _dragon["Level"];
		mMaxHp.text								= _dragon["MaxHp"];
	}

	public void ButtonActionLevelUp()
	{
		if(mSelectLevel < mMaxLevel)
		{
			mSelectLevel						+= 1;
			DragonSetting();
		}
	}

	public void ButtonActionLevelDown()
	{
		if(mSelectLevel > 1)
		{
			mSelectLevel						-= 1;
			DragonSetting();
		}
	}

	public void ButtonActionDragonEnter()
	{
		csMainGameController _mainController	= mDungeonController.mMainController;
		string _ticketCount						= csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
		_ticketCount							= _ticketCount.Replace("Count_", string.Empty);
		int _ticketNumber						= int.Parse(_ticketCount);

		if(_ticketNumber >= 1)
		{
			_ticketNumber						-= 1;
			csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_"+_ticketNumber.ToString());
			csPlayerSecure.GetInstance().SetString("DragonDungeonLevel", "Level_"+mSelectLevel.ToString());
			csPlayerSecure.GetInstance().SetString("DragonState", "Y");
			csPlayerSecure.GetInstance().SetString("HouseState", "N");

			// From the house the move animation leads on (csHouseController "MoveMent"); elsewhere the scene opens at once.
			if(_mainController.mHouseController != null)
			{
				mDungeonController.ButtonActionClose();
				_mainController.ButtonActionDragonMove();
			}
			else
			{
				SceneManager.LoadScene("SceneDragon");
			}
		}
		else
		{
			_mainController.ShowSysMessage(LO.UILabelString("Text_1_563"), 3);
		}
	}

	// Return Normal Dungeon List
	public void ButtonActionBack()
	{
		gameObject.SetActive(false);
		mDungeonController.mSelectBaseObj.SetActive(true);
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map tab of the battle scene. Map buttons (mLockObj/mClearObj per map, index = map - 1) open
/// up to "MapOpenCount"; their "ButtonReady" (RESULT = map number) moves the field there. RESULT 10
/// opens the castle tower, 20, 30 and 40 the Christmas tree, lucky box and gold top, 7 and 8 the
/// devil dome and heaven entries. ButtonActionHome leaves the battle for the house.
/// </summary>
public class csMapButtonController : csEventReceiver
{
	public csMainGameController mMainController;
	public List<GameObject> mLockObj = new List<GameObject>();
	public List<GameObject> mClearObj = new List<GameObject>();

	public void CustomStart()
	{
		RefreshList();
	}

	void OnEnable()
	{
		RefreshList();
	}

	void RefreshList()
	{
		string _open = csPlayerSecure.GetInstance().GetString("MapOpenCount").Replace("Count_", string.Empty);
		int _openCount = _open == string.Empty ? 1 : int.Parse(_open);
		for(int i = 0; i < mLockObj.Count; i++)
		{
			mLockObj[i].SetActive(i + 1 > _openCount);
		}
		for(int i = 0; i < mClearObj.Count; i++)
		{
			mClearObj[i].SetActive(csPlayerSecure.GetInstance().GetString("MapClearState_" + (i + 1)) == "Y");
		}
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "ButtonReady")
		{
			csBGMManager.PlayEffect("Sound_0_01_button1");
			string _result = _info["RESULT"];
			if(_result == "10")
			{
				// The castle tower; the event maps below open through the main controller's "MapInfo".
				mMainController.mEnemyCreateController.mTowerType = "Wave";
				GameObject _popup = CreatePopup("ui/TowerPanel");
				csTowerPopupController _tower = _popup.GetComponent<csTowerPopupController>();
				_tower.mMainController = mMainController;
				_tower.ShowStartPopup();
			}
			else if(_result == "20" || _result == "30" || _result == "40")
			{
				if(_result != "30")
				{
					mMainController.mEnemyCreateController.mTowerType = _result == "20" ? "Tree" : "Gold";
				}
				mMainController.Listener("MapInfo", _info, null);
			}
			else if(_result == "7" || _result == "8")
			{
				GameObject _popup = CreatePopup(_result == "7" ? "ui/DavilEnterPanel" : "ui/HeavenEnterPanel");
				_popup.GetComponent<csDavilEnterPopup>().mEnemyCreateController = mMainController.mEnemyCreateController;
				_popup.SetActive(true);
			}
			else
			{
				int _map = int.Parse(_result);
				string _open = csPlayerSecure.GetInstance().GetString("MapOpenCount").Replace("Count_", string.Empty);
				int _openCount = _open == string.Empty ? 1 : int.Parse(_open);
				if(_map <= _openCount)
				{
					mMainController.mEnemyCreateController.MapMove(_map);
				}
				else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_262"), 3.0f);
				}
			}
		}
	}

	/// <summary>
	/// The devil dome entries are stored inactive so their settings are in place before OnEnable.
	/// </summary>
	GameObject CreatePopup(string _path)
	{
		mMainController.mPopupState = true;
		GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_path, string.Empty);
		_popup.transform.parent = mMainController.mAnchor_Center;
		_popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_popup.transform.localPosition = Vector3.zero;
		return _popup;
	}

	/// <summary>
	/// Back to the house scene; a tower, dome or lucky box run cannot be left this way. During the
	/// tutorial the town button is its last step ("TutorialGoTown" points at it): it ends the tutorial.
	/// </summary>
	public void ButtonActionHome()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if(csPlayerSecure.GetInstance().GetString("TutorialSate") != "Y" && mMainController.mTutorialListener != null)
		{
			mMainController.mTutorialListener.Listener("TutorialEnd");
			return;
		}
		if(mMainController.mEnemyCreateController.IsSpecialStage())
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3.0f);
			return;
		}
		csPlayerSecure.GetInstance().SetString("HouseState", "Y");
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneHouse");
	}
}

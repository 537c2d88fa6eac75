using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opens the popups of the main scenes: each one is made from its prefab, put under the center
/// anchor and given the main controller. The open shop, black market, chest box and auto popups
/// are kept for the code that refreshes them; mPopupBase_1..3 hold up to three stacked popups.
/// Popups whose own close clears mMainController.mPopupState set it here when they open.
/// </summary>
public class csPopupController : MonoBehaviour
{
	public csMainGameController mMainController;

	public csShopController mShopController;
	public csBlackMarketController mBlackMarketController;
	public csAddBoxPopupController mAddBoxPopupController;
	public csAutoPopupController mAutoPopupControlelr;
	public csHeroEventPopupController mEventPopupController;
	public csChristmasEventPopupController mChristmasEventPopupControll;
	public csGemUseEventController mGemUseEventController;
	public csItemInfoController mItemInfoController;
	// Marker on the quest button: a quest reached its goal.
	public GameObject mQuestNewObj;

	public csPopupBase mPopupBase_1;
	public csPopupBase mPopupBase_2;
	public csPopupBase mPopupBase_3;

	/// <summary>
	/// Called by a popup that closes: the stacked popups still open move down, so the next popup
	/// takes the first free slot above them.
	/// </summary>
	public void ResetState()
	{
		List<csPopupBase> _open = new List<csPopupBase>();
		if(mPopupBase_1 != null)
		{
			_open.Add(mPopupBase_1);
		}
		if(mPopupBase_2 != null)
		{
			_open.Add(mPopupBase_2);
		}
		if(mPopupBase_3 != null)
		{
			_open.Add(mPopupBase_3);
		}

		mPopupBase_1 = _open.Count > 0 ? _open[0] : null;
		mPopupBase_2 = _open.Count > 1 ? _open[1] : null;
		mPopupBase_3 = _open.Count > 2 ? _open[2] : null;
	}

	private GameObject CreatePopup(string _prefab)
	{
		GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_prefab, string.Empty);
		_popup.transform.parent = mMainController.mAnchor_Center;
		_popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_popup.transform.localPosition = Vector3.zero;

		csPopupBase _base = _popup.GetComponent<csPopupBase>();
		if(_base != null)
		{
			_base.mMainController = mMainController;
		}
		return _popup;
	}

	public void AllDiePopupCreate()
	{
		CreatePopup("ui/AllDiePopupPanel");
	}

	// The village is looked for in the first slot when an ad refills a part-time job.
	public void ArbeitPopupCreate()
	{
		mMainController.mPopupState = true;
		mPopupBase_1 = CreatePopup("ui/VillagePanel").GetComponent<csVillageController>();
	}

	public void BlackDovePopupCreate()
	{
		mMainController.mPopupState = true;
		GameObject _popup = CreatePopup("ui/BlackDoveCreatePanel");
		_popup.GetComponent<csBlackDoveCreatePopup>().mMainController = mMainController;
	}

	public void CreateAddBoxPopup()
	{
		mMainController.mPopupState = true;
		mAddBoxPopupController = CreatePopup("ui/AddBoxPanel").GetComponent<csAddBoxPopupController>();
		if(mMainController.mItemButtonController != null)
		{
			mAddBoxPopupController.mItemController = mMainController.mItemButtonController;
		}
		mAddBoxPopupController.RefreshList();
	}

	public void CreateAutoPopup()
	{
		mMainController.mPopupState = true;
		mAutoPopupControlelr = CreatePopup("ui/AutoPanel").GetComponent<csAutoPopupController>();
	}

	public void CreateBlackMarket()
	{
		mMainController.mPopupState = true;
		mBlackMarketController = CreatePopup("ui/BlackMarketPanel").GetComponent<csBlackMarketController>();
		mBlackMarketController.RefreshCharge();
	}

	// The dungeon hub: bounty, dragon and PvP entries.
	public void CreateDungeonEnterPopup()
	{
		mMainController.mPopupState = true;
		CreatePopup("ui/DungeonPanel");
	}

	public void CreateDungeonPopup()
	{
		CreateDungeonEnterPopup();
	}

	public void CreateHousePopup()
	{
		mMainController.mPopupState = true;
		CreatePopup("ui/HeroHousePanel");
	}

	public void CreateMailBox()
	{
		CreatePopup("ui/MailBoxPanel").GetComponent<csMailBoxController>().ShowMailBox();
	}

	/// <summary>
	/// The entry popups of the event maps of the map tab: 20 the Christmas tree, 40 the gold top
	/// (both tower popups), 30 the lucky box.
	/// </summary>
	public void CreateMapInfoPopup(string _key)
	{
		if(_key == "20" || _key == "40")
		{
			mMainController.mPopupState = true;
			csTowerPopupController _tower = CreatePopup("ui/TowerPanel").GetComponent<csTowerPopupController>();
			_tower.mTreeState = _key == "20";
			_tower.mGoldTopState = _key == "40";
			_tower.ShowStartPopup();
		}
		else if(_key == "30")
		{
			mMainController.mPopupState = true;
			CreatePopup("ui/LuckyBoxPanel");
		}
		else
		{
			Debug.Log("CreateMapInfoPopup : no popup for map " + _key);
		}
	}

	// The black dove brings the black market; caught, it is not brought back at the next start.
	public void DealPopupCreate()
	{
		csPlayerSecure.GetInstance().SetString("BlackDoveCreateState", "N");
		CreateBlackMarket();
	}

	public void DontClosePoopupCreate()
	{
		CreatePopup("ui/DontClosePanel");
	}

	public void MacroPopupCreate()
	{
		CreatePopup("ui/MacroPanel");
	}

	/// <summary>
	/// First popup of the event chain (also shown once when the house opens from the intro):
	/// the quartz mine or the riddle box event, then SecondEventPopup.
	/// </summary>
	public void EventPopupCreate()
	{
		csPlayerSecure.GetInstance().SetString("IntroSceneState", "N");

		if(csPlayerSecure.GetInstance().GetString("EVENT_QUARTZ_EndTime") != string.Empty)
		{
			CreatePopup("ui/QuartzminePanel");
		}
		else if(csPlayerSecure.GetInstance().GetString("EVENT_RIDDLEBOX") == "Y")
		{
			CreatePopup("ui/RiddleBoxPanel");
		}
		else
		{
			SecondEventPopup();
		}
	}

	/// <summary>
	/// The notice of the running events that have no popup of their own, then ThirdEventPopup.
	/// </summary>
	public void SecondEventPopup()
	{
		string[] _notice = { "EVENT_CHRISTMAS", "EVENT_NEWYEAR", "EVENT_HALLOWEEN", "EVENT_LUCKYBOX", "EVENT_BIG_THREE", "EVENT_GOLDTOP", "EVENT_PVPHONOR" };
		for(int i = 0; i < _notice.Length; i++)
		{
			if(csPlayerSecure.GetInstance().GetString(_notice[i]) == "Y")
			{
				CreatePopup("ui/CheckEventPanel");
				return;
			}
		}
		ThirdEventPopup();
	}

	/// <summary>
	/// The valentine event, else the gem-use event, else the Christmas package, else the hero
	/// event: the order the valentine popup follows when it closes.
	/// </summary>
	public void ThirdEventPopup()
	{
		if(csPlayerSecure.GetInstance().GetString("EVENT_VALENTINE") == "Y")
		{
			CreatePopup("ui/ValentinePopupPanel").GetComponent<csValentinePopupController>().mMainController = mMainController;
		}
		else if(csPlayerSecure.GetInstance().GetString("EVENT_GEMUSE") == "Y")
		{
			mGemUseEventController = CreatePopup("ui/EventPopupPanel").GetComponent<csGemUseEventController>();
			mGemUseEventController.mMainController = mMainController;
		}
		else if(csPlayerSecure.GetInstance().GetString("EVENT_XMAS2016_BUY") == "Y")
		{
			mChristmasEventPopupControll = CreatePopup("ui/ChristmasPackagePanel").GetComponent<csChristmasEventPopupController>();
			mChristmasEventPopupControll.mMainController = mMainController;
		}
		else
		{
			mEventPopupController = CreatePopup("ui/EventHeroPopupPanel").GetComponent<csHeroEventPopupController>();
		}
	}

	// The gold plus button leads to the shop, where the gold box is sold.
	public void GoldBoxUpgradePopupCreate()
	{
		ShopPopupCreate();
	}

	// The hero shop tells the tutorial itself that it opened.
	public void HeroBuyPopupCreate()
	{
		mMainController.mPopupState = true;
		CreatePopup("ui/HeroBuyPanel");
	}

	// _index: the hero's place in the player's hero list.
	public void HeroInfoBookPopupCreate(int _index)
	{
		mMainController.mPopupState = true;
		csHeroInfoBookController _book = CreatePopup("ui/HeroBookPanel").GetComponent<csHeroInfoBookController>();
		mPopupBase_1 = _book;

		// The hero at its own level.
		Dictionary<string, string> _hero = csPlayerInfoManager.GetInstance().GetHeroInfo(_index);
		_book.ShowMaxHeroBookInfo(_hero["Key"], _hero["Level"]);
	}

	// The chests and items of the house, in the item list of the popup.
	public void HouseItemPopupCreate()
	{
		CreatePopup("ui/HouseItemPanel");
	}

	public void ItemDevelopPopupCreate()
	{
		mMainController.mPopupState = true;
		CreatePopup("ui/ItemDevelopPanel");
	}

	public void OptionPopupCreate()
	{
		CreatePopup("ui/OptionPanel");
	}

	public void QuestPopupCreate()
	{
		mMainController.mPopupState = true;
		CreatePopup("ui/QuestPanel");

		if(mQuestNewObj != null)
		{
			mQuestNewObj.SetActive(false);
		}
	}

	// The white dove brings a quest scroll while the day's scrolls last and the next quest slot is
	// open; caught, it is not brought back at the next start.
	public void QuestScrollPopupCreate()
	{
		csPlayerSecure.GetInstance().SetString("WhiteDoveCreateState", "N");
		int _quest = csPlayerInfoManager.GetInstance().GetQuestCount();
		if(int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount")) > 0 && csPlayerSecure.GetInstance().GetString("QuestSlotOpen_" + _quest) == "Y")
		{
			csPlayerInfoManager.GetInstance().AddQuestInfo(MakeQuestInfo());
			csCashItemInfoManager.GetInstance().SubItemCount("QuestCount", "1");
		}
		QuestPopupCreate();
	}

	/// <summary>
	/// A quest on the maps opened so far: kill 30 of one of their monsters for gold, 3 of one of
	/// their bosses (named by its Quest table row) for honor, or reach floor 10 of the castle tower
	/// for honor. The rewards grow with the maps opened.
	/// </summary>
	private Dictionary<string, string> MakeQuestInfo()
	{
		string _open = csPlayerSecure.GetInstance().GetString("MapOpenCount").Replace("Count_", string.Empty);
		int _openCount = _open == string.Empty ? 1 : int.Parse(_open);
		List<string> _monster = new List<string>();
		List<string> _boss = new List<string>();
		Dictionary<string, Dictionary<string, string>> _map = csPlayerInfoManager.GetInstance().GetXmlData("Map");
		foreach(string _key in _map.Keys)
		{
			if(int.Parse(_key.Split('_')[1]) <= _openCount)
			{
				if(_map[_key]["MonsterComing"] != "NULL")
				{
					_monster.AddRange(_map[_key]["MonsterComing"].Split('_'));
				}
				if(_map[_key]["BossComing"] != "NULL")
				{
					_boss.Add(_map[_key]["BossComing"]);
				}
			}
		}
		List<string> _middle = new List<string>();
		foreach(KeyValuePair<string, Dictionary<string, string>> _row in csPlayerInfoManager.GetInstance().GetXmlData("Quest"))
		{
			if(_boss.Contains(_row.Value["EnemyKey"]))
			{
				_middle.Add(_row.Key);
			}
		}

		int _type = Random.Range(0, 3);
		if(_type == 1 && _middle.Count > 0)
		{
			string _key = _middle[Random.Range(0, _middle.Count)];
			return QuestInfo(_key, "Middle", "3", _key, "Honor", 50 * _openCount);
		}
		else if(_type == 2 || _monster.Count == 0)
		{
			return QuestInfo("Wave", "Wave", "10", string.Empty, "Honor", 100 * _openCount);
		}
		else
		{
			string _key = _monster[Random.Range(0, _monster.Count)];
			return QuestInfo(_key, "Monster", "30", _key, "Gold", 5000 * _openCount);
		}
	}

	// A quest row; the wave quest has no EnemyKey.
	private Dictionary<string, string> QuestInfo(string _key, string _type, string _count, string _enemyKey, string _rewardType, int _rewardValue)
	{
		Dictionary<string, string> _info = new Dictionary<string, string>();
		_info.Add("Key", _key);
		_info.Add("Type", _type);
		_info.Add("Count", _count);
		if(_enemyKey != string.Empty)
		{
			_info.Add("EnemyKey", _enemyKey);
		}
		_info.Add("RewardType", _rewardType);
		_info.Add("RewardValue", _rewardValue.ToString());
		_info.Add("CurrentCount", "0");
		return _info;
	}

	public void ShopPopupCreate()
	{
		mMainController.mPopupState = true;
		mShopController = CreatePopup("ui/ShopPanel").GetComponent<csShopController>();
		mShopController.TapShop();
	}
}

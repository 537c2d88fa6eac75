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
		csSolrofenMailController _mail = CreatePopup("ui/MailBoxPanel").GetComponent<csSolrofenMailController>();
		_mail.LoadMailData(delegate(List<Dictionary<string, string>> _list)
		{
			if(_mail != null)
			{
				_mail.mInfoContainer = _list;
			}
		});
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
		CreatePopup("ui/QuestPanel").GetComponent<csQuestPopupController>().ShowQuestPopup();

		if(mQuestNewObj != null)
		{
			mQuestNewObj.SetActive(false);
		}
	}

	// The white dove brings the quests; caught, it is not brought back at the next start.
	public void QuestScrollPopupCreate()
	{
		csPlayerSecure.GetInstance().SetString("WhiteDoveCreateState", "N");
		QuestPopupCreate();
	}

	public void ShopPopupCreate()
	{
		mMainController.mPopupState = true;
		mShopController = CreatePopup("ui/ShopPanel").GetComponent<csShopController>();
		mShopController.TapShop();
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The mailbox (ui/MailBoxPanel): a row for each mail not taken yet, whose button takes it
/// ("MailGet", RESULT = row). Currencies are added, heroes, chests and items go where the game
/// puts them and a package gives what the game keeps for it and shows its popup; then the mail is
/// marked as taken.
/// A mail that does not fit (no free slot) or whose contents are not known here stays.
/// </summary>
public class csMailBoxController : csPopupBase
{
	public csSolrofenMailController mMailController;
	public List<UILabel> mMailLabel = new List<UILabel>();

	private List<Dictionary<string, string>> mMailList = new List<Dictionary<string, string>>();

	public void ShowMailBox()
	{
		mMailController.LoadMailData(RefreshList);
	}

	public void RefreshList(List<Dictionary<string, string>> _list)
	{
		mMailController.mInfoContainer = _list;
		mMailList.Clear();
		foreach(Dictionary<string, string> _mail in _list)
		{
			if(_mail["STATE"] != "GETITEM")
			{
				mMailList.Add(_mail);
			}
		}
		for(int i = 0; i < mMailLabel.Count; i++)
		{
			mMailLabel[i].gameObject.SetActive(i < mMailList.Count);
			if(i < mMailList.Count)
			{
				mMailLabel[i].text = mMailList[i]["title"] + " : " + MailName(mMailList[i]) + " x" + mMailList[i]["count"];
			}
		}
	}

	// A hero or an item by its table name in the player's language, a currency alone, else the mail's fields.
	private string MailName(Dictionary<string, string> _mail)
	{
		string _item = _mail["item"];
		string _desc = _mail["desc"];
		string _name = "Name_" + csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(_desc.StartsWith("Hero_"))
		{
			return csPlayerInfoManager.GetInstance().GetXmlData("Hero", _desc, _name);
		}
		if(_desc.StartsWith("Item_Type_"))
		{
			return csGameInfoController.GetInstance().GetItemXmlInfo("Item", _desc, _name);
		}
		if(_item == "Gem" || _item == "Gold" || _item == "Honor" || _item == "RainBow" || _item == "DarkGem")
		{
			return _item;
		}
		return _item + " " + _desc;
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "MailGet")
		{
			int _index = int.Parse(_info["RESULT"]);
			if(_index < mMailList.Count && TakeItem(mMailList[_index]))
			{
				RefreshList(mMailController.GetRewarded("key_" + mMailList[_index]["pid"]));
				mMainController.RefreshCharge();
				// A hero the mail gave shows in the hero list and its count at once, as after a buy.
				if(mMainController.mHeroButtonController != null)
				{
					mMainController.mHeroButtonController.RefreshList(true);
				}
				mMainController.TapCountRefresh("Hero");
			}
		}
	}

	private bool TakeItem(Dictionary<string, string> _mail)
	{
		string _item = _mail["item"];
		string _desc = _mail["desc"];
		int _count = int.Parse(_mail["count"]);
		if(_item == "Gem" || _item == "Gold" || _item == "Honor" || _item == "RainBow" || _item == "DarkGem")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("Current" + _item, _count.ToString());
		}
		else if(_item == "RandomHero" || _item == "ValentineHero" || _item.StartsWith("Class_"))
		{
			// A hero of the class the name or Data/Package gives, drawn from the shop's pools
			// (csEventPopupController.RefreshList) unless the shop drew it before the purchase.
			string _class = _item.StartsWith("Class_") ? _item.Split('_')[1] : PackageInfo(_item, "Class");
			string _hero = _desc.StartsWith("Hero_") ? _desc : "Hero_" + (_class == "S" ? Random.Range(48, 59) : Random.Range(59, 85));
			if(!GiveHeroes(new List<string>() { _hero }, 1))
			{
				return false;
			}
			ShowGetPopup("ui/HeroRollingPanel").GetComponent<csHeroRollingController>().ShowRandomHeroRolling(_hero, _class);
		}
		else if(_item == "salarywarrior_package_rank_ss3" || _item == "salarywarrior_package_rank_ss6")
		{
			// The heroes the shop drew before the purchase, each with the copies it set aside
			// (RandomHeroAddHero "Hero_3"); ss3 has one hero and the drawn item.
			bool _three = _item == "salarywarrior_package_rank_ss3";
			List<string> _heroes = new List<string>();
			for(int i = 0; i < (_three ? 1 : 4); i++)
			{
				_heroes.Add("Hero_" + csPlayerSecure.GetInstance().GetString((_three ? "RandomHero_3_GetKey_" : "RandomHeroGetKey_") + i));
			}
			if(_three && ItemRoom() < 1)
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
				return false;
			}
			if(!GiveHeroes(_heroes, 1 + int.Parse(csPlayerSecure.GetInstance().GetString("RandomHeroAddHero").Replace("Hero_", string.Empty))))
			{
				return false;
			}
			if(_three)
			{
				Dictionary<string, string> _info = new Dictionary<string, string>();
				_info.Add("Key", csPlayerSecure.GetInstance().GetString("RandomHeroGet_Item"));
				_info.Add("Level", "1");
				csGameInfoController.GetInstance().AddItemInfo("Item", _info);
			}
			ShowGetPopup("ui/RandomHero_6_Panel").GetComponent<csRandomHero_6_Controller>().mRandom3State = _three;
		}
		else if(_item == "Starting" || _item == "Legend" || _item == "Honor_Package" || _item == "Devil_Package" || _item == "BigThree")
		{
			// Honor, gems and chests of one class, as Data/Package gives them.
			int _boxCount = int.Parse(PackageInfo(_item, "BoxCount"));
			if(BoxRoom() < _boxCount)
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
				return false;
			}
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", PackageInfo(_item, "Honor"));
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", PackageInfo(_item, "Gem"));
			for(int i = 0; i < _boxCount; i++)
			{
				mMainController.BoxGet(null, PackageInfo(_item, "Box"), 0, "Mail");
			}
			ShowGetPopup("ui/PackageBoxPanel").GetComponent<csPackageBoxPopup>().ShowPopup(PackageInfo(_item, "Honor"), PackageInfo(_item, "Gem"), PackageInfo(_item, "Box"), LO.UILabelString("Text_1_84").Replace("[VALUE]", _boxCount.ToString()));
		}
		else if(_desc.StartsWith("Hero_"))
		{
			// Hero: the hero the mail names.
			if(!csPlayerInfoManager.GetInstance().AddHero(_desc))
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3.0f);
				return false;
			}
		}
		else if(_item == "ItemBox" || _item == "Item" || _item == "RandomItem")
		{
			if(_item == "RandomItem")
			{
				_desc = RandomItemKey(PackageInfo(_item, "Class"));
				_item = "Item";
			}
			if((_item == "Item" ? ItemRoom() : BoxRoom()) < _count)
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
				return false;
			}
			for(int i = 0; i < _count; i++)
			{
				if(_item == "ItemBox")
				{
					mMainController.BoxGet(null, _desc, 0, "Mail");
				}
				else
				{
					Dictionary<string, string> _info = new Dictionary<string, string>();
					_info.Add("Key", _desc);
					_info.Add("Level", "1");
					csGameInfoController.GetInstance().AddItemInfo("Item", _info);
				}
			}
		}
		else if(_item == "Month")
		{
			// The 14-day gem pass the daily salary popup pays out.
			csPlayerSecure.GetInstance().SetString("GemMonthState", "Y");
			csPlayerSecure.GetInstance().SetString("GemMonthCount", "Count_14");
			csPlayerSecure.GetInstance().SetString("GemMonthBuyDate", string.Empty);
		}
		else if(_item == "AutoBoxOpen" || _item == "AutoBoxOpen_Coupon")
		{
			// One day of opening chests by themselves; it ends in csMainGameController.AutoBoxOpenTimeRefresh.
			csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");
			csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");
			mMainController.AutoBoxOpenStart();
		}
		else if(_item == "DungeonTicket")
		{
			string _ticket = csPlayerSecure.GetInstance().GetString("DungeonTicketCount").Replace("Count_", string.Empty);
			_count += _ticket == string.Empty ? 3 : int.Parse(_ticket);
			csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_" + _count);
		}
		else if(_item != "NOTICE")
		{
			Debug.Log("MailGet : no contents known for " + _item + " " + _desc);
			return false;
		}
		return true;
	}

	// What a package mail holds where src gives no amounts: the Package table.
	private string PackageInfo(string _item, string _field)
	{
		return csGameInfoController.GetInstance().GetItemXmlInfo("Package", _item, _field);
	}

	// An item of that class from the Item table.
	private string RandomItemKey(string _class)
	{
		List<string> _keys = new List<string>();
		foreach(KeyValuePair<string, Dictionary<string, string>> _row in csXMLParserManager.GetInstance().GetXmlTable("Item"))
		{
			if(_row.Value["Class"] == _class)
			{
				_keys.Add(_row.Key);
			}
		}
		return _keys[Random.Range(0, _keys.Count)];
	}

	// Gives each hero _copies times when every new one finds a free hero slot or, past them, a free
	// storage place (_stored counts those), else gives none.
	private bool GiveHeroes(List<string> _heroes, int _copies)
	{
		csPlayerInfoManager _player = csPlayerInfoManager.GetInstance();
		List<string> _new = new List<string>();
		int _team = 0;
		int _stored = 0;
		foreach(string _hero in _heroes)
		{
			if(_player.HaveHeroState(_hero) == -1 && _player.HouseHaveHeroState(_hero) == -1 && _player.HousePopupHaveHeroState(_hero) == -1 && !_new.Contains(_hero))
			{
				if(csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + (_player.GetHeroCount() + _team)) == "Y")
				{
					_team++;
				}
				else if(++_stored > _player.HousePopupRoom())
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3.0f);
					return false;
				}
				_new.Add(_hero);
			}
		}
		foreach(string _hero in _heroes)
		{
			for(int i = 0; i < _copies; i++)
			{
				_player.AddHero(_hero);
			}
		}
		return true;
	}

	// The popup that shows what a package gave, over the mailbox.
	private GameObject ShowGetPopup(string _prefab)
	{
		GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_prefab, string.Empty);
		_popup.transform.parent = mMainController.mAnchor_Center;
		_popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_popup.transform.localPosition = Vector3.zero;
		return _popup;
	}

	// Free places for items: the item slots, shared with the chests.
	private int ItemRoom()
	{
		int _slot = int.Parse(csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount").Replace("Count_", string.Empty));
		return _slot - int.Parse(csGameInfoController.GetInstance().GetItemCount("Box")) - int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
	}

	// Free places for chests, as BoxGet fills them: the AddBox area once incentive 12 is taken, then the item slots.
	private int BoxRoom()
	{
		int _room = ItemRoom();
		if(csPlayerSecure.GetInstance().GetString("GetIncentiveState_12") == "Y")
		{
			string _add = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount").Replace("Count_", string.Empty);
			_room += (_add == string.Empty ? 1 : int.Parse(_add)) - int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
		}
		return _room;
	}
}

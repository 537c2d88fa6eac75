using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The mailbox (ui/MailBoxPanel): a row for each mail not taken yet, whose button takes it
/// ("MailGet", RESULT = row). Currencies are added, heroes, chests and items go where the game
/// puts them and a package gives what the game keeps for it; then the mail is marked as taken.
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
				mMailLabel[i].text = mMailList[i]["title"] + " : " + mMailList[i]["item"] + " " + mMailList[i]["desc"] + " x" + mMailList[i]["count"];
			}
		}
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
		else if(_desc.StartsWith("Hero_"))
		{
			// Hero, and the hero packages whose hero was drawn before the purchase.
			if(!csPlayerInfoManager.GetInstance().AddHero(_desc))
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3.0f);
				return false;
			}
		}
		else if(_item == "ItemBox" || _item == "Item")
		{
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

/*
 * Fills two item slots of an upgrade list and handles buying the next level for either slot.
 * RefreshList turns two indices into item keys and checks whether each item's unlock stage is
 * cleared. A locked item gets the lock panel; otherwise Upgrade_1 or Upgrade_2, chosen by mXmlKey,
 * works out the current and next value, the level and the price. Those methods leave per-slot
 * state (open, upgradeable, class-up, price type) that ButtonActionBuy_1 and ButtonActionBuy_2
 * read, so RefreshList must run before a buy. Each successful buy spends currency, raises a stored
 * count and calls RefreshList again.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemDevlopList : MonoBehaviour {
	public csMainGameController mMainController;
	public csItemDevelopController mDevelopController;
	/// <summary>
	/// Selects both the item table and the key format. "GameItem" builds keys like Item_05 and
	/// routes to Upgrade_1, "GameItem_2" builds keys like Item_2_05 and routes to Upgrade_2, and
	/// any other value leaves the key empty.
	/// </summary>
	public string mXmlKey = string.Empty;
	/// <summary>
	/// Each per-slot list is indexed by slot 0 or 1, so every list needs at least two entries.
	/// </summary>
	public List<GameObject> mLockObj = new List<GameObject>();
	public List<GameObject> mUnLockObj = new List<GameObject>();
	public List<UILabel> mLockDec = new List<UILabel>();
	public List<UILabel> mOpenStage = new List<UILabel>();
	public List<UISprite> mItemSprite = new List<UISprite>();
	public List<UILabel> mItemLevel = new List<UILabel>();
	public List<UILabel> mItemTotalLevel = new List<UILabel>();
	public List<UILabel> mItemDec = new List<UILabel>();
	public List<UILabel> mItemPrice = new List<UILabel>();
	public List<UISprite> mItemPriceType = new List<UISprite>();
	public List<UILabel> mItemMaxLevel = new List<UILabel>();
	public List<GameObject> mNewObj = new List<GameObject>();

	/// <summary>
	/// The indices last passed to RefreshList, kept so a purchase can rebuild the same two slots.
	/// </summary>
	int mFirst = 0;
	int mSecond = 0;
	/// <summary>
	/// Per-slot flags. Open means the item's unlock stage is cleared, and upgrade means the level
	/// is below MaxLevel; the buy buttons check both before spending anything.
	/// </summary>
	bool mOpenState_1 = false;
	bool mOpenState_2 = false;
	bool mUpgradeState_1 = false;
	bool mUpgradeState_2 = false;
	/// <summary>
	/// Item keys of the two slots; the buy buttons use them to raise the matching _Level count.
	/// </summary>
	string mItemKey_1 = string.Empty;
	string mItemKey_2 = string.Empty;
	/// <summary>
	/// Set when Upgrade_1 shows a class item (index 07, 08, 15, 19 or 20). Buying then raises that
	/// class's MaxLevelPlus count instead of an item level.
	/// </summary>
	bool mSlot_1_ClassUp = false;
	bool mSlot_2_ClassUp = false;
	string mSlot_1_Class = string.Empty;
	string mSlot_2_Class = string.Empty;

	/// <summary>
	/// RefreshList fills the slots only while this is true, and nothing in this class sets it
	/// false.
	/// </summary>
	bool mRightState = true;

	/// <summary>
	/// The price type of each slot, in slot order. RefreshList clears and refills it, and the
	/// Upgrade methods and buy buttons read it by slot index, so slot 0's entry must be added
	/// before slot 1's.
	/// </summary>
	List<string> mPriceType = new List<string>();
	
	/// <summary>
	/// Rebuilds both slots. Example: with mXmlKey "GameItem", RefreshList(3, 12) gives keys Item_03
	/// and Item_12; with "GameItem_2" it gives Item_2_03 and Item_2_12.
	/// </summary>
	public void RefreshList(int _first,int _second) {
		mFirst = _first;
		mSecond = _second;

		mPriceType.Clear();

		// Slot 0 uses _first and slot 1 uses _second. Each slot's flags are reset first, so a
		// locked item keeps nothing from the previous refresh.
		for(int i = 0; i < 2; i++) {
			if(i == 0) {
				mSlot_1_ClassUp = false;
				mUpgradeState_1 = false;
				mOpenState_1 = false;
				mSlot_1_Class = string.Empty;
			}
			else {
				mSlot_2_ClassUp = false;
				mUpgradeState_2 = false;
				mOpenState_2 = false;
				mSlot_2_Class = string.Empty;
			}
			
			// The new marker is hidden here; only the Upgrade methods show it, on an item's first
			// unlocked display.
			mNewObj[i].SetActive(false);
			
			string strIndex = string.Empty;

			if(i == 0) {
				strIndex = _first.ToString();
			}
			else {
				strIndex = _second.ToString();
			}
			
			string key = string.Empty;

			if(mXmlKey == "GameItem") {
				// Pads single digits to match two-digit keys, so 7 becomes "07". The padded
				// strIndex is also what Upgrade_1 compares against "01", "06" and the class
				// indices.
				if(strIndex.Length == 1) {
					strIndex = "0" + strIndex;
				}
				key = "Item_" + strIndex;
			}
			else if(mXmlKey == "GameItem_2") {
				if(strIndex.Length == 1) {
					strIndex = "0" + strIndex;
				}
				key = "Item_2_" + strIndex;
			}

			if(i == 0) {
				mItemKey_1 = key;
			}
			else {
				mItemKey_2 = key;
			}

			if(mRightState) {
				// The Stage field is split on '_' and needs at least two parts. Example: "3_12"
				// gives the state key Map_3_12_State and the label STAGE 3-12, and the item
				// unlocks only when that state is "Y".
				string tStageText = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey,key,"Stage");
				string[] stageArr = tStageText.Split('_');
				string oOpenState = csPlayerSecure.GetInstance().GetString("Map_" + stageArr[0] + "_" + stageArr[1] + "_State");

				if(stageArr[0] == "8" && stageArr[1] == "25") {
					Debug.Log("Log");
				}

				Dictionary<string,string> itemDic = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey,key);

				// This is added before the lock check, so mPriceType gets one entry per slot
				// whether the slot is locked or not.
				mPriceType.Add(itemDic["PriceType"]);

				mOpenStage[i].text = "STAGE " + stageArr[0] + "-" + stageArr[1];
				
				if(oOpenState == "Y") {
					if(mXmlKey == "GameItem") {
						Upgrade_1(i,key,strIndex);
					}
					else if(mXmlKey == "GameItem_2") {
						Upgrade_2(i,key,strIndex);
					}
				}
				else {
					// Falls back to "kr" when no language is stored, then shows the lock panel
					// with the item's description in that language.
					string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
					
					if(_language == string.Empty) {
						_language = "kr";
					}
					
					if(i == 0) {
						mOpenState_1 = false;
					}
					else {
						mOpenState_2 = false;
					}
					
					mLockObj[i].SetActive(true);
					mLockDec[i].text = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey,key,"Dec_" + _language);
					mUnLockObj[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Fills an unlocked slot from the GameItem table. Item 01 and most other items scale with
	/// level, while items 07, 08, 15, 19 and 20 track a class MaxLevelPlus count. The description
	/// shows the current value, then "&gt;", then the next value, and the price label gets the next
	/// upgrade cost.
	/// </summary>
	void Upgrade_1(int _index,string _key,string _strIndex) {
		string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		
		if(_language == string.Empty) {
			_language = "kr";
		}
		
		Dictionary<string,string> itemDic = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey,_key);
		
		// Shows the new marker once per item. The _NewState flag is stored as "Y" the first time,
		// so later refreshes leave the marker hidden.
		string tStateText = csPlayerSecure.GetInstance().GetString(_key + "_NewState");

		if(tStateText != "Y") {
			mNewObj[_index].SetActive(true);
			csPlayerSecure.GetInstance().SetString(_key + "_NewState","Y");
		}
		
		if(_index == 0) {
			mOpenState_1 = true;
		}
		else {
			mOpenState_2 = true;
		}
		
		mLockObj[_index].SetActive(false);
		mUnLockObj[_index].SetActive(true);
		
		mItemSprite[_index].spriteName = itemDic["Icon"];
		
		string _level = string.Empty;
		int _iLevel = 0;
		string _maxLevel = itemDic["MaxLevel"];
		int _value = 0;
		int _totalValue = 0;
		float _fValue = 0f;
		float _fTotalValue = 0f;

		// Item 01 counts levels from zero. With Value 10 and Value_Add 2, level 3 shows 10+3*2=16
		// now and 10+4*2=18 next, and level 0 shows 10 > 12. At MaxLevel both sides show the
		// current value.
		if(_strIndex == "01") {
			_level = csCashItemInfoManager.GetInstance().GetItemCount(_key + "_Level");
			
			_iLevel = int.Parse(_level);
			
			_value = int.Parse(itemDic["Value"]);
			_totalValue = _value;

			int _valueAdd = int.Parse(itemDic["Value_Add"]);

			if(_iLevel != 0) {
				_value += _iLevel * _valueAdd;

				if(_level != _maxLevel) {
					_totalValue += (_iLevel + 1) * _valueAdd;
				}
				else {
					_totalValue = _value;
				}
			}
			else {
				_totalValue += _valueAdd;
			}
		}
		else if(_strIndex != "07" && _strIndex != "08" && _strIndex != "15" && _strIndex != "19" && _strIndex != "20") {
			_level = csCashItemInfoManager.GetInstance().GetItemCount(_key + "_Level");
			
			_iLevel = int.Parse(_level);

			if(itemDic["ValueType"] == "Int") {
				_value = int.Parse(itemDic["Value"]);
				_totalValue = _value;

				int _valueAdd = int.Parse(itemDic["Value_Add"]);

				if(_iLevel != 0) {
					// Item 06 subtracts instead: Value 10 and Value_Add 2 at level 3 give 10-2*2=6
					// now and 10-3*2=4 next.
					if(_strIndex == "06") {
						_value -= (_iLevel - 1) * _valueAdd;

						if(_level != _maxLevel) {
							_totalValue -= _iLevel * _valueAdd;
						}
						else {
							_totalValue = _value;
						}
					}
					else {
						_value += (_iLevel - 1) * _valueAdd;

						if(_level != _maxLevel) {
							_totalValue += _iLevel * _valueAdd;
						}
						else {
							_totalValue = _value;
						}
					}
				}
				else {
					_value = 0;
				}
			}
			else if(itemDic["ValueType"] == "Float") {
				_fValue = float.Parse(itemDic["Value"]);
				_fTotalValue = _fValue;
				
				float _valueAdd = float.Parse(itemDic["Value_Add"]);
				
				if(_iLevel != 0) {
					_fValue += (_iLevel - 1) * _valueAdd;
					
					if(_level != _maxLevel) {
						_fTotalValue += _iLevel * _valueAdd;
					}
					else {
						_fTotalValue = _fValue;
					}
				}
				else {
					_fValue = 0f;
				}
			}
		}
		else {
			// Class items map their index to a class code and take their level from
			// Class_<code>_MaxLevelPlus. The slot is marked class-up so the buy button raises that
			// count. Level 2 shows 2 > 3, and level 0 shows 0 > 1.
			string _class = string.Empty;

			if(_strIndex == "07") {
				_class = "C";
			}
			else if(_strIndex == "08") {
				_class = "B";
			}
			else if(_strIndex == "15") {
				_class = "A";
			}
			else if(_strIndex == "19") {
				_class = "S";
			}
			else if(_strIndex == "20") {
				_class = "SS";
			}

			if(_index == 0) {
				mSlot_1_ClassUp = true;
				mSlot_1_Class = _class;
			}
			else {
				mSlot_2_ClassUp = true;
				mSlot_2_Class = _class;
			}

			_level = csCashItemInfoManager.GetInstance().GetItemCount("Class_" + _class + "_MaxLevelPlus");

			_iLevel = int.Parse(_level);

			_value = 0;

			if(_iLevel != 0) {
				_value = _iLevel;
				_totalValue = _iLevel + 1;
			}
			else {
				_totalValue = 1;
			}
		}
		
		// The slot is upgradeable only while its level is below MaxLevel; the buy button refuses a
		// purchase when this flag is false.
		int _iMaxLevel = int.Parse(_maxLevel);
		
		if(_iLevel < _iMaxLevel) {
			if(_index == 0) {
				mUpgradeState_1 = true;
			}
			else {
				mUpgradeState_2 = true;
			}
		}
		else {
			if(_index == 0) {
				mUpgradeState_1 = false;
			}
			else {
				mUpgradeState_2 = false;
			}
		}
		
		mItemLevel[_index].text = "Lv." + _level;
		mItemTotalLevel[_index].text = _level;
		mItemMaxLevel[_index].text = "/" + _maxLevel;
		
		// "NULL" in the table means the value has no unit suffix.
		string _valuePer = itemDic["ValuePer"];
		
		if(_valuePer == "NULL") {
			_valuePer = string.Empty;
		}
		
		// The label holds the item description, a line break, then the current value > the next
		// value, each followed by the suffix, with bracketed colour codes around the parts.
		if(itemDic["ValueType"] == "Int") {
			mItemDec[_index].text = "[322B22FF]" + itemDic["Dec_" + _language] + "\n" + _value.ToString() + _valuePer + "[FF5028FF]>" + _totalValue.ToString() + _valuePer;
		}
		else if(itemDic["ValueType"] == "Float") {
			mItemDec[_index].text = "[322B22FF]" + itemDic["Dec_" + _language] + "\n" + _fValue.ToString() + _valuePer + "[FF5028FF]>" + _fTotalValue.ToString() + _valuePer;
		}
		
		// Gold and Honor prices grow by (1 + 0.3*level) times 40% of the base. Example: base 1000
		// at level 2 adds 1.6*400=640, for a price of 1640. At level 0 the base price is shown.
		if(mPriceType[_index] == "Gold" || mPriceType[_index] == "Honor") {
			int _upgradePrice = int.Parse(itemDic["UpgradePrice"]);
			
			if(_iLevel != 0) {
				_upgradePrice += (int)((1 + _iLevel * 0.3f) * (_upgradePrice * 0.4f));
			}
			
			mItemPrice[_index].text = _upgradePrice.ToString();
			
			if(mPriceType[_index] == "Gold") {
				mItemPriceType[_index].spriteName = "Ui_Icon_Gold";
			}
			else {
				mItemPriceType[_index].spriteName = "Ui_Icon_Badge";
			}
		}
		else if(mPriceType[_index] == "Gem") {
			int _upgradePrice = int.Parse(itemDic["UpgradePrice"]);

			if(_iLevel != 0) {
				_upgradePrice += _iLevel;
			}

			mItemPrice[_index].text = _upgradePrice.ToString();

			mItemPriceType[_index].spriteName = "Ui_Icon_Dia";
		}
	}

	/// <summary>
	/// Fills an unlocked slot from the GameItem_2 table, using the level-1-based rule for every
	/// item. It has no item 01, item 06 or class cases, and any price type other than Gold or Honor
	/// is priced as Gem.
	/// </summary>
	void Upgrade_2(int _index,string _key,string _strIndex) {
		string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		
		if(_language == string.Empty) {
			_language = "kr";
		}
		
		Dictionary<string,string> itemDic = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey,_key);
		
		string tStateText = csPlayerSecure.GetInstance().GetString(_key + "_NewState");
		
		if(tStateText != "Y") {
			mNewObj[_index].SetActive(true);
			csPlayerSecure.GetInstance().SetString(_key + "_NewState","Y");
		}
		
		if(_index == 0) {
			mOpenState_1 = true;
		}
		else {
			mOpenState_2 = true;
		}
		
		mLockObj[_index].SetActive(false);
		mUnLockObj[_index].SetActive(true);
		
		mItemSprite[_index].spriteName = itemDic["Icon"];
		
		string _level = string.Empty;
		int _iLevel = 0;
		string _maxLevel = itemDic["MaxLevel"];
		int _value = 0;
		int _totalValue = 0;
		float _fValue = 0f;
		float _fTotalValue = 0f;

		// As in Upgrade_1, level 0 shows 0 as the current value and the base Value as the next.
		_level = csCashItemInfoManager.GetInstance().GetItemCount(_key + "_Level");
		
		_iLevel = int.Parse(_level);
		
		if(itemDic["ValueType"] == "Int") {
			_value = int.Parse(itemDic["Value"]);
			_totalValue = _value;
			
			int _valueAdd = int.Parse(itemDic["Value_Add"]);
			
			if(_iLevel != 0) {
				_value += (_iLevel - 1) * _valueAdd;
				
				if(_level != _maxLevel) {
					_totalValue += _iLevel * _valueAdd;
				}
				else {
					_totalValue = _value;
				}
			}
			else {
				_value = 0;
			}
		}
		else if(itemDic["ValueType"] == "Float") {
			_fValue = float.Parse(itemDic["Value"]);
			_fTotalValue = _fValue;
			
			float _valueAdd = float.Parse(itemDic["Value_Add"]);
			
			if(_iLevel != 0) {
				_fValue += (_iLevel - 1) * _valueAdd;
				
				if(_level != _maxLevel) {
					_fTotalValue += _iLevel * _valueAdd;
				}
				else {
					_fTotalValue = _fValue;
				}
			}
			else {
				_fValue = 0f;
			}
		}

		int _iMaxLevel = int.Parse(_maxLevel);
		
		if(_iLevel < _iMaxLevel) {
			if(_index == 0) {
				mUpgradeState_1 = true;
			}
			else {
				mUpgradeState_2 = true;
			}
		}
		else {
			if(_index == 0) {
				mUpgradeState_1 = false;
			}
			else {
				mUpgradeState_2 = false;
			}
		}
		
		mItemLevel[_index].text = "Lv." + _level;
		mItemTotalLevel[_index].text = _level;
		mItemMaxLevel[_index].text = "/" + _maxLevel;
		
		string _valuePer = itemDic["ValuePer"];
		
		if(_valuePer == "NULL") {
			_valuePer = string.Empty;
		}
		
		if(itemDic["ValueType"] == "Int") {
			mItemDec[_index].text = "[322B22FF]" + itemDic["Dec_" + _language] + "\n" + _value.ToString() + _valuePer + "[FF5028FF]>" + _totalValue.ToString() + _valuePer;
		}
		else if(itemDic["ValueType"] == "Float") {
			mItemDec[_index].text = "[322B22FF]" + itemDic["Dec_" + _language] + "\n" + _fValue.ToString() + _valuePer + "[FF5028FF]>" + _fTotalValue.ToString() + _valuePer;
		}
		
		if(mPriceType[_index] == "Gold" || mPriceType[_index] == "Honor") {
			int _upgradePrice = int.Parse(itemDic["UpgradePrice"]);
			
			if(_iLevel != 0) {
				_upgradePrice += (int)((1 + _iLevel * 0.3f) * (_upgradePrice * 0.4f));
			}
			
			mItemPrice[_index].text = _upgradePrice.ToString();
			
			if(mPriceType[_index] == "Gold") {
				mItemPriceType[_index].spriteName = "Ui_Icon_Gold";
			}
			else {
				mItemPriceType[_index].spriteName = "Ui_Icon_Badge";
			}
		}
		else {
			int _upgradePrice = int.Parse(itemDic["UpgradePrice"]);
			
			if(_iLevel != 0) {
				_upgradePrice += _iLevel;
			}
			
			mItemPrice[_index].text = _upgradePrice.ToString();
			
			mItemPriceType[_index].spriteName = "Ui_Icon_Dia";
		}
	}
	
	/// <summary>
	/// Buys the next level for slot 0 from the state the last refresh left. The price is read back
	/// from the price label and compared with the stored Current&lt;PriceType&gt; count, such as
	/// CurrentGold.
	/// </summary>
	public void ButtonActionBuy_1() {
		if(mOpenState_1) {
			int _needValue = int.Parse(mItemPrice[0].text);
			
			int _currentValue = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + mPriceType[0]));
			
			// The order of checks decides the message. A locked slot reports its stage, a currency
			// shortfall reports by type, and only after that is a maxed level refused.
			if(_needValue <= _currentValue) {
				if(mUpgradeState_1) {
					csBGMManager.PlayEffect("Sound_0_11_hero_add");

					GameObject pEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");

					pEffect.transform.position = mItemSprite[0].transform.position;

					// Currency is spent and the level or class count raised before RefreshList
					// runs, so the redrawn slot shows the new level and next price. Both currency
					// displays are updated afterwards.
					csCashItemInfoManager.GetInstance().SubItemCount("Current" + mPriceType[0],_needValue.ToString(),false);

					if(mSlot_1_ClassUp) {
						csCashItemInfoManager.GetInstance().AddItemCount("Class_" + mSlot_1_Class + "_MaxLevelPlus","1",false);
					}
					else {
						csCashItemInfoManager.GetInstance().AddItemCount(mItemKey_1 + "_Level","1",false);

						// Raising Item_06 or Item_17 also stores "Y" in its matching auto-state
						// flag.
						if(mItemKey_1 == "Item_06") {
							csPlayerSecure.GetInstance().SetString("GetGoldAutoState","Y");
						}
						else if(mItemKey_1 == "Item_17") {
							csPlayerSecure.GetInstance().SetString("GetBoxAutoState","Y");
						}
					}

					RefreshList(mFirst,mSecond);
					
					mDevelopController.RefreshCharge();
					mMainController.RefreshCharge();
				}
				else {
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"),3f);
				}
			}
			else {
				if(mPriceType[0] == "Gold") {
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"),3f);
				}
				else if(mPriceType[0] == "Gem") {
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3f);
				}
			}
		}
		else {
			mMainController.ShowSysMessage(mOpenStage[0].text + " " + LO.UILabelString("Text_1_262"),3f);
		}
	}

	/// <summary>
	/// Mirrors ButtonActionBuy_1 for slot 1, using index 1 of every list and the slot-2 flags and
	/// key.
	/// </summary>
	public void ButtonActionBuy_2() {
		if(mOpenState_2) {
			int _needValue = int.Parse(mItemPrice[1].text);
			
			int _currentValue = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + mPriceType[1]));
			
			if(_needValue <= _currentValue) {
				if(mUpgradeState_2) {
					csBGMManager.PlayEffect("Sound_0_11_hero_add");
					
					GameObject pEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");
					
					pEffect.transform.position = mItemSprite[1].transform.position;
					
					csCashItemInfoManager.GetInstance().SubItemCount("Current" + mPriceType[1],_needValue.ToString(),false);

					if(mSlot_2_ClassUp) {
						csCashItemInfoManager.GetInstance().AddItemCount("Class_" + mSlot_2_Class + "_MaxLevelPlus","1",false);
					}
					else {
						csCashItemInfoManager.GetInstance().AddItemCount(mItemKey_2 + "_Level","1",false);

						if(mItemKey_2 == "Item_06") {
							csPlayerSecure.GetInstance().SetString("GetGoldAutoState","Y");
						}
						else if(mItemKey_2 == "Item_17") {
							csPlayerSecure.GetInstance().SetString("GetBoxAutoState","Y");
						}
					}

					RefreshList(mFirst,mSecond);
					
					mDevelopController.RefreshCharge();
					mMainController.RefreshCharge();
				}
				else {
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"),3f);
				}
			}
			else {
				if(mPriceType[1] == "Gold") {
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"),3f);
				}
				else if(mPriceType[1] == "Gem") {
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3f);
				}
			}
		}
		else {
			mMainController.ShowSysMessage(mOpenStage[1].text + " " + LO.UILabelString("Text_1_262"),3f);
		}
	}
}

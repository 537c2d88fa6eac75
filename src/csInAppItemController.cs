/*
 * Delivers package and pet products. csSolrofenInAppManager calls Listener(productId) only after
 * the purchase server has verified the order, on the scene object "InAppItemController". Packages
 * arrive as a mail of the package's item type (the mailbox opens them), one-time packages are
 * marked as bought so the shop greys them out, and pets are unlocked at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class csInAppItemController : csEventReceiver
{
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		string _productKey = _tag;

		if (_productKey == "salarywarrior_package_month")
		{
			SendPackageMail("Month", "C");
		}
		else if (_productKey == "salarywarrior_package_starting")
		{
			SendPackageMail("Starting", "C", "EventSlot_4");
		}
		else if (_productKey == "salarywarrior_package_legend")
		{
			SendPackageMail("Legend", "C", "EventSlot_5");
		}
		else if (_productKey == "salarywarrior_package_rank_s")
		{
			// The hero was drawn by the shop before the purchase started.
			SendPackageMail("Class_S_Random", "Hero_" + csPlayerSecure.GetInstance().GetString("RandomHeroGetKey"));
		}
		else if (_productKey == "salarywarrior_package_rank_ss")
		{
			SendPackageMail("Class_SS_Random", "Hero_" + csPlayerSecure.GetInstance().GetString("RandomHeroGetKey"));
		}
		else if (_productKey == "salarywarrior_package_honor")
		{
			SendPackageMail("Honor_Package", "C", "EventSlot_10");
		}
		else if (_productKey == "salarywarrior_package_devilbox")
		{
			SendPackageMail("Devil_Package", "C", "EventSlot_11");
		}
		else if (_productKey == "salarywarrior_package_rank_ss3")
		{
			SendPackageMail(_productKey, "Hero_" + csPlayerSecure.GetInstance().GetString("RandomHero_3_GetKey_0"), "EventSlot_13");
		}
		else if (_productKey == "salarywarrior_package_rank_ss6")
		{
			SendPackageMail(_productKey, "C", "EventSlot_14");
		}
		else if (_productKey == "salarywarrior_package_draon_item")
		{
			SendPackageMail("ItemBox", "D_R", "DragonBoxPackage_State");
		}
		else if (_productKey == "salarywarrior_package_xmas2016")
		{
			// The Christmas package is a chest that opens at once; the buy button checked for a
			// free chest slot before the purchase.
			csPlayerSecure.GetInstance().SetString("EVENT_XMAS2016_BUY", "Y");
			csMainGameController _main = GetMainController();
			if (_main != null)
			{
				_main.BoxGet(null, "Y", 0, "Christmas", true);
			}
		}
		else if (_productKey == "salarywarrior_pet_conure7" || _productKey == "salarywarrior_pet_conure14")
		{
			PetBuy("1");
		}
		else if (_productKey == "salarywarrior_pet_hawk7" || _productKey == "salarywarrior_pet_hawk30")
		{
			PetBuy("2");
		}
		else
		{
			return;
		}

		csDataReadWriteManager.GetInstance().SaveData(true);
		RefreshShop();
	}

	// _boughtKey marks a one-time package as bought.
	private void SendPackageMail(string _item, string _desc, string _boughtKey = null)
	{
		csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), _item, _desc, "1");
		if (_boughtKey != null)
		{
			csPlayerSecure.GetInstance().SetString(_boughtKey, "Y");
		}
	}

	private void PetBuy(string _petIndex)
	{
		csPlayerSecure.GetInstance().SetString("Pet_" + _petIndex + "_BuyState", "Y");

		csMainGameController _main = GetMainController();
		if (_main != null && _main.mPopupController.mShopController != null)
		{
			_main.mPopupController.mShopController.mPetController.PetInit();
		}
	}

	/// <summary>
	/// Redraws the open shop so the bought package shows as sold and the counters are current.
	/// </summary>
	private void RefreshShop()
	{
		csMainGameController _main = GetMainController();
		if (_main == null)
			return;

		_main.RefreshCharge();
		if (_main.mPopupController.mShopController != null)
		{
			_main.mPopupController.mShopController.mEventPopupController.RefreshList();
			_main.mPopupController.mShopController.mPetController.RefreshList();
		}
	}

	private csMainGameController GetMainController()
	{
		GameObject _mainObj = GameObject.Find("MainController");
		if (_mainObj == null)
			return null;
		return _mainObj.GetComponent<csMainGameController>();
	}
}

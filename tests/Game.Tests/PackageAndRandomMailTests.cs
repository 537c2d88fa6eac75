/*
 * Each test starts fresh in the house, adds mails to the mailbox, opens it and takes its top row
 * with TakeFirstMail. It then checks the counts against those read before the take.
 */
using UnityEngine;
using Xunit;
using static TestEnv;

// Package, random-hero and random-item mails are taken and show their popups (J36, J49).
public class PackageAndRandomMailTests
{
	// The mailbox's first row taken (its button).
	static void TakeFirstMail()
	{
		// Row 0 is always the one taken, so once a mail is gone the next one moves into that row.
		// The short run lets the take finish before anything is read.
		Find<csMailBoxController>().mMailLabel[0].GetComponent<csDefaultButtonListener>().ButtonAction();
		EngineHost.Run(0.1f);
	}

	[Fact]
	public void J36_FreeChargeRandomHeroAndItemMailsAreTakenAndTheHeroIsRolled()
	{
		TestEnv.Fresh();
		csMainGameController _main = House(false);
		csSolrofenMailController.AddLocalMail("Event reward", "Level 2 reward", "RandomItem", "C", "1");
		csSolrofenMailController.AddLocalMail("Event reward", "Level 5 reward", "RandomHero", "C", "1");
		// Hero and item counts are read before taking, so the asserts check for a gain of one
		// rather than fixed totals.
		int _heroes = csPlayerInfoManager.GetInstance().GetHeroCount();
		int _items = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
		_main.ButtonActionMailBox();

		// Newest first: the hero, rolled and revealed.
		TakeFirstMail();
		csHeroRollingController _rolling = Find<csHeroRollingController>();
		_rolling.ButtonActionRolling();
		// The 1.1 s run lets the roll finish and fill the name label before it is read.
		EngineHost.Run(1.1f);
		Assert.StartsWith("You got ", _rolling.mGetHeroNameLabel.text);
		Assert.Equal(_heroes + 1, csPlayerInfoManager.GetInstance().GetHeroCount());
		_rolling.ButtonActionClose();

		TakeFirstMail();
		Assert.Equal(_items + 1, int.Parse(csGameInfoController.GetInstance().GetItemCount("Item")));
		// With both mails taken, the first row is hidden.
		Assert.False(Find<csMailBoxController>().mMailLabel[0].gameObject.activeSelf);
	}

	[Fact]
	public void J49_BoughtPackageMailGivesItsContentsAndShowsThePackagePopup()
	{
		TestEnv.Fresh();
		csMainGameController _main = House(false);
		// The package is delivered as a mail, the same way the verified-purchase test in the popup
		// tests delivers it.
		FindAny<csInAppItemController>().Listener("salarywarrior_package_legend");
		int _honor = int.Parse(Count("CurrentHonor"));
		int _boxes = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
		_main.ButtonActionMailBox();

		TakeFirstMail();
		csPackageBoxPopup _popup = Find<csPackageBoxPopup>();
		Assert.Equal("10000", _popup.mHonorLabel.text);
		Assert.Equal(_honor + 10000, int.Parse(Count("CurrentHonor")));
		Assert.Equal(_boxes + 5, int.Parse(csGameInfoController.GetInstance().GetItemCount("Box")));
		Assert.False(Find<csMailBoxController>().mMailLabel[0].gameObject.activeSelf);
	}
}

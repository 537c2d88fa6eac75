/*
 * Checks the data layer against the shipped tables and the key-store file on disk. Most facts
 * reset with TestEnv.Fresh, write through the player, game, cash-item or key-store singletons, and
 * read the values back. ShippedField reads a value straight from a Resources/Data XML file, so the
 * expected values follow the tables rather than fixed numbers. The cloud-save fact calls DataSave
 * before GetSaveData and restores with LoadDataSort. The server fact first posts the game data, so
 * LoadUserDataFromServer has a server copy to restore.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

// The data layer: key store, tables, hero and item records, cloud-save bundle, server restore.
public class DataLayerTests
{
	/// <summary>
	/// Returns a box record with fixed fields; only Key changes, so records can be told apart after
	/// a sale.
	/// </summary>
	static Dictionary<string, string> Box(string _key)
	{
		return new Dictionary<string, string> { { "Key", _key }, { "Top", "box_B_2" }, { "Bottom", "box_B_1" }, { "Name", "1-1" }, { "Class", "B" }, { "OpenState", "Ready" } };
	}

	/// <summary>
	/// Loads the table file and takes the first Row whose Key attribute matches. First throws when
	/// no row matches, and a missing field gives a null attribute whose Value throws; either way
	/// the calling test fails.
	/// </summary>
	static string ShippedField(string _table, string _key, string _field)
	{
		string _path = Path.Combine(EngineHost.AssetsRoot, "Resources", "Data", _table + ".xml");
		return XDocument.Load(_path).Root.Elements("Row").First(r => (string)r.Attribute("Key") == _key).Attribute(_field).Value;
	}

	[Fact]
	public void NewPlayerStartsWithFirstHeroAndOpenSlots()
	{
		TestEnv.Fresh();
		csPlayerInfoManager _player = csPlayerInfoManager.GetInstance();
		csGameInfoController.GetInstance();

		// A new player holds only Hero_01. Its current HP key is the table's MaxHp with an "Hp_"
		// prefix, and four hero slots and five item slots are open.
		Assert.Equal(1, _player.GetHeroCount());
		Dictionary<string, string> _hero = _player.GetHeroInfo(0);
		Assert.Equal("Hero_01", _hero["Key"]);
		Assert.Equal("Ready", _hero["BattleState"]);
		Assert.Equal("char/Character_Base", _hero["HeroObjName"]);
		Assert.Equal(ShippedField("Hero", "Hero_01", "Class"), _hero["Class"]);
		Assert.Equal("Hp_" + ShippedField("Hero", "Hero_01", "MaxHp"), csPlayerSecure.GetInstance().GetString("CurrentHp_Hero_01"));
		Assert.Equal("Count_4", csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount"));
		Assert.Equal("Y", csPlayerSecure.GetInstance().GetString("QuestSlotOpen_2"));
		Assert.Equal("Count_5", csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount"));
		// The first job's stock starts at the Arbeit table's Count for Item_Type_1, and no boxes
		// are held.
		Assert.Equal(ShippedField("Arbeit", "Item_Type_1", "Count"), csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_1"));
		Assert.Equal("0", csGameInfoController.GetInstance().GetItemCount("Box"));
	}

	[Fact]
	public void TableFieldsAreTheShippedOnes()
	{
		TestEnv.Fresh();
		Assert.Equal(ShippedField("Hero", "Hero_02", "AttackType"), csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_02", "AttackType"));
		Assert.Equal(ShippedField("Item", "Item_Type_02", "Price"), csGameInfoController.GetInstance().GetItemXmlInfo("Item", "Item_Type_02")["Price"]);
		// An unknown field name gives an empty string, while an unknown row key gives a null
		// record.
		Assert.Equal(string.Empty, csGameInfoController.GetInstance().GetItemXmlInfo("Item", "Item_Type_02", "NoSuchField"));
		Assert.Null(csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_999"));
	}

	[Fact]
	public void TextsFallBackToEnglishThenToTheKey()
	{
		TestEnv.Fresh();
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", "xx"); // a language with no text file
		// CustomInit reloads the texts for the language just written.
		LO.GetInstance().CustomInit();
		string _path = Path.Combine(EngineHost.AssetsRoot, "Resources", "Text", "en.xml");
		string _english = XDocument.Load(_path).Root.Elements("Row").First(r => (string)r.Attribute("Key") == "Text_1_29").Attribute("Value").Value;

		// With no text file for "xx", the English value is used; a key with no text at all comes
		// back as the key itself.
		Assert.Equal(_english, LO.UILabelString("Text_1_29"));
		Assert.Equal("Text_no_such_key", LO.UILabelString("Text_no_such_key"));
	}

	[Fact]
	public void KeyStoreHidesNamesAndValuesAndReadsBack()
	{
		TestEnv.Fresh();
		csPlayerSecure.GetInstance().SetString("UserNickName", "Tester Ünï");
		// Save writes the key store to playerprefs.txt, so the file can be searched.
		PlayerPrefs.Save();

		string _file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.txt"));
		// Neither the key name nor the value appears as plain text in the file, yet both readers
		// return the value with its accented letters. A key never written reads as an empty
		// string.
		Assert.DoesNotContain("UserNickName", _file);
		Assert.DoesNotContain("Tester", _file);
		Assert.Equal("Tester Ünï", csEncryptedPlayerPrefs.GetString("UserNickName"));
		Assert.Equal("Tester Ünï", csPlayerSecure.GetInstance().GetString("UserNickName"));
		Assert.Equal(string.Empty, csPlayerSecure.GetInstance().GetString("NeverWritten"));
	}

	[Fact]
	public void SellRemovesExactlyThatRecord()
	{
		TestEnv.Fresh();
		csGameInfoController _game = csGameInfoController.GetInstance();
		// Two equal Box_1_1 records and one Box_1_2 are added; selling index 1 must remove only
		// that record, not every record equal to it.
		_game.AddItemInfo("Box", Box("Box_1_1"), false);
		_game.AddItemInfo("Box", Box("Box_1_1"), false);
		_game.AddItemInfo("Box", Box("Box_1_2"), false);
		Dictionary<string, string> _first = _game.GetRealItemInfo("Box", 0);

		_game.SellItem("Box", _game.GetRealItemInfo("Box", 1));

		Assert.Equal("2", _game.GetItemCount("Box"));
		// Assert.Same demands the same dictionary object at index 0, not an equal copy.
		Assert.Same(_first, _game.GetRealItemInfo("Box", 0));
		Assert.Equal("Box_1_2", _game.GetItemInfo("Box", 1)["Key"]);

		csPlayerInfoManager _player = csPlayerInfoManager.GetInstance();
		// The first hero is copied and given a new Key, so one hero is left after the sale.
		Dictionary<string, string> _hero = new Dictionary<string, string>(_player.GetHeroInfo(0));
		_hero["Key"] = "Hero_02";
		_player.AddHeroInfoDic(_hero, false);
		_player.SellHero(0);
		Assert.Equal(new[] { "Hero_02" }, _player.GetHeroInfo().Select(h => h["Key"]));
		// HaveHeroState gives -1 for a hero no longer held.
		Assert.Equal(-1, _player.HaveHeroState("Hero_01"));
	}

	[Fact]
	public void CloudSaveRestoresHeroesItemsAndKeys()
	{
		TestEnv.Fresh();
		csPlayerInfoManager _player = csPlayerInfoManager.GetInstance();
		csGameInfoController _game = csGameInfoController.GetInstance();
		// A hero level, a house hero, an item and the gem count are all changed before the save,
		// so the restore of each can be seen.
		_player.SetHeroInfo(0, "Level", "7", false);
		_player.AddHouseHeroInfoDic(new Dictionary<string, string> { { "Key", "Hero_02" }, { "ArbeitState", "N" } });
		_game.AddItemInfo("Item", new Dictionary<string, string> { { "Key", "Item_Type_02" }, { "Level", "3" }, { "UpgradeValue", "0" } }, false);
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "42");
		csDataSaveLoadController.GetInstance().DataSave();
		string _save = csDataSaveLoadController.GetInstance().GetSaveData();

		// Every change is undone after the save, and LaterKey is written only now, so it must be
		// gone after the load.
		_player.SellHero(0);
		_player.SellHouseHero(0);
		_game.SellItem("Item", _game.GetRealItemInfo("Item", 0));
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "0");
		csPlayerSecure.GetInstance().SetString("LaterKey", "Y");
		csDataSaveLoadController.GetInstance().LoadDataSort(_save);

		Assert.Equal("7", _player.GetHeroInfo(0, "Level"));
		Assert.Equal("Hero_01", _player.GetHeroInfo(0, "Key"));
		Assert.Equal(0, _player.HouseHaveHeroState("Hero_02"));
		Assert.Equal("3", _game.GetItemTypeList("Item")[0]["Level"]);
		Assert.Equal("42", csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		// The load replaces the key store, so a key written after the save reads as empty.
		Assert.Equal(string.Empty, csPlayerSecure.GetInstance().GetString("LaterKey"));
	}

	[Fact]
	public void LoadUserDataFromServerRestoresTheServerCopy()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		// A cloud key gives the server a user ID to store the data under.
		csStringUtill.SetUniqueKeyCloud("datalayer-test-user");
		csPlayerInfoManager.GetInstance().SetHeroInfo(0, "Level", "9", false);
		WWWForm _form = new WWWForm();
		_form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		_form.AddField("deviceVersion", csStringUtill.GetCurrentUserDataVersion());
		_form.AddField("deviceGameData", csDataReadWriteManager.GetInstance().GetGameData());
		// The level-9 game data is posted under that user, and the server's data version from the
		// reply is kept for the check below.
		string _version = new Valvivel.JSON.JSONObject(new WWW("http://api.game.example:8888/check/insertGameData", _form).text).ToDictionary()["SERVER_DATA_VERSION"];
		// The level is set back to 1 locally, so only the server copy can bring 9 back.
		csPlayerInfoManager.GetInstance().SetHeroInfo(0, "Level", "1", false);

		csDataReadWriteManager.GetInstance().LoadUserDataFromServer();

		Assert.Equal("9", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "Level"));
		// The load also takes over the server's data version.
		Assert.Equal(_version, csStringUtill.GetCurrentUserDataVersion());
	}
}

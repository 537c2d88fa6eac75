/*
 * Hero book detail popup: one hero's picture, class, type, skill and its attack and HP at a level.
 * With no level given it shows the hero at its highest level (table MaxLevel plus the class's
 * max-level-plus upgrades); stats grow by 10 % of the table value per level above 1, rounded up,
 * as on the hero slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroInfoBookController : csPopupBase
{
	public UISprite mHeroSprite;
	public UISprite mSkillSprite;
	public UILabel mNameLabel;
	public UILabel mClassLabel;
	public UILabel mTypeLabel;
	public UILabel mLevelLabel;
	public UILabel mAttLabel;
	public UILabel mHpLabel;

	public void ShowMaxHeroBookInfo(string _heroKey, string _level)
	{
		csBGMManager.PlayEffect("Sound_0_08_Illustrated");

		string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if (_language == string.Empty)
			_language = "kr";

		Dictionary<string, string> _xml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _heroKey);

		int _maxLevel = int.Parse(_xml["MaxLevel"]);
		_maxLevel += int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + _xml["Class"] + "_MaxLevelPlus"));

		int _showLevel = _maxLevel;
		if (_level != string.Empty)
			_showLevel = int.Parse(_level);

		float _add = (_showLevel - 1) * 0.1f;
		int _att = int.Parse(_xml["Att"]);
		int _hp = int.Parse(_xml["MaxHp"]);
		if (_add != 0)
		{
			_att = MultiplicationInfo(_att, _add);
			_hp = MultiplicationInfo(_hp, _add);
		}

		mHeroSprite.spriteName = _xml["Icon"];
		mNameLabel.text = _xml["Name_" + _language];
		mClassLabel.text = ConverterClass(_xml["Class"]);
		mTypeLabel.text = _xml["Type_" + _language];
		mLevelLabel.text = "Lv. " + _showLevel.ToString() + "/" + _maxLevel.ToString();
		mAttLabel.text = _att.ToString();
		mHpLabel.text = _hp.ToString();
		mSkillSprite.spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _xml["SkillType"], "SkillIcon");
	}

	/// <summary>
	/// The value plus its rounded-up share: 100 with 0.5 gives 150.
	/// </summary>
	private int MultiplicationInfo(int _value, float _add)
	{
		float _share = Mathf.Ceil(_value * _add);
		return _value + (int)_share;
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (mMainController != null)
		{
			mMainController.mPopupState = false;
			mMainController.mPopupController.ResetState();
		}

		Destroy(gameObject);
	}

	private string ConverterClass(string _class)
	{
		if (_class == "C")
			_class = "[E8CA97FF]C";
		else if (_class == "B")
			_class = "[21BFFAFF]B";
		else if (_class == "A")
			_class = "[FA4826FF]A";
		else if (_class == "S")
			_class = "[FDB349FF]S";
		else if (_class == "SS")
			_class = "[FE27E8FF]SS";
		return _class;
	}
}

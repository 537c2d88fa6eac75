/*
 * Ranking list of one mode: "M" devil dome, "C" heaven, "D" dragon hunting. The list comes from
 * the game server, which ranks the results posted to /rank/userResult under the same rankGb; the
 * player's own place is shown below the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Valvivel.JSON;

public class csRankPopupController : csPopupBase
{
	public UILabel mTitleLabel;

	// One row per shown rank, filled from the top: "rank  nick  floor".
	public List<UILabel> mListLabel;

	public UILabel mMyRankLabel;
	public UILabel mMyPerLabel;

	private string mRankType = string.Empty;

	public void ShowRankPopup(string _type)
	{
		mRankType = _type;

		if (mMainController == null)
			mMainController = GameObject.Find("MainController").GetComponent<csMainGameController>();
		mMainController.mPopupState = true;

		if (_type == "M")
			mTitleLabel.text = LO.UILabelString("Text_1_381");
		else if (_type == "C")
			mTitleLabel.text = LO.UILabelString("Text_1_382");
		else
			mTitleLabel.text = LO.UILabelString("Text_1_598");

		for (int i = 0; i < mListLabel.Count; i++)
		{
			mListLabel[i].text = string.Empty;
		}
		mMyRankLabel.text = "-";
		mMyPerLabel.text = "-";

		StartCoroutine(RankListFromServer());
	}

	public IEnumerator RankListFromServer()
	{
		WWW www = new WWW("http://api.game.example:8888/rank/rankList?userId=" + csStringUtill.GetUniqueKeyCloud() + "&rankGb=" + mRankType);
		yield return www;

		if (www.text == string.Empty)
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			yield break;
		}

		JSONObject JsonTemp = new JSONObject(www.text);
		JSONObject _status = JsonTemp.GetField("status");
		if (_status == null || _status.ToString().Replace("\"", string.Empty) != "1")
			yield break;

		List<JSONObject> _rankList = JsonTemp.GetField("result").list;
		for (int i = 0; i < _rankList.Count && i < mListLabel.Count; i++)
		{
			Dictionary<string, string> _rank = _rankList[i].ToDictionary();
			mListLabel[i].text = _rank["RANK"] + "  " + _rank["USER_NICK"] + "  " + _rank["RANK_FLOOR"];
		}

		// "myRank" is empty when the player has no result in this mode yet; a share below 1 %
		// still shows as 1 %, as on the rank reward popup.
		JSONObject _my = JsonTemp.GetField("myRank");
		if (_my != null && _my.Count > 0)
		{
			Dictionary<string, string> _myRank = _my.ToDictionary();
			mMyRankLabel.text = _myRank["RANK"];
			int _per = (int)float.Parse(_myRank["PERSENTAGE"], CultureInfo.InvariantCulture);
			if (_per == 0)
				_per = 1;
			mMyPerLabel.text = _per.ToString() + "%";
		}
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState();
		Destroy(gameObject);
	}
}

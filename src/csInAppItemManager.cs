/*
 * Keeps the bookkeeping of store and offerwall rewards between sessions: order ids the purchase
 * server refused (they are recorded and never credited), and the Tapjoy points that were asked to
 * be spent and wait for the spend answer before they are turned into gems.
 */
using UnityEngine;
using System.Collections.Generic;

public class csInAppItemManager
{
	private static csInAppItemManager mInstance = null;

	// Balance answers that may arrive while a spend is still unanswered before the wait is dropped.
	private const int TAPJOY_SPEND_WAIT_MAX = 3;

	public static csInAppItemManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new csInAppItemManager();
		}
		return mInstance;
	}

	/// <summary>
	/// Records an order the verification server refused, once; the list is stored as
	/// "order_1,order_2".
	/// </summary>
	public void AddItemKey(string _orderId)
	{
		if (_orderId == string.Empty)
			return;

		List<string> _keyList = GetItemKeyList();
		if (!_keyList.Contains(_orderId))
		{
			_keyList.Add(_orderId);
			csPlayerSecure.GetInstance().SetString("InAppFailOrderKey", string.Join(",", _keyList.ToArray()));
		}
	}

	private List<string> GetItemKeyList()
	{
		List<string> _keyList = new List<string>();
		string _saved = csPlayerSecure.GetInstance().GetString("InAppFailOrderKey");
		if (_saved != string.Empty)
		{
			_keyList.AddRange(_saved.Split(','));
		}
		return _keyList;
	}

	/// <summary>
	/// True while points were sent to Tapjoy to be spent and their answer has not come back.
	/// </summary>
	public bool IsWaitForTapjoy()
	{
		return int.Parse(GetgWaitTapjoyPoint()) > 0;
	}

	public void SetgWaitTapjoyPoint(string _point)
	{
		csPlayerSecure.GetInstance().SetString("TapjoyWaitPoint", "Point_" + _point);
	}

	/// <summary>
	/// The waiting points as a plain number, "0" when nothing waits.
	/// </summary>
	public string GetgWaitTapjoyPoint()
	{
		string _point = csPlayerSecure.GetInstance().GetString("TapjoyWaitPoint");
		_point = _point.Replace("Point_", string.Empty);
		if (_point == string.Empty)
			_point = "0";
		return _point;
	}

	/// <summary>
	/// Counts balance answers that came while a spend was unanswered. After TAPJOY_SPEND_WAIT_MAX
	/// of them the spend is taken as lost, so the next balance answer may start a new spend.
	/// </summary>
	public void CheckTapjoy_Spend_Counter()
	{
		string _count = csPlayerSecure.GetInstance().GetString("TapjoySpendCounter");
		_count = _count.Replace("Count_", string.Empty);
		if (_count == string.Empty)
			_count = "0";

		int _spendCount = int.Parse(_count) + 1;
		if (_spendCount >= TAPJOY_SPEND_WAIT_MAX)
		{
			SetgWaitTapjoyPoint("0");
			_spendCount = 0;
		}
		csPlayerSecure.GetInstance().SetString("TapjoySpendCounter", "Count_" + _spendCount.ToString());
	}

	public void ResetTapjoy_Spend_Counter()
	{
		csPlayerSecure.GetInstance().SetString("TapjoySpendCounter", "Count_0");
	}
}

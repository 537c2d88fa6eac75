/*
 * One page of the item-develop popup: its rows show the permanent upgrades of one table two at a
 * time, row i holding items 2i+1 and 2i+2. The first page reads "GameItem" (Item_01 to Item_22,
 * 11 rows), the page set as the popup's mWrap_2_Controller reads "GameItem_2" (Item_2_01 to
 * Item_2_06, 3 rows). When the row list holds the rows of both pages, the first page's come first.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemDevelopWrapController : MonoBehaviour
{
	public csMainGameController mMainControlelr;
	public csItemDevelopController mDevelopController;
	public List<csItemDevlopList> mList;

	private const int PAGE_1_ROWS = 11;
	private const int PAGE_2_ROWS = 3;

	void Start()
	{
		RefreshList();
	}

	// Tab switches re-enable the page, so the levels bought on the other page are shown again.
	void OnEnable()
	{
		if (mMainControlelr != null)
			RefreshList();
	}

	private void RefreshList()
	{
		string _xmlKey = "GameItem";
		int _first = 0;
		int _rowCount = PAGE_1_ROWS;
		if (mDevelopController != null && mDevelopController.mWrap_2_Controller == this && mDevelopController.mWrapController != this)
		{
			_xmlKey = "GameItem_2";
			_rowCount = PAGE_2_ROWS;
			if (mList.Count >= PAGE_1_ROWS + PAGE_2_ROWS)
				_first = PAGE_1_ROWS;
		}

		for (int _row = 0; _row < _rowCount && _first + _row < mList.Count; _row++)
		{
			csItemDevlopList _list = mList[_first + _row];
			_list.mXmlKey = _xmlKey;
			_list.mMainController = mMainControlelr;
			_list.mDevelopController = mDevelopController;
			_list.RefreshList(_row * 2 + 1, _row * 2 + 2);
		}
	}
}

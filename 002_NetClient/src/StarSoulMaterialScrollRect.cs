/*
 * Shows a list of star soul ids as rows of four in a recycled scroll view. RefreshContent splits
 * the ids into StarSoulGroup rows and starts Co_InitInfo, which fills the pooled row items and
 * sets the scroll bounds. GetNext and GetLast then slide a window of fixed size over the rows by
 * moving groups between preList, currentList and rearList, and they refresh upable and downable
 * after each move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StarSoulMaterialScrollRect : InfiniteScrollRect {

	/// <summary>
	/// One display row of ids. The list is created on the first Add, so a group that never received
	/// an id keeps a null list.
	/// </summary>
	public class StarSoulGroup
	{
		public List<int> starsoulList;

		public StarSoulGroup()
		{
		}

		public void Add(int _starsoul)
		{
			if (this.starsoulList == null)
			{
				this.starsoulList = new List<int>();
			}
			this.starsoulList.Add(_starsoul);
		}
	}

	/// <summary>
	/// Rows scrolled past above the visible window, in order; the last entry is the row just above
	/// currentList.
	/// </summary>
	private List<StarSoulGroup> preList = new List<StarSoulGroup>();

	private List<StarSoulGroup> currentList = new List<StarSoulGroup>();

	/// <summary>
	/// Rows not yet shown below the window; the first entry is the next row GetNext brings in.
	/// </summary>
	private List<StarSoulGroup> rearList = new List<StarSoulGroup>();

	private List<StarSoulGroup> itemList;

	private const int OneLineNum = 4;

	private StarSoulBiz biz;

	public void RefreshContent(StarSoulBiz _biz, List<int> _itemStackList)
	{
		this.biz = _biz;
		// For null or empty input only the content is hidden; biz is still stored and the three
		// row lists keep their old contents.
		if (_itemStackList == null || _itemStackList.Count == 0)
		{
			this.content.gameObject.SetActive(false);
		}
		else
		{
			// The literal 4 is the row width, the same value as OneLineNum.
			this.itemList = this.AllocItemStack(_itemStackList, 4);
			StartCoroutine(this.Co_InitInfo());
		}
	}

	private IEnumerator Co_InitInfo()
	{
		this.content.gameObject.SetActive(true);
		this.ArrangePositionFromTop();
		this.preList.Clear();
		this.currentList.Clear();
		this.rearList.Clear();
		
		// The window holds at most one row per pooled item. For example, 5 pooled items and 7 rows
		// put rows 0 to 4 in currentList and rows 5 and 6 in rearList.
		int _initCount = Mathf.Min(this.infiniteItemList.Count, this.itemList.Count);
		this.currentList.AddRange(this.itemList.GetRange(0, _initCount));

		if (this.itemList.Count > this.infiniteItemList.Count)
		{
			this.rearList.AddRange(this.itemList.GetRange(this.infiniteItemList.Count, this.itemList.Count - this.infiniteItemList.Count));
		}

		this.upable = (this.rearList.Count > 0);
		this.downable = (this.preList.Count > 0);
		StarSoulMaterialInfiniteItem _infiniteItem = null;
		for (int i = 0; i < this.infiniteItemList.Count; i++)
		{
			_infiniteItem = (this.infiniteItemList[i] as StarSoulMaterialInfiniteItem);

			if (i < currentList.Count)
			{
				_infiniteItem.gameObject.SetActive(true);
				_infiniteItem.Init(this.currentList[i].starsoulList, biz);
				// Yields one frame after each visible row is initialised, so the row setup is
				// spread over several frames.
				yield return null;
			}
			else
			{
				_infiniteItem.gameObject.SetActive(false);
			}
		}
		// Reads the height of the first pooled item, so at least one pooled item must exist, and
		// all rows are taken to have this height.
		float _itemHeight = this.infiniteItemList[0].mRect.rect.height;
		this.contentMinY = this.content.localPosition.y;
		// Scroll range is total row height minus viewport height, floored at 0. For example,
		// 100-pixel rows, 7 rows and a 300-pixel viewport give 700 - 300 = 400.
		this.contentMaxY = this.contentMinY + Mathf.Clamp(_itemHeight * this.itemList.Count - this.mRectTransform.rect.height, 0f, float.MaxValue);
	}

	private List<StarSoulGroup> AllocItemStack(List<int> _itemList, int _quota)
	{
		if (_itemList == null || _itemList.Count == 0)
		{
			return null;
		}
		List<StarSoulGroup> _result = new List<StarSoulGroup>();
		int _itemCount = _itemList.Count;
		for (int i = 0; i < _itemCount; i++)
		{
			// The index modulo the quota starts a new group every _quota ids. For example, 10 ids
			// with quota 4 give groups of 4, 4 and 2.
			int count = i % _quota;
			if (count == 0)
			{
				StarSoulGroup _stack = new StarSoulGroup();
				_result.Add(_stack);
			}
			_result[_result.Count - 1].Add(_itemList[i]);
		}
		return _result;
	}

	public StarSoulGroup GetNext()
	{
		StarSoulGroup _result = new StarSoulGroup();
		if (this.rearList.Count > 0)
		{
			_result = this.rearList[0];
			this.rearList.RemoveAt(0);
			this.currentList.Add(_result);
			// Adding one row at the tail and dropping one from the head keeps currentList at the
			// same size.
			this.preList.Add(this.currentList[0]);
			this.currentList.RemoveAt(0);
		}
		this.upable = (this.rearList.Count > 0);
		this.downable = (this.preList.Count > 0);
		return _result;
	}

	public StarSoulGroup GetLast()
	{
		StarSoulGroup _result = new StarSoulGroup();
		if (this.preList.Count > 0)
		{
			_result = this.preList[this.preList.Count - 1];
			this.preList.RemoveAt(this.preList.Count - 1);
			this.currentList.Insert(0, _result);
			// This is the mirror of GetNext: the tail row of the window goes back to the front of
			// rearList.
			this.rearList.Insert(0, this.currentList[this.currentList.Count - 1]);
			this.currentList.RemoveAt(this.currentList.Count - 1);
		}
		this.upable = (this.rearList.Count > 0);
		this.downable = (this.preList.Count > 0);
		return _result;
	}

	public void HideContent()
	{
		this.content.gameObject.SetActive(false);
		// Deactivates every child of content, including any that are not in infiniteItemList.
		for (int i = 0; i < this.content.childCount; i++)
		{
			this.content.GetChild(i).gameObject.SetActive(false);
		}
		if (this.infiniteItemList != null)
		{
			for (int j = 0; j < this.infiniteItemList.Count; j++)
			{
				StarSoulMaterialInfiniteItem _item = (this.infiniteItemList[j] as StarSoulMaterialInfiniteItem);
				if (_item != null)
				{
					// Items that are not StarSoulMaterialInfiniteItem are skipped by the as-cast
					// and are not disposed.
					_item.Dispose();
				}
			}
		}
	}
}

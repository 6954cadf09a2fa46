/*
 * Holds the guild list a window shows and routes queries to GuildModel. Each public Query method
 * stores the caller's callback in a field for its kind and hands the model a private callback. On
 * success, that private callback re-reads the matching model list (recommend, search result or
 * already-applied) into CurguildList and then calls the stored callback with true. A second query
 * of the same kind issued before the first answers replaces the first caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildApplyListBiz : CatBizBase
{
	public List<GuildSpecificInfo> CurguildList;

	private GuildModel mode;

	public GuildSpecificInfo LastGuildSpecificInfo;

	private Action<bool> queryGuildAlreadyApplyListCallBack;

	private Action<bool> queryGuildApplyListCallBack;

	private Action<bool> queryNextGuildApplyListCallBack;

	private Action<bool> queryGuildByNameCallBack;

	public GuildApplyListBiz(GuildModel _mode)
	{
		this.mode = _mode;
		this.CurguildList = this.mode.ApplyInfoList;
		// On an empty list LastGuildSpecificInfo stays at its default.
		if (this.CurguildList.Count != 0)
		{
			this.LastGuildSpecificInfo = this.CurguildList[this.CurguildList.Count - 1];
		}
	}

	public string GetCurGuildIcon(int _icon)
	{
		return GuildBaseData.GetIconById(_icon);
	}

	public int GetNewRecommendNum()
	{
		return this.mode.NewRecommendNum;
	}

	/// <summary>
	/// A failed first-page query forwards nothing to the caller.
	/// </summary>
	private void QueryGuildApplyListCallBack(bool _isOk)
	{
		if (_isOk)
		{
			this.CurguildList = this.mode.ApplyInfoList;
			if (this.CurguildList.Count != 0)
			{
				this.LastGuildSpecificInfo = this.CurguildList[this.CurguildList.Count - 1];
			}
			if (this.queryGuildApplyListCallBack != null)
			{
				this.queryGuildApplyListCallBack(true);
			}
		}
	}

	public void QueryGuildApplyList(int _pageIndex, Action<bool> _callBack)
	{
		this.queryGuildApplyListCallBack = _callBack;
		this.mode.GuildQueryRecommendList(_pageIndex, new Action<bool>(this.QueryGuildApplyListCallBack));
	}

	public void QueryNextGuildApplyList(Action<bool> _callBack)
	{
		// The next page is the model's PageIndex plus one, e.g. PageIndex 2 requests page 3.
		int pageIndex = this.mode.PageIndex + 1;
		this.queryNextGuildApplyListCallBack = _callBack;
		this.mode.GuildQueryRecommendList(pageIndex, new Action<bool>(this.QueryNextGuildApplyListCallBack));
	}

	/// <summary>
	/// Unlike the first-page query, this reports false to the caller on failure.
	/// </summary>
	private void QueryNextGuildApplyListCallBack(bool _isOk)
	{
		if (_isOk)
		{
			this.CurguildList = this.mode.ApplyInfoList;
			if (this.CurguildList.Count != 0)
			{
				this.LastGuildSpecificInfo = this.CurguildList[this.CurguildList.Count - 1];
			}
			if (this.queryNextGuildApplyListCallBack != null)
			{
				this.queryNextGuildApplyListCallBack(true);
			}
		}
		else if (this.queryNextGuildApplyListCallBack != null)
		{
			this.queryNextGuildApplyListCallBack(false);
		}
	}

	private void QueryGuildByNameCallBack(bool _isOk)
	{
		if (_isOk)
		{
			// LastGuildSpecificInfo is not re-read from the search list here; only its rank is set
			// to 0.
			this.CurguildList = this.mode.SearchInfoList;
			this.LastGuildSpecificInfo.rank = 0;
			if (this.queryGuildByNameCallBack != null)
			{
				this.queryGuildByNameCallBack(true);
			}
		}
	}

	public void QueryGuildByName(string _nameOrId, Action<bool> _callBack)
	{
		this.queryGuildByNameCallBack = _callBack;
		this.mode.QueryGuildSearchByNameOrId(_nameOrId, new Action<bool>(this.QueryGuildByNameCallBack));
	}

	/// <summary>
	/// No wrapper callback here: the caller's callback goes straight to the model and CurguildList
	/// is not touched.
	/// </summary>
	public void QueryGuildSpecificInfo(GuildSpecificInfo _info, Action<bool> _callBack)
	{
		this.mode.QuerySpecificInfo(_info, _callBack);
	}

	private void QueryGuildAlreadyApplyCallBack(bool _isOk)
	{
		if (_isOk)
		{
			this.CurguildList = this.mode.AlreadyApplyInfoList;
			this.LastGuildSpecificInfo.rank = 0;
			if (this.queryGuildAlreadyApplyListCallBack != null)
			{
				this.queryGuildAlreadyApplyListCallBack(true);
			}
		}
	}

	public void QueryGuildAlreadyApplyList(Action<bool> _callBack)
	{
		this.queryGuildAlreadyApplyListCallBack = _callBack;
		this.mode.GuildQueryMyJoinRequestList(new Action<bool>(this.QueryGuildAlreadyApplyCallBack));
	}
}

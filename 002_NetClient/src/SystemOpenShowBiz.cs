/*
 * Holds the system IDs to show as a queue taken from the front, plus a close callback. Closed runs
 * that callback once and then drops it, so later calls to Closed do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SystemOpenShowBiz:CatBizBase 
{
	private List<int> systemList = null;

	private Action closedCallBack;
	
	public SystemOpenShowBiz(List<int> _systemList, Action _closedCallBack = null)
	{
        systemList = _systemList;
		closedCallBack = _closedCallBack;
	}
	

	public void Closed()
	{
		if (closedCallBack != null)
		{
			closedCallBack();
			closedCallBack = null;
		}
	}

	/// <summary>
	/// 首先从List中取出最上面一个塞到right去，并将它从list中踢出去。
	/// </summary>
	/// <returns></returns>
	public int GetSystemOpenId()
	{
        int systemOpenId = 0;
        // This removes items from the caller's own list, since the reference is stored. An empty
        // list returns 0.
        if (systemList.Count > 0)
        {
            systemOpenId = systemList[0];
            systemList.RemoveAt(0);
        }
		return systemOpenId;
	}
}

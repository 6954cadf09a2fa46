/*
 * Holds one loading tip row, with an ID and its Tip text, read from SQLite. RandomTips picks one
 * tip at random from the tips held by RefDataMgr.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Serialization;

public class RefDownloadTip : CatConfigDataBase<RefDownloadTip>,IDirectSQLiteData
{

	public string ID;
	public string Tip;
	public RefDownloadTip ()
	{
	}
	
	
	public static RefDownloadTip RandomTips()
	{
		RefDownloadTip tips=null;
		
		List<RefDownloadTip> list = new List<RefDownloadTip> (Singleton<RefDataMgr>.Instance.downloadtip.Values);
		if (list.Count > 0) {
			// Range with int bounds excludes the max, so the index runs 0..Count-1. An empty table
			// leaves tips null.
			tips = list [UnityEngine.Random.Range (0, list.Count)];
		}
		
		return tips;
	}
	public void OnGetValue(IntPtr stmt)
	{
		ID = SQLite4Unity3d.SQLite3.ColumnString(stmt,0);
		Tip = SQLite4Unity3d.SQLite3.ColumnString(stmt,1);
	}
}

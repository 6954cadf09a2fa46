using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefValuables.cs
/// 类名：RefValuables, 
/// 详细：csv数据共 5列 (从第0列至第4列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int ID 
/// [1]:(用于内置数据库) string NotUnlockTxt 
/// [2]:(用于内置数据库) string UnlockTxt 
/// [3]:(用于内置数据库) string ReadyToUnlockTxt 
/// [4]:(用于内置数据库) int CustomsID 
/// </summary>
[NeedToExportSqlite]
public class RefValuables : CatConfigDataBase<RefValuables>, IDirectSQLiteData

{
	#region Ref Scheme Variables
	//! If you modify any code in this region, please export the sqlite again.
	[PrimaryKey]
	public int ID;
	public string NotUnlockTxt;
	public string UnlockTxt;
	public string ReadyToUnlockTxt;
	public int CustomsID;
	#endregion

	#region Methods.

	public static RefValuables GetRefData(int id)
	{
		RefValuables data = null;
		data = GetDataByKey(id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefValuables doesn't exist key : {0}", id));
			data = null;
		}
		return data;
	}

	public static int GetCount()
	{
		return Count();
	}

	public static IEnumerator<RefValuables> GetEnumerator()
	{
		return GetEnumeratorT();
	}

	/// <summary>
	/// 数据库类接口，禁止调用
	/// </summary>
	/// <param name="stmt"></param>
	public void OnGetValue(System.IntPtr stmt)
	{
		//! GetValue Do not Edit !//
		ID = SQLite3.ColumnInt(stmt, 0);
		NotUnlockTxt = SQLite3.ColumnString(stmt, 1);
		UnlockTxt = SQLite3.ColumnString(stmt, 2);
		ReadyToUnlockTxt = SQLite3.ColumnString(stmt, 3);
		CustomsID = SQLite3.ColumnInt(stmt, 4);

		//! GetValue End !//
	}

	#endregion
}

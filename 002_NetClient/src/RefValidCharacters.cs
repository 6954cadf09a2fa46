using System;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefValidCharacters.cs
/// 类名：RefValidCharacters, 
/// 详细：csv数据共 4列 (从第0列至第3列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int ID 
/// [1]:(用于内置数据库) int Begin 
/// [2]:(用于内置数据库) int End 
/// [3]:(用于内置数据库) bool IsAble 
/// </summary>
[NeedToExportSqlite]
public class RefValidCharacters : CatConfigDataBase<RefValidCharacters>, IDirectSQLiteData

{
	#region Ref Scheme Variables
	//! If you modify any code in this region, please export the sqlite again.
	[PrimaryKey]
	public int ID;
	public int Begin;
	public int End;
	public bool IsAble;
	#endregion

	#region Methods.

	public static RefValidCharacters GetRefData(int id)
	{
		RefValidCharacters data = null;
		data = GetDataByKey(id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefValidCharacters doesn't exist key : {0}", id));
			data = null;
		}
		return data;
	}

	public static int GetMaxCount()
	{
		return Count();
	}

	/// <summary>
	/// 数据库类接口，禁止调用
	/// </summary>
	/// <param name="stmt"></param>
	public void OnGetValue(System.IntPtr stmt)
	{
		//! GetValue Do not Edit !//
		ID = SQLite3.ColumnInt(stmt, 0);
		Begin = SQLite3.ColumnInt(stmt, 1);
		End = SQLite3.ColumnInt(stmt, 2);
		IsAble = SQLite3.ColumnInt(stmt, 3) == 1 ? true : false;

		//! GetValue End !//
	}

	#endregion
}

using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefUniformItem.cs
/// 类名：RefUniformItem, 
/// 详细：csv数据共 16列 (从第0列至第15列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int ItemID 
/// [1]:(用于内置数据库) ItemType ItemType 
/// [2]:(用于内置数据库) string Name 
/// [3]:(用于内置数据库) string Icon 
/// [4]:(用于内置数据库) int Quality 
/// [5]:(用于内置数据库) int FrameType 
/// [6]:(用于内置数据库) bool ShowInBag 
/// [7]:(用于内置数据库) int gainId 
/// [8]:(用于内置数据库) int gainValue 
/// [9]:(用于内置数据库) bool Putable 
/// [10]:(用于内置数据库) int Price 
/// [11]:(用于内置数据库) List<int> ProduceIdList 
/// [12]:(用于内置数据库) string Description 
/// [13]:(用于内置数据库) bool Useable 
/// [14]:(用于内置数据库) List<int> resolveItem 
/// [15]:(用于内置数据库) List<int> resolveNum 
/// </summary>
[NeedToExportSqlite]
public class RefUniformItem : CatConfigDataBase<RefUniformItem>, IDirectSQLiteData

{
    #region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int ItemID;
    public ItemType ItemType;
    public string Name;
    public string Icon;
    public int Quality;
    public int FrameType;
    public bool ShowInBag;
    public int gainId;
    public int gainValue;
    public bool Putable;
	public int Price;
	public List<int> ProduceIdList;
	public string Description;
	public bool Useable;
	public List<int> resolveItem;
	public List<int> resolveNum;
	#endregion

	public override int Key {
		get {
			return ItemID;
		}
	}
	#region Methods.

	public static RefUniformItem GetRefdata(int _id)
    {
        RefUniformItem data = null;
        data = GetDataByKey(_id);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefUniformItem doesn't exist key : {0}", _id));
            data = new RefUniformItem();
        }
        return data;
    }

    /// <summary>
    /// 数据库类接口，禁止调用
    /// </summary>
    /// <param name="stmt"></param>
    public void OnGetValue(System.IntPtr stmt)
    {
        //! GetValue Do not Edit !//
        ItemID = SQLite3.ColumnInt(stmt, 0);
        ItemType = (ItemType)Enum.Parse(typeof(ItemType), SQLite3.ColumnString(stmt, 1), true);
        Name = SQLite3.ColumnString(stmt, 2);
        Icon = SQLite3.ColumnString(stmt, 3);
        Quality = SQLite3.ColumnInt(stmt, 4);
        FrameType = SQLite3.ColumnInt(stmt, 5);
        ShowInBag = SQLite3.ColumnInt(stmt, 6) == 1 ? true : false;
        gainId = SQLite3.ColumnInt(stmt, 7);
        gainValue = SQLite3.ColumnInt(stmt, 8);
        Putable = SQLite3.ColumnInt(stmt, 9) == 1 ? true : false;
		Price = SQLite3.ColumnInt(stmt, 10);
		String2IntList(ref ProduceIdList, SQLite3.ColumnString(stmt, 11));
		Description = SQLite3.ColumnString(stmt, 12);
		Useable = SQLite3.ColumnInt(stmt, 13) == 1 ? true : false;
		String2IntList(ref resolveItem, SQLite3.ColumnString(stmt, 14));
		String2IntList(ref resolveNum, SQLite3.ColumnString(stmt, 15));
		//! GetValue End !//
	}

	#endregion
}

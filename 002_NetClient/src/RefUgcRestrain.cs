using System;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefUgcRestrain.cs
/// 类名：RefUgcRestrain, 
/// 详细：csv数据共 5列 (从第0列至第4列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int AtkType 
/// [1]:(用于内置数据库) float DefMelee 
/// [2]:(用于内置数据库) float DefRanged 
/// [3]:(用于内置数据库) float DefFly 
/// [4]:(用于内置数据库) float DefSiege 
/// </summary>
[NeedToExportSqlite]
public class RefUgcRestrain : CatConfigDataBase<RefUgcRestrain>, IDirectSQLiteData

{
	#region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int AtkType;
    public float DefMelee;
    public float DefRanged;
    public float DefFly;
    public float DefSiege;
    #endregion

    #region Methods.

    public static RefUgcRestrain GetRefData(int _id)
    {
        RefUgcRestrain data = null;
        data = GetDataByKey(_id);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefUgcRestrain doesn't exist key : {0}", _id));
            data = new RefUgcRestrain();
        }
        return data;
    }

    public static RefUgcRestrain GetRefData(UGCCardGroupType type)
    {
        return GetRefData((int)type);
    }

    /// <summary>
    /// 数据库类接口，禁止调用
    /// </summary>
    /// <param name="stmt"></param>
    public void OnGetValue(System.IntPtr stmt)
    {
        //! GetValue Do not Edit !//
        AtkType = SQLite3.ColumnInt(stmt, 0);
        DefMelee = (float)SQLite3.ColumnDouble(stmt, 1);
        DefRanged = (float)SQLite3.ColumnDouble(stmt, 2);
        DefFly = (float)SQLite3.ColumnDouble(stmt, 3);
        DefSiege = (float)SQLite3.ColumnDouble(stmt, 4);

        //! GetValue End !//
    }

    #endregion
}

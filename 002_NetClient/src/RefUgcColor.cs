using System;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefUgcColor.cs
/// 类名：RefUgcColor, 
/// 详细：csv数据共 3列 (从第0列至第2列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int id 
/// [1]:(用于内置数据库) int AtkColor 
/// [2]:(用于内置数据库) int DefColor 
/// </summary>
[NeedToExportSqlite]
public class RefUgcColor : CatConfigDataBase<RefUgcColor>, IDirectSQLiteData

{
    #region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int id;
    public int AtkColor;
    public int DefColor;
    #endregion

    #region Methods.

    public static RefUgcColor GetRefData(int _id)
    {
        RefUgcColor data = null;
        data = GetDataByKey(_id);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefUgcColor doesn't exist key : {0}", _id));
            data = new RefUgcColor();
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
        id = SQLite3.ColumnInt(stmt, 0);
        AtkColor = SQLite3.ColumnInt(stmt, 1);
        DefColor = SQLite3.ColumnInt(stmt, 2);

        //! GetValue End !//
    }

    #endregion
}

using SQLite4Unity3d;
using System;



/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefURL.cs
/// 类名：RefURL, 
/// 详细：csv数据共 4列 (从第0列至第3列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int id 
/// [1]:(用于内置数据库) string copyRightURL 
/// [2]:(用于内置数据库) string serviceURL 
/// [3]:(用于内置数据库) string helpURL 
/// </summary>
[NeedToExportSqlite]
public class RefURL : CatConfigDataBase<RefURL>, IDirectSQLiteData
{
    #region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int id;
    public string copyRightURL;
    public string serviceURL;
    public string helpURL;
    #endregion

    #region Methods.

    public static RefURL GetRefData(int _id)
    {
        RefURL data = null;
        data = GetDataByKey(_id);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefURL id为:{0}的数据不存在!", _id));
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
        copyRightURL = SQLite3.ColumnString(stmt, 1);
        serviceURL = SQLite3.ColumnString(stmt, 2);
        helpURL = SQLite3.ColumnString(stmt, 3);

        //! GetValue End !//
    }

    #endregion
}

using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefUgcForm.cs
/// 类名：RefUgcForm, 
/// 详细：csv数据共 7列 (从第0列至第6列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int id 
/// [1]:(用于内置数据库) int formId 
/// [2]:(用于内置数据库) int level 
/// [3]:(用于内置数据库) int fileName 
/// [4]:(用于内置数据库) List<int> cardLevel 
/// [5]:(用于内置数据库) List<int> trapLevel 
/// [6]:(用于内置数据库) List<int> turretLevel 
/// </summary>
[NeedToExportSqlite]
public class RefUgcForm : CatConfigDataBase<RefUgcForm>, IDirectSQLiteData

{
	#region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int id;
    public int formId;
    public int level;
    public int fileName;
    public List<int> cardLevel;
    public List<int> trapLevel;
    public List<int> turretLevel;
    #endregion

    #region Methods.

    public static RefUgcForm GetRefData(int _id)
    {
        RefUgcForm data = null;
        data = GetDataByKey(_id);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefUgcForm doesn't exist key : {0}", _id));
            data = new RefUgcForm();
        }
        return data;
    }

    public static RefUgcForm GetRefData(int _id, int _level)
    {
        //formId + level为ref表的key
        return GetRefData(_id * 1000 + _level);
    }

    /// <summary>
    /// 数据库类接口，禁止调用
    /// </summary>
    /// <param name="stmt"></param>
    public void OnGetValue(System.IntPtr stmt)
    {
        //! GetValue Do not Edit !//
        id = SQLite3.ColumnInt(stmt, 0);
        formId = SQLite3.ColumnInt(stmt, 1);
        level = SQLite3.ColumnInt(stmt, 2);
        fileName = SQLite3.ColumnInt(stmt, 3);
        String2IntList(ref cardLevel, SQLite3.ColumnString(stmt, 4));
        String2IntList(ref trapLevel, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref turretLevel, SQLite3.ColumnString(stmt, 6));

        //! GetValue End !//
    }

    #endregion
}

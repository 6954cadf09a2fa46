/*
 * Config row giving the actor experience needed at each level, filled from SQLite and looked up by
 * level.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefExp : CatConfigDataBase<RefExp>,IDirectSQLiteData
{
    /// <summary>
    /// 等级
    /// </summary>
    [PrimaryKey]
    public int Level;
    /// <summary>
    /// 所需随从经验值
    /// </summary>
    public int ActorExp;
    public RefExp()
    {

    }

    public static RefExp GetRefData(int _id)
    {
        RefExp item = null;
        item = CatConfigDataBase<RefExp>.GetDataByKey(_id);
        // A missing level is logged, and a new instance with ActorExp 0 is returned rather than
        // null.
        if (item == null) 
        {
            CatDebugger.LogError(string.Format("RefExp doesn't exist key : {0}", _id));
            item = new RefExp();
        }
        return item;
    }

    public void OnGetValue(IntPtr stmt)
    {
        Level = SQLite3.ColumnInt(stmt, 0);
        ActorExp = SQLite3.ColumnInt(stmt, 1);
    }
}

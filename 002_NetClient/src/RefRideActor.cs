/*
 * Describes how a rider actor attaches to a ridden actor: the bone used on each side, and which
 * animation clips are swapped when riding starts and when the ridden actor dies. Rows are keyed by
 * riderId and filled from SQLite by OnGetValue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefRideActor : CatConfigDataBase<RefRideActor>, IDirectSQLiteData
{
    [PrimaryKey]
    public int riderId;                                     // 骑乘者
    public int ridingId;                                    // 被骑乘物
    public string riderBindBone;                            // 骑乘者绑定到骑乘物上的骨骼
    public string ridingBindBone;                           // 骑乘物绑定骑乘者的骨骼

    /// <summary>
    /// Origin and Replace lists are parsed from separate columns, and this class does not check
    /// that they line up or have the same length.
    /// </summary>
    public List<string> riderInitOriginClipNames;            // 骑乘者对应在骑乘后要替换掉的原动作名字
    public List<string> riderInitReplaceClipNames;           // 骑乘者对应在骑乘后替换上去的闯将动作名字

    public List<string> ridingInitOriginClipNames;           // 骑乘物对应在骑乘后要替换掉的原动作名字
    public List<string> ridingInitReplaceClipNames;          // 骑乘物对应在骑乘后替换上去的闯将动作名字

    public List<string> ridingDeadOriginClipNames;              // 骑乘物被杀之后对应要替换掉的原动作名字
    public List<string> ridingDeadReplaceClipNames;             // 骑乘物被杀之后对应替换上去的闯将动作名字

    static public RefRideActor GetRefData(int _id)
    {
        var refData = GetDataByKey(_id, true);
        if (refData == null)
        {
        }

        // A missing rider id is neither logged nor replaced, so whatever GetDataByKey yields,
        // possibly null, reaches the caller.
        return refData;
    }

    public void OnGetValue(IntPtr stmt)
    {
        // Column indexes are fixed, so the table's column order must match these reads.
        riderId = SQLite3.ColumnInt(stmt, 0);
        ridingId = SQLite3.ColumnInt(stmt, 1);
        riderBindBone = SQLite3.ColumnString(stmt, 2);
        ridingBindBone = SQLite3.ColumnString(stmt, 3);
        String2StringList(ref riderInitOriginClipNames, SQLite3.ColumnString(stmt, 4));
        String2StringList(ref riderInitReplaceClipNames, SQLite3.ColumnString(stmt, 5));
        String2StringList(ref ridingInitOriginClipNames, SQLite3.ColumnString(stmt, 6));
        String2StringList(ref ridingInitReplaceClipNames, SQLite3.ColumnString(stmt, 7));
        String2StringList(ref ridingDeadOriginClipNames, SQLite3.ColumnString(stmt, 8));
        String2StringList(ref ridingDeadReplaceClipNames, SQLite3.ColumnString(stmt, 9));
    }
}

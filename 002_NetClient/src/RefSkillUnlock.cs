/*
 * Holds one row of a skill-unlock config table per Level, filled from SQLite through OnGetValue
 * and fetched through the CatConfigDataBase helpers.
 */
using System;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefSkillUnlock : CatConfigDataBase<RefSkillUnlock>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Level;
    public int MobaNeed1;
    public int MobaNeed2;
    public int RageNeed1;
    public int RageNeed2;
    public int RageNeed3;
    public int SpecialSkillNeed;
    public int TeamSkillNeed;

    /// <summary>
    /// Looks up the row keyed by Level. On a miss it logs an error and returns a new instance whose
    /// fields are all zero, so callers never receive null.
    /// </summary>
    public static RefSkillUnlock GetRefData(int _id)
    {
        RefSkillUnlock mRefData = null;

        mRefData = GetDataByKey(_id);
        if (mRefData == null)
        {
            CatDebugger.LogError(string.Format("RefSkillUnlock doesn't exist key : {0}", _id));
            mRefData = new RefSkillUnlock();
        }

        return mRefData;
    }

    public static RefSkillUnlock[] GetAllSkillUnlockInfo()
    {
        return GetAll();
    }

    /// <summary>
    /// Reads columns by position, so the field order here must match the table's column order.
    /// </summary>
    public void OnGetValue(IntPtr stmt)
    {
        Level = SQLite3.ColumnInt(stmt, 0);
        MobaNeed1 = SQLite3.ColumnInt(stmt, 1);
        MobaNeed2 = SQLite3.ColumnInt(stmt, 2);
        RageNeed1 = SQLite3.ColumnInt(stmt, 3);
        RageNeed2 = SQLite3.ColumnInt(stmt, 4);
        RageNeed3 = SQLite3.ColumnInt(stmt, 5);
        SpecialSkillNeed = SQLite3.ColumnInt(stmt, 6);
        TeamSkillNeed = SQLite3.ColumnInt(stmt, 7);
    }
}

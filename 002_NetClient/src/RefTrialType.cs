/*
 * Maps one row of a trial type table into fields, reading columns 0 to 6 in declaration order.
 * GetRefdata fetches a loaded row by its primary key, and when the key is absent it logs and
 * returns a blank new instance, so callers get no null.
 */
using System;
using System.Collections.Generic;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefTrialType : CatConfigDataBase<RefTrialType>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32 id;
    public ETrialType type;
    public Int32 openLevel;
    public List<Int32> openTime;
    public Int32 dailyNum;
    public Int32 difficultyNum;
    public List<Int32> suitableHero;
    public static RefTrialType GetRefdata(Int32 _id)
    {
        RefTrialType ret = null;
        ret = CatConfigDataBase<RefTrialType>.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefTrialType doesn't exist key : {0}", _id));

            ret = new RefTrialType(); 
        }

        return ret;
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        // The type column is stored as a member name and parsed case-insensitively; an unknown
        // name throws.
        type = (ETrialType)Enum.Parse(typeof(ETrialType), SQLite3.ColumnString(stmt, 1), true);
        openLevel = SQLite3.ColumnInt(stmt, 2);
        String2IntList(ref openTime, SQLite3.ColumnString(stmt, 3));
        dailyNum = SQLite3.ColumnInt(stmt, 4);
        difficultyNum = SQLite3.ColumnInt(stmt, 5);
        String2IntList(ref suitableHero, SQLite3.ColumnString(stmt, 6));
    }

}

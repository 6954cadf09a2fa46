/*
 * Maps a season card day to its diamond reward. An unknown day returns a new instance with 0
 * diamonds and logs nothing.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefSeasonCardReward : CatConfigDataBase<RefSeasonCardReward>, IDirectSQLiteData
{
    [PrimaryKey]
    public int day;
    public int diamonds;

    static public RefSeasonCardReward GetRefData(int _id)
    {
        var refData = GetDataByKey(_id, true);
        if (refData == null)
        {
            refData = new RefSeasonCardReward();
        }
        return refData;
    }


    public void OnGetValue(IntPtr stmt)
    {
        day = SQLite3.ColumnInt(stmt, 0);
        diamonds = SQLite3.ColumnInt(stmt, 1);
    }
}

/*
 * Holds one row of a tower star reward table. OnGetValue copies columns 0 to 2 of a SQLite row
 * into the id and two integer lists, and the static members look rows up by key, count them or
 * enumerate them through the CatConfigDataBase store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefTowerStarReward : CatConfigDataBase<RefTowerStarReward>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32 Id;
	public List<Int32>		        reward;	
	public List<Int32>		        quanlity;	

	public static RefTowerStarReward GetRefdata(Int32 _id)
    {
        RefTowerStarReward ret = null;
		ret = CatConfigDataBase<RefTowerStarReward>.GetDataByKey(_id);

        // A missing key is logged and answered with an empty new instance, so callers never
        // receive null.
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefTowerStarReward doesn't exist key : {0}", _id));

            ret = new RefTowerStarReward();
        }

        return ret;
    }
	
	public static int RewardCount
	{
		get
		{
			return Count();
		}
	}
	
	public static IEnumerator<RefTowerStarReward> GetEnumerator()
	{
		return GetEnumeratorT();
	}


    public void OnGetValue(IntPtr stmt)
    {
		Id		= SQLite3.ColumnInt(stmt,  0);
	    String2IntList(ref reward, SQLite3.ColumnString(stmt, 1));
	    String2IntList(ref quanlity, SQLite3.ColumnString(stmt, 2));
	}

}

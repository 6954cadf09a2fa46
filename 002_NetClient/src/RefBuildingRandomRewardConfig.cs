/*
 * Holds a reward range, rewardMin to rewardMax, keyed by id and also carrying num and type. Both
 * GetRefdata overloads search the same key space: one takes the id directly, the other builds a
 * key from num and type. Each falls back to a blank, logged instance when the key is absent.
 */
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefBuildingRandomRewardConfig : CatConfigDataBase<RefBuildingRandomRewardConfig>, IDirectSQLiteData
{
	/// <summary>
	/// ID
	/// </summary>
	[PrimaryKey]
	public int id;
	
	public int num;
	
	public int type;
	
	public int rewardMin;
	
	public int rewardMax;
	
    public static RefBuildingRandomRewardConfig GetRefdata(int _id)
    {
        RefBuildingRandomRewardConfig refData = null;
        refData = CatConfigDataBase<RefBuildingRandomRewardConfig>.GetDataByKey(_id);
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefBuildingRandomRewardConfig doesn't exist key : {0}", _id));
            refData = new RefBuildingRandomRewardConfig();
        }
		return refData;
    }
	public static RefBuildingRandomRewardConfig GetRefdata(int _num,int _type)
	{
		// Composite key num*100+type: num 3 and type 2 give 302. It only finds a row whose id was
		// numbered this way, and a type of 100 or more collides with the next num.
		int key = _num * 100 + _type;
        RefBuildingRandomRewardConfig refData = null;
        refData = CatConfigDataBase<RefBuildingRandomRewardConfig>.GetDataByKey(key);
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefBuildingRandomRewardConfig doesn't exist key : {0}", key));
            refData = new RefBuildingRandomRewardConfig();
        }
		return refData;
	}
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        num = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        type = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        rewardMin = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        rewardMax = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
    }
}

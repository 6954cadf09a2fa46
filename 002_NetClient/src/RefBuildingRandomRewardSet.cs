/*
 * Holds reward entries, each tied to a building and carrying an item, a count and a point level
 * limit. GetRefdata returns one entry by id. GetAllRefdataByBuildingId groups every entry's id by
 * buildingId into a static dictionary built on the first call and reused afterwards.
 */
using UnityEngine;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefBuildingRandomRewardSet : CatConfigDataBase<RefBuildingRandomRewardSet>, IDirectSQLiteData
{
	/// <summary>
	/// ID
	/// </summary>
	[PrimaryKey]
	public int id;
	
	public int buildingId;
	
	public int itemId;
	
	public int count;
	
	public int pointLevelLimit;
	
    static RefBuildingRandomRewardSet()
    {
    }
    public static RefBuildingRandomRewardSet GetRefdata(int _id)
    {
        RefBuildingRandomRewardSet refData = null;
        refData = CatConfigDataBase<RefBuildingRandomRewardSet>.GetDataByKey(_id);
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefBuildingRandomRewardSet doesn't exist key : {0}", _id));
            refData = new RefBuildingRandomRewardSet();
        }
		return refData;
    }
	
	#region custom attr
	/// <summary>
	/// Stays null until the first grouping call; once built, it is never rebuilt.
	/// </summary>
	private static Dictionary<int, List<int>> buildingIdRefdataDict;
	
	public static List<int> GetAllRefdataByBuildingId(int _buildingId)
	{
		List<int> ids;
		
		// An empty table still yields a non-null dictionary, so the build runs only once.
		if (buildingIdRefdataDict == null)
		{
			buildingIdRefdataDict = new Dictionary<int, List<int>>();
			var all = RefBuildingRandomRewardSet.GetAll();
			foreach (var one in all)
			{
				if (buildingIdRefdataDict.TryGetValue(one.buildingId, out ids))
				{
					ids.Add(one.id);
				}
				else
				{
					ids = new List<int>();
					buildingIdRefdataDict.Add(one.buildingId, ids);
					ids.Add(one.id);
				}
			}
		}
		
		// The indexer throws KeyNotFoundException for a building with no entries. The returned
		// list is the cached instance, so a caller that adds to it changes the results of later
		// calls.
		return buildingIdRefdataDict[_buildingId];
	}
	#endregion
	
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        buildingId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        itemId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        count = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        pointLevelLimit = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
    }
}

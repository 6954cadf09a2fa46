/*
 * Holds shard items keyed by ItemID, with the actor they belong to and a hero flag.
 * GetItemIdFromHeroId fills a static ActorID-to-ItemID map from every row on first use and then
 * answers from that map.
 */
using UnityEngine;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefCardShard : CatConfigDataBase<RefCardShard>, IDirectSQLiteData
{
	/// <summary>
	/// 物品ID
	/// </summary>
	[PrimaryKey]
	public int ItemID;
	
	public int ActorID;
	
	public bool IsHero;
	
    public static RefCardShard GetRefdata(int _id)
    {
        RefCardShard refData = new RefCardShard();
        refData = CatConfigDataBase<RefCardShard>.GetDataByKey(_id);
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefCardShard doesn't exist key : {0}", _id));
            refData = new RefCardShard();
        }
		return refData;
    }
	
	#region custom attr
	/// <summary>
	/// Ignore marks this static map as not being a table column.
	/// </summary>
	[Ignore]
	static Dictionary<int, int> __hero_id_2_item_id = new Dictionary<int, int>();
	
	public static int GetItemIdFromHeroId(int _hero_id)
	{
		if (__hero_id_2_item_id.Count == 0)
		{
			foreach (RefCardShard s in RefCardShard.GetAll())
			{
				// Add throws on a second row with the same ActorID. The partly filled map then has
				// a nonzero Count, which stops later rebuilds.
				__hero_id_2_item_id.Add(s.ActorID, s.ItemID);
			}
		}
		// A hero ID with no shard row throws KeyNotFoundException.
		return __hero_id_2_item_id[_hero_id];
	}
	#endregion
	
    public void OnGetValue(System.IntPtr stmt)
    {
        ItemID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        ActorID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        IsHero = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2)==1;
    }
}

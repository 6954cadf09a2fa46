/*
 * Holds card rows keyed by ItemID, with an actor, a star level, and the shard item and count
 * needed to raise the star. GetRefData returns one card. GetCardSetByHeroId groups card IDs by
 * ActorID into a static dictionary on its first call and reuses that cache afterwards.
 */
using UnityEngine;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefCard : CatConfigDataBase<RefCard>, IDirectSQLiteData
{
	/// <summary>
	/// 物品ID
	/// </summary>
	[PrimaryKey]
	public int ItemID;
	
	public int ActorID;
	
	public int StarLv;
	
	public int CardShardID;
	
	/// <summary>
	/// 升星需要的卡片碎片数量
	/// </summary>
	public int CardShardCount;
	
    static RefCard()
    {
    }
    public static RefCard GetRefData(int _id)
    {
        RefCard refData = null;
        refData = CatConfigDataBase<RefCard>.GetDataByKey(_id);
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefCard doesn't exist key : {0}", _id));
            refData = new RefCard();
        }
		return refData;
    }
	
	#region custom attr
	private static Dictionary<int, List<int>> actorIdToCardSet;
	
	public static List<int> GetCardSetByHeroId(int _heroId)
	{
		if (actorIdToCardSet == null)
		{
			var ids = new List<int>();
			actorIdToCardSet = new Dictionary<int, List<int>>();
			var all = CatConfigDataBase<RefCard>.GetAll();
			// Collects every ItemID first, then fetches each row again through GetRefData to read
			// its ActorID. Each actor's list keeps the order in which GetAll returned the cards.
			for (int i = 0; i < all.Length; i++)
			{
				ids.Add(all[i].ItemID);
			}
			for (int i = 0; i < ids.Count; i++)
			{
				var n = RefCard.GetRefData(ids[i]);
				if (!actorIdToCardSet.ContainsKey(n.ActorID))
				{
					actorIdToCardSet[n.ActorID] = new List<int>();
				}
				actorIdToCardSet[n.ActorID].Add(ids[i]);
			}
		}
		
		List<int> cardIdSet = new List<int>();
		// TryGetValue overwrites cardIdSet, so a hero with no cards gets null, not an empty list.
		// A hit returns the cached list itself, which all callers share.
		actorIdToCardSet.TryGetValue(_heroId, out cardIdSet);
		return cardIdSet;
	}
	#endregion
	
    public void OnGetValue(System.IntPtr stmt)
    {
        ItemID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        ActorID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        StarLv = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        CardShardID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        CardShardCount = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
    }
}

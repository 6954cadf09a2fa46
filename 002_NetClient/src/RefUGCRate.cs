/*
 * Upgrade rate config rows whose key combines a score type and a level. Lookups log a missing key
 * and return an empty row.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefUGCRate : CatConfigDataBase<RefUGCRate>
{
	[PrimaryKey]
	public int Id;

	public UGCTotalScoreType UpgradeType;

	public int CostId;

	public int CostNum;

	public int PointNeed;

	public List<ActorPropertyType> AttrList;
	
	public List<int> TrapIncreaseValueList;

	public List<int> CardAddValueList;

	public List<int> CardAddValueListServer;

	public static RefUGCRate GetRefData(UGCTotalScoreType _type, int _level)
	{
		RefUGCRate tempData = null;
		// The key is type times 100 plus level, so type 2 at level 5 gives 205. Levels from 100 up
		// fall into the next type's range.
		int _id = ((int)_type) * 100 + _level;
		tempData = CatConfigDataBase<RefUGCRate>.GetDataByKey(_id);
		if (tempData == null)
		{
			CatDebugger.LogError(string.Format("RefUGCRate doesn't exist key : {0}", _id));
			tempData = new RefUGCRate();
		}
		
		return tempData;
	}

	public static RefUGCRate[] GetRefDataLessThanLevel(UGCTotalScoreType _type, int _level)
	{
		// Slot i-1 holds level i, covering levels 1 to _level in order. A _level of 0 gives an
		// empty array, and a negative value throws when the array is created.
		RefUGCRate[] lessThanLevelData = new RefUGCRate[_level];
		for (int i = 1; i < _level + 1; i++)
		{
			lessThanLevelData[i - 1] = GetRefData(_type, i);
		}
		return lessThanLevelData;
	}
}

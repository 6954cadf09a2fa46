/*
 * Config row for produce-building behaviour keyed by Id. GetRefData logs an error for a missing
 * key and returns a default-constructed row, never null.
 */
using UnityEngine;

public class RefProduceBuildingBehavior : CatConfigDataBase<RefProduceBuildingBehavior>
{
	[PrimaryKey]
	public int Id;

	public float CapacityCeiling;

	public float OutComeModelOffset;

	public string EffectName;
	
	public int FlyModelCount;

	public float ResourceAmount;

	public static RefProduceBuildingBehavior GetRefData(int id)
	{
		RefProduceBuildingBehavior data = null;
		data = CatConfigDataBase<RefProduceBuildingBehavior>.GetDataByKey(id);
		if(null == data)
		{
			CatDebugger.LogError(string.Format("RefProduceBuildingBehavior doesn't exist key : {0}", id));
			data = new RefProduceBuildingBehavior();
		}
		
		return data;
	}

}

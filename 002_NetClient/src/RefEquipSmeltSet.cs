/*
 * Config row keyed by equipment quality, giving the smelting gold cost and the recovery rate,
 * filled from SQLite.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefEquipSmeltSet : CatConfigDataBase<RefEquipSmeltSet> ,IDirectSQLiteData
{
    /// <summary>
    /// 装备品质Id  
    /// </summary>
    [PrimaryKey]
	public int qualityId;
    /// <summary>
    /// 需要消耗的金币
    /// </summary>
	public int cost;
    /// <summary>
    /// 装备的修理回收比例
    /// </summary>
	public float equipRate;
    
    public RefEquipSmeltSet ()
	{
	}

    
    public static RefEquipSmeltSet GetRefData(int _id)
	{
		RefEquipSmeltSet levelUpProportion = null;
        levelUpProportion = CatConfigDataBase<RefEquipSmeltSet>.GetDataByKey(_id);
		// A missing quality is logged, and a new default instance with cost 0 and rate 0 is
		// returned.
		if (levelUpProportion == null) 
		{
			CatDebugger.LogError (string.Format ("RefEquipSmeltSetdoesn't exist key : {0}", _id));
            levelUpProportion = new RefEquipSmeltSet();
		}
		return levelUpProportion;
	}
    
    public void OnGetValue(IntPtr stmt)
    {
        qualityId = SQLite3.ColumnInt(stmt,0);
        cost = SQLite3.ColumnInt(stmt,1);
        // The rate column is read as a double and narrowed to float.
        equipRate = (float)SQLite3.ColumnDouble(stmt,2);
    }
}

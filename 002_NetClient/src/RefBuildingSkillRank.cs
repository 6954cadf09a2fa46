/*
 * Holds the requirements of one building skill level keyed by ID: the prerequisite level, the book
 * item and count consumed, a crystal count and an upgrade time. GetRefData answers lookups with a
 * logged blank fallback. OnGetValue reads integer columns 0–5 of a SQLite row in field order.
 */
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefBuildingSkillRank : CatConfigDataBase<RefBuildingSkillRank>, IDirectSQLiteData
{
	/// <summary>
	/// 建筑技能等级ID
	/// </summary>
	[PrimaryKey]
	public int ID;
	
	/// <summary>
	/// 前置技能等级需求
	/// </summary>
	public int PreSkillLevelNeed;
	
	/// <summary>
	/// 消耗道具
	/// </summary>
	public int CostBookId;
	
	/// <summary>
	/// 扣除消耗数量
	/// </summary>
	public int CostBookNum;
	
	/// <summary>
	/// 扣除消耗数量
	/// </summary>
	public int CostCrystalNum;
	
	/// <summary>
	/// 升级时间
	/// </summary>
	public int UpgradeTime;
	
    public static RefBuildingSkillRank GetRefData(int id)
    {
        RefBuildingSkillRank refData = null;
        refData = CatConfigDataBase<RefBuildingSkillRank>.GetDataByKey(id);
		// A missing ID yields zero costs and an UpgradeTime of 0 instead of null, so only the
		// error log tells it apart from a real row.
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefBuildingSkillRank doesn't exist key: {0}", id));
            refData = new RefBuildingSkillRank();
        }
		return refData;
    }
    public void OnGetValue(System.IntPtr stmt)
    {
        ID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        PreSkillLevelNeed = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        CostBookId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        CostBookNum = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        CostCrystalNum = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
        UpgradeTime = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5);
    }
}

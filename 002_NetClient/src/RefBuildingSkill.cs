/*
 * Holds one skill node keyed by SkillId, with its prerequisite skill, affected hero, book ID and
 * icon coordinates. GetRefData resolves an ID or returns a zeroed instance after logging an error.
 * OnGetValue copies the six integer columns 0–5 of a SQLite row into the fields in declaration
 * order.
 */
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefBuildingSkill : CatConfigDataBase<RefBuildingSkill>, IDirectSQLiteData
{
	/// <summary>
	/// 技能编号
	/// </summary>
	[PrimaryKey]
	public int SkillId;
	
	/// <summary>
	/// 前置技能编号
	/// </summary>
	public int PreSkillId;
	
	/// <summary>
	/// 生效英雄ID
	/// </summary>
	public int AffectHeroId;
	
	/// <summary>
	/// 书籍编号
	/// </summary>
	public int BookId;
	
	/// <summary>
	/// 技能图标的x坐标
	/// </summary>
	public int PosX;
	
	/// <summary>
	/// 技能图标的y坐标
	/// </summary>
	public int PosY;
	
    public static RefBuildingSkill GetRefData(int id)
    {
        RefBuildingSkill refData = null;
        refData = CatConfigDataBase<RefBuildingSkill>.GetDataByKey(id);
		// The zeroed fallback has PreSkillId 0, so code following prerequisites sees 0 rather than
		// null for a missing skill.
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefBuildingSkill doesn't exist key: {0}", id));
            refData = new RefBuildingSkill();
        }
		return refData;
    }
    public void OnGetValue(System.IntPtr stmt)
    {
        SkillId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        PreSkillId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        AffectHeroId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        BookId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        PosX = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
        PosY = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5);
    }
}

/*
 * Maps guild skill rows, each keyed by an id that packs a skill index and a level. GetSkillID
 * builds that id, GetRefData fetches the row, and OnGetValue fills fourteen columns including an
 * ActorPropertyType and two flags.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildSkill : CatConfigDataBase<RefGuildSkill>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public int value;
	public ActorPropertyType type;
	public string icon;
	public string name;
	public string des;
	public int maxLevel;
	public int CostGuildMedal;
	public int guildLevelNeed;
	public int CostGuildMoney;
	public int CostGuildSkillBadge;
	public bool LearnAble;
	public bool isPercent;
	public int CostGold;
		
	
	public static RefGuildSkill GetRefData(int _id)
	{
		RefGuildSkill refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGuildSkill doesn't exist key : {0}",_id));
			refData = new RefGuildSkill();
		}
		return refData;
	}
	
	
	/// <summary>
	/// Returns index*100+level, so index 4 at level 12 gives 412; index and level stay separable
	/// only while level is between 0 and 99.
	/// </summary>
	public static int GetSkillID(int _Index,int _level)
	{
		return _Index*100+_level;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		value = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
		// Column 2 is an ActorPropertyType name, matched ignoring case; an unknown name throws.
		type= (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType),Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 2)),true);
		icon = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
		name = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
		des = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
		maxLevel = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6));
		CostGuildMedal = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 7));
		guildLevelNeed = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8));
		CostGuildMoney = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 9));
		CostGuildSkillBadge = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 10));
		// Only a stored 1 counts as true, so 0, 2 or any other value gives false; the same rule
		// sets isPercent.
		LearnAble = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 11)) == 1;
		isPercent = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 12)) == 1;
		CostGold = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 13));
	}
}

/*
 * Holds star-level and awakening-phase growth data for heroes, one SQLite row per packed id, read
 * by column position in OnGetValue.
 */
using System;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefStarLevel : CatConfigDataBase<RefStarLevel>, IDirectSQLiteData
{
	/// <summary>
	/// 主键
	/// </summary>
    [PrimaryKey]
	public int id;

	/// <summary>
	/// 星级
	/// </summary>
	public int StarLv;

	/// <summary>
	/// 觉醒次数
	/// </summary>
	public int Phase;

	/// <summary>
	/// 消耗碎片
	/// </summary>
	public int CostShard;

	/// <summary>
	/// 主成长度
	/// </summary>
	public float MainGrowthFix;

	/// <summary>
	/// 每觉醒一次增加的物攻
	/// </summary>
	public float PhaseToPaFix;

	/// <summary>
	/// 每觉醒一次增加的魔攻
	/// </summary>
	public float PhaseToMaFix;

	/// <summary>
	/// 每觉醒一次增加的物防
	/// </summary>
	public float PhaseToDfFix;

	/// <summary>
	/// 每觉醒一次增加的魔防
	/// </summary>
	public float PhaseToMfFix;

	/// <summary>
	/// 每觉醒一次增加的血量
	/// </summary>
	public float PhaseToHpFix;

    public string nextAttr;
    public ActorPropertyType attrType;

	public static RefStarLevel GetRefData (int _heroID, int _starlevel, int _phaseLevel)
	{
		RefStarLevel mRefData = null;
		// The key packs three numbers in decimal: hero 12, star 3, phase 2 gives 12*100 + 3*10 + 2
		// = 1232. Star level and phase must each stay within 0 to 9 to keep keys distinct.
		int ID = _heroID * 100 + _starlevel * 10 + _phaseLevel;

		mRefData = GetDataByKey (ID);
		// A miss logs the packed key and returns an instance with every field zero or null.
		if (mRefData == null)
		{
			CatDebugger.LogError(string.Format ("RefStarLevel doesn't exist key : {0}", ID));
			mRefData = new RefStarLevel();
		}

	    return mRefData;
    }

	/// <summary>
	/// Maps star level to its phase cap. Levels 1 to 5 give one more than the star level, so 3
	/// gives 4. Level 6 and any value outside 1 to 6 give 0.
	/// </summary>
	public static int GetHeroMaxPhaseLevel(int _starLevel)
	{
		int MaxPhase = 0;
		switch (_starLevel)
		{
			case 1: // 1 星角色
				MaxPhase = 2;
				break;
			case 2: // 2 星角色
				MaxPhase = 3;
				break;
			case 3: // 3 星角色
				MaxPhase = 4;
				break;
			case 4: // 4 星角色
				MaxPhase = 5;
				break;
			case 5: // 5 星角色
				MaxPhase = 6;
				break;
			case 6: // 6 星角色
				MaxPhase = 0;
				break;
		}
	    return MaxPhase;
	}

    public void OnGetValue(IntPtr stmt)
    {
		id = SQLite3.ColumnInt (stmt, 0);
		StarLv = SQLite3.ColumnInt (stmt, 1);
		Phase = SQLite3.ColumnInt (stmt, 2);
		CostShard = SQLite3.ColumnInt (stmt, 3);
		// Fractional columns are read as double and narrowed to float.
		MainGrowthFix = (float)SQLite3.ColumnDouble(stmt, 4);
		PhaseToPaFix = (float)SQLite3.ColumnDouble(stmt, 5);
		PhaseToMaFix = (float)SQLite3.ColumnDouble(stmt, 6);
		PhaseToDfFix = (float)SQLite3.ColumnDouble(stmt, 7);
		PhaseToMfFix = (float)SQLite3.ColumnDouble(stmt, 8);
		PhaseToHpFix = (float)SQLite3.ColumnDouble(stmt, 9);
        nextAttr = SQLite3.ColumnString(stmt, 10);
        // attrType is parsed by name, ignoring case. An unknown name makes Enum.Parse throw.
        attrType = (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType), SQLite3.ColumnString(stmt, 11), true);
    }
}

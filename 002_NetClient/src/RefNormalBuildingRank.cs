/*
 * Holds the build requirements, costs, prefab and tips for one building at one level, under a key
 * that combines both. The two GetRefData overloads both go through GetDataByKey; the two-argument
 * form builds the key first. OnGetValue copies thirteen columns in table order.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefNormalBuildingRank :
    CatConfigDataBase<RefNormalBuildingRank>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  建筑序列 + 等级
	/// </summary>
	[PrimaryKey]
	public int ID;
	/// <summary>
	///  建筑图标ID
	/// </summary>
	public string IconId;
	/// <summary>
	///  建造需要研究所的等级
	/// </summary>
	public int TeamLevelNeed;
	/// <summary>
	///  受限制的建筑
	/// </summary>
	public int LimitBuildingId;
	/// <summary>
	///  受限制建筑的等级
	/// </summary>
	public int LimitBuildingLevel;
	/// <summary>
	///  金币消耗
	/// </summary>
	public int GoldCost;
	/// <summary>
	///  钻石矿消耗
	/// </summary>
	public int CrystalCost;
	/// <summary>
	///  钻石钞消耗
	/// </summary>
	public int DiamondCost;
	/// <summary>
	///  占用的住宅空间
	/// </summary>
	public int HousingSpace;
	/// <summary>
	///  预制物名
	/// </summary>
	public string PrefabName;
	/// <summary>
	///  允许开启的最低奇迹点数
	/// </summary>
	public int PointLevelLimit;
	/// <summary>
	///  建造提示语
	/// </summary>
	public string Tips;
	/// <summary>
	///  建造消耗时间
	/// </summary>
	public int TimeCost;
	
	public static RefNormalBuildingRank GetRefData ( int id )
	{
        RefNormalBuildingRank _data = null;
        _data = CatConfigDataBase<RefNormalBuildingRank>.GetDataByKey( id, true);
        // Missing rows are logged under the name RefNormalBuildingInfo, not this class's name, and
        // answered with a blank object whose costs and limits are all zero.
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("RefNormalBuildingInfo doesn't exist key : {0}", id));
            _data = new RefNormalBuildingRank();
        }
        return _data;

	}
	public static RefNormalBuildingRank GetRefData ( int _buildingId,int _buildingLevel)
	{
        // The key is building id times 1000 plus level, e.g. building 12 at level 5 gives 12005.
        // Levels must stay below 1000 or they spill into the next building's keys, and building
        // ids above 2147482 can overflow int.
        int id = _buildingId * 1000 + _buildingLevel;
		RefNormalBuildingRank _data = null;
        _data = CatConfigDataBase<RefNormalBuildingRank>.GetDataByKey( id, true);
        // The logged key is the combined value, e.g. 12005, not the two arguments, which matters
        // when tracing a missing building and level.
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("RefNormalBuildingInfo doesn't exist key : {0}", id));
            _data = new RefNormalBuildingRank();
        }
        return _data;

	}

    public void OnGetValue(IntPtr stmt)
    {
        ID = SQLite3.ColumnInt( stmt, 0);
        IconId = SQLite3.ColumnString( stmt, 1);
        TeamLevelNeed = SQLite3.ColumnInt( stmt, 2);
        LimitBuildingId = SQLite3.ColumnInt( stmt, 3);
        LimitBuildingLevel = SQLite3.ColumnInt( stmt, 4);
        GoldCost = SQLite3.ColumnInt( stmt, 5);
        CrystalCost = SQLite3.ColumnInt( stmt, 6);
        DiamondCost = SQLite3.ColumnInt( stmt, 7);
        HousingSpace = SQLite3.ColumnInt( stmt, 8);
        PrefabName = SQLite3.ColumnString( stmt, 9);
        PointLevelLimit = SQLite3.ColumnInt( stmt, 10);
        Tips = SQLite3.ColumnString( stmt, 11);
        TimeCost = SQLite3.ColumnInt( stmt, 12);
    }

	// - gen data end -
}
//> sqlite_data

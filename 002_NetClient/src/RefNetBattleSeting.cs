/*
 * Holds one network battle setting row. It covers whether the third person camera is used, a scene
 * center point and radius, height and distance factors, the selectable hero ids and the dungeon
 * type. OnGetValue reads ten columns in order, and GetRefData returns a blank object for unknown
 * ids.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using System.Collections.Generic;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefNetBattleSeting :
    CatConfigDataBase<RefNetBattleSeting>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  Id
	/// </summary>
	///<c>Primary</c>
	[PrimaryKey]
	public int id;
	/// <summary>
	///  是否使用第三人称相机
	/// </summary>
	public bool useTpsCamera;
	/// <summary>
	///  中心点X坐标
	/// </summary>
	public float tpsSceneCenterPosX;
	/// <summary>
	///  中心点Y坐标
	/// </summary>
	public float tpsSceneCenterPosY;
	/// <summary>
	///  中心点Z坐标
	/// </summary>
	public float tpsSceneCenterPosZ;
	/// <summary>
	///  半径
	/// </summary>
	public float tpsSceneR;
	/// <summary>
	///  相对于中心点的高度倍率
	/// </summary>
	public float tpsFactorLocalY;
	/// <summary>
	///  逆Z轴相对于中心点的距离倍率
	/// </summary>
	public float tpsFactorLocalZ;
	/// <summary>
	///  可选英雄
	/// </summary>
	public List<int> dungeonHeroIds;
	/// <summary>
	///  地宫类型
	/// </summary>
	public EDungeonType dungeonType;
	
	public static RefNetBattleSeting GetRefData ( int _id )
	{
        RefNetBattleSeting _data = null;
        _data = CatConfigDataBase<RefNetBattleSeting>.GetDataByKey( _id, true);
        // For an unknown id the blank object has useTpsCamera false, every float 0, dungeonHeroIds
        // null and the enum's zero value for dungeonType.
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("RefNetBattleSeting doesn't exist key : {0}", _id));
            _data = new RefNetBattleSeting();
        }
        return _data;

	}

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt( stmt, 0);
        // Only a stored 1 turns the third person camera on; any other integer leaves it off.
        useTpsCamera = SQLite3.ColumnInt( stmt, 1) == 1;
        // Coordinates, radius and factors are read through ColumnDouble and narrowed to float, so
        // whole numbers stored as SQLite integers come back converted as well.
        tpsSceneCenterPosX = (float) SQLite3.ColumnDouble( stmt, 2);
        tpsSceneCenterPosY = (float) SQLite3.ColumnDouble( stmt, 3);
        tpsSceneCenterPosZ = (float) SQLite3.ColumnDouble( stmt, 4);
        tpsSceneR = (float) SQLite3.ColumnDouble( stmt, 5);
        tpsFactorLocalY = (float) SQLite3.ColumnDouble( stmt, 6);
        tpsFactorLocalZ = (float) SQLite3.ColumnDouble( stmt, 7);
        // Column 8 holds the hero ids as text, which String2IntList writes into dungeonHeroIds
        // through the ref argument.
        String2IntList(ref dungeonHeroIds, SQLite3.ColumnString(stmt, 8));
        // The dungeon type is stored as a member name and parsed ignoring case; an unknown name
        // throws.
        dungeonType = (EDungeonType)Enum.Parse(typeof(EDungeonType), SQLite3.ColumnString(stmt, 9), true);
    }

	// - gen data end -
}
//> sqlite_data

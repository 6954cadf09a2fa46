using LitJson;
using SQLite4Unity3d;
using System;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefPlayerExp :
    CatConfigDataBase<RefPlayerExp>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  等级ID
	/// </summary>
	///<c>Primary</c>
	[PrimaryKey]
	public int Level;
	/// <summary>
	///  经验要求
	/// </summary>
	public int PlayerExp;
	/// <summary>
	///  英雄等级解锁
	/// </summary>
	public int heroLv;
	/// <summary>
	///  体力上限
	/// </summary>
	public int energyMax;
	/// <summary>
	///  活力上限
	/// </summary>
	public int VigourMax;
	/// <summary>
	///  石油上限
	/// </summary>
	public int PetroleumMax;
	/// <summary>
	///  装备上限
	/// </summary>
	public int equipMax;
	/// <summary>
	///  体力恢复时间基准值
	/// </summary>
	public int energyAdd;
	/// <summary>
	///  活力恢复时间基准值
	/// </summary>
	public int VigourAdd;
	/// <summary>
	///  装备上阵解锁
	/// </summary>
	public int equipUpReq;
	/// <summary>
	///  星级解锁
	/// </summary>
	public int equipStReq;
	/// <summary>
	///  重铸解锁
	/// </summary>
	public int equipReReq;
	/// <summary>
	///  镶嵌宝石解锁
	/// </summary>
	public int equipGlReq;
	/// <summary>
	///  强化解锁
	/// </summary>
	public int equipPyReq;
	/// <summary>
	///  英雄升级解锁
	/// </summary>
	public int heroLeReq;
	/// <summary>
	///  英雄符文解锁
	/// </summary>
	public int heroRuReq;
	/// <summary>
	///  英雄技能解锁
	/// </summary>
	public int heroSkReq;
	/// <summary>
	///  英雄升星解锁
	/// </summary>
	public int heroStReq;
	/// <summary>
	///  英雄训练解锁
	/// </summary>
	public int herTrReq;
	/// <summary>
	///  UGC卡组解锁
	/// </summary>
	public int ugcCaReq;
	/// <summary>
	///  训练解锁
	/// </summary>
	public int ugcTrReq;
	/// <summary>
	///  星魂解锁
	/// </summary>
	public int starSoulReq;
	/// <summary>
	///  待机门槛
	/// </summary>
	public int powerStandard;
	
	/// <summary>
	/// Key is the player level. A missing level logs an error and returns an empty instance, so
	/// every cap and unlock requirement reads as 0.
	/// </summary>
	public static RefPlayerExp GetRefdata ( int _id )
	{
        RefPlayerExp _data = null;
        _data = CatConfigDataBase<RefPlayerExp>.GetDataByKey( _id, true);
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("RefPlayerExp doesn't exist key : {0}", _id));
            _data = new RefPlayerExp();
        }
        return _data;

	}

    /// <summary>
    /// Twenty-three columns are read by position; inserting or reordering a table column shifts
    /// every later field.
    /// </summary>
    public void OnGetValue(IntPtr stmt)
    {
        Level = SQLite3.ColumnInt( stmt, 0);
        PlayerExp = SQLite3.ColumnInt( stmt, 1);
        heroLv = SQLite3.ColumnInt( stmt, 2);
        energyMax = SQLite3.ColumnInt( stmt, 3);
        VigourMax = SQLite3.ColumnInt( stmt, 4);
        PetroleumMax = SQLite3.ColumnInt( stmt, 5);
        equipMax = SQLite3.ColumnInt( stmt, 6);
        energyAdd = SQLite3.ColumnInt( stmt, 7);
        VigourAdd = SQLite3.ColumnInt( stmt, 8);
        equipUpReq = SQLite3.ColumnInt( stmt, 9);
        equipStReq = SQLite3.ColumnInt( stmt, 10);
        equipReReq = SQLite3.ColumnInt( stmt, 11);
        equipGlReq = SQLite3.ColumnInt( stmt, 12);
        equipPyReq = SQLite3.ColumnInt( stmt, 13);
        heroLeReq = SQLite3.ColumnInt( stmt, 14);
        heroRuReq = SQLite3.ColumnInt( stmt, 15);
        heroSkReq = SQLite3.ColumnInt( stmt, 16);
        heroStReq = SQLite3.ColumnInt( stmt, 17);
        herTrReq = SQLite3.ColumnInt( stmt, 18);
        ugcCaReq = SQLite3.ColumnInt( stmt, 19);
        ugcTrReq = SQLite3.ColumnInt( stmt, 20);
        starSoulReq = SQLite3.ColumnInt( stmt, 21);
        powerStandard = SQLite3.ColumnInt( stmt, 22);
    }

	// - gen data end -
}
//> sqlite_data

using LitJson;
using SQLite4Unity3d;
using System;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefPowerSubDic :
    CatConfigDataBase<RefPowerSubDic>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  id
	/// </summary>
	///<c>Primary</c>
	[PrimaryKey]
	public int id;
	/// <summary>
	///  一级指引
	/// </summary>
	public int firstGuide;
	/// <summary>
	///  解锁等级要求
	/// </summary>
	public int unlockLevel;
	/// <summary>
	///  战力二级指引类型
	/// </summary>
	public CombatPowerSecondGuideType type;
	/// <summary>
	///  战力指引描述
	/// </summary>
	public string guideDes;
	/// <summary>
	///  是否有量化数值
	/// </summary>
	public bool isQuantify;
	/// <summary>
	///  备用名称
	/// </summary>
	public string guideName;
	/// <summary>
	///  指引的图标
	/// </summary>
	public string icon;
	
	/// <summary>
	/// Never returns null: a missing id logs an error and yields an empty instance.
	/// </summary>
	public static RefPowerSubDic GetRefData ( int _id )
	{
        RefPowerSubDic _data = null;
        _data = CatConfigDataBase<RefPowerSubDic>.GetDataByKey( _id, true);
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("RefPowerSubDic doesn't exist key : {0}", _id));
            _data = new RefPowerSubDic();
        }
        return _data;

	}

    /// <summary>
    /// Reads by column position; isQuantify is true only when the stored value is 1.
    /// </summary>
    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt( stmt, 0);
        firstGuide = SQLite3.ColumnInt( stmt, 1);
        unlockLevel = SQLite3.ColumnInt( stmt, 2);
        type = (CombatPowerSecondGuideType)Enum.Parse(typeof(CombatPowerSecondGuideType), SQLite3.ColumnString(stmt, 3), true);
        guideDes = SQLite3.ColumnString( stmt, 4);
        isQuantify = SQLite3.ColumnInt( stmt, 5) == 1;
        guideName = SQLite3.ColumnString( stmt, 6);
        icon = SQLite3.ColumnString( stmt, 7);
    }

	// - gen data end -
}
//> sqlite_data

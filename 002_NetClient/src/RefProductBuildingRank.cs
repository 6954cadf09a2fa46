/*
 * Holds the output figures for one production building at one level. These are the item produced,
 * four production values, a hero shard output, an hourly rate, a cap and a modifier. OnGetValue
 * reads ten columns by position, and GetRefData looks a row up by its combined key.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefProductBuildingRank :
    CatConfigDataBase<RefProductBuildingRank>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  建筑id + 等级
	/// </summary>
	///<c>Primary</c>
	[PrimaryKey]
	public int ID;
	/// <summary>
	///  资源类型
	/// </summary>
	public int ItemId;
	/// <summary>
	///  产量值1
	/// </summary>
	public int production_1;
	/// <summary>
	///  产量值2
	/// </summary>
	public int production_2;
	/// <summary>
	///  产量值3
	/// </summary>
	public int production_3;
	/// <summary>
	///  产量值4
	/// </summary>
	public int production_4;
	/// <summary>
	///  碎片产出
	/// </summary>
	public int production_HeroShard;
	/// <summary>
	/// These three fields have no doc comment but are still filled by OnGetValue, from columns 7, 8
	/// and 9.
	/// </summary>
	public int ResourcePerHour;
	public int ResourceMax;
	public float Modifier;
	
	public static RefProductBuildingRank GetRefData ( int id )
	{
        RefProductBuildingRank _data = null;
        _data = CatConfigDataBase<RefProductBuildingRank>.GetDataByKey( id, true);
        if (_data == null)
        {
            // Missing rows are logged under the name RefProductBuildingInfo and answered with a
            // blank object whose figures are all zero.
            CatDebugger.LogError(string.Format("RefProductBuildingInfo doesn't exist key : {0}", id));
            _data = new RefProductBuildingRank();
        }
        return _data;

	}

    public void OnGetValue(IntPtr stmt)
    {
        ID = SQLite3.ColumnInt( stmt, 0);
        ItemId = SQLite3.ColumnInt( stmt, 1);
        production_1 = SQLite3.ColumnInt( stmt, 2);
        production_2 = SQLite3.ColumnInt( stmt, 3);
        production_3 = SQLite3.ColumnInt( stmt, 4);
        production_4 = SQLite3.ColumnInt( stmt, 5);
        production_HeroShard = SQLite3.ColumnInt( stmt, 6);
        ResourcePerHour = SQLite3.ColumnInt( stmt, 7);
        ResourceMax = SQLite3.ColumnInt( stmt, 8);
        // The modifier is read as double and narrowed to float.
        Modifier = (float)SQLite3.ColumnDouble( stmt, 9);
    }

	// - gen data end -
}
//> sqlite_data

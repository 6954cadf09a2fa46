/*
 * Holds, for one power difference key, a list of actor property types and a list of float values
 * used in PvE, both parsed from text columns. Rows are found by key through GetRefData or walked
 * through GetEnumerator.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefPowerRepress :
    CatConfigDataBase<RefPowerRepress>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  ID
	/// </summary>
	[PrimaryKey]
	public int powerDiffer;
	/// <summary>
	///  pve关键作用属性
	/// </summary>
	public List<ActorPropertyType> pveValueType;
	/// <summary>
	///  pve关键作用属性值
	/// </summary>
	public List<float> pveValue;
	
	public static RefPowerRepress GetRefData ( int _id )
	{
        RefPowerRepress _data = null;
        _data = CatConfigDataBase<RefPowerRepress>.GetDataByKey( _id, true);
        // A missing key logs an error and returns a blank object whose powerDiffer is 0 and whose
        // two lists are null.
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("RefPowerRepress doesn't exist key : {0}", _id));
            _data = new RefPowerRepress();
        }
        return _data;

	}
	public static IEnumerator< RefPowerRepress> GetEnumerator ()
	{
		    
            return CatConfigDataBase<RefPowerRepress>.GetEnumeratorT();
	}

    public void OnGetValue(IntPtr stmt)
    {
        powerDiffer = SQLite3.ColumnInt( stmt, 0);
        // Property types and values come from two separate columns, so nothing here makes the two
        // lists the same length; the table must keep them aligned.
        String2List<ActorPropertyType>(ref pveValueType, SQLite3.ColumnString(stmt, 1), typeof(ActorPropertyType));
        String2FloatList(ref pveValue, SQLite3.ColumnString(stmt, 2));
    }

	// - gen data end -
}
//> sqlite_data

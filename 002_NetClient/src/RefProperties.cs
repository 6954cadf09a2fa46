/*
 * Holds one row of a property config table read from SQLite. OnGetValue fills the fields from a
 * statement's columns, and the static helpers look rows up by the Property key, count them or
 * enumerate them through the base class.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefProperties : CatConfigDataBase<RefProperties>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Property;		// property;
    public bool Visible;		// visible;
    public int Type;		// type;
    public string Name;		// name;
    public float valueFix;		// valueFix;
    public bool ifPer;		// ifPer;

    public static RefProperties GetRefData(int _id)
    {
        RefProperties _obj = null;
        _obj = GetDataByKey(_id, true);
        // A missing key is logged and answered with a default instance, so callers never get null.
        if (_obj == null)
        {
            CatDebugger.LogError(string.Format("RefProperties doesn't exist key : {0}", _id));
            _obj = new RefProperties();
        }
        return _obj;
    }

    public static int GetCount()
    {
        return Count();
    }

    public static IEnumerator<RefProperties> GetEnumerator()
    {
        return GetEnumeratorT();
    }

	public void OnGetValue(IntPtr stmt)
	{
		Property = SQLite3.ColumnInt(stmt, 0);
		Visible = SQLite3.ColumnInt(stmt, 1) == 1;
		Type = SQLite3.ColumnInt(stmt, 2);
		Name = SQLite3.ColumnString(stmt, 3);
		valueFix = (float)SQLite3.ColumnDouble(stmt, 4);
		ifPer = SQLite3.ColumnInt(stmt, 5) == 1;
	}
}

/*
 * Maps an item ID to an experience value read from SQLite. GetRefData looks a row up by ItemID
 * and, when it is missing, logs an error and returns a default instance rather than null.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefPyxExp : CatConfigDataBase<RefPyxExp>, IDirectSQLiteData
{
    [PrimaryKey]
    public int ItemID;		// ItemID;
    public int Exp;		// Exp;

    public static RefPyxExp GetRefData(int _id)
    {
        RefPyxExp _obj = null;
        _obj = GetDataByKey(_id, true);
        if (_obj == null)
        {
            CatDebugger.LogError(string.Format("RefPyxExp doesn't exist key : {0}", _id));
            _obj = new RefPyxExp();
        }
        return _obj;
    }

	public void OnGetValue(IntPtr stmt)
	{
		ItemID = SQLite3.ColumnInt(stmt, 0);
		Exp = SQLite3.ColumnInt(stmt, 1);
	}
}

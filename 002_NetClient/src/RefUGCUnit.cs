/*
 * Holds a UGC unit's type, space type and footprint size from columns 0 to 4, with GetRefData
 * returning a loaded row by id.
 */
using System;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefUGCUnit : CatConfigDataBase<RefUGCUnit>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32            id;
    public UGCUnitType       type;
    public string           spaceType;
    public Int32            unit_x;
    public Int32            unit_z;

    public static RefUGCUnit GetRefData(Int32 id)
    {
        RefUGCUnit ret = null;
		ret = CatConfigDataBase<RefUGCUnit>.GetDataByKey(id);

        // Missing ids are logged and answered with a blank instance whose unit_x and unit_z are 0.
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefUGCUnit doesn't exist key : {0}", id));

            ret = new RefUGCUnit();
        }

        return ret;
    }


    public void OnGetValue(IntPtr stmt)
    {
		id				    = SQLite3.ColumnInt(stmt,  0);
        // The type is parsed by member name, ignoring case, and unknown names throw.
        type = (UGCUnitType)Enum.Parse(typeof(UGCUnitType), SQLite3.ColumnString(stmt, 1), true);
        spaceType = SQLite3.ColumnString(stmt, 2);
        unit_x = SQLite3.ColumnInt(stmt, 3);
        unit_z = SQLite3.ColumnInt(stmt, 4);
	}
}

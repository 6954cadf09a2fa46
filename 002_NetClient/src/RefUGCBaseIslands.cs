/*
 * Holds a start cost and a win cost per level, read from columns 0 to 2, with the level itself as
 * primary key.
 */
using System;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefUGCBaseIslands : CatConfigDataBase<RefUGCBaseIslands>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32            level;
    public Int32		    startCost;
    public Int32		    winCost;

    public static RefUGCBaseIslands GetRefdata(Int32 _id)
    {
        RefUGCBaseIslands ret = null;
		ret = CatConfigDataBase<RefUGCBaseIslands>.GetDataByKey(_id);

        // There is no miss handling here: an absent level returns null without logging.
        return ret;
    }

    public void OnGetValue(IntPtr stmt)
    {
		level				= SQLite3.ColumnInt(stmt,  0);
		startCost			= SQLite3.ColumnInt(stmt,  1);
		winCost				= SQLite3.ColumnInt(stmt,  2);
	}
}

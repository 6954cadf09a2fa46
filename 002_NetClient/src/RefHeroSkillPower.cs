/*
 * Holds a percentage and an absolute power value for each skill index. GetRefData looks a row up
 * by index and logs any miss.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefHeroSkillPower : CatConfigDataBase<RefHeroSkillPower>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public int skillIdx;

    public float powPer;
    public int powAbs;

    #endregion

    #region Static Method

    /// <summary>
    /// GetRefData
    /// </summary>
    /// <returns></returns>
    public static RefHeroSkillPower GetRefData(int _id)
    {
        RefHeroSkillPower refData = null;
        refData = GetDataByKey(_id, true);
        // Unlike several sibling tables, a miss is only logged: the null result still goes back,
        // so callers must check for it.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefHeroSkillPower doesn't exist key : {0}", _id));
        }
        return refData;
    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        skillIdx = SQLite3.ColumnInt(stmt, 0);
        // The column is read as a double and narrowed to float, so values with more precision than
        // a float are rounded.
        powPer = (float)SQLite3.ColumnDouble(stmt, 1);
        powAbs = SQLite3.ColumnInt(stmt, 2);
    }

    #endregion
}

/*
 * Maps a row id to a global skill id, read from two integer columns. GetRefData looks up a row by
 * key and never hands back null.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefHeroGlobalSkill : CatConfigDataBase<RefHeroGlobalSkill>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public int id;

    public int globalSkillId;

    #endregion

    #region Static Method

    /// <summary>
    /// GetRefData
    /// </summary>
    /// <returns></returns>
    public static RefHeroGlobalSkill GetRefData(int _id)
    {
        RefHeroGlobalSkill refData = null;
        refData = GetDataByKey(_id, true);
        // A missing key is logged and replaced by a fresh instance whose id and globalSkillId are
        // 0, so callers get a usable but empty row.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefHeroGlobalSkill doesn't exist key : {0}", _id));
            refData = new RefHeroGlobalSkill();
        }
        return refData;
    }

    #endregion

    #region IDirectSQLiteData Interface
    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        globalSkillId = SQLite3.ColumnInt(stmt, 1);
    }

    #endregion
}

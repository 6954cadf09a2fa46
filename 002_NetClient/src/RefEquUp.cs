/*
 * Config row for equipment enhancement per quality and level, holding the growth coefficient, the
 * gold cost and the gold returned. Rows are keyed by a combined id built from quality and level.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefEquUp : CatConfigDataBase<RefEquUp> ,IDirectSQLiteData
{

    [PrimaryKey]
    public int id;
    /// <summary>
    /// 品质
    /// </summary>
    public int Quality;
    /// <summary>
    /// 强化等级
    /// </summary>
    public int UpgradeLevel;
    /// <summary>
    /// 成长率系数
    /// </summary>
    public float UpgradeCoefficient;
    /// <summary>
    /// 升级花费金币
    /// </summary>
    public int UpgradeCostGold;
    /// <summary>
    /// 返还金币
    /// </summary>
    public int returnGold;
    public RefEquUp()
    {

    }

    public static RefEquUp GetEquUpInfo(int _quality, int _level, bool _errorLog = true)
    {
        RefEquUp equRefine = null;
        // Combined key: quality 3 at level 12 gives 3*1000+12 = 3012, so levels must stay below
        // 1000 to keep keys apart.
        int Id = _quality * 1000 + _level;
        equRefine = CatConfigDataBase<RefEquUp>.GetDataByKey(Id);
        if (equRefine == null)
        {
            // With _errorLog false, a missing key returns null with no log. With it true, a
            // default instance with coefficient 0 is returned.
            if (_errorLog)
            {
                CatDebugger.LogError(string.Format("no  refEquUp  id -> {0}", Id));
                equRefine = new RefEquUp();
            }
        }

        return equRefine;
    }
    public static int GetMaxUpLevel()
    {
        // Returns the number of loaded rows.
        return CatConfigDataBase<RefEquUp>.Count();
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        Quality = SQLite3.ColumnInt(stmt, 1);
        UpgradeLevel = SQLite3.ColumnInt(stmt, 2);
        UpgradeCoefficient = (float)SQLite3.ColumnDouble(stmt, 3);
        UpgradeCostGold = SQLite3.ColumnInt(stmt, 4);
        returnGold = SQLite3.ColumnInt(stmt, 5);
    }
}

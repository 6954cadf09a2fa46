/*
 * Holds item source entries keyed by id, each with a source type parsed from text, an icon, an
 * order, a name and a description text. GetRefData never returns null.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefItemIndex : CatConfigDataBase<RefItemIndex>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public int id;

    public ItemAcquiringType type;
    public string icon;
    public int order;
    public string name;
    public string escriptic;

    #endregion

    /// <summary>
    /// Source kinds by their older names: a Challenge source is a stage, its id a RefChallenge id.
    /// </summary>
    public static class RefIndextype
    {
        /// <summary>
        /// A constant alias, so code naming Challenge compiles to the stage member.
        /// </summary>
        public const ItemAcquiringType Challenge = ItemAcquiringType.stage;
    }

    #region Static Method

    /// <summary>
    /// GetRefData
    /// </summary>
    /// <returns></returns>
    public static RefItemIndex GetRefData(int _id)
    {
        RefItemIndex refData = null;
        refData = GetDataByKey(_id, true);
        // A missing key is logged and replaced by a fresh instance with zero and null fields.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefItemIndex doesn't exist key : {0}", _id));
            refData = new RefItemIndex();
        }
        return refData;
    }

    #endregion

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        // Column 1 holds an ItemAcquiringType member name, matched ignoring case. Text that names
        // no member makes Enum.Parse throw.
        type = (ItemAcquiringType)Enum.Parse(typeof(ItemAcquiringType), SQLite3.ColumnString(stmt, 1), true);
        icon = SQLite3.ColumnString(stmt, 2);
        order = SQLite3.ColumnInt(stmt, 3);
        name = SQLite3.ColumnString(stmt, 4);
        escriptic = SQLite3.ColumnString(stmt, 5);
    }
}

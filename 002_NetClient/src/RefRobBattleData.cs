using System;
using SQLite4Unity3d;

/// <summary>
/// 夺宝战斗表
/// How a hero (by actor id) fights in the rob battle: its attack clip, the distance it
/// steps forward, its skill, and Range 1 for a long-range fighter.
/// </summary>
[NeedToExportSqlite]
public class RefRobBattleData : CatConfigDataBase<RefRobBattleData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int actorId;
    public int Range;
    public string animClip;
    public float distence;
    public int skillId;

    public RefRobBattleData()
    {
    }

    /// <summary>
    /// Never returns null: a missing actor is logged and gives a blank row.
    /// </summary>
    public static RefRobBattleData GetRefData(int _actorId)
    {
        RefRobBattleData data = CatConfigDataBase<RefRobBattleData>.GetDataByKey(_actorId, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefRobBattleData doesn't exist key : {0}", _actorId));
            data = new RefRobBattleData();
        }
        return data;
    }

    public void OnGetValue(IntPtr stmt)
    {
        actorId = SQLite3.ColumnInt(stmt, 0);
        Range = SQLite3.ColumnInt(stmt, 1);
        animClip = SQLite3.ColumnString(stmt, 2);
        distence = (float)SQLite3.ColumnDouble(stmt, 3);
        skillId = SQLite3.ColumnInt(stmt, 4);
    }
}

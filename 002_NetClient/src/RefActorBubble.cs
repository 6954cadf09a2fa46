/*
 * Holds one row of actor speech-bubble settings for three triggers: battle start, enemy appearance
 * and actor death. Each trigger has a list of string ids, an enable flag and a float value.
 * OnGetValue fills them from columns 0 to 9, and GetRefData looks a row up by id.
 */
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefActorBubble : CatConfigDataBase<RefActorBubble>, IDirectSQLiteData
{
    [PrimaryKey]
    public int ID;
    /// <summary>
    /// 战斗开始
    /// </summary>
    public List<string> BattleStartID;
    /// <summary>
    /// 战斗开始
    /// </summary>
    public bool IsBattleStart;
    /// <summary>
    /// 战斗开始
    /// </summary>
    public float BattleStartVale;
    /// <summary>
    ///  敌人出现时泡泡显示
    /// </summary>
    public List<string> EnemyComeID;
    /// <summary>
    /// 敌人出现时泡泡能否显示
    /// </summary>
    public bool IsEnemyCome;
    /// <summary>
    /// 敌人出现时泡泡显示概率
    /// </summary>
    public float EnemyComeVale;
    /// <summary>
    /// 角色死亡泡泡显示
    /// </summary>
    public List<string> ActorDeadID;
    /// <summary>
    /// 角色死亡泡泡显示能否显示
    /// </summary>
    public bool IsActorDead;
    /// <summary>
    /// 角色死亡泡泡显示概率
    /// </summary>
    public float ActorDeadVale;
    /// <summary>
    /// Returns the row for _id, or a fresh blank instance on a miss, without logging. On that blank
    /// instance the three lists are null, the flags false and the values 0.
    /// </summary>
    public static RefActorBubble GetRefData(int _id)
    {
        RefActorBubble data = null;

        data = GetDataByKey(_id, true);
        if (data == null)
        {
            data = new RefActorBubble();
        }

        return data;
    }
    /// <summary>
    /// Reads columns 0 to 9 in field order. Flags are true only when the stored integer is exactly
    /// 1.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        ID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        String2StringList(ref BattleStartID, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
        IsBattleStart = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2)==1;
        BattleStartVale = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 3);
        String2StringList(ref EnemyComeID, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
        IsEnemyCome = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5)==1;
        EnemyComeVale = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 6);
        String2StringList(ref ActorDeadID, SQLite4Unity3d.SQLite3.ColumnString(stmt, 7));
        IsActorDead = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8)==1;
        ActorDeadVale = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 9);
    }
}

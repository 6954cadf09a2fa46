using System;

/// <summary>
/// 巅峰对决战斗界面业务
/// Keeps what the duel battle window shows: the two players' names and scores and the time the
/// duel ends. The battle owner also hands in both sides' heroes and its hero events, which the
/// window does not read.
/// </summary>
public class DuelistBattleBiz : CatBizBase
{
    private uint dungeonFinMs;
    private int myScore;
    private string myName;
    private int enemyScore;
    private string enemyName;

    public DuelistBattleBiz(uint _dungeonFinMs,
        int _myScore, string _myName,
        int _enemyScore, string _enemyName,
        Actor _myHero01, NetHeroBaseData _myHeroBaseData01,
        Actor _myHero02, NetHeroBaseData _myHeroBaseData02,
        Actor _myHero03, NetHeroBaseData _myHeroBaseData03,
        int _myLeaderHeroIdx,
        Actor _enemyHero01, NetHeroBaseData _enemyHeroBaseData01,
        Actor _enemyHero02, NetHeroBaseData _enemyHeroBaseData02,
        Actor _enemyHero03, NetHeroBaseData _enemyHeroBaseData03,
        int _mvpPos,
        ref Action<int, bool, NetHeroBaseData, bool> _onHeroDead,
        ref Action<int, bool, Actor, bool> _onHeroDeformate,
        ref Action<int, bool, Actor, bool> _onHeroResuscitate,
        ref Action<ushort> _onMyHeroOnFieldSwitchHeroAction,
        Action<ushort, Action<Actor, Actor>> _onSwitchLeaderHero)
    {
        dungeonFinMs = _dungeonFinMs;
        myScore = _myScore;
        myName = _myName;
        enemyScore = _enemyScore;
        enemyName = _enemyName;
    }

    /// <summary> Tick count at which the duel ends (ms) </summary>
    public uint DungeonFinMs { get { return dungeonFinMs; } }

    public int MyScore { get { return myScore; } }
    public string MyName { get { return myName; } }
    public int EnemyScore { get { return enemyScore; } }
    public string EnemyName { get { return enemyName; } }
}

using System;

/// <summary>
/// 巅峰对决战斗界面业务
/// Keeps both sides of a peak duel for the duel battle window: the two players' names and scores
/// and their three heroes. Each slot holds either a live Actor or, while the hero is dead, its
/// NetHeroBaseData. The battle owner hands in its hero events by ref; the biz keeps its slots up
/// to date from them and passes them on to the window's registered handlers.
/// </summary>
public class DuelistBattleBiz : CatBizBase
{
    private const int SLOT_COUNT = 3;

    private uint dungeonFinMs;
    private int myScore;
    private string myName;
    private int enemyScore;
    private string enemyName;
    private int myLeaderHeroIdx;
    private int mvpPos;

    private Actor[] myHeroes = new Actor[SLOT_COUNT];
    private NetHeroBaseData[] myHeroBaseDatas = new NetHeroBaseData[SLOT_COUNT];
    private Actor[] enemyHeroes = new Actor[SLOT_COUNT];
    private NetHeroBaseData[] enemyHeroBaseDatas = new NetHeroBaseData[SLOT_COUNT];

    private Action<bool, NetHeroBaseData, bool> onHeroDeadAction;
    private Action<bool, Actor, bool> onHeroDeformateAction;
    private Action<bool, Actor, bool> onHeroResuscitateAction;
    private Action<ushort> onMyHeroOnFieldSwitchHeroAction;
    private Action<ushort, Action<Actor, Actor>> doSwitchLeaderHero;

    /// <summary>
    /// Handlers are added to the ref events and never removed, so they live as long as the
    /// battle owner's delegates.
    /// </summary>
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
        myLeaderHeroIdx = _myLeaderHeroIdx;
        mvpPos = _mvpPos;

        myHeroes[0] = _myHero01;
        myHeroes[1] = _myHero02;
        myHeroes[2] = _myHero03;
        myHeroBaseDatas[0] = _myHeroBaseData01;
        myHeroBaseDatas[1] = _myHeroBaseData02;
        myHeroBaseDatas[2] = _myHeroBaseData03;
        enemyHeroes[0] = _enemyHero01;
        enemyHeroes[1] = _enemyHero02;
        enemyHeroes[2] = _enemyHero03;
        enemyHeroBaseDatas[0] = _enemyHeroBaseData01;
        enemyHeroBaseDatas[1] = _enemyHeroBaseData02;
        enemyHeroBaseDatas[2] = _enemyHeroBaseData03;

        // A dead hero's slot drops its Actor and keeps the dead data, so a revival can be matched
        // by the instance id.
        _onHeroDead += (_group, _isMyHero, _deadHeroBaseData, _isLeader) =>
        {
            Actor[] heroes = _isMyHero ? myHeroes : enemyHeroes;
            NetHeroBaseData[] deads = _isMyHero ? myHeroBaseDatas : enemyHeroBaseDatas;
            int slot = FindActor(heroes, (int)_deadHeroBaseData.HeroInstId);
            if (slot >= 0)
            {
                heroes[slot] = null;
                deads[slot] = _deadHeroBaseData;
            }
            else
            {
                // A summoned unit matches no slot.
                CatDebugger.Log("DuelistBattleBiz: a dead unit matches no hero slot (a summon)");
            }
            if (onHeroDeadAction != null)
            {
                onHeroDeadAction(_isMyHero, _deadHeroBaseData, _isLeader);
            }
        };

        // A transformed hero keeps its slot with the new Actor.
        _onHeroDeformate += (_group, _isMyHero, _actor, _isLeader) =>
        {
            Actor[] heroes = _isMyHero ? myHeroes : enemyHeroes;
            int slot = FindActor(heroes, (int)_actor.InstId);
            if (slot >= 0)
            {
                heroes[slot] = _actor;
            }
            if (onHeroDeformateAction != null)
            {
                onHeroDeformateAction(_isMyHero, _actor, _isLeader);
            }
        };

        _onHeroResuscitate += (_group, _isMyHero, _actor, _isLeader) =>
        {
            Actor[] heroes = _isMyHero ? myHeroes : enemyHeroes;
            NetHeroBaseData[] deads = _isMyHero ? myHeroBaseDatas : enemyHeroBaseDatas;
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                if (deads[i] != null && (int)deads[i].HeroInstId == (int)_actor.InstId)
                {
                    heroes[i] = _actor;
                    deads[i] = null;
                    break;
                }
            }
            if (onHeroResuscitateAction != null)
            {
                onHeroResuscitateAction(_isMyHero, _actor, _isLeader);
            }
        };

        _onMyHeroOnFieldSwitchHeroAction += (ushort _leaderInstId) =>
        {
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                if (myHeroes[i] != null && (int)myHeroes[i].InstId == _leaderInstId)
                {
                    myLeaderHeroIdx = i + 1;
                }
            }
            if (onMyHeroOnFieldSwitchHeroAction != null)
            {
                onMyHeroOnFieldSwitchHeroAction(_leaderInstId);
            }
        };

        doSwitchLeaderHero = _onSwitchLeaderHero;
    }

    private static int FindActor(Actor[] _heroes, int _instId)
    {
        for (int i = 0; i < _heroes.Length; i++)
        {
            if (_heroes[i] != null && (int)_heroes[i].InstId == _instId)
            {
                return i;
            }
        }
        return -1;
    }

    public void RegOnHeroDeadAction(Action<bool, NetHeroBaseData, bool> action)
    {
        onHeroDeadAction += action;
    }

    public void RegOnHeroDeformateAction(Action<bool, Actor, bool> action)
    {
        onHeroDeformateAction += action;
    }

    public void RegOnHeroResuscitateAction(Action<bool, Actor, bool> action)
    {
        onHeroResuscitateAction += action;
    }

    public void RegOnMyHeroOnFieldSwitchHeroAction(Action<ushort> action)
    {
        onMyHeroOnFieldSwitchHeroAction += action;
    }

    /// <summary>
    /// Asks the battle to make the hero the leader; the callback gets the new and the old leader.
    /// </summary>
    public void DoSwitchLeaderHero(ushort _heroInstId, Action<Actor, Actor> _switchOkCb)
    {
        if (doSwitchLeaderHero != null)
        {
            doSwitchLeaderHero(_heroInstId, _switchOkCb);
        }
    }

    /// <summary> Tick count at which the duel ends (ms) </summary>
    public uint DungeonFinMs { get { return dungeonFinMs; } }

    public int MyScore { get { return myScore; } }
    public string MyName { get { return myName; } }
    public int EnemyScore { get { return enemyScore; } }
    public string EnemyName { get { return enemyName; } }

    /// <summary> The leader's slot, 1 to 3; 0 when none </summary>
    public int MyLeaderHeroIdx { get { return myLeaderHeroIdx; } }

    /// <summary> The MVP's slot, 0 when none </summary>
    public int MvpPos { get { return mvpPos; } }

    /// <summary> The own hero in a slot (0 to 2), null while it is dead </summary>
    public Actor GetMyHero(int _slot) { return myHeroes[_slot]; }

    /// <summary> The dead own hero of a slot, null while it lives </summary>
    public NetHeroBaseData GetMyHeroBaseData(int _slot) { return myHeroBaseDatas[_slot]; }

    public Actor GetEnemyHero(int _slot) { return enemyHeroes[_slot]; }

    public NetHeroBaseData GetEnemyHeroBaseData(int _slot) { return enemyHeroBaseDatas[_slot]; }
}

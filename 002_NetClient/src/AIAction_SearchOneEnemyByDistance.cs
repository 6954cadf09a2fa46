/*
 * Chooses a target for an AI actor among enemies within an alert range and writes it to the
 * actor's TargetActor. Each action step first sets the range from the dungeon type and the actor's
 * role, then gathers other-group actors within it. Outside UGC stages it keeps an enmity table and
 * applies mode-specific choice rules. In UGC stages it picks the nearest actor, optionally
 * filtered by a configured list of actor types. isCanattack is the shared test for candidates, and
 * the step succeeds when the actor ends with a target.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AIAction_SearchOneEnemyByDistance : AIActionNode
{
    /// <summary>
    /// Alert range used by Async, Tower and UGC stages and by some Level Challenge actors.
    /// </summary>
    const int UGCAIRange = 200;
    const int UGCHeroRange = 100;
    [SerializeField]
    public float Act_AlertRange = 3f;

    /// <summary>
    /// When isUgcFiltrate is set, ugcTypeStr lists actor type numbers; it is parsed into
    /// ugcTypeList on first use, with isInit marking that this has been done.
    /// </summary>
    public bool isUgcFiltrate = false;
    public string ugcTypeStr = string.Empty;
	

    private bool isEdit = false;
    DungeonStage stage;
    private bool isInit;
    private EActorType actor;
    /// <summary>
    /// Holds a copy of the enmity keys so entries can be removed from the table while walking them.
    /// </summary>
    List<int> Keylist = new List<int>();
    List<List<EActorType>> ugcTypeList = new List<List<EActorType>>();
    public AIAction_SearchOneEnemyByDistance(string _name, float _alertRange,string _ugcTypeStr, bool _isUgcFiltrate)
        : base(_name)
    {
        Act_AlertRange = _alertRange;
        ugcTypeStr = _ugcTypeStr;
        isUgcFiltrate = _isUgcFiltrate;
        ugcTypeList.Clear();
    }

    public AIAction_SearchOneEnemyByDistance(float _alertRange, string _ugcTypeStr = "", bool _isUgcFiltrate = false)
        : this("AIAction_SearchOneEnemyByDistance", _alertRange, _ugcTypeStr, _isUgcFiltrate)
    {
        
    }

    public AIAction_SearchOneEnemyByDistance()
        : this(10, string.Empty, false)
    {
    }
    /// <summary>
    /// Reused buffer of in-range enemies, filled on each step and cleared at its end.
    /// </summary>
    List<ActorInfo> actorListwithin = new List<ActorInfo>();
    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        return true;
    }
    protected override bool DoExecuteActionCompleted(ActorInfo _actorInfo)
    {
        return true;
    }

    /// <summary>
    /// A candidate must exist, be alive, not be invincible and have a path-finding AI. Melee actors
    /// (FlyMeele, LandMeele) also need a path from themselves to it, so enemies they cannot reach
    /// are skipped.
    /// </summary>
    bool isCanattack(Actor _actor,ActorInfo _selfActorInfo)
    {
        if (_actor == null)
        {
            return false;
        }
        bool cane = _actor != null && _actor.ActorData != null && !_actor.ActorData.IsDead() && !_actor.IsInvincible() && _actor.PathFindingAI != null;
        if (_selfActorInfo.Refdata.armsType == ArmsType.FlyMeele ||
            _selfActorInfo.Refdata.armsType == ArmsType.LandMeele)
        {
            if (!_selfActorInfo.Actor.PathFindingAI.FindPath(_actor.Position))
            {
                return false;
            }
        }
        return cane;
    }

    /// <summary>
    /// ugc目标搜索
    /// </summary>
    void UgcSearchOneEnemy(ActorInfo targetother, List<ActorInfo> actorListwithin, List<ActorInfo> actorList, ActorInfo _selfActorInfo)
    {
        if (isUgcFiltrate)
        {
            if (!isInit)
            {
                if (!string.IsNullOrEmpty(ugcTypeStr))
                {
                    // Groups are split by ';' and type numbers by ','. Entries that fail to parse
                    // or equal 0 are dropped, so "1,2;x,3" yields [[1,2],[3]].
                    string[] ugcTypeByLevel = ugcTypeStr.Split(';');
                    foreach (var value in ugcTypeByLevel)
                    {
                        string[] ugcList = value.Split(',');
                        List<EActorType> ugctype = new List<EActorType>();
                        for (int i = 0; i < ugcList.Length; i++)
                        {
                            int type = 0;
                            int.TryParse(ugcList[i], out type);
                            if (type != 0)
                            {
                                ugctype.Add((EActorType)type);
                            }
                        }
                        ugcTypeList.Add(ugctype);
                    }
                }
                isInit = true;
            }
            if (isUgcFiltrate)
            {
                // One best distance is shared across all groups and types, so the closest
                // attackable in-range actor of any listed type wins, not the first group's. With
                // no match, the previous target is left unchanged.
                float SqrMagnitudeFromXZ = float.MaxValue;

                for (int i = 0; i < ugcTypeList.Count; i++)
                {
                    for (int k = 0; k < ugcTypeList[i].Count; k++)
                    {
                        for (int j = 0; j < actorListwithin.Count; j++)
                        {
                            if (isCanattack(actorListwithin[j].Actor, _selfActorInfo) &&
                                actorListwithin[j].ActorType == ugcTypeList[i][k])
                            {
                                var tm = VectorUtil.GetSqrMagnitudeFromXZ(actorListwithin[j].Position, _selfActorInfo.Position);
                                if (tm < SqrMagnitudeFromXZ)
                                {
                                    SqrMagnitudeFromXZ = tm;
                                    _selfActorInfo.Actor.TargetActor = actorListwithin[j].Actor;
                                }
                            }
                        }
                       
                    }
                }
            }
        }
        else
        {
            // Without filtering, the nearest in-range actor is taken if it can be attacked.
            if (targetother != null && isCanattack(targetother.Actor, _selfActorInfo))
            {
                _selfActorInfo.Actor.TargetActor = targetother.Actor;
            }
        }
    }
    /// <summary>
    /// 搜索目标
    /// </summary>
    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        // Act_AlertRange is rewritten on each step. Dungeon types or cases that set nothing keep
        // the value from the constructor or from an earlier step.
        stage = StageMgr.Instance.Stage as DungeonStage;
        ActorInfo _selfActorInfo = _actorInfo;
        Actor _selfActor = _actorInfo.Actor;
        Actor mainHero = PlayerMgr.Instance.GetMainHero();
        if(DungeonMgr.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            if(DungeonMgr.Instance.CurrenCompleteType == CompleteType.DefenceMode)
            {
                // In defence mode, mobs and elites search 200 and other actors 25.
                if(_selfActor.ActorType == EActorType.Mob || _selfActor.ActorType == EActorType.Elite)
				{
                    Act_AlertRange = UGCAIRange;
                   
                }
                else
                {
                    Act_AlertRange = 25;
                }
            }
            else
            {
                // Otherwise teammates use 20, or 200 once monsters are active. Enemies use 12
                // while the main hero has no target and 20 when it has one, and the protected NPC
                // uses 25.
                if (BaseBattleManager.IsTeammate(_selfActorInfo))
                {
                    Act_AlertRange = 20;
                    if(_selfActor.AI.IsmonsterActive == true)
                    {
                        Act_AlertRange = 200;
                    }
                }
                else
                {
                    Act_AlertRange = mainHero.TargetActor == null ? 12 : 20;
                }

                if (stage.protect_npc != null && stage.protect_npc == _selfActorInfo)
                {
                    Act_AlertRange = 25;
                }
            }
        }
        else if(DungeonMgr.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            Act_AlertRange = UGCAIRange;
        }
        else if (DungeonMgr.Instance.EDungeonType == EDungeonType.Tower)
        {
            Act_AlertRange = UGCAIRange;
        }
		else if(DungeonMgr.Instance.EDungeonType == EDungeonType.UGCMode)
		{
            if (_selfActor.IsSummonActor == false)
			{
                Act_AlertRange = UGCAIRange;
            }
            else
            {
                Act_AlertRange = UGCAIRange;
            }
		}
        else if (DungeonMgr.Instance.EDungeonType == EDungeonType.Trial)
        {
            // Trial stages widen the range to 200 only when the current trial row has
            // isMaxDistance set.
            ITrialModel _trialModel = PersistentMgr.Instance.GetInterface<ITrialModel>();
            RefTrial _trialInfo = RefTrial.GetRefdata(_trialModel.GetCurTrialId());
            if (_trialInfo != null)
            {
                if (_trialInfo.isMaxDistance)
                {
                    Act_AlertRange = 200;
                }
            }
        }

        //EscapeMode_Boss  设置警戒范围                      //逃跑模式时 BOSS 索敌范围
        if (stage.EscapeMode_Boss != null&& stage.EscapeMode_Boss == _selfActorInfo)
        {
            Act_AlertRange = 200;
        }

        // Distances are compared squared on the XZ plane, so a range of 20 becomes 400.
        float SqrAlertRage = Act_AlertRange * Act_AlertRange;

        //获取范围内角色
        var treamList = stage.BattleMgr.GetOtherGroupActorList(_selfActorInfo.GroupID);
        BaseBattleManager.GetActorListByDistance(treamList, _selfActorInfo, ref actorListwithin, SqrAlertRage);

        //如果是UGC模式则不进入索敌记录列表直接进行目标索敌
        //则目标列表都是范围内目标
        if (DungeonMgr.Instance.EDungeonType != EDungeonType.UGCMode)
        {
            // Enmity entries for actors missing from the in-range list are removed.
            Keylist.Clear();
            Keylist.AddRange(_selfActorInfo.EnmityList.Keys);
            for (int i = 0; i < Keylist.Count; i++)
            {
                bool isDead = true;
                for (int j = 0; j < actorListwithin.Count; j++)
                {
                    if (Keylist[i] == actorListwithin[j].InstId)
                    {
                        isDead = false;
                        break;
                    }
                }
                if (isDead)
                {
                    _selfActorInfo.EnmityList.Remove(Keylist[i]);
                }
            }

            //排除不能打的目标（造成缓慢移动）
            for (int i = 0; i < actorListwithin.Count; i++)
            {
                // Newly seen attackable actors get an enmity entry seeded from their distance;
                // existing entries keep their values.
                if (!_selfActorInfo.EnmityList.ContainsKey(actorListwithin[i].InstId) && isCanattack(actorListwithin[i].Actor, _selfActorInfo))
                {
                    var tr = new ActorInfo.RelativelyEnmity();
                    tr.Enmity = _selfActor.ActorData.CheckDistanceEnmity(actorListwithin[i]);
                    _selfActorInfo.EnmityList.Add(actorListwithin[i].InstId, tr);
                }
            }

            //普通模式玩发现目标后继续查找
            //战车模式什么时候集火查找什么时候集火
            if (_selfActor.TargetActor == null || !isCanattack(_selfActor.TargetActor, _selfActorInfo))
            {
                // A missing or no-longer-attackable target is cleared and replaced, with the
                // nearest in-range actor as the default candidate.
                _selfActor.TargetActor = null;
                var targetother = BaseBattleManager.GetActorByMinDistanceHit(actorListwithin, _selfActorInfo.Position, SqrAlertRage);
                // In these dungeon types outside unit tests, defenders go for the main hero when
                // it is attackable and within range, and otherwise for the nearest actor. If the
                // hero cannot be attacked, they get no target on this step.
                if (DungeonMgr.Instance.EDungeonType == EDungeonType.LevelChallenge
                    || DungeonMgr.Instance.EDungeonType == EDungeonType.Tower
                    || DungeonMgr.Instance.EDungeonType == EDungeonType.Trial
                    || DungeonMgr.Instance.EDungeonType == EDungeonType.Novice
                    || DungeonMgr.Instance.EDungeonType == EDungeonType.NewHero)
                {
                    if (CatGame.IsUnitTest() == false)
                    {
                        if (_selfActor.ActorData.FighterType == EFighterType.Defencer)
                        {
                            if (isCanattack(mainHero, _selfActorInfo))
                            {
                                var sqrDistance = VectorUtil.GetSqrMagnitudeFromXZ(_selfActor.Position, mainHero.Position);
                                if (sqrDistance < SqrAlertRage)
                                {
                                    _selfActor.TargetActor = mainHero;
                                }
                                else if (targetother != null && isCanattack(targetother.Actor, _selfActorInfo))
                                {
                                    _selfActor.TargetActor = targetother.Actor;
                                }
                            }
                        }
                        else
                        {
                            // An actor other than the main hero takes the first attackable
                            // in-range enemy that the hero is not already targeting. It falls back
                            // to the hero's target only when none remains, while the main hero
                            // itself takes the nearest.
                            if (_selfActor != mainHero && mainHero != null)
                            {
                                for (int i = 0; i < actorListwithin.Count; i++)
                                {
                                    if (actorListwithin[i].Actor == mainHero.TargetActor)
                                    {
                                        continue;
                                    }
                                    else if (isCanattack(actorListwithin[i].Actor, _selfActorInfo))
                                    {
                                        _selfActor.TargetActor = actorListwithin[i].Actor;
                                        break;
                                    }
                                }
                                if (_selfActor.TargetActor == null && mainHero != null && isCanattack(mainHero.TargetActor, _selfActorInfo))
                                {
                                    _selfActor.TargetActor = mainHero.TargetActor;
                                }
                            }
                            else if (targetother != null && isCanattack(targetother.Actor, _selfActorInfo))
                            {
                                _selfActor.TargetActor = targetother.Actor;
                            }
                        }
                    }
                    else if (targetother != null && isCanattack(targetother.Actor, _selfActorInfo))
                    {
                        _selfActor.TargetActor = targetother.Actor;
                    }
                }
                else if (DungeonMgr.Instance.EDungeonType == EDungeonType.AsyncBattle || CatGame.IsUnitTest())
                {
                    // Async battles and unit tests take the nearest attackable actor; dungeon
                    // types not listed here set no new target.
                    if (targetother != null && isCanattack(targetother.Actor, _selfActorInfo))
                    {
                        _selfActor.TargetActor = targetother.Actor;
                    }
                }

            }
            else
            {
                // With a valid current target, the enmity table may switch to another actor, given
                // the nearest in-range enemy as input.
                var nearestEnemy = BaseBattleManager.GetActorByMinDistanceHit(actorListwithin, _selfActorInfo.Position, SqrAlertRage);
                if (nearestEnemy != null && isCanattack(nearestEnemy.Actor, _selfActorInfo))
                {
                    var newTarget = _selfActorInfo.CheckEnmityList(nearestEnemy, 0);
                    if (newTarget != null && isCanattack(newTarget.Actor, _selfActorInfo))
                    {
                        _selfActor.TargetActor = newTarget.Actor;
                    }
                }
            }

            // The first time a defender acquires a target, it is marked as in fight and the stage
            // fight count increases. If monsters were inactive, every actor in its unit group is
            // activated and has EnemyComeBubble called.
            if (_selfActor.TargetActor != null && _selfActorInfo.FighterType == EFighterType.Defencer)
            {
                if (_selfActorInfo.IsInFight == false)
                {
                    _selfActorInfo.IsInFight = true;
                    stage.FightNum.Value++;
                    if (_selfActor.AI.IsmonsterActive == false)
                    {
                        _selfActor.AI.IsmonsterActive = true;
                        List<ActorInfo> infos = stage.BattleMgr.GetUnitGroupActorList(_selfActorInfo);
                        for (int i = 0; i < infos.Count; i++)
                        {
                            infos[i].Actor.AI.IsmonsterActive = true;
                            infos[i].Actor.EnemyComeBubble();
                        }
                    }
                }
            }
        }
        else
        {
            // UGC stages skip the enmity table and choose directly among the in-range actors.
            ActorInfo nearestEnemy = BaseBattleManager.GetActorByMinDistanceHit(actorListwithin, _selfActorInfo.Position, SqrAlertRage);
            UgcSearchOneEnemy(nearestEnemy, actorListwithin, treamList, _selfActorInfo);
        }
        // Clearing the buffer keeps stale actors out of the next step.
        actorListwithin.Clear();
        return _selfActor.TargetActor != null;
    }
}

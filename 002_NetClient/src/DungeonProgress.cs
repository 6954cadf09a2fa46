/*
 * Tracks one trigger-driven section of a dungeon stage: it spawns that section's monsters and
 * breakables from the trigger's configuration, keeps the instance ids handed to AddMobId, and
 * moves them to the dead lists when OnActorDead is called. SetEnable, run as a coroutine, spawns
 * either the first phase of a phased spawn string or every configured unit, and then fires the
 * enter events. TimingRefreshPhaseMonster instead spawns phases on a timer. After each death,
 * OnActorDead may advance curPhase and spawn the next phase once the living count falls to
 * MonsterMinValue, and CheckIsCanPass decides from the completion type whether the complete events
 * run and Passed becomes true. isRefreshMonster is shared by the death handler, the delay timer
 * and the timed coroutine, and while it is set it blocks phase advancement and the kill-all pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DungeonProgress
{
    /// <summary>
    /// Set while a delayed or timed spawn is pending. While it is true, OnActorDead will not
    /// advance phases and KillAllMonster cannot pass. It is cleared by DelayRefreshMoster when
    /// delayTime runs out, at the normal end of TimingRefreshPhaseMonster, or when OnActorDead
    /// passes the progress.
    /// </summary>
    public bool isRefreshMonster = false;
    /// <summary>
    /// Instance ids of monsters still alive in this progress. Entries are added by AddMobId and
    /// removed in OnActorDead, so its count is the living count that is compared against
    /// MonsterMinValue.
    /// </summary>
    protected List<long> monsterInstIdList = new List<long>();
    protected List<long> deadMonsterInstIdList = new List<long>();
    /// <summary>
    /// Maps an instance id to the unit id given to AddMobId, which lets JudgeMonsterDead tell which
    /// configured unit a dead instance came from. Registering the same instance id twice makes
    /// Dictionary.Add throw.
    /// </summary>
    protected Dictionary<long, int> instId2MonsterId = new Dictionary<long, int>();
    /// <summary>
    /// Actor ids and unit ids of each dead monster, appended in death order with duplicates kept.
    /// The unit ids are what JudgeSpecifiedMonsterDead matches against CompleteArguments.
    /// </summary>
    protected List<int> deadMonsterActorIdList = new List<int>();
    protected List<int> deadMonsterActorUnitIdList = new List<int>();
    private DungeonStage currentDungeonStage;
    public TriggerData triggerData;
    private int[] prevDungeonProgressIds;
    private bool mPassed;
    private int _dungeonProgressId;
    /// <summary>
    /// Number of phases, copied from the trigger when spawning starts. OnActorDead advances phases
    /// only while curPhase is below it.
    /// </summary>
    public int PhaseAmount;
    /// <summary>
    /// Living-monster threshold for the current phase, taken from the first field of that phase's
    /// spawn entry. When the living count is at or below it, the next phase spawns.
    /// </summary>
    public int MonsterMinValue;
    /// <summary>
    /// Seconds left before isRefreshMonster is cleared; DelayRefreshMoster counts it down each
    /// frame.
    /// </summary>
    private float delayTime = 0;
    /// <summary>
    /// 1-based phase index; every spawn string is read at curPhase - 1.
    /// </summary>
    public int curPhase = 1;

    public DungeonProgress(int _dungeonProgressId,
        DungeonStage _dungeonStage,
        TriggerData _triggerData,
        int[] _prevDungeonProgressIds)
    {
        dungeonProgressId = _dungeonProgressId;
        currentDungeonStage = _dungeonStage;
        triggerData = _triggerData;
        PrevDungeonProgressIds = _prevDungeonProgressIds;
        // Plot triggers and conveyors start already passed, so they never wait on kills. Every
        // other trigger type starts unpassed.
        if (triggerData.TriggerType == MapTriggerType.PlotTrigger || triggerData.TriggerType == MapTriggerType.Conveyor)
        {
            Passed = true;
        }
        else
        {
            Passed = false;
        }
    }

    public int[] PrevDungeonProgressIds
    {
        get
        {
            return prevDungeonProgressIds;
        }

        protected set
        {
            prevDungeonProgressIds = value;
        }
    }

    public bool Passed
    {
        get
        {
            return mPassed;
        }

        protected set
        {
            mPassed = value;
        }
    }

    public int dungeonProgressId
    {
        get
        {
            return _dungeonProgressId;
        }
        private set
        {
            _dungeonProgressId = value;
        }
    }

    /// <summary>
    /// Coroutine that waits WaitTime seconds, spawns this progress's content, then runs each enter
    /// event in list order.
    /// </summary>
    public IEnumerator SetEnable()
    {

        yield return new WaitForSeconds(triggerData.WaitTime);

        // A phased spawn string selects the phase path, and RefreshMonsterDate1 wins over
        // RefreshMonsterDate when both are set. Only the first phase (index 0, since curPhase
        // starts at 1) spawns here; later phases come from OnActorDead.
        if (!string.IsNullOrEmpty(triggerData.RefreshMonsterDate) || !string.IsNullOrEmpty(triggerData.RefreshMonsterDate1))
        {
            PhaseAmount = triggerData.PhaseAmount;
            if (string.IsNullOrEmpty(triggerData.RefreshMonsterDate1))
            {
               RefreshPhaseMonster(curPhase - 1);
            }
            else
            {
                RefreshPhaseMonster1(curPhase - 1);
            }
        }
        else
        {
            // TimingRefresh triggers spawn nothing here; their spawning goes through
            // TimingRefreshPhaseMonster.
            if (triggerData.TriggerType != MapTriggerType.TimingRefresh)
            {
                for (int i = 0; i < triggerData.Units.Count; i++)
                {
                    UnitData _UnitData = UnitData.GetRefData(triggerData.Units[i]);
                    RefActor _RefActor = RefActor.GetRefData(_UnitData.ActorId);
                    // Units whose actor has no reference data are skipped without any log.
                    if (_RefActor == null)
                    {
                        continue;
                    }
                    if (_RefActor.ActorType == EActorType.Breakable)
                    {
                        currentDungeonStage.LoadBreakable(triggerData.Units[i]);
                    }
                    else
                    {
                        if (!triggerData.IsDelayRefreshMonster)
                        {
                            currentDungeonStage.RefreshMonster(triggerData.Units[i], EFighterType.Defencer, true);
                        }
                        else
                        {
                            currentDungeonStage.DelayRefreshMonster(triggerData.Units[i], dungeonProgressId);
                        }
                    }
                }
            }
        }


        for (int i = 0; i < triggerData.EnterEventIDs.Count; i++)
        {
            currentDungeonStage.ExecuteTriggerEvent(triggerData.EnterEventIDs[i]);
        }
        yield return null;
    }

    /// <summary>
    /// Empties every tracking list and marks the progress unpassed. curPhase, PhaseAmount,
    /// MonsterMinValue and isRefreshMonster keep their values.
    /// </summary>
    public void Clear()
    {
        monsterInstIdList.Clear();
        deadMonsterInstIdList.Clear();
        instId2MonsterId.Clear();
        deadMonsterActorIdList.Clear();
        deadMonsterActorUnitIdList.Clear();
        Passed = false;
    }

    /// <summary>
    /// Registers a living monster. The generate id is the unit id that JudgeMonsterDead later
    /// compares against.
    /// </summary>
    public void AddMobId(long _mobInstId, int _generateId)
    {
        monsterInstIdList.Add(_mobInstId);
        instId2MonsterId.Add(_mobInstId, _generateId);
    }

    /// <summary>
    /// Per-frame callback held in GameTimer's update list. It ignores its argument, counts
    /// delayTime down by Time.deltaTime, and removes itself once the value reaches zero. For
    /// example, a DelayTime of 2 at 60 fps clears isRefreshMonster after about 120 frames.
    /// </summary>
    void DelayRefreshMoster(float _deltaTimie)
    {
        delayTime -= Time.deltaTime;
        if (delayTime <= 0)
        {
            isRefreshMonster = false;
            GameTimer.Instance.UpdateCallBack.Del(DelayRefreshMoster);
            delayTime = 0;
        }
    }

    public void OnActorDead(ActorInfo _info)
    {
        try
        {
            monsterInstIdList.Remove(_info.InstId);
            deadMonsterInstIdList.Add(_info.InstId);
            // UserData is cast to UnitData, so any other object makes the cast throw and sends
            // control to the catch below.
            UnitData _UnitData = (UnitData)_info.UserData;
            deadMonsterActorIdList.Add(_UnitData.ActorId);
            deadMonsterActorUnitIdList.Add(_UnitData.Id);
            if (_info.ActorType == EActorType.Boss)
            {
                MsgSender.SendMsg(SendType.BossDead, new object[] { _info });
            }
            // Reference data is looked up by dungeonProgressId, so the progress id is also the
            // trigger id.
            TriggerData _data = TriggerData.GetRefData(dungeonProgressId);
            // For KillSpecifiedMonster the pass check comes first, so the death that completes the
            // kill list never spawns another phase.
            if (_data != null && _data.TriggerCompleteType == DungeonPassType.KillSpecifiedMonster)
            {
                if (CheckIsCanPass())
                {
                    PassThisProgress();
                    isRefreshMonster = false;
                }
                else
                {
                    // Worked case: PhaseAmount 3, curPhase 1, MonsterMinValue 2. When a death
                    // leaves two monsters alive, curPhase becomes 2 and phase index 1 spawns. Once
                    // curPhase reaches 3, no further phase spawns from deaths.
                    if (!isRefreshMonster && !Passed && _data.TriggerType != MapTriggerType.TimingRefresh && curPhase < PhaseAmount)
                    {
                        if (monsterInstIdList.Count <= MonsterMinValue)
                        {
                            curPhase++;
                            // 如果配置了延时刷怪
                            if (_data.IsDelayRefreshMonster)
                            {
                                // isRefreshMonster is set before the spawn request, so
                                // KillAllMonster cannot pass while the delayed spawn is pending.
                                isRefreshMonster = true;
                                delayTime = _data.DelayTime;
                                GameTimer.Instance.UpdateCallBack.Add(DelayRefreshMoster);
                            }
                            if (string.IsNullOrEmpty(_data.RefreshMonsterDate1))
                            {
                                RefreshPhaseMonster(curPhase - 1);
                            }
                            else
                            {
                                RefreshPhaseMonster1(curPhase - 1);
                            }
                        }
                    }

                }
            }
            else
            {
                // Other completion types request the next phase first and check for a pass
                // afterwards.
                if (!isRefreshMonster && !Passed && _data.TriggerType != MapTriggerType.TimingRefresh && curPhase < PhaseAmount)
                {
                    if (monsterInstIdList.Count <= MonsterMinValue)
                    {
                        curPhase++;
                        // 如果配置了延时刷怪
                        if (_data.IsDelayRefreshMonster)
                        {
                            isRefreshMonster = true;
                            delayTime = _data.DelayTime;
                            GameTimer.Instance.UpdateCallBack.Add(DelayRefreshMoster);
                        }
                        if (string.IsNullOrEmpty(_data.RefreshMonsterDate1))
                        {
                            RefreshPhaseMonster(curPhase - 1);
                        }
                        else
                        {
                            RefreshPhaseMonster1(curPhase - 1);
                        }
                    }
                }
                // Because this check follows the phase request, a delayed spawn that was just
                // started keeps KillAllMonster from passing on this death.
                if (CheckIsCanPass())
                {
                    PassThisProgress();
                    isRefreshMonster = false;
                }
            }
        }
        catch
        {
            // Any exception in the handling above passes the progress outright and runs its
            // complete events.
            PassThisProgress();
            isRefreshMonster = false;
        }

    }

    public bool CheckIsCanPass()
    {
        // Missing reference data never passes, and a completion type not named in the switch
        // passes at once.
        TriggerData _triggerData = TriggerData.GetRefData(dungeonProgressId);
        if (_triggerData != null)
        {
            switch (_triggerData.TriggerCompleteType)
            {
                case DungeonPassType.KillAllMonster:

                    // Needs both no living monsters and no pending delayed or timed spawn.
                    return !isRefreshMonster && monsterInstIdList.Count <= 0;
                case DungeonPassType.KillAllBoss:
                    return JudgeAllBossDead();
                case DungeonPassType.KillSpecifiedMonster:
                    return JudgeSpecifiedMonsterDead();
                default:
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs every complete event in order, then sets Passed. It does not check Passed first, so a
    /// second call runs the events again.
    /// </summary>
    public void PassThisProgress()
    {
        for (int i = 0; i < triggerData.CompleteEventIDs.Count; i++)
        {
            currentDungeonStage.ExecuteTriggerEvent(triggerData.CompleteEventIDs[i]);
        }
        Passed = true;
    }

    /// <summary>
    /// True when every boss unit listed in the trigger has at least one dead instance. With no boss
    /// units the list is empty and the result is true.
    /// </summary>
    public bool JudgeAllBossDead()
    {
        bool _result = true;
        List<UnitData> _refGenerateIds = GetBossRefList();
        for (int i = 0; i < _refGenerateIds.Count; i++)
        {
            if (!JudgeMonsterDead(_refGenerateIds[i]))
            {
                _result = false;
                break;
            }
        }
        return _result;
    }

    /// <summary>
    /// Scans the dead instance ids for one whose registered unit id equals this unit's id. Deaths
    /// of instances never passed to AddMobId cannot match.
    /// </summary>
    public bool JudgeMonsterDead(UnitData _refGenerate)
    {
        foreach (var InstId in deadMonsterInstIdList)
        {
            if (instId2MonsterId.ContainsKey(InstId) && _refGenerate.Id == instId2MonsterId[InstId])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects, in trigger order, the UnitData of every trigger unit whose Actortype is Boss.
    /// Returns an empty list when triggerData is null.
    /// </summary>
    List<UnitData> GetBossRefList()
    {
        List<UnitData> _generateIds = new List<UnitData>();
        if (triggerData != null)
        {
            for (int i = 0; i < triggerData.Units.Count; i++)
            {
                UnitData _RefGenerate = UnitData.GetRefData(triggerData.Units[i]);
                if (_RefGenerate.Actortype == EActorType.Boss)
                {
                    _generateIds.Add(_RefGenerate);
                }
            }
        }
        return _generateIds;
    }

    /// <summary>
    /// 刷新关卡的指定波的怪物
    /// </summary>
    /// <param name="_PhaseID">波次数</param>
    void RefreshPhaseMonster(int _PhaseID)
    {
        // RefreshMonsterDate holds phases separated by '/', each written as
        // 'minValue;count;id,id,...'. Example '1;2;101,102/0;1;103': phase index 0 sets
        // MonsterMinValue to 1 and spawns units 101 and 102.
        string[] PhaseArr = triggerData.RefreshMonsterDate.Split('/');
        string[] phaseFields = PhaseArr[_PhaseID].Split(';');
        // count must not exceed the number of ids listed, or unitIds[i] throws.
        string[] unitIds = phaseFields[2].Split(',');
        int count = int.Parse(phaseFields[1]);
        MonsterMinValue = int.Parse(phaseFields[0]);
        for (int i = 0; i < count; i++)
        {
            if (!triggerData.IsDelayRefreshMonster)
            {

                currentDungeonStage.RefreshMonster(int.Parse(unitIds[i]), EFighterType.Defencer, true);
            }
            else
            {
                currentDungeonStage.DelayRefreshMonster(int.Parse(unitIds[i]), dungeonProgressId, false);
            }
        }
    }

    void RefreshPhaseMonster1(int _PhaseID)
    {
        // RefreshMonsterDate1 phases are 'minValue;groupId', separated by '/', and every trigger
        // unit whose GroupId matches is spawned. Example '2;1/0;2': index 0 sets MonsterMinValue
        // to 2 and spawns group 1's units.
        string[] PhaseArr = triggerData.RefreshMonsterDate1.Split('/');
        string[] phaseFields = PhaseArr[_PhaseID].Split(';');
        int groupIndex = int.Parse(phaseFields[1]);
        List<int> unitIds = new List<int>();
        for (int i = 0; i < triggerData.Units.Count; i++)
        {
            if (UnitData.GetRefData(triggerData.Units[i]).GroupId == groupIndex)
            {
                unitIds.Add(triggerData.Units[i]);
            }
        }
        MonsterMinValue = int.Parse(phaseFields[0]);
        for (int i = 0; i < unitIds.Count; i++)
        {
            // Delayed spawning takes precedence over in-order spawning. In-order units are
            // staggered by the interval times their position in the group, so the first one gets
            // zero delay.
            if (triggerData.IsDelayRefreshMonster)
            {
                currentDungeonStage.DelayRefreshMonster(unitIds[i], dungeonProgressId, false);
            }
            else if (triggerData.IsInorderRefreshMonster)
            {
                currentDungeonStage.InorderRefreshMonster(unitIds[i], triggerData.InorderRefreshMonsterInterval * i, this);
            }
            else
            {
                currentDungeonStage.RefreshMonster(unitIds[i], EFighterType.Defencer, true);
            }
        }
    }

    /// <summary>
    /// Coroutine for timed triggers. After WaitTime it spawns one unit group per phase, each after
    /// that phase's own wait, and holds isRefreshMonster true throughout so KillAllMonster cannot
    /// pass early.
    /// </summary>
    public IEnumerator TimingRefreshPhaseMonster()
    {
        yield return new WaitForSeconds(triggerData.WaitTime);
        PhaseAmount = triggerData.PhaseAmount;
        isRefreshMonster = true;
        for (int i = 0; i < PhaseAmount; i++)
        {
            // TimingRefreshMonsterDate phases are 'seconds;groupId' and are read at curPhase - 1.
            // If curPhase is above 1 when the coroutine starts, the loop begins from that phase.
            string[] PhaseArr = triggerData.TimingRefreshMonsterDate.Split('/');
            string[] phaseFields = PhaseArr[curPhase - 1].Split(';');
            int groupIndex = int.Parse(phaseFields[1]);
            List<int> unitIds = new List<int>();
            for (int k = 0; k < triggerData.Units.Count; k++)
            {
                if (UnitData.GetRefData(triggerData.Units[k]).GroupId == groupIndex)
                {
                    unitIds.Add(triggerData.Units[k]);
                }
            }
            float timer = float.Parse(phaseFields[0]); // 当前波怪的刷新时间
            float curTimer = 0;
            // Counts elapsed frame time toward this phase's wait. The yield break on Passed skips
            // the reset at the end, so isRefreshMonster stays true afterwards.
            while (curTimer < timer)
            {
                curTimer += Time.deltaTime;
                if (triggerData.TimingCanSkip)
                {
                    // 当没有怪的情况下（不包括第一波 也就是要在刷怪之后）
                    if (monsterInstIdList.Count == 0 && i != 0 && curTimer > triggerData.DelayTime)
                    {
                        break;
                    }
                }
                if (Passed)
                {
                    yield break;
                }
                yield return null;
            }
            // Defence-mode stages receive the phase number and phase total just before that phase
            // spawns.
            if (currentDungeonStage.GetCompleteType() == CompleteType.DefenceMode)
            {
                MsgSender.SendMsg(SendType.StartStagePhaseCountdown, new object[] { curPhase, PhaseAmount });
            }
            for (int j = 0; j < unitIds.Count; j++)
            {
                if (triggerData.IsDelayRefreshMonster)
                {
                    currentDungeonStage.DelayRefreshMonster(unitIds[j], dungeonProgressId, true);
                }
                else if (triggerData.IsInorderRefreshMonster)
                {
                    currentDungeonStage.InorderRefreshMonster(unitIds[j], triggerData.InorderRefreshMonsterInterval * j, this);
                }
                else
                {
                    currentDungeonStage.RefreshMonster(unitIds[j], EFighterType.Defencer, true);
                }
            }

            // The loop ends after PhaseAmount iterations or once curPhase passes PhaseAmount,
            // whichever comes first.
            curPhase++;
            if (curPhase > PhaseAmount)
            {
                break;
            }
            yield return null;
        }
        isRefreshMonster = false;
    }

    /// <summary>
    /// Each entry of CompleteArguments counts once when a matching death is recorded. Entries that do not parse
    /// are never matched but still count toward the total, so that total can become unreachable.
    /// </summary>
    bool JudgeSpecifiedMonsterDead()
    {
        bool result = false;
        if (string.IsNullOrEmpty(triggerData.CompleteArguments))
        {
            return false;
        }
        // Each ';'-separated entry counts when its unit id appears among the dead. Repeated ids
        // all match on a single death, so '1001;1001' completes once one unit 1001 dies.
        var Args = triggerData.CompleteArguments.Split(';');
        int actorID = 0;
        int completeCount = 0;
        for (int j = 0; j < Args.Length; j++)
        {
            if (int.TryParse(Args[j], out actorID))
            {
                if (deadMonsterActorUnitIdList.Contains(actorID))
                {
                    completeCount++;
                }
            }
        }
        if (completeCount >= Args.Length)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Counts recorded deaths whose actor id equals the given one, including repeats.
    /// </summary>
    int GetSpecifiedMonsterDeadCount(int _actorTypeID)
    {
        int result = 0;
        for (int i = 0; i < deadMonsterActorIdList.Count; i++)
        {
            if (deadMonsterActorIdList[i] == _actorTypeID)
            {
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// Number of monsters in this progress that are still alive.
    /// </summary>
    public int GetMonsterCount()
    {
        return monsterInstIdList.Count;
    }
}

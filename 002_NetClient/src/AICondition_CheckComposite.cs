/*
 * Picks one actor near this actor by a configurable rule and stores it: as the new target when
 * actorCamp is Enemy, otherwise as AI.NearestMate. Each call gathers the chosen camp's actors
 * within the alert range. When Isfiltrate is set, it keeps only those that match class, arms-type
 * and actor-type lists parsed once from semicolon-separated strings. It then ranks the remaining
 * candidates by raw HP, HP ratio or horizontal squared distance, as distanceType selects. It
 * returns true only when a candidate was chosen.
 */
using UnityEngine;
using System.Collections.Generic;
public enum DistanceType
{
    None,
    HpMinScale,
    HpMin,
    HpMaxScale,
    HpMax,
    DistanceNear,
    DistanceFarthest,
}

[System.Serializable]
public class AICondition_CheckComposite : AIConditionNode
{
    [SerializeField]
    public float Act_AlertRange = 10f;
    public AICampType actorCamp = AICampType.Enemy;
    public string actorClassListStr = string.Empty;
    /// <summary>
    /// Filled from actorClassListStr on the first check only, as are the other two parsed lists.
    /// </summary>
    private List<ActorClass> actorClassList = new List<ActorClass>();
    private ActorClass actorClass = ActorClass.none;
    public string armsTypeListStr = string.Empty;
    private List<ArmsType> armsTypeList = new List<ArmsType>();
    public string eActorTypeStr = string.Empty;
    private List<EActorType> eActorTypeList = new List<EActorType>();

    public DistanceType distanceType = DistanceType.None;
    /// <summary>
    /// Lower bound on squared distance for both distance rules; with the default -5 every squared
    /// distance passes.
    /// </summary>
    public float disparameter = -5f;
    /// <summary>
    /// Upper bound on HP ratio for HpMin and HpMinScale; the default 1 admits actors at full
    /// health.
    /// </summary>
    public float hpPercent = 1f;
    /// <summary>
    /// Lower bound for HpMax, where it is compared with raw HP, and for HpMaxScale, where it is
    /// compared with the HP ratio.
    /// </summary>
    public float hpmaxparameter;

    private float sqrAlertRange;
    private DungeonStage stage;

    private List<ActorInfo> actorListwithin = new List<ActorInfo>();
    /// <summary>
    /// When false the three type lists are ignored and every in-range actor is a candidate.
    /// </summary>
    public bool Isfiltrate = false;
    /// <summary>
    /// When true, a newly chosen enemy target is passed to GetMaxEnmity.
    /// </summary>
    public bool Isswitch = false;
    private ArmsType actorArms = ArmsType.Unknown;
    private EActorType eActorType = EActorType.Unknown;
    private List<ActorInfo> conditionList = new List<ActorInfo>();
    /// <summary>
    /// Once set, later changes to the three list strings no longer affect filtering.
    /// </summary>
    private bool isInit = false;
    public AICondition_CheckComposite(AICampType _actorCamp, DistanceType _distanceType, string _actorClassListStr,
        string _armsTypeListStr, string _eActorTypeStr, bool _isfiltrate, bool _isswitch, float _disparameter, float _hpmaxparameter, float _hpPercent) :
        base("AICondition_CheckComposite")
    {
        actorCamp = _actorCamp;
        distanceType = _distanceType;
        actorClassListStr = _actorClassListStr;
        armsTypeListStr = _armsTypeListStr;
        eActorTypeStr = _eActorTypeStr;
        Isfiltrate = _isfiltrate;
        Isswitch = _isswitch;
        disparameter = _disparameter;
        hpmaxparameter = _hpmaxparameter;
        hpPercent = _hpPercent;
    }

    public AICondition_CheckComposite() :
        this(AICampType.Enemy, DistanceType.None, string.Empty, string.Empty, string.Empty, false, false, -5f, 0, 1f)
    {

    }


    protected override bool DoCheckCondition(Actor ActorObj)
    {

        ActorInfo actor = ActorObj.ActorData;
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // The alert range is measured from the actor's edge: a radius of 0.5 and a range of 10
        // give a squared limit of 110.25.
        float Radius = ActorObj.GetRadius() + Act_AlertRange;
        sqrAlertRange = Radius * Radius;
        //全局SQR距离
        List<ActorInfo> actorList = (actorCamp == AICampType.Enemy) ? stage.BattleMgr.GetOtherGroupActorList(actor.GroupID, true) : stage.BattleMgr.GetGroupActorList(actor.GroupID);
        // For Enemy the source is other groups' actors; for any other camp it is the actor's own
        // group, which is why every ranking loop skips the actor itself.
        BaseBattleManager.GetActorListByDistance(actorList, actor, ref actorListwithin, sqrAlertRange, int.MaxValue);

        if (!isInit)
        {
            if (!string.IsNullOrEmpty(actorClassListStr))
            {
                string[] parts = actorClassListStr.Split(';');
                for (int i = 0; i < parts.Length; i++)
                {
                    int parsed = -1;
                    // int.TryParse sets parsed to 0 when a token does not parse, so "3;x" adds 3
                    // and 0; only a token reading -1 is left out.
                    int.TryParse(parts[i], out parsed);
                    if (parsed != -1)
                    {
                        actorClassList.Add((ActorClass)parsed);
                    }
                }
            }
            if (!string.IsNullOrEmpty(armsTypeListStr))
            {
                string[] parts = armsTypeListStr.Split(';');
                for (int i = 0; i < parts.Length; i++)
                {
                    int parsed = -1;
                    int.TryParse(parts[i], out parsed);
                    if (parsed != -1)
                    {
                        armsTypeList.Add((ArmsType)parsed);
                    }
                }
            }
            if (!string.IsNullOrEmpty(eActorTypeStr))
            {
                string[] parts = eActorTypeStr.Split(';');
                for (int i = 0; i < parts.Length; i++)
                {
                    int parsed = -1;
                    int.TryParse(parts[i], out parsed);
                    if (parsed != -1)
                    {
                        eActorTypeList.Add((EActorType)parsed);
                    }
                }
            }
            isInit = true;
        }



        conditionList.Clear();
        if (Isfiltrate)
        {
            for (int i = 0; i < actorListwithin.Count; i++)
            {
                // An empty filter list accepts any value; a non-empty one requires membership, and
                // all three filters must pass.
                if (!actorClassList.Contains((ActorClass)actorListwithin[i].Refdata.Class) && actorClassList.Count > 0)
                {
                    continue;
                }
                if (!armsTypeList.Contains(actorListwithin[i].Refdata.armsType) && armsTypeList.Count > 0)
                {
                    continue;
                }
                if (!eActorTypeList.Contains(actorListwithin[i].ActorType) && eActorTypeList.Count > 0)
                {
                    continue;
                }
                conditionList.Add(actorListwithin[i]);

            }
        }
        else
        {
            conditionList.AddRange(actorListwithin);
        }
        ActorInfo _info = null;
        switch (distanceType)
        {
            case DistanceType.None:
                return false;
            case DistanceType.HpMax:
                // Keeps the highest raw HP above hpmaxparameter; the comparison is strict, so on
                // equal HP the earlier actor stays.
                int _Hp = 0;
                for (int i = 0; i < conditionList.Count; i++)
                {
                    if (conditionList[i] == actor)
                    {
                        continue;
                    }
                    if (conditionList[i].Properties.Hp.Value > _Hp && conditionList[i].Properties.Hp.Value > hpmaxparameter)
                    {
                        _Hp = conditionList[i].Properties.Hp.Value;
                        _info = conditionList[i];
                    }
                }
                break;
            case DistanceType.HpMaxScale:
                float _HpPercentMax = 0;
                for (int i = 0; i < conditionList.Count; i++)
                {
                    if (conditionList[i] == actor)
                    {
                        continue;
                    }
                    // HP ratio example: 300 of 1200 HP gives 0.25, which wins only if it beats
                    // both the best so far and hpmaxparameter.
                    var _Percent = conditionList[i].Properties.Hp.Value / (float)conditionList[i].Properties.MaxHp.Value;
                    if (_Percent > _HpPercentMax && _Percent > hpmaxparameter)
                    {
                        _HpPercentMax = _Percent;
                        _info = conditionList[i];
                    }
                }
                break;
            case DistanceType.HpMin:
                // Picks the lowest raw HP among actors whose HP ratio is at most hpPercent; with
                // hpPercent 0.5, an actor at 600 of 1000 is skipped even if its HP is lowest.
                int _HpMin = int.MaxValue;
                for (int i = 0; i < conditionList.Count; i++)
                {
                    if (conditionList[i] == actor)
                    {
                        continue;
                    }
                    var _Percent = conditionList[i].Properties.Hp.Value / (float)conditionList[i].Properties.MaxHp.Value;
                    if (conditionList[i].Properties.Hp.Value < _HpMin && _Percent <= hpPercent)
                    {
                        _HpMin = conditionList[i].Properties.Hp.Value;
                        _info = conditionList[i];
                    }
                }
                break;

            case DistanceType.HpMinScale:
                // Picks the lowest HP ratio at or under hpPercent, so a unit at 0.2 beats one at
                // 0.4.
                float _HpPercentMin = float.MaxValue;
                for (int i = 0; i < conditionList.Count; i++)
                {
                    if (conditionList[i] == actor)
                    {
                        continue;
                    }
                    var _Percent = conditionList[i].Properties.Hp.Value / (float)conditionList[i].Properties.MaxHp.Value;
                    if (_Percent < _HpPercentMin && _Percent <= hpPercent)
                    {
                        _HpPercentMin = _Percent;
                        _info = conditionList[i];
                    }
                }
                break;



            case DistanceType.DistanceFarthest:
                // Max starts at 0, so a candidate at squared distance 0 can never be chosen as
                // farthest.
                float Max = 0;
                for (int i = 0; i < conditionList.Count; i++)
                {
                    if (conditionList[i] == actor)
                    {
                        continue;
                    }
                    // Distance uses only X and Z and stays squared, so disparameter is in squared
                    // units: a bound of 4 excludes actors within 2 units.
                    float sqrDis = VectorUtil.GetSqrMagnitudeFromXZ(conditionList[i].Position, actor.Position);
                    if (sqrDis > Max && sqrDis > disparameter)
                    {
                        Max = sqrDis;
                        _info = conditionList[i];
                    }

                }
                break;
            case DistanceType.DistanceNear:
                float Min = float.MaxValue;
                for (int i = 0; i < conditionList.Count; i++)
                {
                    if (conditionList[i] == actor)
                    {
                        continue;
                    }
                    float sqrDis = VectorUtil.GetSqrMagnitudeFromXZ(conditionList[i].Position, actor.Position);
                    if (sqrDis < Min && sqrDis > disparameter)
                    {
                        Min = sqrDis;
                        _info = conditionList[i];
                    }

                }
                break;



        }
        if (_info != null)
        {
            if (actorCamp == AICampType.Enemy)
            {
                // Only a changed target is written, so with Isswitch the enmity call runs only
                // when the target actually switches.
                if (ActorObj.TargetActor != _info.Actor)
                {
                    ActorObj.TargetActor = _info.Actor;
                    if (Isswitch)
                    {
                        actor.GetMaxEnmity(ActorObj.TargetActor.ActorData);
                    }
                }
            }
            else
            {

                // AICondition_CheckTeammateDistance reads this value and, while it is set, does
                // not search for a mate of its own.
                ActorObj.AI.NearestMate = _info;
            }
            conditionList.Clear();
            actorListwithin.Clear();
            return true;
        }
        conditionList.Clear();
        actorListwithin.Clear();
        return false;
    }

    bool EmenyCanHit(ActorInfo _info)
    {
        return _info != null && _info.Actor != null && _info.Actor.IsInvincible() == false && _info.IsDead() == false;
    }
}

/*
 * Matches enemy actor types against a list parsed once from actorTypeStr and cached through
 * isInit. Either the living current target or the first enemy of another group within
 * Act_AlertRange is tested. In range mode, distances are edge to edge: the caster's distance less
 * both collision radii.
 */
using UnityEngine;
using System.Collections.Generic;

//检测目标或范围内敌人的角色类型
[System.Serializable]
public class AICondition_CheckTargetStrength : AIConditionNode
{
    [SerializeField]
    public float Act_AlertRange;
    [SerializeField]
    public string actorTypeStr = string.Empty;
    private List<EActorType> ActorTypeList = new List<EActorType>();
    public bool IsChangeTarget;
    public bool IsRange;
    private EActorType actor;
    /// <summary>
    /// Guards the one-time parse; later changes to actorTypeStr are ignored.
    /// </summary>
    private bool isInit = false;
    public AICondition_CheckTargetStrength(string _name,
        string _actorTypeStr = "", float _act_AlertRange = 0, bool _isRange = false, bool _isChangeTarget = false)
        : base(_name, false)
    {
        Act_AlertRange = _act_AlertRange;
        IsRange = _isRange;
        actorTypeStr = _actorTypeStr;
        ActorTypeList.Clear();
        IsChangeTarget = _isChangeTarget;
        isInit = false;
    }

    public AICondition_CheckTargetStrength(string _actorTypeStr,
        float _act_AlertRange, bool _isRange, bool _isChangeTarget)
        : this("AICondition_CheckTargetStrength", _actorTypeStr, _act_AlertRange, _isRange, _isChangeTarget)
    {

    }

    public AICondition_CheckTargetStrength()
        : this(string.Empty, 0, false, false)
    {

    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo ai = ActorObj.ActorData;
        if (!isInit)
        {
            if (!string.IsNullOrEmpty(actorTypeStr))
            {
                // For example "2;5" gives EActorType values 2 and 5; with an empty string the list
                // stays empty and every check fails.
                string[] strArr = actorTypeStr.Split(';');
                for (int j = 0; j < strArr.Length; j++)
                {
                    int type = -1;
                    int.TryParse(strArr[j], out type);
                    if (type != -1)
                    {
                        ActorTypeList.Add((EActorType)type);
                    }
                }
            }
            isInit = true;
        }

        // Without IsRange only the current target is tested; with it, any enemy within range
        // matching a listed type passes and, with IsChangeTarget, becomes the target.
        if (!IsRange)
        {
            Actor target = ActorObj.TargetActor;
            // A missing or dead target fails before its type is read.
            if (target == null || target.IsDead)
                return false;

            ActorInfo targetAi = null;
            if (target != null)
            {
                targetAi = target.ActorData;
            }
            // Count > 0 rejects an empty list before Contains runs.
            if (ActorTypeList.Count > 0 && ActorTypeList.Contains(targetAi.ActorType))
            {
                if (IsChangeTarget)
                {
                    ActorObj.TargetActor = target;
                }
                return true; 
            }
        }
        else
        {
            var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            // Enemies from other groups are scanned in list order; the first one in range with a
            // listed type is taken.
            List<ActorInfo> enemyActorList = stage.BattleMgr.GetOtherGroupActorList(ai.GroupID, false);
            for (int i = 0; i < enemyActorList.Count; i++)
            {
                float dis = ai.GetDistance(enemyActorList[i].Position);
                dis -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, enemyActorList[i].Actor);
                // Example: with Act_AlertRange 6, centres 7 apart and a combined radius of 1.5,
                // the edge distance of 5.5 is within range.
                if (Act_AlertRange >= dis && ActorTypeList.Contains(enemyActorList[i].ActorType))
                {
                    if (IsChangeTarget)
                    {
                        ActorObj.TargetActor = enemyActorList[i].Actor;
                    }
                    return true;
                }
            }
        }


        // Reached when nothing matches in either mode.
        return  false;
    }
}

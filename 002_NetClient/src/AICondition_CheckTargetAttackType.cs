/*
 * Tests whether an enemy's arms type is one of a configured set and can retarget to it. The
 * semicolon-separated actorTypeStr is parsed into ArmsType values on the first check and cached.
 * Without IsRange, only the living current target is tested. With IsRange, the first enemy of
 * another group within Act_AlertRange, measured edge to edge, whose arms type matches makes the
 * check pass and, with IsChangeTarget, becomes the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class AICondition_CheckTargetAttackType : AIConditionNode
{
    [SerializeField]
    public float Act_AlertRange;
    [SerializeField]
    public string actorTypeStr = string.Empty;
    private List<ArmsType> ActorTypeList = new List<ArmsType>();
    public bool IsChangeTarget;
    public bool IsRange;
    private ArmsType actor;
    /// <summary>
    /// Set after the first parse; actorTypeStr is not read again after that.
    /// </summary>
    private bool isInit = false;
    public AICondition_CheckTargetAttackType(string _name, 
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

    public AICondition_CheckTargetAttackType(string _actorTypeStr, 
        float _act_AlertRange, bool _isRange, bool _isChangeTarget)
        : this("AICondition_CheckTargetAttackType", _actorTypeStr, _act_AlertRange, _isRange, _isChangeTarget)
    {
        
    }

    public AICondition_CheckTargetAttackType()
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
                // For example "1;4" yields arms types 1 and 4; an empty string leaves the list
                // empty, so no enemy ever matches.
                string[] strArr = actorTypeStr.Split(';');
                for (int j = 0; j < strArr.Length; j++)
                {
                    int type = -1;
                    int.TryParse(strArr[j], out type);
                    if (type != -1)
                    {
                        ActorTypeList.Add((ArmsType)type);
                    }
                }
            }
            isInit = true;
        }



        if (!IsRange)
        {
            Actor target = ActorObj.TargetActor;
            // A dead target fails even if its type matches.
            if (target == null || target.IsDead)
                return false;

            ActorInfo targetAi = null;
            if (target != null)
            {
                targetAi = target.ActorData;
            }
            if (ActorTypeList.Count > 0 && ActorTypeList.Contains(targetAi.Refdata.armsType))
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
            List<ActorInfo> enemyActorList = stage.BattleMgr.GetOtherGroupActorList(ai.GroupID, false);
            for (int i = 0; i < enemyActorList.Count; i++)
            {
                float dis = ai.GetDistance(enemyActorList[i].Position);
                dis -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, enemyActorList[i].Actor);
                // Enemies are tested in list order, so the first match wins rather than
                // necessarily the nearest.
                if (Act_AlertRange >= dis && ActorTypeList.Contains(enemyActorList[i].Refdata.armsType))
                {
                    if (IsChangeTarget)
                    {
                        ActorObj.TargetActor = enemyActorList[i].Actor;
                    }
                    return true;
                }
            }
        }


        // Also reached when no enemy qualifies or the target's type is not listed.
        return  false;
    }
}

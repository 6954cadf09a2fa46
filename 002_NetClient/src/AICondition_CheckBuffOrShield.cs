/*
 * Decides whether the actor, or its current target when isSelf is false, carries one of the
 * configured shields or buffs, and can make that checked actor the current target. The
 * semicolon-separated id strings are parsed into typed lists on the first check and cached through
 * isInit, so later edits to the strings have no effect. Shield mode tests each listed shield type
 * through ShieldMgr. Buff mode tests buffID first and then each listed property type through
 * BuffMgr. AIBuff.None, a missing actor or no match gives false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 检查 是否有Buff or Shield
/// </summary>
public class AICondition_CheckBuffOrShield : AIConditionNode
{
    [SerializeField]
    public AIBuff stateType = AIBuff.None;
    public string buffTypeStr = string.Empty;
    public bool isSelf = true;
    public string shieldTypeStr = string.Empty;
    public bool IsChangeTarget;
    public int buffID;
    private ActorPropertyType propertyType;
    private ShieldType shieldtype;
    private List<ActorPropertyType> buffTypeList = new List<ActorPropertyType>();
    private List<ShieldType> shieldTypeList = new List<ShieldType>();
    /// <summary>
    /// Shared by both modes: once either branch sets it, neither string is parsed again for this
    /// node.
    /// </summary>
    private bool isInit = false;
    public AICondition_CheckBuffOrShield(string _name,
        string _shieldTypeStr, bool _isSelf, AIBuff _stateType, string _buffTypeStr, int _buffID, bool _isChangeTarget)
        : base(_name, false)
    {
        isSelf = _isSelf;
        shieldTypeStr = _shieldTypeStr;
        stateType = _stateType;
        buffTypeStr = _buffTypeStr;
        buffID = _buffID;
        IsChangeTarget = _isChangeTarget;
        isInit = false;
        shieldTypeList.Clear();
        buffTypeList.Clear();
    }

    public AICondition_CheckBuffOrShield(string _shieldTypeStr, bool _isSelf,
        AIBuff _stateType, string _buffTypeStr, int _buffID, bool _isChangeTarget)
        : this("AICondition_CheckBuffOrShield", _shieldTypeStr,
        _isSelf, _stateType, _buffTypeStr, _buffID, _isChangeTarget)
    {

    }


    public AICondition_CheckBuffOrShield()
        : this(string.Empty, true, AIBuff.None, string.Empty, 0, false)
    {

    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        Actor tempActor = isSelf ? ActorObj : ActorObj.TargetActor;
        if (tempActor == null)
            return false;
        switch (stateType)
        {
            case AIBuff.None:
                break;
            case AIBuff.Shield:
                if (!isInit)
                {
                    if (!string.IsNullOrEmpty(shieldTypeStr))
                    {
                        // For example "3;7" yields shield types 3 and 7; an entry that parses to
                        // -1 is skipped.
                        string[] strArr = shieldTypeStr.Split(';');
                        for (int i = 0; i < strArr.Length; i++)
                        {
                            int type = -1;
                            int.TryParse(strArr[i], out type);
                            if (type != -1)
                            {
                                shieldTypeList.Add((ShieldType)type);
                            }
                        }
                    }
                    isInit = true;
                }
                for (int j = 0; j < shieldTypeList.Count; j++)
                {
                    if (tempActor.ActorData.ShieldMgr.Has(shieldTypeList[j]))
                    {
                        // When isSelf is true this makes the actor its own target; otherwise
                        // tempActor already is the target.
                        if (IsChangeTarget)
                        {
                            ActorObj.TargetActor = tempActor;
                        }
                        return true;
                    }
                }
                break;
            case AIBuff.Buff:
                if (!isInit)
                {
                    if (!string.IsNullOrEmpty(buffTypeStr))
                    {
                        string[] strArr = buffTypeStr.Split(';');
                        for (int i = 0; i < strArr.Length; i++)
                        {
                            int type = -1;
                            int.TryParse(strArr[i], out type);
                            if (type != -1)
                            {
                                buffTypeList.Add((ActorPropertyType)type);
                            }
                        }
                    }
                    isInit = true;
                }

                // A buffID of 0 means no specific buff is required, so only the type list decides.
                if (buffID != 0 && tempActor.ActorData.BuffMgr.Has(buffID))
                {
                    if (IsChangeTarget)
                    {
                        ActorObj.TargetActor = tempActor;
                    }
                    return true;
                }
                else
                {
                    // Reached when buffID is 0 or the actor lacks that buff; the first listed
                    // property type found makes the check pass.
                    for (int j = 0; j < buffTypeList.Count; j++)
                    {
                        if (tempActor.ActorData.BuffMgr.Has(buffTypeList[j]))
                        {
                            if (IsChangeTarget)
                            {
                                ActorObj.TargetActor = tempActor;
                            }
                            return true;
                        }
                    }
                }
                break;
        }
        
        // Also the result for AIBuff.None, for an empty type list, and for a parsed list with no
        // match on the actor.
        return false;
    }
}

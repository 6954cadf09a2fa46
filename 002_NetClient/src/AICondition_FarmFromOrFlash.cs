/*
 * Searches for a landing point to flee or blink to and stores it in AI.FaromPos. A search runs
 * only when the AI's run-away interval has elapsed or, if SkillIndex is set, the skill is off
 * cooldown. Candidate directions come from rotating the actor's forward by each angle in
 * GeneralDefine. The first candidate accepted is one that lands on the nav grid at least 2 units
 * away, is neither inside nor across a closed door, and has no other-group actor on the path. In
 * UGC mode, ordinary mobs and elites never pass.
 */
using UnityEngine;

/// <summary>
/// 寻找一个可用于躲避或闪烁的落点
/// </summary>
public class AICondition_FarmFromOrFlash : AIConditionNode
{
    [SerializeField]
    public int SkillIndex;
    #region AI条件-躲避 寻找可用的落点  -RunAway

    private DungeonStage stage;
    private bool IsCanUseSkill = false;

    /// <summary>
    /// 跑动的距离
    /// </summary>
    [SerializeField]
    public int Distance;
    public AICondition_FarmFromOrFlash()
        : base("AICondition_FarmFromOrFlash", false)
    {
    }

    public AICondition_FarmFromOrFlash(int _radius, int _skillIndex)
        : base("AICondition_FarmFromOrFlash", false)
    {
        this.Distance = _radius;
        this.SkillIndex = _skillIndex;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo ai = ActorObj.ActorData;

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            if (ai.ActorType == EActorType.Mob || ai.ActorType == EActorType.Elite)
            {
                return false;
            }
        }

        // Reset on every call so a skill that was ready at an earlier check does not force a
        // search.
        IsCanUseSkill = false;
        ActorSkillInfo skillInfo;
        // A SkillIndex of 0 means no skill, so only the run-away timer can start a search.
        if (SkillIndex != 0)
        {
            // Tries GetSkillInfoByIndex first and falls back to GetSkillInfo; a missing skill or
            // handler fails the whole check.
            skillInfo = ai.SkillMgr.GetSkillInfoByIndex(SkillIndex);
            if (skillInfo == null)
            {
                skillInfo = ai.SkillMgr.GetSkillInfo(SkillIndex);
            }
            if (skillInfo == null)
            {
                return false;
            }
            if (ActorObj.GetSkillHandler(skillInfo.SkillId) == null)
            {
                return false;
            }
            IsCanUseSkill = skillInfo.CheckSkillCanUse(Time.time, 0f);
        }

        var cur = Time.time;
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        var doorId = stage.GetDoorIDList();
        // RunAwayLastTime is only read here, so the timer must be advanced elsewhere.
        if (cur - ActorObj.AI.RunAwayLastTime >= ActorObj.AI.RunAwayTime || IsCanUseSkill)
        {
            Quaternion offsetRotationLocalPlayer = Quaternion.identity;
            // Angle order sets the priority: the first accepted direction wins.
            for (int i = 0; i < Singleton<GeneralDefine>.Instance.angle.Count; i++)
            {
                offsetRotationLocalPlayer = Quaternion.AngleAxis(Singleton<GeneralDefine>.Instance.angle[i], Vector3.up);
                // The desired point is flattened to y 0 before snapping to the grid; FaromPos is
                // overwritten for every candidate, so a rejected one can remain there when the
                // search fails.
                Vector3 dir = offsetRotationLocalPlayer * ActorObj.transform.forward;
                //加到偏移向量的位置。
                Vector3 desired = ai.Position + dir * Distance;
                //计算向量下方是否有网格。
                ActorObj.AI.FaromPos = PF.MovingObject.GetNearestPosition(ai.Position,
                new Vector3(desired.x, 0, desired.z), ActorObj.GetRadius(),true);
                //如果没有此网格。
                if (ActorObj.AI.FaromPos == ai.Position) continue;
                //求此角色本次跳跃移动的向量距离。
                var displacement = VectorUtil.GetMagnitudeFromXZ(ActorObj.AI.FaromPos, ai.Position);
                //如果距离太短。
                if (displacement < 2 * 1.0f) continue;

                // The loop runs over GetDoorDic().Count but indexes doorId, so the id list is
                // expected to hold at least that many keys.
                bool blockedByDoor = false;
                //遍历是否符合不穿墙的条件。
                for (int j = 0; j < stage.GetDoorDic().Count; j++)
                {
                    // Only closed doors block. A door's 2D y coordinates are compared with world
                    // z, and Min/Max make the box test independent of corner order.
                    if (stage.GetDoorDic()[doorId[j]].LocalState == DoorLocalState.Open)
                        continue;
                    if (ActorObj.AI.FaromPos.x > Mathf.Min(stage.GetDoorDic()[doorId[j]].GetLeftTop().x
                        , stage.GetDoorDic()[doorId[j]].GetRightDown().x) &&
                        ActorObj.AI.FaromPos.x < Mathf.Max(stage.GetDoorDic()[doorId[j]].GetLeftTop().x
                        , stage.GetDoorDic()[doorId[j]].GetRightDown().x) &&
                        ActorObj.AI.FaromPos.z > Mathf.Min(stage.GetDoorDic()[doorId[j]].GetLeftTop().y
                        , stage.GetDoorDic()[doorId[j]].GetRightDown().y) &&
                        ActorObj.AI.FaromPos.z < Mathf.Max(stage.GetDoorDic()[doorId[j]].GetLeftTop().y
                        , stage.GetDoorDic()[doorId[j]].GetRightDown().y))
                    {
                        blockedByDoor = true;
                        break;
                    }

                    //判断线是否交叉。
                    var leftDown = stage.GetDoorDic()[doorId[j]].GetLeftDown();
                    var rightDown = stage.GetDoorDic()[doorId[j]].GetRightDown();
                    var rightTop = stage.GetDoorDic()[doorId[j]].GetRightTop();
                    var leftTop = stage.GetDoorDic()[doorId[j]].GetLeftTop();

                    // Even when the landing point is outside the door, the segment from the actor
                    // to it must not cross any of the door's four edges.
                    var p1 = new Vector2(ai.Position.x, ai.Position.z);
                    var p2 = new Vector2(ActorObj.AI.FaromPos.x, ActorObj.AI.FaromPos.z);
                    //判断线是否交叉。
                    if (CatMathUtil.Check4Line(p1, p2, leftDown, rightDown, rightTop, leftTop))
                    {
                        blockedByDoor = true;
                        break;
                    }
                }

                if (blockedByDoor)
                {
                    continue;
                }

                //判断躲避点是否有障碍物
                var staticActorList = stage.BattleMgr.GetOtherGroupActorList(ai.GroupID, false);
                // Any other-group actor whose body meets the swept path, with the actor's radius
                // as width, rejects this candidate.
                var enemyIn = false;
                for (int j = 0; j < staticActorList.Count; j++)
                {
                    enemyIn = CollisionHelper.ScanCollide(ai.Position
                        , ActorObj.AI.FaromPos, ActorObj.GetRadius(), staticActorList[j].Position
                        , staticActorList[j].Actor.GetHeight(), staticActorList[j].Actor.GetRadius());
                    if (enemyIn)
                        break;
                }
                if (enemyIn) continue;

                // A zero landing point is treated as no result and ends the search instead of
                // trying the next angle.
                if (ActorObj.AI.FaromPos == Vector3.zero) return false;

                return true;
            }

            // No candidate direction passed.
            return false;
        }
        return false;
    }
    #endregion
}

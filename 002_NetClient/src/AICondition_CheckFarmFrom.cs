/*
 * Searches for a flee position, stores it in AI.FaromPos and passes when one is found. It tries at
 * most once per Cnd_Interval seconds. It walks the angles in GeneralDefine in order: each rotates
 * the actor's facing about the vertical axis, projects Distance units out and snaps the point with
 * PF.MovingObject.GetNearestPosition. An angle is dropped if snapping leaves the point on the
 * actor, if the point is under 2 units away, if a closed door blocks it, or if the straight path
 * sweeps into another group's actor. In UGC mode, Mob and Elite actors never pass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PF;

public class AICondition_CheckFarmFrom : AIConditionNode
{
    [SerializeField]
    public float Cnd_Interval = 0;
    [System.NonSerialized]
    public float lastTime = 0;
    [SerializeField]
    public int Distance = 0;

    private DungeonStage stage;

    public AICondition_CheckFarmFrom()
        : base("AICondition_CheckFarmFrom")
    {

    }

    public AICondition_CheckFarmFrom(float _interval, int _radius)
        : base("AICondition_CheckFarmFrom")
    {
        Cnd_Interval = _interval;
        Distance = _radius;
        this.Reset();
    }

    public override void Reset()
    {
        lastTime = 0;
    }


    protected override bool DoCheckCondition(Actor ActorObj)
    {


        ActorInfo info = ActorObj.ActorData;

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            if (info.ActorType == EActorType.Mob || info.ActorType == EActorType.Elite)
            {
                return false;
            }
        }

        float time = Time.time;
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<int> doorIdList = stage.GetDoorIDList();
        // lastTime is updated only on success, so a failed search is retried on the very next
        // call.
        if (time - lastTime < Cnd_Interval)//CD时间
        {
            return false;
        }
        Quaternion hyy2 = Quaternion.identity;
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.angle.Count; i++)
        {
            hyy2 = Quaternion.AngleAxis(Singleton<GeneralDefine>.Instance.angle[i], Vector3.up);
            // Example: an angle of 90 turns a forward of (0,0,1) into (1,0,0); with Distance 6,
            // the raw point is 6 units to that side.
            Vector3 AroundPos = hyy2 * ActorObj.transform.forward;
            Vector3 far = info.Position + AroundPos * Distance;
            // The height is flattened to 0 before snapping, and FaromPos is overwritten for every
            // angle tried, so after a failed search it holds the last rejected candidate.
            ActorObj.AI.FaromPos = PF.MovingObject.GetNearestPosition(info.Position, new Vector3(far.x, 0, far.z), ActorObj.GetRadius());

            if (ActorObj.AI.FaromPos == info.Position)
            {
                continue;
            }
            //逃跑距离不要太近
            float distancex2 = VectorUtil.GetMagnitudeFromXZ(ActorObj.AI.FaromPos, info.Position);
            // Distance is measured on X and Z only, so a point 1.5 units away horizontally is
            // rejected whatever its height.
            if (distancex2 < 2)
            {
                continue;
            }

            //逃跑路线是否在门里面
            bool bFlay = false;
            for (int i_door_index = 0; i_door_index < stage.GetDoorDic().Count; i_door_index++)
            {
                // Each door is looked up by id from doorIdList; open doors never block a
                // candidate.
                if (stage.GetDoorDic()[doorIdList[i_door_index]].LocalState == DoorLocalState.Open)
                {
                    continue;
                }

                // Door corners are 2D points whose y holds the world z coordinate, so these four
                // bounds form an axis-aligned rectangle on the XZ plane.
                float _MiniumX = Mathf.Min(stage.GetDoorDic()[doorIdList[i_door_index]].GetLeftTop().x, stage.GetDoorDic()[doorIdList[i_door_index]].GetRightDown().x);
                float _MaximumX = Mathf.Max(stage.GetDoorDic()[doorIdList[i_door_index]].GetLeftTop().x, stage.GetDoorDic()[doorIdList[i_door_index]].GetRightDown().x);
                float _MiniumLZ = Mathf.Min(stage.GetDoorDic()[doorIdList[i_door_index]].GetLeftTop().y, stage.GetDoorDic()[doorIdList[i_door_index]].GetRightDown().y);
                float _MaximumLZ = Mathf.Max(stage.GetDoorDic()[doorIdList[i_door_index]].GetLeftTop().y, stage.GetDoorDic()[doorIdList[i_door_index]].GetRightDown().y);

                // The comparisons are strict, so a point lying exactly on a door's edge does not
                // count as inside.
                if (ActorObj.AI.FaromPos.x > _MiniumX
                      && ActorObj.AI.FaromPos.x < _MaximumX
                      && ActorObj.AI.FaromPos.z > _MiniumLZ
                      && ActorObj.AI.FaromPos.z < _MaximumLZ)
                {
                    bFlay = true;
                    break;
                }



                Vector2 p = new Vector2(info.Position.x, info.Position.z);
                Vector2 q = new Vector2(ActorObj.AI.FaromPos.x, ActorObj.AI.FaromPos.z);
                var leftDown = stage.GetDoorDic()[doorIdList[i_door_index]].GetLeftDown();
                Vector2 a = new Vector2(leftDown.x, leftDown.y);
                var rightDown = stage.GetDoorDic()[doorIdList[i_door_index]].GetRightDown();
                Vector2 b = new Vector2(rightDown.x, rightDown.y);
                var rightTop = stage.GetDoorDic()[doorIdList[i_door_index]].GetRightTop();
                Vector2 c = new Vector2(rightTop.x, rightTop.y);
                var leftTop = stage.GetDoorDic()[doorIdList[i_door_index]].GetLeftTop();
                Vector2 d = new Vector2(leftTop.x, leftTop.y);
                // Even a point outside the door is rejected when Check4Line reports the path from
                // the actor against the door's four corners.
                if (CatMathUtil.Check4Line(p, q, a, b, c, d))
                {
                    bFlay = true;
                    break;
                }

            }
            if (bFlay)
            {
                continue;
            }

            //逃跑路线是否和其他对象碰撞
            List<ActorInfo> actorList = stage.BattleMgr.GetOtherGroupActorList(info.GroupID);
            bool bCollide = false;
            for (int i_list_index = 0; i_list_index < actorList.Count; i_list_index++)
            {
                // The sweep moves the actor's radius along the path against each enemy's height
                // and radius; the first hit rejects this angle.
                bCollide = CollisionHelper.ScanCollide(
                   info.Position, ActorObj.AI.FaromPos, ActorObj.GetRadius(),
                   actorList[i_list_index].Position, actorList[i_list_index].Actor.GetHeight(), actorList[i_list_index].Actor.GetRadius());
                if (bCollide)
                {
                    break;
                }
            }

            if (bCollide)
            {
                continue;
            }
            // A result exactly at the world origin ends the search with false, and the remaining
            // angles are not tried.
            if (ActorObj.AI.FaromPos == Vector3.zero)
            {
                return false;
            }
            lastTime = time;
            return true;
        }
        return false;
    }
}

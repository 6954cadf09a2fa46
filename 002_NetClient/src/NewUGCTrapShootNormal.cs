/*
 * Runs turret behaviour on each update: picks the nearest actor in range as the target, turns the
 * rotation bone toward it on the horizontal plane, and fires the team skill once per interval. On
 * death, it removes itself from the defending headquarters' turret lists.
 */
using UnityEngine;

public class NewUGCTrapShootNormal : NewUGCTrap 
{
    /// <summary>
    /// Set only when the actor is a Turret; otherwise it stays null and aiming is skipped.
    /// </summary>
    private Transform __turrent_bone;
    /*--------------------------------------------------*/
    public NewUGCTrapShootNormal(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
        : base(_baseBuildingInfo, _group, _parent) 
    {
        //------
        if (actorCache is Turret)
        {
            __turrent_bone = (actorCache as Turret).rotationBone;
        }
        //---------------
        actorInfoCache.ActionCallBack_OnHurt.Add((_damge) =>
        {
            actorCache.Animator.Play("Hurt_2");
        },false);
    }
    //-----------
    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();

        CalculateTargets();

        // No target means no aiming and no shot, and the fire timer is left as it was.
        if(__range_actor.Count==0)
        {
            return;
        }
        //------
        float __nearest_sqrt = float.MaxValue;
        float _sqrt;
        //--------
        if (__range_actor.Count > 1)
        {
			for (int i = 0;i<__range_actor.Count;i++)
			{
                _sqrt = Vector3.SqrMagnitude(__range_actor[i].Position - Position);
                //--------
                if (_sqrt<__nearest_sqrt)
                {
                    __nearest_sqrt = _sqrt;
                    //------
                    actorCache.TargetActor = __range_actor[i].Actor;
                }
			}
        }
        else
        {
            actorCache.TargetActor = __range_actor[0].Actor;
        }
        //---------
        if(__turrent_bone!=null)
        {
            Vector3 _true_dirction = (actorCache.TargetActor.Position - actorCache.Position).normalized;
            // Zeroing y after normalising keeps the bone turning only around the vertical axis,
            // even for targets above or below it.
            _true_dirction.y = 0;
            __turrent_bone.forward = _true_dirction;
        }
        //------
        if(Time.time -__began_time < __interval)
        {
            // __began_time is reset only after a shot, so a turret that has waited longer than the
            // interval fires on the first update that has a target.
            return;
        }
        //--------
        int _team_skill_id = actorInfoCache.Refdata.TeamSkillId;
        //------
        ActorSkillInfo _skill_info = actorInfoCache.SkillMgr.GetSkillInfo(__hit_event.SkillId);
        //-----
        _skill_info.SetTargetPos(actorCache.TargetActor.Position);
        _skill_info.SetTarget(actorCache.TargetActor.transform);
        //-----------
        actorCache.DoTeamSkill();
        //------
        __began_time = Time.time;
    }
    //------------
    protected override void OnDeadHandler()
    {
        base.OnDeadHandler();
        //-----防止死了还在卡索引
        if (__battle_manager.defendHq.Turrents.Contains(this))
        {
            __battle_manager.defendHq.Turrents.Remove(this);
        }
        //-----------
        if (__battle_manager.defendHq.AttackTurret.Contains(this))
        {
            __battle_manager.defendHq.AttackTurret.Remove(this);
        }
    }
}

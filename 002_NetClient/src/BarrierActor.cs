/*
 * A stationary barrier actor with empty enable, init and update hooks, and a hit point that falls
 * back to its root. Its material is always from the Race_851 family. The death coroutine first
 * waits until no team skill is casting. It then runs the death hooks and removes the actor from
 * the battle at once. After two seconds and the dead animation it releases the follow camera and
 * fires the end callbacks. Unless the actor free-falls, it finally sinks the body below ground.
 */
using UnityEngine;
using System.Collections;

public class BarrierActor : Actor
{
    protected sealed override void OnEnable()
    {
        //do nothing
    }

    protected sealed override void OnInit()
    {
        //do nothing
    }


    protected sealed override void AddComponects()
    {
        base.AddComponects();

        animator = GetComponent<Animator>();
        attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(gameObject);
        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(gameObject);

        // With a non-empty name that matches no child, hitPos falls back to the root transform.
        // With an empty name it is left untouched.
        if (!string.IsNullOrEmpty(m_ActorPresentInfo.hitPos)) 
        {
            if (!string.IsNullOrEmpty(m_ActorPresentInfo.hitPos))
            {
                attackedDeal.hitPos = transform.Find(m_ActorPresentInfo.hitPos);
            }

            if (attackedDeal.hitPos == null)
                attackedDeal.hitPos = transform;
        }

    }

    protected sealed override void OnUpdate()
    {
    }


    protected sealed override void LateUpdate()
    {
    }

    public sealed override void SwitchMatByType(ActorMatType _matType, RefActor _refActor)
    {
        if (CurrentMatType == _matType)
        {
            return;
        }

        string mat;
        // Any other material type, all dead types included, gets the dead material.
        if (_matType == ActorMatType.UGCDefend || _matType == ActorMatType.InGame || _matType == ActorMatType.UGCAttack)
        {
            mat = "Race_851_Game";
        }
        else
        {
            mat = "Race_851_Dead";
        }

        if (BodyRender != null)        
        {
            BodyRender.material = LocalAssetMgr.Instance.Load_ActorMaterial(mat);
        }

        //update state info
        CurrentMatType = _matType;
    }

    #region Move and PathFinding
    protected sealed override bool SyncGroundHeight
    {
        get
        {
            return true;
        }
    }
    #endregion

    #region Dead
    protected sealed override IEnumerator DoDeadProcess()
    {
        while (TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            yield return null;
        }

        // A missing ActorData is only logged; Dead, OnDead and the battle removal still run.
        if (ActorData == null)
        {
            CatDebugger.Log(name + "的ActorInfo在死亡的时候已经为空");
        }
        else
        {
            ActorData.OnDead();
        }
        Dead();

        OnDead();

        DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr.DelActor(InstId);    ///<NOTE 此时战斗中宠物被移除，必须放在执行回调之后

        yield return new WaitForSeconds(2.0f);

        if (animation != null)
        {
            AnimatorStateInfo stateInfo = AnimatorStateInfo_BaseLayer;
            // Polls once per frame while the base layer state is tagged "Dead" and has not reached
            // 95% of its length.
            while (stateInfo.IsTag("Dead") && AnimatorStateInfo_BaseLayer.normalizedTime < 0.95f)
            {
                yield return null;
                stateInfo = AnimatorStateInfo_BaseLayer;
            }
        }

        // Stops the orbit camera from following a barrier that is about to sink.
        if (OrbitFollowCameraCtrl.Instance.traceTarget == transform)
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = null;
        }

        // The ground height is captured before DeadGroundHeight changes, so the sink is measured
        // from the living height.
        float originHeight = this.GroundHeight;
        DeadGroundHeight = true;

        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }

        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Call();
        }

        if (!IsFreeFallFromGround)
        {
            // do the sinking
            float fallingProgress = 0.01f;
            // Progress starts at 0.01 and grows by 0.01 every 0.05 s, lerping the height toward 6
            // units below its start. The loop ends once the body is more than 5 units down. That
            // needs progress of about 0.84, which is roughly 83 steps, or about 4 seconds.
            while (CatMathUtil.CompareTo(this.Position.y, originHeight - 5f) >= 0)
            {
                fallingProgress += 0.01f;
                float sinkHeight = Mathf.Lerp(originHeight, originHeight - 6f, fallingProgress);
                Position = new Vector3(this.Position.x, sinkHeight, this.Position.z);
                yield return new WaitForSeconds(0.05f);
            }

            // The dead ground-height flag is cleared only after the sink has finished.
            DeadGroundHeight = false;
        }

        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Clear();
        }
    }
    #endregion
}

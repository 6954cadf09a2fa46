/*
 * A stationary building actor whose move requests always fail, whose update hooks are empty and
 * whose ground height is always synced. AddComponects attaches pathfinding and hit handling and
 * looks up the hit point by name. SwitchMatByType maps the model id onto one of three material
 * families. The death coroutine lowers the dungeon fight count and runs the death hooks a frame
 * later. Two seconds after that it swaps to the dead material, fires the end callbacks and removes
 * the actor from the battle manager.
 */
using UnityEngine;
using System.Collections;

public class BarrackActor : Actor
{
    /// <summary>
    /// The prefab's defence parts whose effects play when the building is hit; set on the prefab.
    /// </summary>
    public ParticleSystem[] needPlayHitEffects;


    protected sealed override void OnInit()
    {
        //do nothing
    }


    protected sealed override void AddComponects()
    {
        base.AddComponects();

        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);
        BodyCollider = GetComponent<CapsuleCollider>();
        animator = GetComponent<Animator>();

        attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(transform);
        // hitPos stays unset when there is no present info or no name; if the name matches no
        // child, Transform.Find returns null.
        if (m_ActorPresentInfo != null && !string.IsNullOrEmpty(m_ActorPresentInfo.hitPos))
        {
            attackedDeal.hitPos = transform.Find(m_ActorPresentInfo.hitPos);
        }

    }

    protected sealed override void OnUpdate()
    {
    }


    protected sealed override void LateUpdate()
    {
    }


    protected sealed override bool SyncGroundHeight
    {
        get
        {
            return true;
        }
    }


    protected sealed override bool DoMove(Vector3 _motion, bool _force = false)
    {
        return false;
    }

    /// <summary>
    /// Model ids 800 and 801 share the 801 materials, 802 keeps its own, and every other id uses
    /// 851. For example, model 800 in Dead gets "Race_801_Dead", and model 900 in game gets
    /// "Race_851_Game". An unchanged type returns early, so the material is not reloaded.
    /// </summary>
    public sealed override void SwitchMatByType(ActorMatType _matType, RefActor _refActor)
    {
        if (CurrentMatType == _matType)
        {
            return;
        }


        int modeId = _refActor.ModelId;

        if (modeId == 800 || modeId == 801)
        {
            modeId = 801;
        }
        else if (modeId == 802)
        {
            modeId = 802;
        }
        else
        {
            modeId = 851;
        }

        string mat;
        if (_matType == ActorMatType.UGCDefendDead || _matType == ActorMatType.Dead || _matType == ActorMatType.UGCAttackDead)
        {
            mat = StringUtil.StringBuild("Race_", modeId, "_Dead");
        }
        else
        {
            mat = StringUtil.StringBuild("Race_", modeId, "_Game");
        }

        // CurrentMatType is updated even when there is no body renderer, so a later call with the
        // same type is skipped.
        if (BodyRender != null)
        {
            BodyRender.material = LocalAssetMgr.Instance.Load_ActorMaterial(mat);
        }

        //update state info
        CurrentMatType = _matType;
    }

    #region Dead


    /// <summary>
    /// The stage is cast with "as". FightNum is decremented only while it is positive, so it never
    /// goes below zero.
    /// </summary>
    protected sealed override IEnumerator DoDeadProcess()
    {
        DungeonStage stage = StageMgr.Instance.Stage as DungeonStage;
        if (stage.FightNum != null && stage.FightNum.Value > 0)
        {
            stage.FightNum.Value -= 1;
        }
        if (Controller != null)
        {
            Destroy(Controller);
        }

        yield return null;     //必须延后一帧执行见Kill()
        Dead();
        OnDead();
        ActorData.OnDead();
        // The dead material appears two seconds after the death hooks have run.
        yield return new WaitForSeconds(2.0f);
        SwitchMatByType(ActorMatType.Dead, ActorData.Refdata);
        DeadGroundHeight = true;

        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }

        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Call();
        }

        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.DelActor(InstId);    ///<NOTE 此时战斗中宠物被移除，必须放在执行回调之后

        // DeadGroundHeight was set before the callbacks. It stays set only for free-falling actors
        // and is cleared for the rest once the actor has left the battle.
        if (!IsFreeFallFromGround)
        {
            DeadGroundHeight = false;
        }

        // The callback list is emptied only after both the callbacks and the removal, so its
        // handlers are not run again by a later Call.
        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Clear();
        }
    }
    #endregion

    #region Gizmos
    /// <summary>
    /// Unity invokes this in the editor Scene view to draw the actor's stand position.
    /// </summary>
    void OnDrawGizmos()
    {
        ActorData.DrawStandPosition();
    }
    #endregion
}

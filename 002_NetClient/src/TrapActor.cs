/*
 * Provides a trap actor that skips the base actor's enable, init and per-frame work, points
 * incoming hits at a named child or at itself, and switches between a game material and a dead
 * material. It also runs its own death sequence. That sequence waits for any team skill cast to
 * end, marks the actor dead and removes it from the battle, lets the dead animation play out,
 * fires the end-of-death callbacks, then sinks the trap into the ground.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class TrapActor : Actor
{
    /// <summary>
    /// Like OnInit, OnUpdate and LateUpdate, this returns without calling base, and because it is
    /// sealed no subclass can restore the base work.
    /// </summary>
    protected sealed override void OnEnable()
    {
        return;
    }

    protected sealed override void OnInit()
    {
        return;
    }

    protected sealed override void AddComponects()
    {
        base.AddComponects();

        animator = GetComponent<Animator>();
        attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(gameObject);

        // hitPos is set only when a child name is given; a name that finds nothing falls back to
        // the trap's own transform.
        if (!string.IsNullOrEmpty(m_ActorPresentInfo.hitPos))
        {

            if (!string.IsNullOrEmpty(m_ActorPresentInfo.hitPos))
            {
                attackedDeal.hitPos = transform.Find(m_ActorPresentInfo.hitPos);
            }

            if (attackedDeal.hitPos == null)
            {
                attackedDeal.hitPos = transform;
            }
        }
    }

    protected sealed override void OnUpdate()
    {
        return;
    }

    protected sealed override void LateUpdate()
    {
        return;
    }

    public sealed override void SwitchMatByType(ActorMatType _matType, RefActor _refActor)
    {
        if (CurrentMatType == _matType)
        {
            return;
        }

        string strNewMatPath = "";

        // UGCDefend, InGame and UGCAttack share the game material; every other type gets the dead
        // one.
        if (_matType == ActorMatType.UGCDefend || _matType == ActorMatType.InGame || _matType == ActorMatType.UGCAttack)
        {
            strNewMatPath = "Race_851_Game";
        }
        else
        {
            strNewMatPath = "Race_851_Dead";
        }
        

        if (BodyRender != null)
        {
            BodyRender.material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(strNewMatPath);
        }

        // Stored even without a body renderer, so a repeat call with the same type returns early.
        CurrentMatType = _matType;
    }

    protected sealed override bool SyncGroundHeight
    {
        get
        {
            return true;
        }
    }

    protected sealed override IEnumerator DoDeadProcess()
    {
        while (true)
        {
            // Checked once per frame; the death steps start only when no team skill is casting,
            // run once, and end the loop with break.
            if (!TeamSkillManager.Instance.IsTeamSkillCasting)
            {
                ////【G036】如果actorinfo为空则报错
                if (ActorData == null)
                {
                    CatDebugger.Log(gameObject.name + "的ActorInfo在死亡的时候已经为空");
                }
                else
                {
                    ActorData.OnDead();
                }
                OnDead();
                //-------
                Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.DelActor(InstId);
                //---------------
                yield return new WaitForSeconds(2.0f);

                if (animation != null)
                {
                    AnimatorStateInfo _animtor_info;

                    _animtor_info = AnimatorStateInfo_BaseLayer;

                    while (_animtor_info.IsTag("Dead") && AnimatorStateInfo_BaseLayer.normalizedTime < 0.95f)
                    {
                        yield return null;

                        _animtor_info = AnimatorStateInfo_BaseLayer;
                    }
                }

                if (OrbitFollowCameraCtrl.Instance.traceTarget == this.transform)
                {
                    OrbitFollowCameraCtrl.Instance.traceTarget = null;
                }

                //变陷阱
                float _groundHeight = GroundHeight;

                DeadGroundHeight = true;
                //--------
                if (OnDeadProcessEnd != null)
                {
                    OnDeadProcessEnd();
                }
                //------------
                if (OnDeadProcessEndCallBack != null)
                {
                    OnDeadProcessEndCallBack.Call();
                }
                //-------
                #region  修改成变向下沉入地底--然后消失的表现逻辑
                if (!IsFreeFallFromGround)
                {
                    // Each 0.05 s step adds 0.01 to times, lowering the trap toward 6 below
                    // ground. It passes 5 below when times reaches 0.84, after 83 steps or about
                    // 4.2 s.
                    float times = 0.01f;

                    while (CatMathUtil.CompareTo(Position.y, _groundHeight - 5) >= 0)
                    {
                        times += 0.01f;

                        float ypooint = Mathf.Lerp(_groundHeight, _groundHeight - 6, times);
                        Position = new Vector3(Position.x, ypooint, Position.z);

                        yield return new WaitForSeconds(0.05f);
                    }

                    DeadGroundHeight = false;
                }
               
                #endregion
                //--------------
                if (OnDeadProcessEndCallBack != null)
                {
                    // Cleared after the sink, so the callbacks invoked above are dropped once the
                    // sequence ends.
                    OnDeadProcessEndCallBack.Clear();
                }

                break;
            }
            yield return null;
        }

        yield break;
    }
}

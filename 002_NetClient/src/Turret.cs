/*
 * Actor subclass for a defend-tower unit that turns through a rotation bone instead of its root
 * transform. Setup reads presentation data to locate the hit point, the rotation bone and the
 * parts that shake when hit, falling back to its own transform where a lookup finds nothing. The
 * death coroutine swaps to a dead material, raises the death events, waits, removes the actor from
 * battle and then fades and sinks the body unless it free-falls; OnReborn restores idle state,
 * collider and material values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PF;

public class Turret : Actor
{
    public Transform[] shakeParts;
    public Transform rotationBone;

    private GameObject m_GoCollider;        //黑影和粒子切换时，需要控制碰撞箱的Active

    /// <summary>
    /// Rest positions of the shake parts, captured when a shake starts and cleared once it
    /// completes.
    /// </summary>
    private List<Vector3> brokenPartsPos = new List<Vector3>();

    protected override void OnInit()
    {
        base.OnInit();

        // Set after base.OnInit, so it replaces any type assigned earlier.
        ActorType = EActorType.DefendTower;

        // The child named NewEmpty, if present, is the collider object that OnReborn switches back
        // on.
        Transform tranEmpty = transform.Find("NewEmpty");
        if (tranEmpty)
        {
            m_GoCollider = tranEmpty.gameObject;
        }
    }

    protected override void AddComponects()
    {
        base.AddComponects();
		
		//直接取，这里不用GetComponent，为了AddMissingComponent代码可配置化
		pathFindingAI = transform.AddMissingComponent<MovingObject>();
		attackedDeal = transform.AddMissingComponent<ActorAttackedDeal>();
		SFXEventHelperCache = transform.AddMissingComponent<SFXEventHelper>();
		animatorFSM = transform.AddMissingComponent<AnimatorFSM>();
		ai = transform.AddMissingComponent<ControledActorAI>();
		actionController = transform.AddMissingComponent<MobActCtrl>();
        if (m_ActorPresentInfo != null)
        {
            if (!string.IsNullOrEmpty(m_ActorPresentInfo.hitPos))
            {

                if (!string.IsNullOrEmpty(m_ActorPresentInfo.hitPos))
                {
                    // Only a named hit point is looked up; when that child is not found the
                    // turret's own transform is used.
                    attackedDeal.hitPos = transform.Find(m_ActorPresentInfo.hitPos);
                }
                if (attackedDeal.hitPos == null)
                {
                    attackedDeal.hitPos = transform;
                }
            }

            // When hasRotateBone is false rotationBone is not assigned here; if it stays null the
            // facing overrides below do nothing.
            if (m_ActorPresentInfo.hasRotateBone)
            {
                if (!string.IsNullOrEmpty(m_ActorPresentInfo.rotateBoneName))
                {
                    rotationBone = transform.Find(m_ActorPresentInfo.rotateBoneName);
                }
                if (rotationBone == null)
                {
                    rotationBone = transform;
                }
            }

            if (m_ActorPresentInfo.hasShakePart)
            {
                // The array matches the configured length; entries with an empty name stay null.
                shakeParts = new Transform[m_ActorPresentInfo.shakeParts.Length];
                for (int i = 0; i < m_ActorPresentInfo.shakeParts.Length; i++)
                {
                    if (!string.IsNullOrEmpty(m_ActorPresentInfo.shakeParts[i]))
                    {
                        shakeParts[i] = transform.Find(m_ActorPresentInfo.shakeParts[i]);
                    }
                }
            }
        }
    }
    
    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    sealed protected override void SwitchMat(string _part1, string _part2, bool _needInstantiate, RefActor _refData = null)
    {
        base.SwitchMat(_part1, _part2, _needInstantiate, _refData);

        // After the base switch, applies the in-game body material named from the first part and
        // the suffix Game.
        var matNameBody = string.Format(__actorMat, _part1, "Game");
        //改造的时候，把这个地方的判断置空了，所以在这里加上判断
        if (BodyRender)
        {
            var bodyMat = Singleton<MaterialFactory>.Instance.Get(matNameBody);
            BodyRender.material = bodyMat;
        }
    }

    public override float GetRadius()
    {
        // In UGC mode the radius is fixed at 2 whatever the base value is.
        if ((Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode))
        {
            return 2f;
        }
        return base.GetRadius();
    }

    public override void FaceDirection(Vector3 direction)
    {
        // Only the bone turns; the root transform keeps its orientation.
        if (rotationBone != null)
        {
            rotationBone.forward = direction;
        }
    }
    public override void OnReborn()
    {
        base.OnReborn();

        // Returns the turret to idle and normal body state, clearing any pending attacked state
        // left from death.
        NextBaseLayerAction = BaseActionObj.IdleState;
        this.animator.Play(Idle_StateName);

        this.SetActorState(EActorBodyState.Normal, true);
        this.attackedDeal.NextAtkDealState = EActorBodyState.None;

        // 无对象
        if ((bool)m_GoCollider)
        {
            m_GoCollider.SetActive(true);
        }

        if ((BodyRender))
        {
            // The death process lowers this property from 2 towards 0; rebirth sets it to 3.
            this.BodyRender.material.SetFloat(__dissolvePropertyId, 3f);
        }
    }


    public void RandomShake()
    {
        // Stopping by name first makes repeated hits restart the shake instead of running several
        // shake coroutines at once.
        StopCoroutine("StartShake");
        StartCoroutine("StartShake", 0.3f);
    }

    /// <summary>
    /// The shake lasts four frames: two frames offset along negative local x by up to 0.5, two
    /// frames by up to 0.25, then back to rest. Random.value lies between 0 and 1, so the first
    /// offset falls between 0 and minus 0.5.
    /// </summary>
    private IEnumerator StartShake(float _duration)
    {
        if (shakeParts != null)
        {
            Vector3[] prevPostion = new Vector3[shakeParts.Length];

            // Rest positions are kept until a shake completes, so a restarted shake reuses them.
            if (brokenPartsPos.Count != prevPostion.Length)
            {
                brokenPartsPos.Clear();
                for (int i = 0; i < prevPostion.Length; i++)
                {
                    brokenPartsPos.Add(shakeParts[i].localPosition);
                }
            }

            for (int i = 0; i < prevPostion.Length; i++)
            {
                prevPostion[i] = brokenPartsPos[i];
            }

            for (int i = 0; i < shakeParts.Length; i++)
            {                
                shakeParts[i].localPosition = prevPostion[i] + new Vector3(Random.value / 2 * (-1), 0, 0);
            }

            yield return null;
            yield return null;

            for (int i = 0; i < shakeParts.Length; i++)
            {
                shakeParts[i].localPosition = prevPostion[i] + new Vector3(Random.value / 4 * (-1), 0, 0);
            }

            yield return null;
            yield return null;

            for (int i = 0; i < shakeParts.Length; i++)
            {
                shakeParts[i].localPosition = prevPostion[i];
            }
            // Emptying the list makes the next shake read the parts' positions afresh.
            brokenPartsPos.Clear();
        }
    }

    // JIRA 1098 专属特殊处理
    public override void FaceDirectionImmediately(float rot)
    {
        if (rotationBone != null)
        {
            // Sets yaw only; pitch and roll become zero.
            rotationBone.rotation = Quaternion.Euler(0, rot, 0);
        }
    }
    public override void FaceDirectionImmediately(Vector3 direction)
    {
        if (rotationBone != null)
        {
            rotationBone.forward = direction;
        }
    }


    protected override IEnumerator DoDeadProcess()
    {
        DungeonStage curStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // The fight counter drops by one per death and never below zero.
        if (curStage.FightNum != null && curStage.FightNum.Value > 0)
        {
            curStage.FightNum.Value -= 1;
        }
        if (Controller != null)
        {
            Controller.enabled = false;
        }

        // One frame passes before the rotation component is disabled and the dead material
        // applied.
        yield return null;


        RotateXYZ mobRotation = transform.GetComponent<RotateXYZ>();
        if (mobRotation != null)
        {
            mobRotation.enabled = false;
        }
        var matNameBody = string.Format(__actorMat, ActorData.Refdata.ModelId, "Dead");

        if (BodyRender)
        {
            var bodyMat = Singleton<MaterialFactory>.Instance.Get(matNameBody);
            BodyRender.material = bodyMat;
        }

        Dead();
        OnDead();
        ActorData.OnDead(); // ActorInfo Event

        // The body stays in place for three seconds before the end callbacks run and it leaves the
        // battle.
        yield return new WaitForSeconds(3.0f);

        this.DeadGroundHeight = true;

        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }

        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Call();
        }

        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.DelActor(InstId);

        float timer = 2f;

        //生成自由落体
        if (IsFreeFallFromGround)
        {
            // A free-falling turret stops here, so DeadGroundHeight stays true and the callback is
            // not cleared.
            yield break;
        }

        //黑影翻出
        while (timer > 0)
        {
            // Over about two seconds the dissolve value falls from 2 to 0 or slightly below;
            // during the last second the body also sinks by the frame time each frame, about one
            // unit in total.
            timer -= Time.deltaTime;

            if (BodyRender)
                BodyRender.material.SetFloat(__dissolvePropertyId, timer);

            if (timer < 1)
            {
                float _posY = this.Position.y - (Time.deltaTime);
                this.Position = new Vector3(this.Position.x, _posY, this.Position.z);
            }
            yield return null;
        }

        this.DeadGroundHeight = false;

        // 清理回调
        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Clear();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (shakeParts != null)
        {
            for (int i = 0; i < shakeParts.Length; i++)
            {
                // Drops the references to the shake parts when the component is destroyed.
                shakeParts[i] = null;
            }
            shakeParts = null;
        }
    }
}

/*
 * Runs a goblin that flees after being hit and later vanishes. Initialize hooks
 * StartEscapeDisppear to hurt events; each hit restarts a run of m_RunInternal seconds, and the
 * first hit starts the total appearance timer. OnUpdate drives the flee states, and LateUpdate
 * turns the running goblin off walls. When the total time runs out, a vanish animation plays, and
 * its end in AnimationEnd kills the goblin. DoDeadProcess then takes one of two paths, depending
 * on whether the goblin was killed or timed out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 海盗哥布林类，负责处理哥布林相关的逻辑
/// </summary>
public class PirateGoblin : Mob
{
    #region Property

    /// <summary>
    /// 哥布林的配置数据
    /// </summary>
    private RefExtraStoreHouse _refDataExtraStoreHouse;


    #region Controller Of Logic

    /// <summary>
    /// 开始四处逃跑的开关，初始为关闭状态，哥布林被玩家攻击之后开启
    /// </summary>
    bool m_StartEscapeDisppear = false;

    /// <summary>
    /// 哥布林的总出现时间
    /// </summary>
    float m_AppearTotalTime;

    /// <summary>
    /// 哥布林当前的逃跑时间计算开始时间
    /// </summary>
    float m_CalculateRunStartTime;

    /// <summary>
    /// 哥布林的总出现时间计算开始时间
    /// </summary>
    float m_CalculateAppearStartTime;

    /// <summary>
    /// 是否第一次受击
    /// </summary>
    bool m_FirstHurted;

    /// <summary>
    /// 最后消失时是否死亡，用于区分死亡后和超时消失
    /// </summary>
    bool m_DisappearToDead;

    /// <summary>
    /// 0为活着,1为奔跑,2为消失.
    /// </summary>
    int m_AliveStats;

    #endregion

    int m_RunStats;

    /// <summary>
    /// 跑动移动的时间首先设定为5秒
    /// </summary>
    float m_RunInternal = 5.0f;

    /// <summary>
    /// 是否播放了接近时候的特效
    /// </summary>
    bool m_IsPlayCloseEffect;

    /// <summary>
    /// 当自己离玩家距离小于这个距离时播放接近特效
    /// </summary>
    float m_RemindSqrtDis;

    #endregion

    /// <summary>
    /// 通过初始化数据初始化LevelChallenge海盗哥布林
    /// </summary>
    public void Initialize(RefExtraStoreHouse refData)
    {
        _refDataExtraStoreHouse = refData;

        m_FirstHurted = false;
        m_DisappearToDead = false;

        //数据初始化，设置出现时间
        m_AppearTotalTime = refData.runTime;

        //预留监听逃跑的时间
        ActorData.ActionCallBack_OnHurt.Add(StartEscapeDisppear, false);

        //播放接近特效初始化
        m_IsPlayCloseEffect = false;
        // The range is squared once so OnUpdate can compare it with SqrMagnitude, so 4 becomes 16.
        // If the lookup yields 0, no squared distance is below it and the close effect never
        // plays.
        m_RemindSqrtDis = RefGeneral.GetFloatValue("storehouseRemindRange", 0);
        m_RemindSqrtDis *= m_RemindSqrtDis;
    }

    /// <summary>
    /// 海盗哥布林受击开始表演逃逸过程
    /// </summary>
    /// <param name="value">受到的伤害值</param>
    private void StartEscapeDisppear(int value)
    {
        if (!m_StartEscapeDisppear)
        {
            //开始远离主角的移动前，先背向主角
            Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (hero != null)
            {
                // The goblin turns away from the hero only on the hit that starts a run; later
                // hits during that run keep its current direction.
                Vector3 waitDir = (Position - hero.Position).normalized;
                FaceDirectionImmediately(waitDir);

                CatDebugger.Log("被攻击了设置了哥布林的方向: {0}", waitDir);
            }
            m_StartEscapeDisppear = true;
        }

        // Every hit resets the run timer and puts the state back to 0, so repeated hits extend the
        // flight and restart a run that had already ended. Hits at 12 s and 14 s make the goblin
        // stand after 19 s.
        m_CalculateRunStartTime = Time.time;

        //第一次受击时开始计算哥布林的出现时间
        if (!m_FirstHurted)
        {
            m_CalculateAppearStartTime = Time.time;
            m_FirstHurted = true;
        }

        //重置计算时间，0为活着,1为奔跑，2为消失
        m_AliveStats = 0;
    }

    /// <summary>
    /// 监听哥布林消失动态动画完毕的消息回调，动画名字为Skill_2011
    /// </summary>
    protected override void AnimationEnd(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        base.AnimationEnd(_layer, _enterStateInfo, _exitStateInfo);

        // Any state tagged Skill ends the goblin here, not only Skill_2011; it is moved to the
        // hide position and killed through its own data.
        if (_exitStateInfo.IsTag("Skill"))
        {
            CatDebugger.Log("哥布林消失表演已经结束.");
            //动画表演结束之后即可消除.
            Position = Constant.SPECIAL_POSITION_FOR_HIDE;
            ActorData.DeadBySelf();
        }
    }

    /// <summary>
    /// 临时的状态切换以控制哥布林出现和消失
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (ActorData == null || ActorData.IsDead())
        {
            return;
        }

        if (m_AliveStats == 2)
        {
            return;
        }

        //组合技释放中则停止状态切换.
        if (TeamSkillManager.Instance != null && TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            // While a team skill is casting, nothing below runs. The timers use Time.time and keep
            // counting, so an expired run or appearance time takes effect on the first frame after
            // the cast.
            return;
        }

        //播放接近时候的特效
        if (!m_IsPlayCloseEffect)
        {
            Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (hero != null)
            {
                float sqrDis = Vector3.SqrMagnitude(hero.Position - Position);
                if (sqrDis < m_RemindSqrtDis)
                {
                    Singleton<SFXPlay>.Instance.PlayUIEffect(SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.gameObject, 
						"E_UI_Goblin_01", 1.0f, false, WindowType.Flag, 0);
                    m_IsPlayCloseEffect = true;
                }
            }
        }

        // With runTime 30 and a first hit at 10 s, the vanish starts after 40 s whatever later
        // hits occur; state 2 then makes every following OnUpdate return early.
        if (m_FirstHurted && Time.time - m_CalculateAppearStartTime > m_AppearTotalTime)
        {
            //如果出现时间超过总时间则死亡
            m_DisappearToDead = true;
            DeadGroundHeight = true;
            IsProtecting = true;
            m_AliveStats = 2;
            Animator.Play("Skill_2011");
            CatDebugger.Log("哥布林的出现总时间已到.");
            return;
        }

        if (m_AliveStats == 0)
        {
            //做逃跑动作的时候是不接受AI控制的
            if (AI.enabled)
            {
                // AI is switched off on every state-0 frame, even before the first hit.
                EnableAIControl(false);
            }

            if (!m_StartEscapeDisppear)
            {
                return;
            }

            // Once m_RunInternal seconds have passed since the last hit, the goblin stands and
            // enters state 1. Clearing the escape flag makes the next hit turn it away from the
            // hero again.
            if (Time.time - m_CalculateRunStartTime > m_RunInternal)
            {
                PushAct(ActionCmd.Stand());
                RefreshAct();
                m_AliveStats = 1;
                m_StartEscapeDisppear = false;
                CatDebugger.Log("哥布林的跑动时间已到.");
                return;
            }

            MoveSpeed = RunSpeed;

            // Until then a run-forward command is pushed each frame at RunSpeed, in whatever
            // direction the goblin faces, which LateUpdate may reflect.
            PushAct(ActionCmd.RunForward());
            RefreshAct();
        }
    }

    /// <summary>
    /// 每帧检查碰撞墙壁的特例用于控制折反射,且只在跑步时候进行折反射处理
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();

        //跑步的时候处理折反射以碰撞到墙的问题
        if (AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Move))
        {
            // The sphere slightly larger than the body detects a nearby wall, and the ray along
            // the facing direction supplies the wall normal. A wall the ray misses causes no turn.
            // Running along (1,0,0) into a wall with normal (-1,0,0) reflects to (-1,0,0).
            Collider[] collis = Physics.OverlapSphere(Position, GetRadius() + 0.15f, Layer.WallLayerMask);
            if (collis.Length > 0)
            {
                RaycastHit hit;
                if (Physics.Raycast(Position, Direction, out hit, 50.0f, Layer.WallLayerMask))
                {
                    Vector3 dir = Vector3.Reflect(Direction, hit.normal);
                    //去掉y方向.
                    dir.y = 0;
                    FaceDirectionImmediately(dir);
                    CatDebugger.Log("哥布林撞到墙了,折射方向~~~~~~~~");
                }
            }
        }
    }

    /// <summary>
    /// 海盗哥布林的死亡表演重写基类的死亡方法，
    /// </summary>
    protected override IEnumerator DoDeadProcess()
    {

        // A goblin killed before time ran out records its id and, in LevelChallenge, drops its
        // items before the base death process runs. The time-out path below does its own cleanup
        // without recording anything or dropping items.
        if (!m_DisappearToDead)
        {
            //保存至表现累计记录中
            Singleton<StageInfoMgr>.Instance.KilledPirateGoblin.Add(_refDataExtraStoreHouse.id);

            CatDebugger.Log("已经杀死盗宝哥布林 : {0} , 提交至记录中", _refDataExtraStoreHouse.id);

            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
            {
                // 抛出物品
                for (int i = 0; i < _refDataExtraStoreHouse.itemId.Count; ++i )
                {
                    // itemId and itemNum are read with the same index, so itemNum needs at least
                    // as many entries as itemId; items drop from half the goblin's height.
                    Vector3 thisPos = Position;
                    //死亡时候给以掉落
                    ItemDropManager.DropItem(new Vector3(thisPos.x, 
                        Position.y + GetHeight() / 2.0f, thisPos.z),
                        _refDataExtraStoreHouse.itemId[i],
                        _refDataExtraStoreHouse.itemNum[i],
                        2.0f,
                        0.5f);
                }

                // 死亡时播放声音
                Singleton<SFXPlay>.Instance.Play(MountPoint.gameObject, "E_Death_Boom_1", 1.0f, true);
            }

            yield return StartCoroutine(base.DoDeadProcess());
            yield break;
        }

        if (ActorData == null)
        {
            CatDebugger.Log(name + "的ActorInfo在死亡的时候已经为空");
        }
        else
        {
            ActorData.OnDead();
        }

        DungeonMgr mag = Singleton<DungeonMgr>.Instance;
        mag.GetCurrentDungeonStage().BattleMgr.DelActor(InstId);

        OnDead();

        DeadBubble();

        // A deadAnimDuration of 1500 waits 1.5 seconds; missing data waits 0.
        float count = ActorData != null ? ActorData.Refdata.deadAnimDuration / 1000f : 0f;
        //等待死亡动画时间
        yield return new WaitForSeconds(count);

        if (ActorData != null)
            SwitchMatByType(ActorMatType.Dead, ActorData.Refdata);

        float delayHeight = GroundHeight;
        DeadGroundHeight = true;

        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }

        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Call();
        }

        HideBubble();

        float g_DissoveTime = 3;
        float timeBarWidth = ActorRadius * 2;

        // The dissolve value falls from 3 at 1.5 per second, so it lasts about 2 seconds. If HP
        // rises above 0 it stops early and skips the reset below.
        while (g_DissoveTime > 0)
        {
            g_DissoveTime -= Time.deltaTime * 1.5f;

            // 死亡溶解
            if (BodyRender != null)
            {
                BodyRender.material.SetFloat(__dissolvePropertyId, g_DissoveTime);
            }

            if (WeaponRender != null)
            {
                WeaponRender.material.SetFloat(__dissolvePropertyId, g_DissoveTime);
            }

            //如果已被复活，则取消死亡的表演
            if (ActorData != null && ActorData.Properties.Hp.Value > 0)
            {
                yield break;
            }

            yield return null;
        }

        DeadGroundHeight = false;

        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Clear();
        }

        // After the dissolve, the actor is reset to idle and normal body state, and its Animator
        // and Controller are disabled.
        NextBaseLayerAction = BaseActionObj.IdleState;
        animator.Play(Idle_StateName);
        SetActorState(EActorBodyState.Normal);
        attackedDeal.NextAtkDealState = EActorBodyState.None;


        if (animatorFSM != null)
        {
            animatorFSM.Clear();
        }

        if (Animator != null)
        {
            Animator.enabled = false;
        }

        if (Controller != null)
        {
            Controller.enabled = false;
        }
    }
}

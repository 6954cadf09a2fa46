/*
 * Runs an escort stage. Initialize marks the destination and highlights the protected actor. From
 * the third second on, each frame checks for failure, the time limit, and health and distance
 * warnings. When the stage allows fighting and an enemy is within the target's alert range, the
 * target's AI takes over; otherwise AI is turned off and the target is steered by pathfinding
 * toward the destination. The stage passes once the target arrives while no monsters remain, and
 * every outcome sets isOver so Update stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProtectModeController : MonoBehaviour
{
    private bool __isInitialized = false;
    private bool isOver = false;
    private float delayTime = 3;
    private ActorInfo __protect_target;
    private bool __can_attack;
    private Vector3 __destination_pos;
    private StageData StageData;
    private float curTime = 0;
    private float __alertRange;
    /// <summary>
    /// Health thresholds still to announce; each one is removed once announced, so every warning
    /// fires at most once.
    /// </summary>
    private List<float> hpTipValue = new List<float>() { 0.5f, 0.3f, 0.1f };
    private float minHpValue = 1;
    /// <summary>
    /// Starts at 3 so the first low-health or distance warning fires at once; both warnings share
    /// this timer and subtract 3 per message.
    /// </summary>
    private float tipInterval = 3;

    private EffectCtrl effect_dest, effect_hero;
    private Actor mainHero;

    void Start()
    {
    }

    public void Initialize(ActorInfo _protect_target, StageData _stageData)
    {
        __protect_target = _protect_target;
        __can_attack = _stageData.IsCanAttack;
        __destination_pos = _stageData.Destination;
        // The config stores the range scaled by 10000, so 50000 gives 5 units.
        __alertRange = __protect_target.Refdata.AlertRange_f / 10000f;
        this.__isInitialized = true;
        this.StageData = _stageData;
        this.isOver = false;
        effect_dest = Singleton<SFXPlay>.Instance.PlayInPos(__destination_pos, "E_Destination_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("Yancai", 1);
        effect_hero = Singleton<SFXPlay>.Instance.Play(__protect_target.Actor.gameObject, "E_EscortTarget_1", 1, true);
    }

    void Update()
    {
        // Timers do not advance while there is no main hero, so the delay and the limit only count
        // time with one present.
        if (!this.__isInitialized || this.isOver || Singleton<PlayerMgr>.Instance.GetMainHero() == null)
            return;
        mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        this.curTime += Time.deltaTime;
        if (curTime >= delayTime)
        {
            //失败判断
            if (__protect_target == null || __protect_target.IsDead())
            {
                // The coroutine shows the failure tip and sends DungeonFail later; isOver keeps
                // Update from starting it twice.
                StartCoroutine(WaitingAndSendMsg());
                this.isOver = true;
                return;
            }

            //时间超时
            if (StageData.OverTime > 0 && curTime >= StageData.OverTime)
            {
                //保卫时间超时判断
                MsgSender.SendMsg(SendType.DungeonFail);
                this.isOver = true;
                return;
            }

            //判断hp提示
            float val = (float)__protect_target.Properties.Hp.Value / (float)__protect_target.Properties.MaxHp.Value;
            // Only a new lowest ratio is checked, and only the first threshold reached is
            // announced per drop. For example, falling from 0.6 to 0.25 announces 50, and the 30
            // tip waits for a further drop below 0.25.
            if (val < minHpValue)
            {
                minHpValue = val;
                for (int i = 0; i < hpTipValue.Count; i++)
                {
                    if (minHpValue <= hpTipValue[i])
                    {
                        MsgSender.SendMsg(SendType.DungeonStageMessageTip, string.Format(GameMessage.GetLang("StageTips03"), GameMessage.GetLang(__protect_target.Refdata.Name), (int)(hpTipValue[i] * 100)));
                        this.hpTipValue.Remove(hpTipValue[i]);
                        break;
                    }
                }
            }
            // Below 10% health the warning repeats every 3 seconds for as long as health stays
            // that low.
            if (val < 0.1f)
            {
                tipInterval += Time.deltaTime;
                if (tipInterval >= 3)
                {
                    MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("TargetLowHpTips"));
                    tipInterval -= 3;
                }
            }

            //距离过远提示
            Vector2 heroPos = new Vector2(__protect_target.Position.x, __protect_target.Position.z),
            mainHeroPos = new Vector2(mainHero.Position.x, mainHero.Position.z);
            float distance = Vector2.Distance(heroPos, mainHeroPos);
            // Distance is measured in the ground plane between the target and the main hero;
            // beyond 20 units the shared timer paces the warning.
            if (distance > 20)
            {
                tipInterval += Time.deltaTime;
                if (tipInterval >= 3)
                {
                    MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("FarFromTargetTips"));
                    tipInterval -= 3;
                }
            }

            if (__can_attack)
            {
                //攻击范围内发现敌人
                List<ActorInfo> otherInfoList = DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr.GetOtherGroupActorList(__protect_target.GroupID);
                bool isCatchNotice = false;
                for (int i = 0; i < otherInfoList.Count; i++)
                {
                    ActorInfo enemy = otherInfoList[i];
                    Vector2 epos = new Vector2(enemy.Position.x, enemy.Position.z);
                    float distanceEnemy = Vector2.Distance(epos, heroPos);
                    if (distanceEnemy < this.__alertRange)
                    {
                        isCatchNotice = true;
                        break;
                    }
                }
                if (isCatchNotice)
                {
                    // Stops current movement before handing control to AI; returning here skips
                    // the escort and the success check for this frame.
                    if (!__protect_target.Actor.AI.enabled)
                    {
                        __protect_target.PushAct(ActionCmd.Stand());
                        __protect_target.Actor.EnableAIControl(true);
                    }
                    return;
                }

            }

            //AI关闭
            if (__protect_target.Actor.AI.enabled)
            {
                __protect_target.Actor.EnableAIControl(false);
            }

            // Pathfinding and normal speed are switched on once, while the tracking command is
            // pushed again every frame.
            if (!__protect_target.Actor.UsePathFinding)
            {
                __protect_target.Actor.UsePathFinding = true;
                __protect_target.Actor.NormalizeSpeed = 1f;
            }
            __protect_target.PushAct(ActionCmd.TrackingPosition(this.__destination_pos));
            Vector2 destPos = new Vector2(__destination_pos.x, __destination_pos.z);
            distance = Vector2.Distance(heroPos, destPos);

            //成功结算判定
            if (distance <= __protect_target.Actor.GetRadius() * 3 && DungeonMgr.Instance.GetCurrentDungeonStage().CurProgressMgr.GetMonsterCount() == 0 && !TeamSkillManager.Instance.IsTeamSkillCasting)
            {
                __protect_target.PushAct(ActionCmd.Stand());
                __protect_target.PushAct(ActionCmd.Victory());
                Singleton<SFXPlay>.Instance.Play(__protect_target.Actor.gameObject, "Yancai");

                MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("StageTips02"));
                MsgSender.SendMsg(SendType.DungeonPass);
                if (effect_dest != null)
                    effect_dest.Destroy();
                if (effect_hero != null)
                    effect_hero.Destroy();
                if (__protect_target.Actor.LifeBar != null)
                    __protect_target.Actor.LifeBar.Recycle();
                isOver = true;
                return;
            }
        }
    }

    /// <summary>
    /// Waits 2 seconds after the tip, then keeps waiting while a team skill is casting before
    /// reporting failure.
    /// </summary>
    IEnumerator WaitingAndSendMsg()
    {
        MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("StageTips01"));
        yield return new WaitForSeconds(2f);
        while (TeamSkillManager.Instance.IsTeamSkillCasting)
            yield return null;
        MsgSender.SendMsg(SendType.DungeonFail);
    }

    void OnDestroy()
    {
        // Stopping coroutines here keeps a pending failure message from being sent after the
        // controller is gone.
        StopAllCoroutines();
        __protect_target = null;
        mainHero = null;
    }
}

/*
 * A mob that ignores every hit reaction and keeps its AI switched off. On death it records its
 * store-house id, drops that entry's items in level-challenge dungeons, and fades out by
 * dissolving its materials. Initialize must be called before death, because the death process
 * reads the store-house data.
 */
using UnityEngine;
using System.Collections;

public class ChestMob : Mob
{
    private RefExtraStoreHouse _refDataExtraStoreHouse;

    private float m_AppearTotalTime;

    private float m_CalculateRunStartTime;

    private float m_CalculateAppearStartTime;

    private float m_RunInternal = 5;

    private bool m_FirstHurted;

    private bool m_DisappearToDead;

    protected override void LateUpdate()
    {
        // Runs after base.LateUpdate, so any AI the base update turned on is switched off again
        // each frame.
        base.LateUpdate();

        if (AI.enabled)
        {
            EnableAIControl(false);
        }
    }

    public void Initialize(RefExtraStoreHouse refData)
    {
        _refDataExtraStoreHouse = refData;
    }
    // 死亡流程
    protected override IEnumerator DoDeadProcess()
    {
        // The id is recorded in every dungeon type; only the drops and the explosion effect depend
        // on the level-challenge check.
        Singleton<StageInfoMgr>.Instance.KilledPirateGoblin.Add(_refDataExtraStoreHouse.id);
        CatDebugger.Log("已经打开宝箱 : {0} , 提交至记录中", _refDataExtraStoreHouse.id);

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            for (int i = 0; i < _refDataExtraStoreHouse.itemId.Count; i++)
            {
                Vector3 v = Position;
                // Items spawn half the actor height above its position. Drop i pairs itemId[i]
                // with itemNum[i].
                ItemDropManager.DropItem(new Vector3(v.x, Position.y + this.GetHeight() / 2, v.z), _refDataExtraStoreHouse.itemId[i],
                                        _refDataExtraStoreHouse.itemNum[i], 2f);
            }
            Singleton<SFXPlay>.Instance.Play(MountPoint.gameObject, "E_Death_Boom_1", 1.0f);
        }

        Dead();
        if (ActorData == null)
        {
            CatDebugger.Log(name + "的ActorInfo在死亡的时候已经为空");
        }
        else
        {
            ActorData.OnDead();
        }
        // The actor is removed from the battle before the death-animation wait begins.
        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.DelActor(InstId);
        OnDead();
        DeadBubble();

        // 等待死亡动画播完
        if (ActorData != null)
            yield return new WaitForSeconds(ActorData.Refdata.deadAnimDuration / 1000f); // 不同的模型死亡动画是不一样的
        // 材质变透动画
        if (ActorData != null)
            SwitchMatByType(ActorMatType.Dead, ActorData.Refdata);
        float groundHeight = GroundHeight;
        DeadGroundHeight = true;
        if (OnDeadProcessEnd != null) OnDeadProcessEnd.Invoke();
        if (OnDeadProcessEndCallBack != null)
            OnDeadProcessEndCallBack.Call();

        HideBubble();
        // The dissolve starts at 3 and falls by 1.5 per second, so it lasts about two seconds. At
        // 60 fps each frame subtracts 0.025, which reaches zero after 120 frames.
        float dissolveValue = 3f; // 特效溶解
        float scale = ActorRadius * 2f;
        while (dissolveValue > 0)
        {
            dissolveValue -= Time.deltaTime * 1.5f;
            if (BodyRender != null)
            {
                BodyRender.material.SetFloat(__dissolvePropertyId, dissolveValue);
            }

            if (WeaponRender != null)
            {
                WeaponRender.material.SetFloat(__dissolvePropertyId, dissolveValue);
            }
            // If the actor has HP again, the coroutine stops here and skips the state reset below.
            if (ActorData != null && ActorData.Properties.Hp.Value > 0)
            {
                yield break;
            }
            yield return null;
        }

        // After the dissolve, the ground-height flag and callbacks are cleared, idle and normal
        // state are set, and the animator and controller are disabled.
        DeadGroundHeight = false;
        if (OnDeadProcessEndCallBack != null)
            OnDeadProcessEndCallBack.Clear();
        NextBaseLayerAction = BaseActionObj.IdleState;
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

    /// <summary>
    /// From here to the end, every hit-reaction override returns false. Down, fly, juggle, black
    /// hole, knockback, lie and hurt therefore never take effect on the chest.
    /// </summary>
    public override bool AttackedDown()
    {
        return false;
    }

    public override bool AttackedFly()
    {
        return false;
    }

    public override bool AttackedJuggle()
    {
        return false;
    }

    public override bool AttackedJuggleDown()
    {
        return false;
    }

    public override bool AttackedJuggleGround()
    {
        return false;
    }

    public override bool AttackedRestartJuggleDown()
    {
        return false;
    }

    public override bool BlackHole()
    {
        return false;
    }

    public override bool knockBack(float _normalTime = -1f)
    {
        return false;
    }

    public override bool Lie(bool _now = true)
    {
        return false;
    }

    public override bool Hurt()
    {
        return false;
    }

    public override bool LieHurt()
    {
        return false;
    }
}

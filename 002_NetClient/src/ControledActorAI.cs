/*
 * Runs an actor's AI through a controller tree loaded from reference data. The controller is built
 * on start from the actor data's AI key, and an empty controller is used when loading returns
 * nothing. Each AI trigger, set to a 0.3 interval, runs the controller while the actor is alive.
 */
using UnityEngine;

public class ControledActorAI : ActorAI
{
    public AIAction_Controller AiCtrl;

    protected override void OnInit()
    {
        base.OnInit();
        TrrigerInterval = 0.3f;
    }

    protected override void OnStart()
    {
        base.OnStart();
        InitAICtrl();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Player-type actors have their normalized speed set back to 1 every time they are
        // enabled.
        if (ActorData != null && ActorData.ActorType == EActorType.Player)
        {
            ActorData.Actor.NormalizeSpeed = 1f;
        }
    }

    void OnDestroy()
    {
        if (AiCtrl != null)
        {
            AiCtrl = null;
        }
    }

    //关卡编辑器载入预制物才需要动态生成AI控制。若为已有无需该操作。
    //游戏Gameplay中的Actor物体，直接通过Actor类在Inspector里的Ai Ref配置关联该ActorAi。
    public virtual void InitAICtrl()
    {
        if (AiCtrl == null && ActorData != null)
        {
            RefAI refAI = RefAI.GetRefData(ActorData.Refdata.AiKey);
            AiCtrl = AIAction_Controller.LoadFromCostomRefData(Actor, refAI);

            if (AiCtrl == null)
            {
                // The empty controller keeps DoAction from trying to reload on every trigger.
                AiCtrl = new AIAction_Controller();
            }
        }
    }

    void DoAction()
    {
        if (AiCtrl != null)
        {
            AiCtrl.ExecuteAction(ActorData);
        }
        else
        {
            InitAICtrl(); // 数据设置错误，重新加载一次
        }
    }

    /// <summary>
    /// Unlike the trigger path, this runs the controller without a death check.
    /// </summary>
    protected void OnDeadEvent()
    {
        DoAction();
    }

    protected override void OnAITrriger(float deltaTime)
    {
        if (ActorData != null && !ActorData.IsDead())
        {
            DoAction();
        }
    }
}

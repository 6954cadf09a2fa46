/*
 * Runs an actor's entrance performance. On entry it turns AI off and shows the model. For the
 * Special show type it walks the actor from its spawn point to PositionAfterBorn over the
 * reference ShowAnimationMoveTime. ShowComplete turns true when the skill end event arrives. On
 * exit it clears IsNeedShow and sets up the life bar unless a boss show is running. It then hands
 * control back to AI for actors other than the main hero, except in AsyncBattle or when the actor
 * has a Cage.
 */
using System;
using fsm;
using UnityEngine;
/// <summary>
/// 出场表演状态
/// </summary>
public class ShowState : AnimatorState, ICatGameInputHandler, IAnimationEventHandler
{
    float playCountTime = 0f;
    float curTime = 0f;
    UnitData unitData = null;
    /// <summary>
    /// Reset on every Enter and set only by OnSkillEnd.
    /// </summary>
    private bool __showComplete = false;
    private Vector3 formPos;
    
    /// <summary>
    /// 表演结束
    /// </summary>
    public bool ShowComplete
    {

        get { return __showComplete; }
    }

    public ShowState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        __showComplete = false;
        actorCache.SetActorState(EActorBodyState.Show);
        if (null != actorCache.ActorData)
        {
            unitData = (UnitData) actorCache.ActorData.UserData;
        }
        if (unitData != null)
        {
            //从1行走出来
            if (unitData.ShowType == MonsterShowType.Special)
            {
                playCountTime = actorCache.ActorData.Refdata.ShowAnimationMoveTime;
                curTime = 0f;
                formPos = actorCache.transform.position;
                actorCache.transform.LookAt(unitData.PositionAfterBorn);
                // After LookAt, the X and Z angles are zeroed so the actor only turns around the
                // vertical axis and stays upright toward a higher or lower destination.
                actorCache.transform.localEulerAngles = actorCache.transform.localEulerAngles.SetX(0);
                actorCache.transform.localEulerAngles = actorCache.transform.localEulerAngles.SetZ(0);
            }

        }

        actorCache.EnableAIControl(false);
        actorCache.ShowModel(true);
    }

    protected override void Action(fsm.State _state)
    {
        if (unitData != null)
        {            
            //从1行走出来
            if (unitData.ShowType == MonsterShowType.Special)
            {
                // The check runs before deltaTime is added, so the last step can push curTime past
                // playCountTime; Lerp clamps the ratio to 1 and lands exactly on
                // PositionAfterBorn. For example, with a 1.0 s walk and curTime at 0.5, the actor
                // is halfway.
                if (curTime <= playCountTime)
                {
                    curTime += Time.deltaTime;

                    Vector3 nextPosition = Vector3.Lerp(formPos, unitData.PositionAfterBorn, curTime / playCountTime);
                    // If both curTime and playCountTime are zero the ratio is NaN, and that
                    // position is skipped instead of written.
                    if (!float.IsNaN(nextPosition.x) && !float.IsNaN(nextPosition.y) && !float.IsNaN(nextPosition.z))
                        actorCache.Position = nextPosition;
                }
            }
        }
    }
  
    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        actorCache.ActorData.IsNeedShow = false;

        //boss血条设置
        if (!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsInBossShow)
        {
            actorCache.InitLifeBar();
        }

        // In AsyncBattle, AI stays off after the show.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
            return;

        // Stays 0 when there is no main hero, so the comparison below then treats this actor as
        // not the main hero unless its InstId is 0.
        int playerId = 0; //本地玩家Id
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (player != null)
        {
            playerId = player.InstId;
        }
         
        if (actorCache.InstId != playerId && actorCache.GetComponent<Cage>() == null)
        {
            actorCache.EnableAIControl(true);
        }
   }

    private void MoveTo(float _deltaTimie)
    {
        curTime += Time.deltaTime;
        if (curTime > playCountTime)
        {
            GameTimer.Instance.UpdateCallBack.Del(MoveTo);
        }
    }
  
   
    public void OnSkillStart(float _skillId)
    {
    }

    public void OnSkillEvent(HitData _data)
    {
    }

    public void OnSkillEnd()
    {
        // A skill end event marks the show finished; ShowComplete reads this flag.
        __showComplete = true;
    }

    public void StartRecordingPlay()
    {
    }

    public void EndRecordingPlay()
    {
    }
}

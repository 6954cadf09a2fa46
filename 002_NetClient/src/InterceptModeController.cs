using UnityEngine;

/// <summary>
/// Stage rule "intercept": the target walks to the stage's destination while the player hunts it.
/// Killing it passes the stage; reaching the destination is announced once
/// (BossArriveInInterceptMode, which costs the star) and it then stands and fights. An OverTime
/// above 0 fails the stage when it runs out.
/// </summary>
public class InterceptModeController : MonoBehaviour
{
    private bool __isInitialized = false;
    private bool isOver = false;
    private bool arrived = false;
    private ActorInfo __target;
    private StageData StageData;
    private Vector3 __destination_pos;
    private float curTime = 0;

    public void Init(ActorInfo _target, StageData _stageData)
    {
        __target = _target;
        StageData = _stageData;
        __destination_pos = _stageData.Destination;
        curTime = 0;
        isOver = false;
        arrived = false;
        __isInitialized = __target != null;
    }

    void Update()
    {
        if (!__isInitialized || isOver)
        {
            return;
        }

        curTime += Time.deltaTime;
        if (__target.IsDead())
        {
            MsgSender.SendMsg(SendType.DungeonPass);
            isOver = true;
            return;
        }
        if (StageData.OverTime > 0 && curTime >= StageData.OverTime)
        {
            MsgSender.SendMsg(SendType.DungeonFail);
            isOver = true;
            return;
        }
        if (arrived)
        {
            return;
        }

        Vector2 targetPos = new Vector2(__target.Position.x, __target.Position.z);
        Vector2 destPos = new Vector2(__destination_pos.x, __destination_pos.z);
        if (Vector2.Distance(targetPos, destPos) <= __target.Actor.GetRadius() * 3)
        {
            arrived = true;
            __target.PushAct(ActionCmd.Stand());
            __target.Actor.EnableAIControl(true);
            MsgSender.SendMsg(SendType.BossArriveInInterceptMode, __target);
            return;
        }

        // On its way the target does not fight back; it is sent on along the navigation every
        // frame.
        if (__target.Actor.AI.enabled)
        {
            __target.Actor.EnableAIControl(false);
        }
        if (!__target.Actor.UsePathFinding)
        {
            __target.Actor.UsePathFinding = true;
        }
        __target.PushAct(ActionCmd.TrackingPosition(__destination_pos));
    }

    void OnDestroy()
    {
        __target = null;
    }
}

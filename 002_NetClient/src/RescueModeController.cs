/*
 * Watches two rescue actors and a stage time limit, and sends DungeonFail once the elapsed time
 * reaches the stage's OverTime.
 */
using UnityEngine;

public class RescueModeController : MonoBehaviour
{
    bool isInit = false;
    bool isOver = false;
    ActorInfo actorInfo1, actorInfo2;
    float overTime = 0, curTime = 0;

    public void Init(ActorInfo _actorInfo1, ActorInfo _actorInfo2, ActorInfo _player1, ActorInfo _player2, StageData _data)
    {
        isInit = true;
        isOver = false;
        actorInfo1 = _actorInfo1;
        actorInfo2 = _actorInfo2;
        overTime = _data.OverTime;
        // Resets the timer, so calling Init again restarts the limit.
        curTime = 0;
    }

    void Update()
    {
        if (!isInit || isOver)
            return;

        if (actorInfo1 != null && actorInfo1.IsDead())
        {
            //英雄1死亡
        }

        if (actorInfo2 != null && actorInfo2.IsDead())
        {
            //英雄2死亡
        }

        // An OverTime of 0 or less disables the limit; isOver then stops the failure from being
        // sent again.
        if (overTime > 0)
        {
            curTime += Time.deltaTime;
            if (curTime >= overTime)
            {
                //保卫时间超时判断
                MsgSender.SendMsg(SendType.DungeonFail);
                isOver = true;
            }
        }
    }

    void OnDestroy()
    {
        actorInfo1 = null;
        actorInfo2 = null;
    }
}

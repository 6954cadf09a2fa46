/*
 * Ends a survival stage after a fixed time. Once initialized, Update adds up frame time and sends
 * DungeonPass a single time when the stage's OverTime is reached.
 */
using UnityEngine;

/// <summary>
/// 生存战控制器
/// </summary>
public class SurvivalModeController : MonoBehaviour
{
    private bool __isInitialized = false;
    private bool isOver = false;//结束标记，提前结束生存战
    private float curTime = 0;//当前时间
    private float overTime = 0;//总共需要的时间

    public void Init(StageData _stageData)
    {
        __isInitialized = true;
        isOver = false;
        overTime = _stageData.OverTime;
	}

    private void OnDestroy()
    {
    }


	// Update is called once per frame
	void Update () {
        if(!__isInitialized || isOver)//还没初始化或者战斗已经结束了
        {
            return;
        }

        curTime += Time.deltaTime;
        // With OverTime 60, the pass fires on the first frame where the total reaches 60 seconds;
        // OverTime 0 passes on the first updated frame.
        if (curTime >= overTime)
        {
            MsgSender.SendMsg(SendType.DungeonPass);
            isOver = true;
            return;
        }
	}

}

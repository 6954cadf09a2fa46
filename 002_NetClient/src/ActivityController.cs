/*
 * Drives the activity building's overhead bubble from a shared red-dot flag. When bubbles are
 * registered, it listens for the activity-bubble message and immediately replays the last known
 * flag, so a newly built controller shows the right bubble. The flag picks exactly one of two
 * activity bubbles. The static isCreate is true from bubble registration until the controller is
 * destroyed.
 */
using UnityEngine;
using UniRx;


/// <summary>
/// Activity controller.
/// 活动建筑物控制器
/// </summary>
public class ActivityController : BuildingController
{

    public static bool isCreate = false;
    /// <summary>
    /// Static, so the flag outlives any single controller and is replayed on the next registration.
    /// </summary>
    public static ReactiveProperty<bool> isRed = new ReactiveProperty<bool>();
    private LuckDrawData ldData;

    public override void Init(BuildingBase _buildingBiz)
    {
        base.Init(_buildingBiz);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Cleared after the base teardown, which has already unregistered the bubble handler.
        isCreate = false;
    }

	#region 气泡
    protected override void RegBubbleProcessor()
    {
        // The base call runs first, because it resets subscriptions and the station bubble before
        // the activity handler is added.
        base.RegBubbleProcessor();
        isCreate = true;
        WinMsg.RegisterMsg(WinMsgType.IsCreateActivityBubble, BubbleState);
        // Replays the current flag through the handler registered just above, so BubbleState runs
        // at once.
        WinMsg.SendMsg(WinMsgType.IsCreateActivityBubble, isRed.Value);
    }

    protected override void UnRegBubbleProcessor()
    {
        base.UnRegBubbleProcessor();
        WinMsg.UnregisterMsg(WinMsgType.IsCreateActivityBubble, BubbleState);
    }

    private void BubbleState(params object[] objs)
    {
        // The message must carry a bool as its first argument, or the cast throws.
        bool isB = (bool)objs[0];
        isRed.Value = isB;
        if (isB)
            ShowActivityBubble();
        else
            StopActivityBubble();
    }

    private void ShowActivityBubble()
    {
        // Creating one bubble and destroying the other keeps at most one of the two activity
        // bubbles alive.
        CreatBubble(BuildingBubble.Activity);
        DestroyBubble(BuildingBubble.ActivitySecond);
    }

    private void StopActivityBubble()
    {
        CreatBubble(BuildingBubble.ActivitySecond);
        DestroyBubble(BuildingBubble.Activity);
    }
	
	
	#endregion
}

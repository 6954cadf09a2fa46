/*
 * Turns a FloatIsland's two flags into building bubbles. While bubble processing is registered, it
 * subscribes to newRecord and newResource and creates or destroys the matching bubble for each
 * value. Unregistering disposes those subscriptions before the base cleanup runs.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class FloatIslandController : BuildingController
{
    FloatIsland floatIsland;

    List<IDisposable> subscribue;

    public override void Init(BuildingBase _building)
    {
        floatIsland = _building as FloatIsland;
        // RegBubbleProcessor adds to this list without creating it, so the list must exist before
        // any registration.
        subscribue = new List<IDisposable>();
        base.Init(_building);
    }

    protected override void RegBubbleProcessor()
    {
        base.RegBubbleProcessor();
        if (subscribue != null)
        {
            // Subscriptions from an earlier registration are disposed before the new ones are
            // added.
            UGUITool.DisposeSubscribeList(subscribue);
        }
        // A ReactiveProperty emits its current value on subscribe, so the bubbles match the flags
        // at once.
        subscribue.Add(floatIsland.newRecord.Subscribe((x) =>
        {
            ShowRecordBubble(x);
        }));
        subscribue.Add(floatIsland.newResource.Subscribe((x) =>
        {
            ShowResourceBubble(x);
        }));
    }

    protected override void UnRegBubbleProcessor()
    {
        if (subscribue != null)
        {
            UGUITool.DisposeSubscribeList(subscribue);
        }
        base.UnRegBubbleProcessor();
    }

    void ShowRecordBubble(bool _show)
    {
        if (_show)
        {
            CreatBubble(BuildingBubble.NewUGCRecord);
        }
        else
        {
            DestroyBubble(BuildingBubble.NewUGCRecord);
        }
    }

    void ShowResourceBubble(bool _show)
    {
        if (_show)
        {
            CreatBubble(BuildingBubble.NewUGCResource);
        }
        else
        {
            DestroyBubble(BuildingBubble.NewUGCResource);
        }
    }
}

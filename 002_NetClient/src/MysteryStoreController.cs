/*
 * Shows or removes the mystery bubble so it follows the store's Mysteryable flag.
 * RegBubbleProcessor subscribes to the flag, and UnRegBubbleProcessor disposes that subscription
 * before the base cleanup.
 */
using System;
using UniRx;
using UnityEngine;
/// <summary>
/// 神秘商店建筑控制器
/// </summary>
public class MysteryStoreController : BuildingController
{
    MysteryStore mysteryStore;
    IDisposable subscribue;

    /// <summary>
    /// 神秘商店建筑控制器初始化
    /// </summary>
    /// <param name="_building"> 建筑Biz </param>
    public override void Init(BuildingBase _building)
    {
        // Null when the building is not a MysteryStore; it is set before base.Init, so anything
        // base.Init reaches already sees it.
        mysteryStore = _building as MysteryStore;
        base.Init(_building);
    }

    /// <summary>
    /// ·	建筑气泡容器逻辑处理，一般在该方法中获取气泡管理容器
    /// </summary>
    protected override void RegBubbleProcessor()
    {
        base.RegBubbleProcessor();
        // Disposing the earlier subscription keeps a repeated registration from adding a second
        // one.
        if (subscribue != null)
            subscribue.Dispose();
        // A UniRx ReactiveProperty sends its current value on subscribe, so the bubble matches the
        // flag at once.
        subscribue = mysteryStore.Mysteryable.Subscribe(x =>
       {
           ShowBubble(x);
       });
    }

    protected override void UnRegBubbleProcessor()
    {
        if (subscribue != null)
            subscribue.Dispose();
        base.UnRegBubbleProcessor();
    }

    void ShowBubble(bool _show)
    {
        if (_show)
        {
            CreatBubble(BuildingBubble.Mystery);
        }
        else
        {
            DestroyBubble(BuildingBubble.Mystery);
        }
    }


}

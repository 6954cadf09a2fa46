/*
 * Shows or removes the star-soul draw bubble as the tavern's draw flag changes. It hooks the
 * tavern's event while bubbles are registered and unhooks it on unregistration.
 */
using System;
using UniRx;
using UnityEngine;
/// <summary>
///酒馆建筑控制器
/// </summary>
public class TavernController : BuildingController
{
    Tavern tavern;
    IDisposable subscribue;

    /// <summary>
    ///酒馆建筑控制器初始化方法
    /// </summary>
    /// <param name="_building"> 建筑Biz </param>
    public override void Init(BuildingBase _building)
    {
        // Null if the building is not a Tavern; it is set before base.Init runs.
        tavern = _building as Tavern;
        base.Init(_building);
    }

    /// <summary>
    /// ·	建筑气泡容器逻辑处理，一般在该方法中获取气泡管理容器
    /// </summary>
    protected override void RegBubbleProcessor()
    {
        base.RegBubbleProcessor();
        if (subscribue != null)
            subscribue.Dispose();

        // The event only fires on a change, so the current state is applied once before hooking;
        // without this call the bubble would wait for the next flip.
        OnStarSoulLuckdrawableChange();
        tavern.starSoulLuckdrawableEvent += OnStarSoulLuckdrawableChange;
    }

    /// <summary>
    ///摧毁气泡容器
    /// </summary>
    protected override void UnRegBubbleProcessor()
    {
        if (subscribue != null)
            subscribue.Dispose();
        // Unhooked before the base cleanup, mirroring the order used in RegBubbleProcessor.
        tavern.starSoulLuckdrawableEvent -= OnStarSoulLuckdrawableChange;
        base.UnRegBubbleProcessor();
    }

    void OnStarSoulLuckdrawableChange()
    {
        if (tavern.starSoulLuckdrawable)
        {
            CreatBubble(BuildingBubble.StarSoulLuckdraw);
        }
        else
        {
            DestroyBubble(BuildingBubble.StarSoulLuckdraw);
        }
    }
}

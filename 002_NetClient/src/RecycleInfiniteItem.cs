/*
 * A reusable row that shows one line of items through the RecycleItemProxy children found in
 * Awake. When the scroll rect wraps this row, it pulls the next or previous line from
 * RecycleScrollRect.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecycleInfiniteItem : InfiniteItem {

    private RecycleScrollRect recycleScrollRect;
    private RecycleItemProxy[] arrProxy = new RecycleItemProxy[4];

    protected override void Awake()
    {
        base.Awake();
        arrProxy = GetComponentsInChildren<RecycleItemProxy>(true);
        recycleScrollRect = (RecycleScrollRect)scrollRect;
    }

    protected override void Start()
    {
        base.Start();
    }

    public void SetData(List<ItemStack> list)
    {
        // For example, 4 proxies and 2 items show the first two proxies and hide the last two.
        int cnt = Mathf.Min(list.Count, arrProxy.Length);
        for (int i = 0; i < cnt; i++)
        {
            arrProxy[i].gameObject.SetActiveEx(true);
            arrProxy[i].SetData(list[i], recycleScrollRect.Biz);
        }
        for (int i = cnt; i < arrProxy.Length; i++)
        {
            arrProxy[i].gameObject.SetActiveEx(false);
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // GetNextData returns an empty line when nothing remains, and that hides every proxy.
        SetData(recycleScrollRect.GetNextData().lineItemList);
    }
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        SetData(recycleScrollRect.GetLastData().lineItemList);
    }

}

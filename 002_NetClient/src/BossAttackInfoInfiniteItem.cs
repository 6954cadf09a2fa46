/*
 * On Awake, caches the row's Go_BossAttackInfoItem, that item's starting local position, and the
 * owning scroll rect cast to BossInvadeInfoScrollView.
 */
using UnityEngine;

public class BossAttackInfoInfiniteItem : InfiniteItem
{
    private Go_BossAttackInfoItem item;
    private Vector3 vec;
    protected BossInvadeInfoScrollView bossInvadeInfoScrollView;

    protected override void Awake()
    {
        base.Awake();
        item = transform.GetComponent<Go_BossAttackInfoItem>();
        vec = item.transform.localPosition;
        // This is an explicit cast, so a host scroll rect of any other type throws
        // InvalidCastException here.
        bossInvadeInfoScrollView = (BossInvadeInfoScrollView)scrollRect;
    }
}

/*
 * A scroll list entry that caches, on Awake, its Go_BossAttackInviteItem component, that item's
 * starting local position, and the inherited scrollRect cast to BossInvadeInviteScrollView.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class BossInvadeInviteInfiniteItem : InfiniteItem
{
    protected BossInvadeInviteScrollView bossInvadeInviteScrollView;
    private Go_BossAttackInviteItem item;
    Vector3 vec;

    protected override void Awake()
    {
        base.Awake();

        item = transform.GetComponent<Go_BossAttackInviteItem>();
        vec = item.transform.localPosition;
        bossInvadeInviteScrollView = (BossInvadeInviteScrollView)scrollRect;
    }

}

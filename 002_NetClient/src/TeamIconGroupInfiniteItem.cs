/*
 * Scroll item that, on Awake, caches its Go_TeamIconGroup component, that component's starting
 * local position, and the base scroll rect cast to TeamIconChangeScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamIconGroupInfiniteItem : InfiniteItem
{
    Go_TeamIconGroup go_TeamIconGroup;
    Vector3 vec;
    protected TeamIconChangeScrollRect teamIconChangeScrollRect;
  
    protected override void Awake()
    {
        base.Awake();

        go_TeamIconGroup = transform.GetComponent<Go_TeamIconGroup>();
        vec = go_TeamIconGroup.transform.localPosition;
        teamIconChangeScrollRect = (TeamIconChangeScrollRect)scrollRect;
    }
}

/*
 * On wake, caches its own component, its starting local position and the parent scroll rect cast
 * to RobRecordSrollView.
 */
using UnityEngine;
using UnityEngine.UI;

public class RobRecordInfiniteItem : InfiniteItem
{
    RobRecordInfiniteItem item;
    Vector3 vec = new Vector3();
    protected RobRecordSrollView scrollView;
    protected override void Awake()
    {
        base.Awake();
        item = GetComponent<RobRecordInfiniteItem>();
        vec = item.transform.localPosition;
        scrollView = (RobRecordSrollView)this.scrollRect;
    }

}

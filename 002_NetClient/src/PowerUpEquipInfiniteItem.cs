/*
 * Item for the power-up equipment scroll list that, on Awake, caches its Go_PowerUpListItem, that
 * item's starting local position, and the owning scroll rect as a PowerUpEquipScrollView.
 */
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;

public class PowerUpEquipInfiniteItem : InfiniteItem {
    private Go_PowerUpListItem item;
    private Vector3 vec;
    protected PowerUpEquipScrollView powerUpEquipScrollView;

    protected override void Awake(){
        base.Awake();
        item = transform.GetComponent<Go_PowerUpListItem>();
        vec = item.transform.localPosition;
        // The cast throws if the item sits in a scroll rect of another type.
        powerUpEquipScrollView = (PowerUpEquipScrollView)scrollRect;
    }
}

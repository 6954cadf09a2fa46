/*
 * Fills a fixed row of preview cells from a list of item ids. Each id is looked up in
 * RefMaterialsPreview, then RefUniformItem. A card is shown as a hero portrait when a portrait
 * exists at that position; every other item goes to an item slot. Positions past the end of the
 * list hide both controls.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPreviewInfiniteItem : MonoBehaviour
{
    #region Field In Editor

    [SerializeField]
    private ItemSlotCtrl[] m_ItemSlots;

    [SerializeField]
    private HeroPortraitCtrl[] m_HeroBehaviors;

    #endregion


    #region Curstom Get,Set
    public ItemSlotCtrl[] itemSlots { get { return m_ItemSlots; } }
    public HeroPortraitCtrl[] heroBehaviors { get { return m_HeroBehaviors; } }
    /// <summary>
    /// The larger of the two array lengths, so the loop visits every cell position that either
    /// array has.
    /// </summary>
    private int max { get { return Mathf.Max(heroBehaviors.Length, itemSlots.Length); } }
    #endregion


    #region Methods

    public void DisplayItems(List<int> _items) {
        try {
            // Example: with 5 portraits, 5 slots and 3 ids, positions 0 to 2 are filled and
            // positions 3 and 4 are hidden.
            for (int i = 0; i < max; i++) {
                if (i < _items.Count) {
                    var item_id = _items[i];
                    var refitem = RefMaterialsPreview.GetRefData(item_id);
                    var itemdata = RefUniformItem.GetRefdata(refitem.ItemID);
                    if (itemdata.ItemType == ItemType.Card) {
                        var refcard = RefCard.GetRefData(refitem.ItemID);
                        if (i < heroBehaviors.Length) {
                            // Each position shows only one of its pair, so the slot is hidden
                            // before the portrait is turned on.
                            itemSlots[i].gameObject.SetActive(false);
                            heroBehaviors[i].gameObject.SetActive(true);
                            heroBehaviors[i].SetContent(refcard.ActorID, 0, 0, 0);
                        } else {
                            // A card at a position with no portrait falls back to an item slot for
                            // the card's item id.
                            itemSlots[i].gameObject.SetActive(true);
                            itemSlots[i]
                            .Init(refitem.ItemID, 1)
                            .ShowToolTip(true)
                            .ShowName(true)
                            .ShowCount(false);
                        }
                    } else {
                        if (i < heroBehaviors.Length) {
                            heroBehaviors[i].gameObject.SetActive(false);
                        }
                        itemSlots[i].gameObject.SetActive(true);
                        itemSlots[i]
                            .Init(refitem.ItemID, 1)
                            .ShowToolTip(true)
                            .ShowName(true)
                            .ShowCount(false);
                    }
                } else {
                    if (i < heroBehaviors.Length) {
                        heroBehaviors[i].gameObject.SetActive(false);
                    }
                    itemSlots[i].gameObject.SetActive(false);
                }
            }
        } catch (System.Exception ex) {
            CatDebugger.Log(ex);
        }
    }

    #endregion


}

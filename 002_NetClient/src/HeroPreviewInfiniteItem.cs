/*
 * Fills a fixed row of hero portrait slots from a list of material-preview ids. A slot whose id
 * resolves to a card item shows that card's actor, and slots past the list's end or for non-card
 * items are hidden.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroPreviewInfiniteItem : MonoBehaviour
{

    /// <summary>
    /// Assigned in the inspector. The slot count, not the list length, sets how many ids are read,
    /// so extra ids are ignored.
    /// </summary>
    [SerializeField]
    private HeroPortraitCtrl[] m_HeroBehaviors;
    public HeroPortraitCtrl[] heroBehaviors { get { return m_HeroBehaviors; } }

    public void DisplayItems(List<int> _items)
    {
        try
        {
            for (int i = 0; i < heroBehaviors.Length; i++)
            {
                if (i >= _items.Count)
                    heroBehaviors[i].gameObject.SetActive(false);
                else
                {
                    // The preview entry's ItemID drives two lookups: RefUniformItem for the type
                    // check and RefCard for the actor id.
                    int id = _items[i];
                    RefMaterialsPreview refPreview = RefMaterialsPreview.GetRefData(id);
                    RefUniformItem refItem = RefUniformItem.GetRefdata(refPreview.ItemID);
                    if (refItem.ItemType == ItemType.Card)
                    {
                        RefCard refCard = RefCard.GetRefData(refPreview.ItemID);
                        heroBehaviors[i].gameObject.SetActive(true);
                        heroBehaviors[i].SetContent(refCard.ActorID, 0, 0, 0);
                    }
                    else
                    {
                        heroBehaviors[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        catch (Exception exp)
        {
            // Any exception logged here has already ended the loop, so later slots keep their
            // previous state.
            CatDebugger.Log(exp);
        }
    }
}

/*
 * Wires a button to open the item-acquisition window for the configured item id while the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemAcquiringWayTrigger : MonoBehaviour 
{
    [SerializeField]
    private int m_ItemId;
    [SerializeField]
    private Button m_Trigger;
    public int itemId
    {
        get { return m_ItemId; }
        set { m_ItemId = value; }
    }
    public Button trigger
    {
        get { return m_Trigger; }
    }

    void OnEnable()
    {
        if(trigger != null)
        {
            // Clearing first keeps repeated enables from stacking the handler, but it also drops
            // any other listener on this button.
            trigger.onClick.RemoveAllListeners();
            trigger.onClick.AddListener(OpenItemSources);
        }
    }

    void OnDisable()
    {
        if (trigger != null)
        {
            trigger.onClick.RemoveAllListeners();
        }
    }

    void OpenItemSources()
    {
        if(itemId > 0)
        {
            // The static id is set before the window opens; ids of 0 or below open nothing.
            ItemAcquiringWayWin.ItemId = itemId;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
        }
    }
}

/*
 * Receives dropped DragItems: AcceptItem reparents the item under this transform and raises
 * AcceptItemEvent with it, and the GetDragItem overloads look items up among its children.
 */
using UnityEngine;


public class DragItemContainer : MonoBehaviour
{
    public delegate void AcceptItemHandler(params object[] _obj);
    public event AcceptItemHandler AcceptItemEvent;
    /// <summary>
    /// 是否接受其他容器中的DragItem, false则只能排序
    /// </summary>
    public bool AcceptOther = true;

    public void AcceptItem(DragItem _dragItem)
    {
		UGUITool.SetParentEx(this.transform, _dragItem.transform);
        if (AcceptItemEvent != null)
        {
            AcceptItemEvent(_dragItem);
        }
    }

    public DragItem GetDragItem()
    {
        return transform.GetComponentInChildren<DragItem>();
    }

    public DragItem GetDragItem(int _childIndex)
    {
        DragItem[] items = transform.GetComponentsInChildren<DragItem>();
        // The index counts only the DragItems GetComponentsInChildren returns, which by default
        // skips inactive ones; an index past the end gives null.
        if (_childIndex < items.Length)
        {
            return items[_childIndex];
        }
        return null;
    }
}

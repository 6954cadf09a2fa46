/*
 * Holds static state for one drag at a time. StartDrag clears any earlier target and records the
 * dragged handle. While CheckInDrag reports true, callers record the target item, slot and parent
 * through the setters. EndDrag clears the flag and the target and destroys the handle object.
 * Neither StartDrag nor EndDrag resets the target slot or the parent, so they keep their last
 * values until set again.
 */
using UnityEngine;

public class DragAndDropMgr
{

    private static bool mStartDrag=false;
    //  单个buildingModel
    private static UGCItem mTargetUGCItem;
    //当前目标SlotIndex
    private static int targetSlotIndex;
    private static GameObject mGoParent = null;

    //UI上拖动模型 DragPanel
    private static GameObject mGoDragHandle = null;
   

    //开始拖动
     public static void StartDrag(GameObject dragHandle)
    {
        mTargetUGCItem = null;
        mStartDrag = true;

        mGoDragHandle = dragHandle;
    }

    //结束拖动
    public static void EndDrag()
    {
        mTargetUGCItem = null;
        mStartDrag = false;
        if (mGoDragHandle != null)
        {
            GameObject.Destroy(mGoDragHandle);
        }       
    }

    //交换目标的model
    public static void SetTargetUGCItem(UGCItem targetUGCItem)
    {
        mTargetUGCItem = targetUGCItem;
    }
    public static UGCItem GetTargetUGCItem()
    {
        return mTargetUGCItem;
    }

    //设置交换目标的slotIndex
    public static void SetTargetSlot(int _targetSlotIndex)
    {
        targetSlotIndex = _targetSlotIndex;
    }
    public static int GetTargetSlot()
    {
        return targetSlotIndex;
    }

    //设置拖动item的父节点
    public static GameObject GetDragItemParent()
    {
        return mGoParent;
    }
    public static void SetDragItemParent( GameObject go)
    {
        mGoParent = go;
    }

    // 检查当前操作是否在拖动中
    public static bool CheckInDrag()
    {
        return mStartDrag;
    }

    public static GameObject GetDragHandle()
    {
        return mGoDragHandle;
    }

    public static void SetDragHandle(GameObject handle)
    {
        // Replaces the handle without destroying the previous one; only EndDrag destroys the
        // handle held at that moment.
        mGoDragHandle = handle;
    }
}

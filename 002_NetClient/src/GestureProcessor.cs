/*
 * Turns left-button drags over this RectTransform into four slide events. OnBeginDrag and
 * OnEndDrag record both pointer positions in the rect's local space. When both conversions
 * succeed, JudgeDirection classifies the drag and pushes an entry onto that direction's queue.
 * LateUpdate then fires at most one event per direction each frame while allow is true, so slides
 * held back by allow stay queued and fire once it is set again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GestureAction = System.Action;

public class GestureProcessor:MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler
{
    [SerializeField]
    private float m_HorizontalSensitiveness = 100;

    [SerializeField]
    private float m_VerticalSensitiveness = 100;
    /// <summary>
    /// Positions are local to the RectTransform, so the sensitivities are measured in those local
    /// units.
    /// </summary>
    private Vector2 startScreenPosition,endScreenPosition;
    private bool downValid,upValid;
    private bool m_Allow = true;

    // 滑动方向被触发的事件，依照先进先出的原则执行    
    private Queue<int> leftEventQueue = new Queue<int>();//左滑事件队列
    private Queue<int> rightEventQueue = new Queue<int>();//右滑事件队列
    private Queue<int> upEventQueue = new Queue<int>();//上滑事件队列
    private Queue<int> downEventQueue = new Queue<int>();//下滑事件队列
    #region UI Event
    public event GestureAction SlideLeftEvent;
    public event GestureAction SlideRightEvent;
    public event GestureAction SlideUpEvent;
    public event GestureAction SlideDownEvent;
    #endregion

    public float horizontalSensitiveness
    {
        get {return m_HorizontalSensitiveness;}
        set {m_HorizontalSensitiveness = value;}
    }

    public float verticalSensitiveness
    {
        get {return m_VerticalSensitiveness;}
        set {m_VerticalSensitiveness = value;}
    }

    public bool allow
    {
        get {return m_Allow;}
        set {m_Allow = value;}
    }

    private RectTransform mRectTransform
    {
        get { return this.transform as RectTransform; }
    }

    void Start()
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        startScreenPosition = Vector2.zero;
        // The return value records whether the screen point could be mapped into the rect's plane;
        // a failed start cancels the gesture at OnEndDrag.
        downValid = RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTransform, eventData.position, eventData.pressEventCamera, out startScreenPosition);
    }

    /// <summary>
    /// Kept empty so that IDragHandler stays implemented; Unity's event system picks the drag
    /// target by that interface, and begin and end events go to that target.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        endScreenPosition = Vector2.zero;
        upValid = RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTransform, eventData.position, eventData.pressEventCamera, out endScreenPosition);
        if (downValid && upValid)
        {
            JudgeDirection();
        }
    }

    private void JudgeDirection()
    {
        // Horizontal movement wins: with both sensitivities at 100, a drag of (150, 300) counts as
        // right. A move within ±100 on both axes is ignored. The queued number is never read; only
        // the count of entries matters.
        if ((endScreenPosition.x - startScreenPosition.x) > horizontalSensitiveness)
        {
            rightEventQueue.Enqueue(rightEventQueue.Count + 1);
        }
        else if ((endScreenPosition.x - startScreenPosition.x) < (0 - horizontalSensitiveness))
        {
            leftEventQueue.Enqueue(leftEventQueue.Count + 1);
        }
        else if ((endScreenPosition.y - startScreenPosition.y ) > verticalSensitiveness)
            {
            upEventQueue.Enqueue(upEventQueue.Count + 1);
            }
        else if ((endScreenPosition.y - startScreenPosition.y ) < (0 - verticalSensitiveness))
            {
            downEventQueue.Enqueue(downEventQueue.Count + 1);
        }
    }

    void LateUpdate()
    {
        // Within one frame, directions are served in the order right, left, up, down.
        if (rightEventQueue.Count > 0 && allow)
        {
            rightEventQueue.Dequeue();
            if (SlideRightEvent != null)
                SlideRightEvent();
        }

        if (leftEventQueue.Count > 0 && allow)
        {
            leftEventQueue.Dequeue();
            if (SlideLeftEvent != null)
                SlideLeftEvent();
        }
        if (upEventQueue.Count > 0 && allow)
        {
            upEventQueue.Dequeue();
            if (SlideUpEvent != null)
                SlideUpEvent();
        }

        if (downEventQueue.Count > 0 && allow)
        {
            downEventQueue.Dequeue();
            if (SlideDownEvent != null)
                SlideDownEvent();
        }
    }
}

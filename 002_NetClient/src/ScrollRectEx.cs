/*
 * A ScrollRect that also calls optional begin, during and end drag callbacks. Each kind holds a
 * single callback, so registering replaces the previous one, and unregistering clears it. Each
 * callback runs after the base ScrollRect has handled the event, so it sees the scroll state
 * already updated.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectEx : ScrollRect {
    Action dragBeginCallBack;
    Action dragEndCallBack;
    Action onDragCallBack;
    
    public void RegisterDragBeginCallBack(Action _callBack) {
        dragBeginCallBack = _callBack;
    }

    public void UnRegisterDragBeginCallBack() {
        dragBeginCallBack = null;
    }

    public void RegisterOnDragCallBack(Action _callBack) {
        onDragCallBack = _callBack;
    }

    public void UnRegisterOnDragCallBack() {
        onDragCallBack = null;
    }

    public void RegisterDragEndCallBack(Action _callBack) {
        dragEndCallBack = _callBack;
    }

    public void UnRegisterDragEndCallBack() {
        dragEndCallBack = null;
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        base.OnBeginDrag(eventData);
        if(dragBeginCallBack != null) {
            dragBeginCallBack();
        }
    }

    public override void OnDrag(PointerEventData eventData) {
        base.OnDrag(eventData);
        if(onDragCallBack != null) {
            onDragCallBack();
        }
    }

    public override void OnEndDrag(PointerEventData eventData) {
        base.OnEndDrag(eventData);
        if(dragEndCallBack != null) {
            dragEndCallBack();
        }
    }
}

/*
 * Receives click, press, release and drag events on this object and forwards each to its own
 * ActionCallBack, so other code can react by adding to a field instead of implementing the
 * interfaces. Each callback is called only when its Count is above zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 所有系统通用的输入事件处理类
/// </summary>
public class CPDHandler : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// The callbacks are created with the component, so subscribers can add to them right away.
    /// </summary>
    public ActionCallBack<PointerEventData> PointClickHandler = new ActionCallBack<PointerEventData>();
    public ActionCallBack<PointerEventData> PointDownHandler = new ActionCallBack<PointerEventData>();
    public ActionCallBack<PointerEventData> PointUpHandler = new ActionCallBack<PointerEventData>();
    public ActionCallBack<PointerEventData> PointDragHandler = new ActionCallBack<PointerEventData>();
    public ActionCallBack<PointerEventData> PointBeginDragHandler = new ActionCallBack<PointerEventData>();
    public ActionCallBack<PointerEventData> PointEndDragHandler = new ActionCallBack<PointerEventData>();

    public void OnPointerClick(PointerEventData eventData)
    {
        // The click is reported to UIRootTwoD before any click callback runs.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(this.gameObject);
        if (PointClickHandler.Count > 0) 
            PointClickHandler.Call(eventData);
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (PointDownHandler.Count > 0)
            PointDownHandler.Call(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (PointUpHandler.Count > 0)
            PointUpHandler.Call(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (PointDragHandler.Count > 0)
            PointDragHandler.Call(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (PointBeginDragHandler.Count > 0)
            PointBeginDragHandler.Call(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (PointEndDragHandler.Count > 0)
            PointEndDragHandler.Call(eventData);
    }
}

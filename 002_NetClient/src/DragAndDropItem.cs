/*
 * Turns a press on this UI element into a drag that starts only when the pointer leaves the
 * element heading within 40 degrees of straight up. OnPointerDown records the start point. Update
 * polls Input every frame to decide whether to start, moves the shared handle from DragAndDropMgr
 * while dragging, and fires the end callback on release or when the object is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;


/// <summary>
/// 兼容自动滚动的拖拽组件
/// </summary>
public class DragAndDropItem : MonoBehaviour, IPointerDownHandler
{
    private Camera mPointerCam;
    /// <summary>
    /// down means pressed but undecided, and inDrag means a drag is active. up records that the end
    /// callback already fired, which stops it from firing every frame while nothing is pressed.
    /// </summary>
    private bool down = false;
    private bool inDrag = false;
    private bool up = true;

    private Vector3 mFirstDragPos = Vector3.zero;
    private Vector3 mCurPos = Vector3.zero;

    private Action mActionStartDrag;
    private Action mActionEndDrag;

    #region 对外接口
    /// <summary>
    /// 初始化必要参数
    /// </summary>
    /// <param name="actionStartDrag"></param>
    /// <param name="actionEndDrag"></param>
    public void InitCtrl(Action actionStartDrag, Action actionEndDrag)
    {
        // Both callbacks must be set before a drag can start, because Update and OnDisable invoke
        // them directly.
        mActionStartDrag = actionStartDrag;
        mActionEndDrag = actionEndDrag;
    }
    #endregion


    #region 内部接口

    private RectTransform mRectTrans;                          //自身的 RectTransform
    private void Awake()
    {
        mRectTrans = this.GetComponent<RectTransform>();
    }

    private void OnDisable()
    {
        // A drag cut short by disabling still gets its end callback.
        down = false;
        if (inDrag)
        {
            inDrag = false;
            mActionEndDrag();
            up = true;
        }
    }

    /// <summary>
    /// 鼠标点击时触发
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        mPointerCam = eventData.pressEventCamera;

        down = true;
        mFirstDragPos = eventData.position;
        inDrag = false;
    }

    void Update()
    {
        //鼠标点击后触发
        if (down && Input.anyKey)
        {
            //上面鼠标事件没有开放，只能在此Update中判断当前是否超出了自身的范围
            mCurPos = Input.mousePosition;

            //判定条件
            //判定1. 鼠标从点击后位移是否超出自身范围
            //判定2. 两者在垂直方向上的角度是否在允许的范围（会限定拖拽方向为纵向）
            if (!RectTransformUtility.RectangleContainsScreenPoint(mRectTrans, mCurPos, mPointerCam))
            {
                Vector3 toVec = mCurPos - mFirstDragPos;
                // Vector3.Angle gives 0 to 180 degrees from straight up. A move directly up gives
                // 0 and starts the drag, while a move straight down gives 180 and, like any angle
                // above 40, cancels the press.
                float rad = Vector3.Angle(toVec, Vector3.up);
                float offset = Mathf.Abs(rad);

                if (offset > 40)
                {
                    //当前为横向滑动时，就不能拖拽了
                    down = false;
                }
                else
                {
                    inDrag = true;  
                    up = false;
                    //最先开始一次就关闭，后面由 inDrag 判定
                    down = false;

                    mActionStartDrag();
                }
            }
        }
        //鼠标没有按下，不能再拖拽了
        else if(down && !Input.anyKey)
        {
            down = false;
        }

        //开始拖拽
        if (inDrag && Input.anyKey)
        {
            //拖拽替身物体跟随鼠标位置
            Vector3 mousePos = Input.mousePosition;
            //把 Screen 空间坐标信息转成 UI 画布的(鼠标移动到UI上的位置信息)
            Vector3 screenPos = new Vector3(mousePos.x, Input.mousePosition.y, 100f);
            // A z of 100 places the handle 100 units in front of the camera that saw the press.
            Vector3 worldPos = mPointerCam.ScreenToWorldPoint(screenPos);
            //获取当前使用的拖拽物体
            GameObject dragHandle = DragAndDropMgr.GetDragHandle();
            RectTransform rectTrans = dragHandle.GetComponent<RectTransform>();
            //把画布的信息赋值给当前要拖拽的物体
            rectTrans.position = worldPos;
        }
        else if (!Input.anyKey && !up)
        {
            // Releasing every key ends the drag once; up then blocks repeats until the next drag
            // starts.
            inDrag = false;
            mActionEndDrag();
            up = true;
        }
    }

    #endregion
}

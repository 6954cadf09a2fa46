/*
 * Makes a UI image draggable between DragItemContainer parents. On drag start it saves its parent
 * and position, moves onto the nearest Canvas at SizeOnDrag size and follows the pointer. On drop
 * it looks for a container under the pointer or its parent. With NeedContainer set, it either
 * hands itself to that container or returns to its old place, then raises EndDragEvent.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class DragItem : MonoBehaviour, 
    IPointerClickHandler,
    IDragHandler,
    IBeginDragHandler,
    IEndDragHandler
{
    public delegate void ClickHandler();
    public delegate void DragHandler(DragItemContainer _container);
    public event ClickHandler ClickEvent;
    public event DragHandler EndDragEvent;
    /// <summary>
    /// 排他性，需要是父子关系，当排他时会主动改变parent
    /// </summary>
    public bool NeedContainer = false;
    /// <summary>
    /// 被拖时的大小
    /// </summary>
    public Vector2 SizeOnDrag = new Vector2(100, 100);


    Image image;
    /// <summary>
    /// 上一位置的容器
    /// </summary>
    [NonSerialized]
    public DragItemContainer LastDragItemContainer;

    Transform parent;
    /// <summary>
    ///是父子关系时，在parent中的位置
    /// </summary>
    Vector3 localPosition;

    public DragItemContainer Container
    {
        get
        {
            if (transform.parent != null)
            {
                DragItemContainer itemCont = transform.parent.GetComponent<DragItemContainer>();
                return itemCont;
            }
            return null;
        }
    }

    protected virtual void Awake()
    {
        image = GetComponent<Image>();
        // SetEnable later drives the _Grayscale float on this material.
        image.material = UGUITool.GUIGrayMaterialCopy();
    }

    public void SetIcon(string _key)
    {
        RefIcon.SetSprite(image, _key);
    }

    /// <summary>
    /// 设置状态是否可选, true可选, flase不可选时图片置灰
    /// </summary>
    /// <param name="_enable"></param>
    public void SetEnable(bool _enable)
    {
        if (_enable)
        {
            image.material.SetFloat("_Grayscale", 0);
        }
        else
        {
            image.material.SetFloat("_Grayscale", 1);
        }
        
        // A disabled component no longer receives click and drag events from the EventSystem.
        this.enabled = _enable;
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        // The saved parent and position let a rejected drop put the item back; without a parent,
        // the world position is stored instead.
        parent = this.transform.parent;
        if (parent != null)
        {
            localPosition = this.transform.localPosition;
        }
        else
        {
            localPosition = this.transform.position;
        }
        Canvas canvas = UGUITool.FindInParents<Canvas>(this.gameObject);
        if (canvas == null)
        {
            return;
        }
        RectTransform rectTransform = (RectTransform)this.transform;
        rectTransform.sizeDelta = SizeOnDrag;
        // Moving onto the canvas as the last sibling draws the item above everything else in that
        // canvas while it is dragged.
        this.transform.SetParent(canvas.transform);
        this.transform.SetAsLastSibling();
        // Paired with AcceptRaycast at the end of the drag.
        UGUITool.IgnoreRaycast(this.gameObject);
        UGUITool.SetDraggedPosition(this.gameObject, eventData);
        LastDragItemContainer = parent.GetComponent<DragItemContainer>();
    }

    public void OnDrag(PointerEventData data)
    {
        UGUITool.SetDraggedPosition(this.gameObject, data);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        DragItemContainer endDropItemContainer = null;
        if (eventData.pointerEnter != null)
        {
            endDropItemContainer = eventData.pointerEnter.GetComponent<DragItemContainer>();

            if (endDropItemContainer == null)
            {
                // The pointer may be over a child of a container, so the direct parent is checked
                // too; deeper nesting is not searched.
                endDropItemContainer = eventData.pointerEnter.transform.parent.GetComponent<DragItemContainer>();
            }
        }

        if (NeedContainer)
        {
            if (endDropItemContainer != null && endDropItemContainer.AcceptOther)
            {
                endDropItemContainer.AcceptItem(this);
            }
            else
            {
                UGUITool.SetParentEx(parent, transform, localPosition, Quaternion.identity, Vector3.one);
            }
        }

        UGUITool.AcceptRaycast(gameObject);
        // Fires whenever a container was found, even when NeedContainer is off and the item was
        // not moved into it.
        if (EndDragEvent != null && endDropItemContainer)
        {
            EndDragEvent(endDropItemContainer);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ClickEvent != null)
        {
            ClickEvent();
        }
        UIRootTwoD.Instance.SendUseInteractiveDataToPhp( this.gameObject);
    }
}

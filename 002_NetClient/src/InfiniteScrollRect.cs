using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Vertical list that shows a long data list with a few recycled rows. The rows are the
/// InfiniteItem children of content, stacked top to bottom in infiniteItemList order. The content
/// moves between contentMinY and contentMaxY (its localPosition.y), which the derived list sets
/// from its data after ArrangePositionFromTop or ArrangePositionFromBottom:
/// - when the content moves up, the first row has left the view over its top edge and the last row
///   no longer reaches the bottom edge, and upable is set, the first row goes below the last one
///   and its DoFirstToLast fetches the next data;
/// - when the content moves down, the last row has left the view under its bottom edge and the
///   first row no longer reaches the top edge, and downable is set, the last row goes above the
///   first one and its DoLastToFirst fetches the previous data.
/// The derived list keeps upable and downable true while data remains past the shown rows. Content
/// moves by dragging (unless disableDrag), by the inertia after a drag, back into range when it is
/// outside (with elasticity), and by addOffsetY, a one-frame step that scripted scrolls set each
/// frame; they set dragging meanwhile so inertia and the spring back stay out of their way.
/// </summary>
public class InfiniteScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Parent of the rows; it is what moves.
    /// </summary>
    public RectTransform content;

    /// <summary>
    /// Seconds the content takes to come back into range (smooth time of the spring back).
    /// </summary>
    public float elasticity = 0.1f;

    /// <summary>
    /// Speed left after one second of free movement.
    /// </summary>
    public float decelerationRate = 0.135f;

    [System.NonSerialized]
    public List<InfiniteItem> infiniteItemList;

    /// <summary>
    /// Rows may go from the top to the bottom (data remains below).
    /// </summary>
    [System.NonSerialized]
    public bool upable;

    /// <summary>
    /// Rows may go from the bottom to the top (data remains above).
    /// </summary>
    [System.NonSerialized]
    public bool downable;

    [System.NonSerialized]
    public float contentMinY;

    [System.NonSerialized]
    public float contentMaxY;

    /// <summary>
    /// Moved by this much in the next LateUpdate, then cleared.
    /// </summary>
    [System.NonSerialized]
    public float addOffsetY;

    [System.NonSerialized]
    public bool disableDrag;

    /// <summary>
    /// Set while a finger (or a scripted scroll) moves the content.
    /// </summary>
    [System.NonSerialized]
    public bool dragging;

    /// <summary>
    /// Speed of the content along y, in local units per second.
    /// </summary>
    [System.NonSerialized]
    public float velocity;

    private RectTransform m_RectTransform;

    /// <summary>
    /// The list's own rect: the view the rows are seen through.
    /// </summary>
    public RectTransform mRectTransform
    {
        get
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = transform as RectTransform;
            }
            return m_RectTransform;
        }
    }

    /// <summary>
    /// Where the content stands in its range: 0 at contentMinY, 1 at contentMaxY; 0 when the list
    /// does not scroll.
    /// </summary>
    public float NormalizedHeight
    {
        get
        {
            float range = contentMaxY - contentMinY;
            if (content == null || range <= 0f)
            {
                return 0f;
            }
            return Mathf.Clamp01((content.localPosition.y - contentMinY) / range);
        }
    }

    #region Lifecycle

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDisable()
    {
        dragging = false;
        velocity = 0f;
        addOffsetY = 0f;
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void LateUpdate()
    {
        if (content == null || infiniteItemList == null)
        {
            addOffsetY = 0f;
            return;
        }

        float offset = 0f;
        if (addOffsetY != 0f)
        {
            offset = addOffsetY;
            addOffsetY = 0f;
        }
        else if (!dragging)
        {
            float deltaTime = Time.unscaledDeltaTime;
            float y = content.localPosition.y;
            if (y < contentMinY || y > contentMaxY)
            {
                float target = y < contentMinY ? contentMinY : contentMaxY;
                float speed = velocity;
                float newY = Mathf.SmoothDamp(y, target, ref speed, Mathf.Max(elasticity, 0.0001f), Mathf.Infinity, deltaTime);
                if (Mathf.Abs(newY - target) < 0.5f)
                {
                    newY = target;
                    speed = 0f;
                }
                velocity = speed;
                offset = newY - y;
            }
            else if (velocity != 0f)
            {
                velocity *= Mathf.Pow(decelerationRate, deltaTime);
                if (Mathf.Abs(velocity) < 1f)
                {
                    velocity = 0f;
                }
                offset = velocity * deltaTime;
            }
        }

        if (offset != 0f)
        {
            MoveContent(offset);
        }
        ProcessCrossTopBorder();
        ProcessCrossBottomBorder();
    }
    #endregion

    #region Rows

    /// <summary>
    /// Takes the InfiniteItem children of content, in sibling order, as the rows and tells each
    /// row its list.
    /// </summary>
    public void BindChildren()
    {
        if (infiniteItemList == null)
        {
            infiniteItemList = new List<InfiniteItem>();
        }
        infiniteItemList.Clear();
        for (int i = 0; i < content.childCount; i++)
        {
            InfiniteItem item = content.GetChild(i).GetComponent<InfiniteItem>();
            if (item != null)
            {
                item.scrollRect = this;
                infiniteItemList.Add(item);
            }
        }
    }

    /// <summary>
    /// Rebinds the rows and lays them out from the top: the content's top edge at the view's top
    /// edge, the first row at the content's top, each next row right under the one before. The
    /// content stands still afterwards.
    /// </summary>
    public void ArrangePositionFromTop()
    {
        BindChildren();
        StopMovement();
        AlignContentEdge(true);
        if (infiniteItemList.Count == 0)
        {
            return;
        }
        RectTransform previous = infiniteItemList[0].mRect;
        SetLocalY(previous, content.rect.yMax - previous.rect.height * (1f - previous.pivot.y));
        for (int i = 1; i < infiniteItemList.Count; i++)
        {
            RectTransform current = infiniteItemList[i].mRect;
            PlaceBelow(current, previous);
            previous = current;
        }
    }

    /// <summary>
    /// Rebinds the rows and lays them out from the bottom: the content's bottom edge at the view's
    /// bottom edge, the last row at the content's bottom, each earlier row right above the one
    /// after it.
    /// </summary>
    public void ArrangePositionFromBottom()
    {
        BindChildren();
        StopMovement();
        AlignContentEdge(false);
        int count = infiniteItemList.Count;
        if (count == 0)
        {
            return;
        }
        RectTransform next = infiniteItemList[count - 1].mRect;
        SetLocalY(next, content.rect.yMin + next.rect.height * next.pivot.y);
        for (int i = count - 2; i >= 0; i--)
        {
            RectTransform current = infiniteItemList[i].mRect;
            PlaceAbove(current, next);
            next = current;
        }
    }

    /// <summary>
    /// Same as ArrangePositionFromTop.
    /// </summary>
    protected void InitPosition()
    {
        ArrangePositionFromTop();
    }

    /// <summary>
    /// While upable holds, sends a row that has left the view over its top edge to the bottom, once
    /// the bottom row no longer reaches the view's bottom edge, and lets it fetch its data. Also run
    /// every frame after the content moved.
    /// </summary>
    protected void ProcessCrossTopBorder()
    {
        if (infiniteItemList == null || infiniteItemList.Count < 2)
        {
            return;
        }
        Rect view = mRectTransform.rect;
        for (int guard = infiniteItemList.Count; guard > 0 && upable; guard--)
        {
            InfiniteItem first = infiniteItemList[0];
            InfiniteItem last = infiniteItemList[infiniteItemList.Count - 1];
            // The first row must be wholly out over the top, and a gap must be opening at the
            // bottom: so the rows never go back and forth.
            if (EdgeInView(first.mRect, false) <= view.yMax || EdgeInView(last.mRect, false) <= view.yMin)
            {
                break;
            }
            PlaceBelow(first.mRect, last.mRect);
            first.transform.SetAsLastSibling();
            infiniteItemList.RemoveAt(0);
            infiniteItemList.Add(first);
            first.DoFirstToLast();
        }
    }

    /// <summary>
    /// While downable holds, sends a row that has left the view under its bottom edge to the top,
    /// once the top row no longer reaches the view's top edge, and lets it fetch its data.
    /// </summary>
    protected void ProcessCrossBottomBorder()
    {
        if (infiniteItemList == null || infiniteItemList.Count < 2)
        {
            return;
        }
        Rect view = mRectTransform.rect;
        for (int guard = infiniteItemList.Count; guard > 0 && downable; guard--)
        {
            InfiniteItem first = infiniteItemList[0];
            InfiniteItem last = infiniteItemList[infiniteItemList.Count - 1];
            if (EdgeInView(last.mRect, true) >= view.yMin || EdgeInView(first.mRect, true) >= view.yMax)
            {
                break;
            }
            PlaceAbove(last.mRect, first.mRect);
            last.transform.SetAsFirstSibling();
            infiniteItemList.RemoveAt(infiniteItemList.Count - 1);
            infiniteItemList.Insert(0, last);
            last.DoLastToFirst();
        }
    }
    #endregion

    #region Drag

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (disableDrag || content == null)
        {
            return;
        }
        dragging = true;
        velocity = 0f;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (disableDrag || !dragging || content == null)
        {
            return;
        }
        float delta = ScreenDeltaToContent(eventData);
        float y = content.localPosition.y;
        // Past either end the content follows the finger at half speed.
        if ((y > contentMaxY && delta > 0f) || (y < contentMinY && delta < 0f))
        {
            delta *= 0.5f;
        }
        float deltaTime = Time.unscaledDeltaTime;
        if (deltaTime > 0f)
        {
            velocity = Mathf.Lerp(velocity, delta / deltaTime, Mathf.Clamp01(deltaTime * 10f));
        }
        MoveContent(delta);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging || disableDrag)
        {
            return;
        }
        dragging = false;
    }

    /// <summary>
    /// The pointer's move this frame along y, in the content parent's units.
    /// </summary>
    private float ScreenDeltaToContent(PointerEventData eventData)
    {
        RectTransform space = content.parent as RectTransform;
        Vector2 from;
        Vector2 to;
        if (space != null
            && RectTransformUtility.ScreenPointToLocalPointInRectangle(space, eventData.position - eventData.delta, eventData.pressEventCamera, out from)
            && RectTransformUtility.ScreenPointToLocalPointInRectangle(space, eventData.position, eventData.pressEventCamera, out to))
        {
            return to.y - from.y;
        }
        return eventData.delta.y;
    }
    #endregion

    #region Helpers

    private void StopMovement()
    {
        velocity = 0f;
        addOffsetY = 0f;
    }

    private void MoveContent(float _offsetY)
    {
        Vector3 position = content.localPosition;
        position.y += _offsetY;
        content.localPosition = position;
    }

    /// <summary>
    /// Moves the content along y so that its top (or bottom) edge meets the view's.
    /// </summary>
    private void AlignContentEdge(bool _top)
    {
        Rect view = mRectTransform.rect;
        Rect contentRect = content.rect;
        Vector3 viewEdge = mRectTransform.TransformPoint(new Vector3(view.center.x, _top ? view.yMax : view.yMin, 0f));
        Vector3 contentEdge = content.TransformPoint(new Vector3(contentRect.center.x, _top ? contentRect.yMax : contentRect.yMin, 0f));
        Transform space = content.parent;
        float diff = space != null
            ? space.InverseTransformPoint(viewEdge).y - space.InverseTransformPoint(contentEdge).y
            : viewEdge.y - contentEdge.y;
        MoveContent(diff);
    }

    /// <summary>
    /// The y of a row's top (or bottom) edge in the view's space.
    /// </summary>
    private float EdgeInView(RectTransform _row, bool _top)
    {
        Rect rect = _row.rect;
        Vector3 world = _row.TransformPoint(new Vector3(rect.center.x, _top ? rect.yMax : rect.yMin, 0f));
        return mRectTransform.InverseTransformPoint(world).y;
    }

    private static void PlaceBelow(RectTransform _row, RectTransform _above)
    {
        SetLocalY(_row, _above.localPosition.y - _above.rect.height * _above.pivot.y - _row.rect.height * (1f - _row.pivot.y));
    }

    private static void PlaceAbove(RectTransform _row, RectTransform _below)
    {
        SetLocalY(_row, _below.localPosition.y + _below.rect.height * (1f - _below.pivot.y) + _row.rect.height * _row.pivot.y);
    }

    private static void SetLocalY(RectTransform _row, float _y)
    {
        Vector3 position = _row.localPosition;
        position.y = _y;
        _row.localPosition = position;
    }
    #endregion
}

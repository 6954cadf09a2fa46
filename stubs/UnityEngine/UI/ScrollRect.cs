// Stand-in for Unity's UI system (UnityEngine.UI): ScrollRect. Dragging moves the
// content's anchoredPosition as in Unity, with inertia and the movement type applied in LateUpdate;
// normalized positions are computed from the content's and viewport's rects and setting one moves
// the content. Where the content does not exceed the view on an axis (as with blank placeholders),
// the normalized position last set is kept and read back. onValueChanged is invoked from LateUpdate
// when the content moved. On a placeholder (a blank stand-in for a missing prefab) a missing content
// is a blank child, as the engine gives for other missing parts of a placeholder.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this one takes no scroll-wheel events (no IScrollHandler) and
    /// drives no scrollbars, so only left-button drags and the normalized-position setters move the
    /// content.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_PointerStartLocalCursor = Vector2.zero;
        private Vector2 m_ContentStartPosition = Vector2.zero;
        private Vector2 m_Velocity;
        private bool m_Dragging;

        // Bounds in the view rect's local space.
        private Vector2 m_ViewMin, m_ViewMax, m_ContentMin, m_ContentMax;
        private Vector2 m_PrevPosition = Vector2.zero;

        // The normalized position last set, read back on an axis with nothing hidden.
        private Vector2 m_SetNormalized;
        private bool m_HasSetX, m_HasSetY;

        protected ScrollRect() { }

        public RectTransform content
        {
            get
            {
                if (m_Content == null && gameObject.m_Placeholder) m_Content = Placeholders.CreatePath(transform, "Content") as RectTransform;
                return m_Content;
            }
            set { m_Content = value; }
        }

        /// <summary>
        /// Unity also exposes vertical, movementType, inertia, viewport and other settings as
        /// public properties; here m_Vertical and those fields can only come from serialized data.
        /// </summary>
        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || m_Content == null) return;
            UpdateBounds();
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || m_Content == null) return;
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor)) return;
            UpdateBounds();
            Vector2 pointerDelta = localCursor - m_PointerStartLocalCursor;
            Vector2 position = m_ContentStartPosition + pointerDelta;
            // Past the edges the content follows the pointer at a reduced rate (Elastic) or stops (Clamped).
            Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                Vector2 viewSize = m_ViewMax - m_ViewMin;
                if (offset.x != 0) position.x = position.x - RubberDelta(offset.x, viewSize.x);
                if (offset.y != 0) position.y = position.y - RubberDelta(offset.y, viewSize.y);
            }
            SetContentAnchoredPosition(position);
        }

        private void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition)
            {
                m_Content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            UpdateBounds();
            // Unity's ScrollRect reads Time.unscaledDeltaTime here, so in this stub inertia and
            // the elastic return follow Time.timeScale and stop when it is zero, while Unity's do
            // not.
            float deltaTime = Time.deltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && deltaTime > 0f && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[axis] != 0)
                    {
                        float speed = m_Velocity[axis];
                        position[axis] = Mathf.SmoothDamp(m_Content.anchoredPosition[axis], m_Content.anchoredPosition[axis] + offset[axis], ref speed, m_Elasticity, Mathf.Infinity, deltaTime);
                        m_Velocity[axis] = speed;
                    }
                    else if (m_Inertia)
                    {
                        m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
                        if (Mathf.Abs(m_Velocity[axis]) < 1) m_Velocity[axis] = 0;
                        position[axis] += m_Velocity[axis] * deltaTime;
                    }
                    else
                    {
                        m_Velocity[axis] = 0;
                    }
                }
                if (m_Velocity != Vector2.zero && m_MovementType == MovementType.Clamped)
                {
                    offset = CalculateOffset(position - m_Content.anchoredPosition);
                    position += offset;
                }
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia && deltaTime > 0f)
            {
                Vector3 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                m_Velocity = Vector3.Lerp(m_Velocity, newVelocity, deltaTime * 10);
            }
            // Unity also fires onValueChanged when the view's or content's bounds change without
            // the content moving; this stub fires only when anchoredPosition changed.
            if (m_Content.anchoredPosition != m_PrevPosition)
            {
                m_OnValueChanged.Invoke(normalizedPosition);
                m_PrevPosition = m_Content.anchoredPosition;
            }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            float hidden = (m_ContentMax[axis] - m_ContentMin[axis]) - (m_ViewMax[axis] - m_ViewMin[axis]);
            if (hidden <= 0f)
            {
                // Unity's getter gives only 0 or 1 on such an axis, from the bounds alone,
                // whatever value was set before.
                if (axis == 0 ? m_HasSetX : m_HasSetY) return m_SetNormalized[axis];
                return m_ViewMin[axis] > m_ContentMin[axis] ? 1f : 0f;
            }
            return (m_ViewMin[axis] - m_ContentMin[axis]) / hidden;
        }

        /// <summary>0 puts the content's left/bottom edge at the view's, 1 its right/top edge.</summary>
        private void SetNormalizedPosition(float value, int axis)
        {
            m_SetNormalized[axis] = value;
            if (axis == 0) m_HasSetX = true; else m_HasSetY = true;
            if (content == null) return;
            UpdateBounds();
            float hidden = (m_ContentMax[axis] - m_ContentMin[axis]) - (m_ViewMax[axis] - m_ViewMin[axis]);
            float contentMinPosition = m_ViewMin[axis] - value * hidden;
            float newLocalPosition = m_Content.localPosition[axis] + contentMinPosition - m_ContentMin[axis];
            Vector3 localPosition = m_Content.localPosition;
            if (Mathf.Abs(localPosition[axis] - newLocalPosition) > 0.01f)
            {
                localPosition[axis] = newLocalPosition;
                m_Content.localPosition = localPosition;
                m_Velocity[axis] = 0;
                UpdateBounds();
            }
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
        }

        /// <summary>The view rect and the content's corners, in the view rect's local space.</summary>
        private void UpdateBounds()
        {
            RectTransform view = viewRect;
            if (view == null) return;
            Rect r = view.rect;
            m_ViewMin = new Vector2(r.xMin, r.yMin);
            m_ViewMax = new Vector2(r.xMax, r.yMax);
            if (m_Content == null)
            {
                m_ContentMin = m_ViewMin;
                m_ContentMax = m_ViewMax;
                return;
            }
            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = view.InverseTransformPoint(corners[i]);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            // Content smaller than the view is padded to the view's size around its pivot, as Unity does.
            Vector2 size = max - min;
            Vector2 viewSize = m_ViewMax - m_ViewMin;
            Vector2 pivot = m_Content.pivot;
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = viewSize[axis] - size[axis];
                if (excess > 0)
                {
                    min[axis] -= excess * pivot[axis];
                    max[axis] += excess * (1 - pivot[axis]);
                }
            }
            m_ContentMin = min;
            m_ContentMax = max;
        }

        /// <summary>How far the content must move (after moving by delta) to be back inside the view.</summary>
        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted) return offset;
            Vector2 min = m_ContentMin;
            Vector2 max = m_ContentMax;
            if (m_Horizontal)
            {
                min.x += delta.x;
                max.x += delta.x;
                if (min.x > m_ViewMin.x) offset.x = m_ViewMin.x - min.x;
                else if (max.x < m_ViewMax.x) offset.x = m_ViewMax.x - max.x;
            }
            if (m_Vertical)
            {
                min.y += delta.y;
                max.y += delta.y;
                if (max.y < m_ViewMax.y) offset.y = m_ViewMax.y - max.y;
                else if (min.y > m_ViewMin.y) offset.y = m_ViewMin.y - min.y;
            }
            return offset;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.RectTransform): the UI layout rectangle. The rect is
// computed from the parent's rect, the anchors, sizeDelta and pivot; anchoredPosition is the
// pivot's offset from the anchor reference point, kept in the transform's localPosition.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only the anchors, pivot, sizeDelta and the inherited localPosition are stored. The rect and
    /// anchoredPosition are worked out from them and the parent's rect on every read, which is why
    /// the anchor and pivot setters read anchoredPosition first and write it back after.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3,
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1,
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        private RectTransform() { }

        private Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        // The anchor rectangle's reference point for the pivot, in the parent's local space.
        private Vector2 AnchorReference(Rect parentRect)
        {
            Vector2 aMin = parentRect.min + Vector2.Scale(m_AnchorMin, parentRect.size);
            Vector2 aMax = parentRect.min + Vector2.Scale(m_AnchorMax, parentRect.size);
            return aMin + Vector2.Scale(aMax - aMin, m_Pivot);
        }

        public Rect rect
        {
            get
            {
                Rect parentRect = ParentRect;
                Vector2 size = Vector2.Scale(m_AnchorMax - m_AnchorMin, parentRect.size) + m_SizeDelta;
                return new Rect(-Vector2.Scale(m_Pivot, size), size);
            }
        }

        public Vector2 anchoredPosition
        {
            // Unity keeps anchoredPosition and moves localPosition when the parent is resized, but
            // this stub keeps localPosition instead. For example, with both anchors at (1, 1) and
            // a parent rect that grows around its centre from 100 to 200 wide, the anchor
            // reference moves from x 50 to x 100, so anchoredPosition.x drops by 50.
            get => (Vector2)m_LocalPosition - AnchorReference(ParentRect);
            set
            {
                Vector2 p = AnchorReference(ParentRect) + value;
                localPosition = new Vector3(p.x, p.y, m_LocalPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, m_LocalPosition.z);
            }
            set
            {
                anchoredPosition = value;
                m_LocalPosition.z = value.z;
            }
        }

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set { Vector2 a = anchoredPosition; m_AnchorMin = value; anchoredPosition = a; }
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set { Vector2 a = anchoredPosition; m_AnchorMax = value; anchoredPosition = a; }
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set { Vector2 a = anchoredPosition; m_Pivot = value; anchoredPosition = a; }
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 parentSize = ParentRect.size;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - parentSize[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 a = anchoredPosition;
            m_AnchorMin[axis] = anchor;
            m_AnchorMax[axis] = anchor;
            Vector2 sd = m_SizeDelta;
            sd[axis] = size;
            m_SizeDelta = sd;
            a[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            anchoredPosition = a;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }
    }
}

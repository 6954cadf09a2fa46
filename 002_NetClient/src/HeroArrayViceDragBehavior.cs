/*
 * Makes a UI element draggable. Raycasts on the element are ignored while it is dragged, and the
 * element follows the pointer. On release it snaps to its assigned container if their screen
 * rectangles overlap; otherwise it raises dragOutEvent for listeners to handle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HeroArrayViceDragBehavior : MonoBehaviour,
    IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private HeroArrayViceDragContainer m_Container;

    public event System.Action dragOutEvent;

    RectTransform m_RectTransform;

    public HeroArrayViceDragContainer container
    {
        get { return m_Container; }
    }

    public RectTransform rectTransform
    {
        get
        {
            return transform as RectTransform;
        }
    }

    //开始拖动指定游戏对象
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Raycasts on the dragged object are ignored from here until OnEndDrag restores them.
        UGUITool.IgnoreRaycast(gameObject);
        UGUITool.SetDraggedPosition(gameObject, eventData, false);
    }

    //正在拖动指定游戏对象
    public void OnDrag(PointerEventData data)
    {
        UGUITool.SetDraggedPosition(gameObject, data, false);
    }

    //结束拖动
    public void OnEndDrag(PointerEventData eventData)
    {
        // On release, an overlap with the container snaps the element to the container's position;
        // no overlap fires dragOutEvent instead.
        var result = Contain(container.transform as RectTransform, rectTransform);
        if (result == true)
        {
            rectTransform.position = container.transform.position;
        }
        else
        {
            if (dragOutEvent != null)
            {
                dragOutEvent();
            }
        }

        UGUITool.AcceptRaycast(gameObject);
    }

    private bool Contain(RectTransform _area, RectTransform _test)
    {
        if (null == _area || null == _test)
        {
            return false;
        }

        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
        // so corners 0 and 2 give each axis's minimum and maximum for an unrotated rect.
        var areaWorldCorners = new Vector3[4];
        _area.GetWorldCorners(areaWorldCorners);

        var testWorldCorners = new Vector3[4];
        _test.GetWorldCorners(testWorldCorners);

        Quadrangle areaQuadrangle = new Quadrangle(
            areaWorldCorners[0].x,
            areaWorldCorners[0].y,
            areaWorldCorners[2].x,
            areaWorldCorners[2].y);

        Quadrangle testQuadrangle = new Quadrangle(
            testWorldCorners[0].x,
            testWorldCorners[0].y,
            testWorldCorners[2].x,
            testWorldCorners[2].y);

        // An overlap test, not full containment: any shared area, or edges that only touch,
        // returns true. Example: area x 0 to 100 and test x 90 to 150 overlap.
        if (areaQuadrangle.minX > testQuadrangle.maxX
            || areaQuadrangle.maxX < testQuadrangle.minX
            || areaQuadrangle.minY > testQuadrangle.maxY
            || areaQuadrangle.maxY < testQuadrangle.minY)
        {
            return false;
        }

        return true;
    }

    private struct Quadrangle
    {
        public float minX;
        public float minY;
        public float maxX;
        public float maxY;

        public Quadrangle(float _minX, float _minY, float _maxX, float _maxY)
        {
            minX = _minX;
            minY = _minY;
            maxX = _maxX;
            maxY = _maxY;
        }
    }
}

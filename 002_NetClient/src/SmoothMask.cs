/*
 * Clips children with soft edges by writing this rect's bounds into materials. Every LateUpdate,
 * in edit mode as well, it computes the rect's bottom-left and top-right corners in world space
 * divided by the canvas scale. It writes those corners and the smoothing rates to the image
 * material, each material in m_ImageMatSet, and the text material. UpdateChildrenMaterial, also on
 * the context menu, assigns the image and text materials to descendant Images and Texts. Raycasts
 * count as hitting only inside this rect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class SmoothMask : UIBehaviour, ICanvasRaycastFilter
{
    private static class P
    {
        public static T GetChildMaskableGraphic<T>(Transform _parent) where T : MaskableGraphic
        {
            return _parent.GetComponentInChildren<T>();
        }

        /// <summary>
        /// Materials are shared assets, so any other graphic using the same material also receives
        /// these values.
        /// </summary>
        public static void SetSmoothMask(Material target, Vector2 leftBottom, Vector2 rightTop, Vector2 smoothRect)
        {
            target.SetVector("_LeftBottom", leftBottom);
            target.SetVector("_RightTop", rightTop);
            target.SetVector("_SmoothRect", smoothRect);
        }
    }

    /// <summary>
    /// A fraction from 0 to 1 sent as the x of _SmoothRect; the vertical rate is its y.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    private float m_SmoothRateHorizontal;

    [SerializeField]
    [Range(0f, 1f)]
    private float m_SmoothRateVertical;

    [SerializeField]
    private Material m_ImageMat;

    /// <summary>
    /// Extra materials that receive the mask values but are not assigned to children by
    /// UpdateChildrenMaterial.
    /// </summary>
    [SerializeField]
    private Material[] m_ImageMatSet;

    [SerializeField]
    private Material m_TextMat;

    private RectTransform _m_Rect;

    [SerializeField]
    private CanvasScaler m_CanvasScaler;

    private Vector2 leftBottom;

    private Vector2 rightTop;

    public Material imageMat
    {
        get
        {
            return m_ImageMat;
        }
        set
        {
            m_ImageMat = value;
        }
    }

    public Material textMat => m_TextMat;

    private RectTransform m_Rect => _m_Rect ?? (_m_Rect = GetComponent<RectTransform>());

    /// <summary>
    /// Falls back to the nearest CanvasScaler up the hierarchy. One must exist, because its
    /// transform scale divides the corners.
    /// </summary>
    public CanvasScaler canvasScaler => m_CanvasScaler ?? (m_CanvasScaler = GetComponentInParent<CanvasScaler>());

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // Events count as hitting this mask only inside its rectangle, as seen through
        // eventCamera.
        return RectTransformUtility.RectangleContainsScreenPoint(m_Rect, sp, eventCamera);
    }

    private void LateUpdate()
    {
        ChildMatSmoothMaskUpdate();
    }

    [ContextMenu("SetMaterial")]
    public void UpdateChildrenMaterial()
    {
        SetChildrenImageMaterial(base.gameObject);
        SetChildrenTextMaterial(base.gameObject);
    }

    /// <summary>
    /// Depth-first over all descendants. Each Image gets imageMat, even when imageMat is null.
    /// </summary>
    private void SetChildrenImageMaterial(GameObject _go)
    {
        for (int i = 0; i < _go.transform.childCount; i++)
        {
            Transform child = _go.transform.GetChild(i);
            Image component = child.GetComponent<Image>();
            if (component != null)
            {
                component.material = imageMat;
            }
            if (child.childCount > 0)
            {
                SetChildrenImageMaterial(child.gameObject);
            }
        }
    }

    private void SetChildrenTextMaterial(GameObject _go)
    {
        for (int i = 0; i < _go.transform.childCount; i++)
        {
            Transform child = _go.transform.GetChild(i);
            Text component = child.GetComponent<Text>();
            if (component != null)
            {
                component.material = textMat;
            }
            if (child.childCount > 0)
            {
                SetChildrenTextMaterial(child.gameObject);
            }
        }
    }

    private void ChildMatSmoothMaskUpdate()
    {
        // Offsets are measured from the pivot. With width 200, height 100 and pivot (0.5, 0.5),
        // bottom-left is (-100, -50) and top-right is (100, 50). TransformPoint turns them into
        // world points, and z is dropped on assignment. The left-bottom corner is divided by the x
        // scale, the right-top corner by the y scale.
        leftBottom = m_Rect.TransformPoint(-m_Rect.rect.width * m_Rect.pivot.x, -m_Rect.rect.height * m_Rect.pivot.y, 0f) / canvasScaler.transform.localScale.x;
        rightTop = m_Rect.TransformPoint(m_Rect.rect.width * (1f - m_Rect.pivot.x), m_Rect.rect.height * (1f - m_Rect.pivot.y), 0f) / canvasScaler.transform.localScale.y;
        if (imageMat != null)
        {
            P.SetSmoothMask(imageMat, leftBottom, rightTop, new Vector2(m_SmoothRateHorizontal, m_SmoothRateVertical));
        }
        // imageMat and textMat are optional, while entries of m_ImageMatSet are used as given.
        if (m_ImageMatSet != null)
        {
            for (int i = 0; i < m_ImageMatSet.Length; i++)
            {
                P.SetSmoothMask(m_ImageMatSet[i], leftBottom, rightTop, new Vector2(m_SmoothRateHorizontal, m_SmoothRateVertical));
            }
        }
        if (textMat != null)
        {
            P.SetSmoothMask(textMat, leftBottom, rightTop, new Vector2(m_SmoothRateHorizontal, m_SmoothRateVertical));
        }
    }
}

/*
 * Base component for a recycled row of an InfiniteScrollRect. It caches its RectTransform and
 * offers empty virtual hooks, DoFirstToLast and DoLastToFirst, that subclasses override to load
 * the next or previous data.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfiniteItem : MonoBehaviour
{
    public InfiniteScrollRect scrollRect;

    #region LateInitialize

    private RectTransform m_Rect;
    #endregion

    #region ExposeProperty

    public RectTransform mRect
    {
        get
        {
            // The cast yields null when the object has no RectTransform, and in that case the
            // lookup repeats on every read.
            if (this.m_Rect == null)
                m_Rect = transform as RectTransform;
            return this.m_Rect;
        }
    }
    #endregion

    public virtual void DoFirstToLast()
    {
    }

    public virtual void DoLastToFirst()
    {
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// attach two Image and set a mask material to it.
/// </summary>
public class HeroPortraitMaterialCreate : MonoBehaviour
{
    [SerializeField]
    private SmoothMask m_SmoothMask;

    public SmoothMask smoothMask
    {
        get { return m_SmoothMask; }
    }

    /// <summary>
    /// Each portrait gets its own copy of the shared mask material, so changing one portrait's
    /// material does not touch the asset or other portraits.
    /// </summary>
    void Awake()
    {
        if (m_SmoothMask == null)
            m_SmoothMask = GetComponent<SmoothMask>();

        if (smoothMask)
        {
            //borrow mask material from resources.
            var maskMaterial = new Material(Resources.Load<Material>("Materials/HeroPortrait"));
            smoothMask.imageMat = maskMaterial;
            smoothMask.UpdateChildrenMaterial();
        }
    }
}

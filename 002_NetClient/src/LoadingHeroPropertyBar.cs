/*
 * Drives a hero property bar through a shader float: Awake gives each bar its own copy of the
 * CullingLean material, and setting progress writes the value to that material's _Progress
 * property.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加载显示英雄属性条
/// </summary>
public class LoadingHeroPropertyBar : MonoBehaviour
{
    //引用
    [SerializeField]
    private float m_Progress;
    [SerializeField]
    private Image m_Image;

    //属性
    public float progress
    {
        get { return m_Progress; }
        set { m_Progress = value; UpdateProgress(m_Progress); }
    }
    public Image image
    {
        get
        {
            return m_Image ?? (m_Image = this.GetComponent<Image>());
        }
    }

    void Awake()
    {
        if (image != null)
        {
            // new Material copies the loaded asset, so one bar's _Progress leaves other bars
            // unchanged.
            image.material = new Material(Resources.Load<Material>("Materials/CullingLean"));//挂载材质
        }
    }

    /// <summary>
    /// 刷新进度
    /// </summary>
    /// <param name="_progress"></param>
    private void UpdateProgress(float _progress)
    {
        if (image != null && image.material != null)
        {
            image.material.SetFloat("_Progress", _progress);
        }
    }
}

/*
 * Colours an area marker with AllowColor or ForbidColor, depending on whether building is allowed.
 * Each enable resets it to the forbidden colour.
 */
using UnityEngine;

/// <summary>
/// 可建造区域提示平面，按是否允许建造切换颜色
/// </summary>
public class UGCConstructableGuidePlane : MonoBehaviour
{
    private MeshRenderer meshRenderer;
    private bool curAllow;
    public Color AllowColor = Color.green;
    public Color ForbidColor = Color.red;

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void OnEnable()
    {
        curAllow = false;
        // Accessing material gives this renderer its own material instance, so the colour change
        // does not affect other planes.
        meshRenderer.material.SetColor("_Color", ForbidColor);
    }

    /// <summary>
    /// 设置是否允许建造
    /// </summary>
    /// <param name="_value"></param>
    public void SetAllowState(bool _value)
    {
        // Skips the material write when the state has not changed.
        if (curAllow == _value) return;

        if (_value)
        {
            meshRenderer.material.SetColor("_Color", AllowColor);
        }
        else
        {
            meshRenderer.material.SetColor("_Color", ForbidColor);
        }
        curAllow = _value;
    }
}

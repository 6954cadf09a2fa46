/*
 * Drives a health bar drawn by a mesh's shader, writing its fill and colour into material
 * properties and skipping the write when no renderer or material is set.
 */
using UnityEngine;

public class UGCBuildingBloodBar : MonoBehaviour {
    [SerializeField]
    private MeshRenderer m_Render;

    public Color color01;
    public Color color02;

    public MeshRenderer render { get { return m_Render; } }

    /// <summary>
    /// The value is inverted before clamping, so 0.3 writes 0.7 to "_Progress".
    /// </summary>
    public void SetProgress(float _value) {
        if(render != null && render.material != null) {
            render.material.SetFloat("_Progress", Mathf.Clamp01(1 - _value));
        }
    }

    public void SetColor(Color _color) {
        if(render != null && render.material != null) {
            render.material.SetColor("_Color", _color);
        }
    }
}

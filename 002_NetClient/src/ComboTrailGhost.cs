/*
 * Shows one afterimage: Init places it at a transform, assigns the baked mesh and material and
 * swaps the shader, then Update fades the _Color alpha linearly to zero over the lifetime and
 * hands the object back to the manager's pool.
 */
using UnityEngine;

public class ComboTrailGhost : MonoBehaviour
{
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;
    public Shader trailAdditiveShader;
    public Shader multiplyAdditiveShader;
    private float lifeCycle;
    private float startTime;
    private Color col;
    private float origianlA = 1f;
    public void Init(Transform _copyObj, float _lifeCycle, Mesh _mesh, Material _material, Color _color, GhostShader _shaderType)
    {
        startTime = Time.time;
        transform.position = _copyObj.position;
        transform.rotation = _copyObj.rotation;
        meshFilter.mesh = _mesh;
        meshRenderer.material = _material;
        lifeCycle = _lifeCycle;
        ReplaceShader(meshRenderer.material, _color, _shaderType);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (startTime + lifeCycle < Time.time)
        {
            RycleComboTrailGhost();
        }
        else if (meshRenderer.material&&meshRenderer.material.HasProperty("_Color"))
        {
            col = meshRenderer.material.GetColor("_Color");
            // The start alpha from Init times the remaining fraction of the lifetime; e.g. alpha
            // 0.8, lifetime 2 s and 0.5 s gone gives 0.8 × 1.5 / 2 = 0.6.
            col.a = origianlA * (startTime + lifeCycle - Time.time) / lifeCycle;
            meshRenderer.material.SetColor("_Color", col);
        }


    }

    private void ReplaceShader(Material _mat, Color _color, GhostShader _shaderType)
    {
        if (!_mat)
            return;
        // Shader types other than Additive and Multiply keep the material's own shader; the color
        // is applied either way.
        switch (_shaderType)
        {
            case GhostShader.Additive:
                _mat.shader = trailAdditiveShader;
                break;
            case GhostShader.Multiply:
                _mat.shader = multiplyAdditiveShader;
                break;
        }
        origianlA = _color.a;
        _mat.SetColor("_Color", _color);
    }
    private void RycleComboTrailGhost()
    {
        ComboTrailGhostMgr.Recycle(this);
    }

    void OnDestroy()
    {
        ComboTrailGhostMgr.Recycle(this);
    }
}

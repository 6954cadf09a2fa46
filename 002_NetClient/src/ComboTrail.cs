/*
 * Spawns afterimages: each call bakes the current pose of the body and weapon renderers into new
 * meshes and passes them to the ghost manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ComboTrail : MonoBehaviour
{
    public SkinnedMeshRenderer Body;
    public SkinnedMeshRenderer Weapon;
    public GhostShader ShaderType;
    public Color ghostColor;
    public void GenerateGhost(float _lifeCycle)
    {

        if (Body)
        {
            Mesh mesh1 = new Mesh();
            Body.BakeMesh(mesh1);
            ComboTrailGhostMgr.RequireComboTrailGhost(Body.transform, _lifeCycle, mesh1, Body.material, ghostColor, ShaderType);
            // Freed after the ghost's own lifetime, once it has faded out.
            Destroy(mesh1, _lifeCycle);
        }
        if (Weapon)
        {
            Mesh mesh2 = new Mesh();
            Weapon.BakeMesh(mesh2);
            ComboTrailGhostMgr.RequireComboTrailGhost(Weapon.transform, _lifeCycle, mesh2, Weapon.material, ghostColor, ShaderType);
            Destroy(mesh2, _lifeCycle);
        }
    }
}

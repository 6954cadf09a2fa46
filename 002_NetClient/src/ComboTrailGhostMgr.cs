/*
 * Static front end over a pool of ghost objects: the prefab loads on the first request and is
 * cached, each request takes an instance from the pool and initializes it, and Recycle returns
 * ghosts. ClearAll empties the pool and forgets the prefab, so the next request loads it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboTrailGhostMgr
{
    private static WidgetPool<ComboTrailGhost> comboTrailGhostPool = new WidgetPool<ComboTrailGhost>(10);
    static GameObject comboTrailGhostPfb = null;
    public static ComboTrailGhost RequireComboTrailGhost(Transform _copyObj, float _lifeCycle, Mesh _mesh, Material _material, Color _color, GhostShader _shaderType)
    {
        ComboTrailGhost comboTrailGhostInstance = null;
        if (comboTrailGhostPfb == null)
        {
            comboTrailGhostPfb = Singleton<LocalAssetMgr>.Instance.Load_DungeonStatic("ComboTrailGhost");
        }
        comboTrailGhostInstance = comboTrailGhostPool.Require(null, comboTrailGhostPfb, true);
        // With no ghost component, a warning is logged and null comes back, so no ghost appears.
        if (comboTrailGhostInstance == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the comboTrailGhost！");
            return null;
        }
        comboTrailGhostInstance.Init(_copyObj, _lifeCycle, _mesh, _material, _color, _shaderType);
        return comboTrailGhostInstance;
    }
    public static void Recycle(ComboTrailGhost _ghost)
    {
        comboTrailGhostPool.Recycle(_ghost, false);
    }
    public static void ClearAll()
    {
        comboTrailGhostPool.Clear();
        comboTrailGhostPfb = null;
    }
}

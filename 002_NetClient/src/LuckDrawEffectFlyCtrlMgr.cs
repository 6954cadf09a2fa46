/*
 * Keeps a static pool of fly-effect controllers built from one lazily loaded UI prefab;
 * controllers return through Recyle, and ClearAll empties the pool and drops the prefab so the
 * next request loads it again.
 */
using UnityEngine;

public class LuckDrawEffectFlyCtrlMgr
{
    private static GameObject prefab = null;
    private static WidgetPool<LuckDrawEffectFlyCtrl> prefabPool = new WidgetPool<LuckDrawEffectFlyCtrl>(5);

    public static LuckDrawEffectFlyCtrl RequireLuckDrawEffectFly()
    {
        LuckDrawEffectFlyCtrl lucky_draw_ctrl = null;
        if (prefab == null)
        {
            prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("LuckDrawFlyEffectContainer", false, true);
        }
        if (lucky_draw_ctrl == null)
        {
            lucky_draw_ctrl = LuckDrawEffectFlyCtrlMgr.prefabPool.Require(null, prefab, true);
        }
        return lucky_draw_ctrl;

    }

    public static void Recyle(LuckDrawEffectFlyCtrl _luckDraw)
    {
        // Called by the controller itself once its flight has ended.
        LuckDrawEffectFlyCtrlMgr.prefabPool.Recycle(_luckDraw, false);
    }

    public static void ClearAll()
    {
        LuckDrawEffectFlyCtrlMgr.prefabPool.Clear();
        prefab = null;
    }
}

/*
 * Hands out pooled GuideArrow widgets. Each request loads the Go_GuideArrow prefab, takes an
 * instance through UI3DWidgetManager from a static pool built with 10, and binds it to an actor.
 * Recycle and ClearAll return widgets to that pool or empty it.
 */
using UnityEngine;

public class GuideArrowMgr
{
    private static WidgetPool<GuideArrow> __guide_arrow_pool = new WidgetPool<GuideArrow>(10);
    public static GuideArrow RequireActorPropertyBar(Actor _actor)
    {
        var prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_GuideArrow", false, true);
        GuideArrow guide_arrow = UI3DWidgetManager.Require<GuideArrow>(__guide_arrow_pool, prefab);
        if (guide_arrow == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the GuideArrow！");
            // Callers get null here and must check for it.
            return null;
        }
        else
        {
            guide_arrow.Initialize(_actor);
            return guide_arrow;
        }
    }

    public static void Recycle(GuideArrow _arrow)
    {
        __guide_arrow_pool.Recycle(_arrow, false);
    }

    public static void ClearAll()
    {
        __guide_arrow_pool.Clear();
    }
}

/*
 * Hands out LevelUpEffect instances from one static WidgetPool created with 3. It loads the prefab
 * on the first request and caches it for later ones.
 */
using UnityEngine;
using Debugger = UnityEngine.Debug;


public class LevelUpEffectPool
{
    private static GameObject prefab = null;
    private static WidgetPool<LevelUpEffect> effectPool = new WidgetPool<LevelUpEffect>(3);
    
    public static LevelUpEffect RequireLevelUpEffect()
    {
        LevelUpEffect comp = null;

        if (prefab == null)
        {
            prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("LevelUpEffect", false, true);
        }

        // A null result is only logged, so callers must check the return value.
        comp = UI3DWidgetManager.Require<LevelUpEffect>(effectPool, prefab);
        if (comp == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the HeadUpDialogue！");
        }

        return comp;
    }

    /// <summary>
    /// 回收
    /// </summary>
    /// <param name="_effect"></param>
    public static void Recycle(LevelUpEffect _effect)
    {
         effectPool.Recycle(_effect, false);
    }
    
    /// <summary>
    /// 清除池子
    /// </summary>
    public static void Dispose()
    {
         // Keeps the cached prefab, unlike ClearAll.
         effectPool.Clear();
    }

    public static void ClearAll()
    {
        effectPool.Clear();
        // Dropping the prefab makes the next request load it again.
        prefab = null;
    }
}

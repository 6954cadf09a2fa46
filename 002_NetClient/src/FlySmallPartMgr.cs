/*
 * Keeps one lazily loaded prefab and one WidgetPool per flying resource type (crystal, vigor,
 * energy, gold) and hands out FlySmallPartCtrl instances from them. Each Require loads its
 * container prefab through LocalAssetMgr on the first call and caches it in a static field. It
 * then asks the matching pool for an instance, logging a warning and returning null if the pool
 * yields none. FlySmallPartCtrl returns itself through the matching Recycle when its flight ends,
 * so an instance must go back to the pool it came from.
 */
using UnityEngine;

public class FlySmallPartMgr {
    #region 晶石Prefab

    private static GameObject crystalPrefab = null;
    /// <summary>
    /// Each pool is built with a count of 10. The four pools are separate, so each resource type is
    /// pooled on its own.
    /// </summary>
    private static WidgetPool<FlySmallPartCtrl> crystalPrefabPool = new WidgetPool<FlySmallPartCtrl>(10);

    public static FlySmallPartCtrl RequireCrystal() {
        FlySmallPartCtrl result = null;
        // The prefab is loaded only once; later calls reuse the cached reference.
        if (crystalPrefab == null)
            crystalPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Resource_Crystal_Container");

        result = crystalPrefabPool.Require(null, crystalPrefab);
        // Callers must check for null before calling StartUp on the result.
        if (result == null) {
            CatDebugger.LogWarning("The Component doesn't exist,please create the FlySmallPartCtrl！");
            return null;
        }

        return result;
    }

    /// <summary>
    /// FlySmallPartCtrl calls this when a crystal finishes its flight.
    /// </summary>
    public static void RecycleCrystal(FlySmallPartCtrl _crystal) {
        crystalPrefabPool.Recycle(_crystal);
    }

    #endregion

    #region 活力Prefab

    private static GameObject vigorPrefab = null;
    private static WidgetPool<FlySmallPartCtrl> vigorPrefabPool = new WidgetPool<FlySmallPartCtrl>(10);

    public static FlySmallPartCtrl RequireVigor() {
        FlySmallPartCtrl result = null;
        if (vigorPrefab == null)
            vigorPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Resource_Vigor_Container");

        result = vigorPrefabPool.Require(null, vigorPrefab);
        if (result == null) {
            CatDebugger.LogWarning("The Component doesn't exist,please create the FlySmallPartCtrl！");
            return null;
        }

        return result;
    }

    /// <summary>
    /// The parameter is named _crystal, but this method returns vigor parts to the vigor pool.
    /// </summary>
    public static void RecycleVigor(FlySmallPartCtrl _crystal) {
        vigorPrefabPool.Recycle(_crystal);
    }

    #endregion

    #region Energy

    private static GameObject energyPrefab = null;
    private static WidgetPool<FlySmallPartCtrl> energyPrefabPool = new WidgetPool<FlySmallPartCtrl>(10);

    public static FlySmallPartCtrl RequireEnergy() {
        FlySmallPartCtrl result = null;
        if (energyPrefab == null)
            energyPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Resource_Energy_Container");

        result = energyPrefabPool.Require(null, energyPrefab);
        if (result == null) {
            CatDebugger.LogWarning("The Component doesn't exist,please create the FlySmallPartCtrl！");
            return null;
        }

        return result;
    }

    public static void RecycleEnergy(FlySmallPartCtrl _crystal) {
        energyPrefabPool.Recycle(_crystal);
    }

    #endregion

    #region 金币Prefab

    private static GameObject goldPrefab = null;
    private static WidgetPool<FlySmallPartCtrl> goldPrefabPool = new WidgetPool<FlySmallPartCtrl>(10);

    public static FlySmallPartCtrl RequireGold() {
        FlySmallPartCtrl result = null;
        if (goldPrefab == null)
            goldPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Resource_Gold_Container");

        result = goldPrefabPool.Require(null, goldPrefab);
        if (result == null) {
            CatDebugger.LogWarning("The Component doesn't exist,please create the FlySmallPartCtrl！");
            return null;
        }

        return result;
    }

    public static void RecycleGold(FlySmallPartCtrl _crystal) {
        goldPrefabPool.Recycle(_crystal);
    }

    #endregion
}

/*
 * Hands out castle info bubbles from two static pools, one per camp. Each camp's prefab is loaded
 * on its first request and reused after that.
 */
using UnityEngine;

public class UGCCasteInfoBubbleMgr {
    private static GameObject bubblePrefab_Enemy;

    private static GameObject bubblePrefab_Player;

    private static WidgetPool<UGCCasteInfoBubble> Enemy_POOL = new WidgetPool<UGCCasteInfoBubble>(5);

    private static WidgetPool<UGCCasteInfoBubble> Player_POOL = new WidgetPool<UGCCasteInfoBubble>(1);

    /// <summary>
    /// Only enemy and owner are handled. Any other camp, or a Require that yields nothing, logs a
    /// warning and returns null.
    /// </summary>
    public static UGCCasteInfoBubble RequireUGCCastleInfoBubble(UGCCampAttr _campAttr) {
        UGCCasteInfoBubble uGCCasteInfoBubble = null;
        switch (_campAttr) {
        case UGCCampAttr.enemy:
            if (UGCCasteInfoBubbleMgr.bubblePrefab_Enemy == null) {
                UGCCasteInfoBubbleMgr.bubblePrefab_Enemy =
                    Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCCasteInfoBubbleEnemy", false, true);
            }
            uGCCasteInfoBubble = UI3DWidgetManager.Require<UGCCasteInfoBubble>
                                     (UGCCasteInfoBubbleMgr.Enemy_POOL, UGCCasteInfoBubbleMgr.bubblePrefab_Enemy);
            break;
        case UGCCampAttr.owner:
            if (UGCCasteInfoBubbleMgr.bubblePrefab_Player == null) {
                UGCCasteInfoBubbleMgr.bubblePrefab_Player =
                    Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCCasteInfoBubblePlayer", false, true);
            }
            uGCCasteInfoBubble = UI3DWidgetManager.Require<UGCCasteInfoBubble>
                                     (UGCCasteInfoBubbleMgr.Player_POOL, UGCCasteInfoBubbleMgr.bubblePrefab_Player);
            break;
        }
        if (uGCCasteInfoBubble == null) {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }
        return uGCCasteInfoBubble;
    }

    /// <summary>
    /// Callers must pass the camp used when requiring the bubble, or it is recycled into the other
    /// pool; other camps are ignored.
    /// </summary>
    public static void Reycle(UGCCasteInfoBubble _bubble, UGCCampAttr _campAttr) {
        switch (_campAttr) {
        case UGCCampAttr.owner:
            UGCCasteInfoBubbleMgr.Player_POOL.Recycle(_bubble, false);
            break;
        case UGCCampAttr.enemy:
            UGCCasteInfoBubbleMgr.Enemy_POOL.Recycle(_bubble, false);
            break;
        }
    }
}

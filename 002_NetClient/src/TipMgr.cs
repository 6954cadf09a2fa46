/*
 * Hands out pooled UI tip widgets of several kinds and takes them back. Each Require method loads
 * its prefab through LocalAssetMgr and caches it in a static field. It then asks UI3DWidgetManager
 * for an instance from that kind's pool, and the matching Recycle call returns the widget to the
 * same pool. Notifications are kept per style index, with one prefab and one pool per style
 * created on first use. All state is static and shared by every caller. ClearAll drops the cached
 * prefab and pooled widgets for plain tips and drop item tips only.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 文字提示管理
/// </summary>
public class TipMgr
{
    /// <summary>
    /// Cached prefab. Null means it is not loaded yet, so the next request loads it again.
    /// </summary>
    static GameObject    tipControlPrefab       = null;
    static WidgetPool<TipControl> tipControlPool
        = new WidgetPool<TipControl>(3);

	static GameObject    killTipControlPrefab   = null;
	static WidgetPool<KillTipControl> killTipControlPool
		= new WidgetPool<KillTipControl>(3);
    static GameObject killTipControlPrefab2 = null;
    static WidgetPool<KillTipControl2> killTipControlPool2
        = new WidgetPool<KillTipControl2>(3);

    /// <summary>
    /// Keyed by notification style index and filled lazily by RequireNotifyControl.
    /// </summary>
    static Dictionary<int, GameObject> notifyControlPrefabDict = new Dictionary<int, GameObject>();
    static Dictionary<int, WidgetPool<NotifyControl>> notifyControlPoolDict = new Dictionary<int, WidgetPool<NotifyControl>>();

    static GameObject dropItemTipPrefab = null;
    static WidgetPool<ItemDropTipController> dropItemTipControlPool
       = new WidgetPool<ItemDropTipController>(3);

    /// <summary>
    /// 获取一个掉落物品提示
    /// </summary>
    /// <returns></returns>
    public static ItemDropTipController RequireItemDropTipControl( ItemStack _item_stack )
    {
        ItemDropTipController tipControl = null;
        // Loads only on first use or after ClearAll. The second check catches a failed load.
        if ( dropItemTipPrefab == null )
            dropItemTipPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_DropItemShow", false, true);
        if ( dropItemTipPrefab == null )
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the tipControl！");
            // Returns null when the prefab cannot be loaded, so callers must check the result
            // before using it.
            return tipControl;
        }

        tipControl = UI3DWidgetManager.Require<ItemDropTipController>(dropItemTipControlPool, dropItemTipPrefab);
        // Content is applied here, so the caller receives a widget already showing _item_stack.
        tipControl.SetContent(_item_stack);

        return tipControl;
    }
    /// <summary>
    /// 获取一个文字提示
    /// </summary>
    /// <returns></returns>
    public static TipControl RequireTipControl()
    {
        TipControl tipControl = null;
        if ( tipControlPrefab == null )
            tipControlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TipControl", false, true);
        if ( tipControlPrefab == null )
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the tipControl！");
            return tipControl;
        }
        tipControl = UI3DWidgetManager.Require<TipControl>(tipControlPool, tipControlPrefab);
        return tipControl;
    }

    /// <summary>
    /// 获取一个斩杀提示
    /// </summary>
    /// <returns></returns>
    public static KillTipControl RequireKillTipControl()
    {
        KillTipControl killTipControl = null;
        if (killTipControlPrefab == null)
            killTipControlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("KillTipControl", false, true);
        if (killTipControlPrefab == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the KillTipControl！");
            return killTipControl;
        }
        killTipControl = UI3DWidgetManager.Require<KillTipControl>(killTipControlPool, killTipControlPrefab);
        return killTipControl;
    }
    /// <summary>
    /// 获取一个连击斩杀提示
    /// </summary>
    /// <returns></returns>
    public static KillTipControl2 RequireKillTipControl2()
    {
        KillTipControl2 killTipControl = null;
        if (killTipControlPrefab2 == null)
            killTipControlPrefab2 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("KillTipControl2", false, true);
        if (killTipControlPrefab2 == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the KillTipControl2！");
            return killTipControl;
        }
        killTipControl = UI3DWidgetManager.Require<KillTipControl2>(killTipControlPool2, killTipControlPrefab2);
        return killTipControl;
    }

    /// <summary>
    /// 获取一个通知
    /// </summary>
    /// <returns></returns>
    public static NotifyControl RequireNotifyControl(string _content, int _styleIndex)
    {
        NotifyControl notifyControl = null;

        GameObject prefab = null;
        // A missing key leaves prefab or pool null, which the steps below treat as not yet
        // created.
        notifyControlPrefabDict.TryGetValue(_styleIndex, out prefab);

        WidgetPool<NotifyControl> pool = null;
        notifyControlPoolDict.TryGetValue(_styleIndex, out pool);

        if (pool == null)
        {
            // The first request for a style creates its pool and stores it. Later requests and
            // RecycleNotify then find the same pool.
            pool = new WidgetPool<NotifyControl>(3);
            notifyControlPoolDict[_styleIndex] = pool;
        }

        if (prefab == null)
        {
            // The prefab name is built from the style, e.g. style 2 loads NotifyControl_2. The
            // result is stored under that style, and a null result is loaded again on the next
            // request.
            prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(string.Format("NotifyControl_{0}", _styleIndex), false, true);
            notifyControlPrefabDict[_styleIndex] = prefab;
        }

        notifyControl = UI3DWidgetManager.Require<NotifyControl>(pool, prefab);
        notifyControl.Init(_content, _styleIndex);

        return notifyControl;
    }

    /// <summary>
    /// 回收掉落物品提示
    /// </summary>
    /// <param name="_dropItemTip"></param>
    public static void RecycleItemDropTip( ItemDropTipController _dropItemTip )
    {
        // The widget should come from RequireItemDropTipControl, since it goes back into the drop
        // item pool.
        dropItemTipControlPool.Recycle( _dropItemTip, false );
    }

    /// <summary>
    /// 回收文字提示
    /// </summary>
    /// <param name="_tipControl"></param>
    public static void Recycle(TipControl _tipControl)
    {
        tipControlPool.Recycle(_tipControl, false);
    }

    /// <summary>
    /// 回收斩杀提示
    /// </summary>
    /// <param name="_killTipControl"></param>
    public static void Recycle(KillTipControl _killTipControl)
    {
        killTipControlPool.Recycle(_killTipControl, false);
    }
    /// <summary>
    /// 回收连击斩杀提示
    /// </summary>
    /// <param name="_killTipControl"></param>
    public static void Recycle(KillTipControl2 _killTipControl)
    {
        killTipControlPool2.Recycle(_killTipControl, false);
    }

    /// <summary>
    /// 回收通知
    /// </summary>
    /// <param name="_notifyControl"></param>
    /// <param name="_styleIndex"></param>
    public static void RecycleNotify(NotifyControl _notifyControl, int _styleIndex)
    {
        WidgetPool<NotifyControl> pool = null;
        notifyControlPoolDict.TryGetValue(_styleIndex, out pool);
        // A style that was never requested has no pool, so the widget is left untouched.
        if (pool != null)
            pool.Recycle(_notifyControl, false);
    }

    /// <summary>
    /// 清理所有缓存
    /// </summary>
    public static void ClearAll()
    {
        // Clearing the prefab reference forces the next RequireTipControl call to load it again.
        tipControlPool.Clear();
        tipControlPrefab = null;

        dropItemTipControlPool.Clear();
        dropItemTipPrefab = null;
    }
};

/*
 * Keeps track of UI windows by name, from loading their prefabs through creating, opening, closing
 * and destroying them. Prefabs load either synchronously through LocalAssetMgr or as asset bundle
 * requests. A pending request sits in a queue that Update drains from the head, caching the prefab
 * and then running its callback. Each window object is created once and kept in an instance
 * dictionary, and its name moves between an activated list and an unactivated list as it opens and
 * closes. Opening and closing also update a list of windows that want the shared mask, the
 * escape-key handlers and, on the main stage, camera input and lights. Init must run before any
 * window is opened. Queued loads only finish while something keeps calling Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

/// <summary>
/// UI窗口控制器
/// </summary>
public class UIWindowController : Singleton<UIWindowController>
{
    /// <summary>
    /// 异步加载UI预制体的请求
    /// </summary>
    private struct UIRequest
    {
        /// <summary>
        /// 直接使用该类来加载获取的AB包
        /// </summary>
        public AssetBundleRequest assetBundleReq;
        /// <summary>
        /// 资源名称
        /// </summary>
        public string name;
        /// <summary>
        /// 回调
        /// </summary>
        public Action callback;
        /// <summary>
        /// 是否撤销（正在加载时关闭界面）
        /// </summary>
        public bool cancel;
    }

    /// <summary>
    /// 窗口遮罩
    /// </summary>
    private GameObject m_WindowMask;
    /// <summary>
    /// 窗口遮罩
    /// </summary>
    private GameObject windowMask
    {
        // The window mask is created on first use: its prefab is loaded and one copy is made.
        // Unity's overloaded null check also treats a destroyed object as null, so a mask
        // destroyed elsewhere is created again here. ClearAssetObject sets the field to null, so
        // the next read loads a fresh copy.
        get
        {
            if (null == m_WindowMask)
            {
                GameObject objWindowMask = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("WindowMask", false, true);
                m_WindowMask = GameObject.Instantiate(objWindowMask);
                m_WindowMask.name = "WindowMask";
            }
            return m_WindowMask;
        }
    }
    /// <summary>
    /// 英雄展示界面
    /// </summary>
    private GameObject m_HeroExhibition;
    /// <summary>
    /// 英雄故事界面
    /// </summary>
    private GameObject m_HeroStroy;
    /// <summary>
    /// 队编辑展示界面
    /// </summary>
    private GameObject m_TeamEditExhibition;
    /// <summary>
    /// 预存储未启动UI
    /// </summary>
    private Dictionary<string, GameObject> allWinPrefabDict = new Dictionary<string, GameObject>();
    /// <summary>
    /// 所有已构造窗口实例字典
    /// </summary>
    private Dictionary<string, UIBaseWindow> allWinInstDict = new Dictionary<string, UIBaseWindow>();
    /// <summary>
    /// 未激活窗口列表
    /// </summary>
    private List<string> unactivatedWinList = new List<string>();
    /// <summary>
    /// 激活窗口列表
    /// </summary>
    private List<string> activatedWinList = new List<string>();
    /// <summary>
    /// 窗口遮罩发起者列表
    /// </summary>
    private List<string> maskWinList = new List<string>();
    /// <summary>
    /// 请求队列
    /// </summary>
    private Queue<UIRequest> requestQueue = new Queue<UIRequest>();
    /// <summary>
    /// 无网解压页面
    /// </summary>
    private UIBaseWindow uncompressWin;
    /// <summary>
    /// 等待连接页面
    /// </summary>
    private UIBaseWindow waittingLink;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Clears every dictionary and list first, then builds the UI root. Calling Init again
        // therefore destroys all registered windows.
        OnInit();
    }

    /// <summary>
    /// 反初始化
    /// </summary>
    public void UnInit()
    {

    }

    /// <summary>
    /// 获得指定窗口
    /// </summary>
    /// <typeparam name="T">指定窗口类型</typeparam>
    /// <param name="windowName">窗口名字</param>
    /// <returns>窗口实例</returns>
    public T GetWindow<T>(string windowName) where T : UIBaseWindow
    {
        // Returns null when the name was never created or when the instance is not a T, because of
        // the `as` cast. A closed window is still returned, since closing keeps the instance in
        // the dictionary.
        UIBaseWindow window = null;
        allWinInstDict.TryGetValue(windowName, out window);
        if (window != null)
        {
            return window as T;
        }
        return null;
    }

    public bool TryGetActivedWindowList(out List<string> _activedList)
    {
        // Hands back a copy, so callers can change the list without corrupting the activated order
        // that the close loops walk. The result is always true.
        _activedList = new List<string>(activatedWinList);
        return true;
    }

    /// <summary>
    /// 获取指定窗口是否已经打开
    /// </summary>
    /// <param name="windowName">窗体名称</param>
    /// <returns></returns>
    public bool IsWindowOpened(string windowName)
    {
        // Only names in the activated list count. The uncompress and waiting-link windows are
        // taken out of the dictionaries when created, so they are never reported here.
        return activatedWinList.Contains(windowName);
    }

    #region 无网解压页面
    /// <summary>
    /// 获取无网页面实例，需要判断
    /// </summary>
    public UIBaseWindow UncompressWin
    {
        get
        {
            return uncompressWin;
        }
    }

    public void OpenUncompressWindow()
    {
        string UncompressWin = "UncompressWin";
        // The window is created only when none exists, so calling this again while it is shown
        // does nothing. It is built with the loading-scene loader from local assets and brought to
        // the top before it opens.
        if (uncompressWin == null)
        {
            uncompressWin = InstantiateWin(UncompressWin, true, true);
            uncompressWin.transform.SetAsLastSibling();
            uncompressWin.DoOpenWindow();
            // Removing the name from both dictionaries takes this window out of normal management.
            // ClearAll and DestroyAllWin will not destroy it, and the next creation has to load
            // the prefab again.
            allWinInstDict.Remove(UncompressWin);
            allWinPrefabDict.Remove(UncompressWin);
        }
    }

    public void CloseUncompressWinsow()
    {
        if (uncompressWin != null)
        {
            uncompressWin.DoCloseWindow(false);
            // The object is destroyed rather than hidden, and the field is reset. The next
            // OpenUncompressWindow therefore builds a new instance.
            GameObject.Destroy(uncompressWin.gameObject);
            uncompressWin = null;
        }
    }
    #endregion

    #region 等待链接页面
    /// <summary>
    /// 获取等待链接实例，需要判断
    /// </summary>
    public UIBaseWindow WaittingLink
    {
        get
        {
            return waittingLink;
        }
    }

    public bool isWaittingLinkeOpened()
    {
        bool rtn = false;
        if (waittingLink != null)
        {
            // activeInHierarchy is also false when a parent is inactive, so a hidden UI root
            // reports the link as closed.
            rtn = waittingLink.gameObject.activeInHierarchy;
        }
        return rtn;
    }

    /// <summary>
    /// 打开等待链接
    /// </summary>
    public void OpenWaittingLink()
    {
        string waitForNetLinkWin = "WaitForNetLinkWin";
        if (waittingLink == null)
        {
            // On first use the instance is created from local assets and then dropped from both
            // dictionaries, like the uncompress window. Later calls take the else branch and only
            // reactivate the kept instance.
            waittingLink = InstantiateWin(waitForNetLinkWin, false, true);
            allWinInstDict.Remove(waitForNetLinkWin);
            allWinPrefabDict.Remove(waitForNetLinkWin);
        }
        else
        {
            waittingLink.gameObject.SetActive(true);
        }
        waittingLink.transform.SetAsLastSibling();
        waittingLink.DoOpenWindow();
    }

    /// <summary>
    /// 关闭等待链接
    /// </summary>
    public void CloseWaittingLink()
    {
        if (waittingLink != null)
        {
            waittingLink.DoCloseWindow(false);
            // The instance is hidden, not destroyed, so OpenWaittingLink can reuse it.
            waittingLink.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 窗口打开、关闭方法

    /// <summary>
    /// <para>打开一个已经实例化好的窗体</para>
    /// <para>如果给出的窗口实例不存在，将会实例化一份</para>
    /// <para>如果窗口打开时携带参数，会自动执行CatBizBase的EnterScene</para>
    /// <para>如果没有参数则会执行WakeUp方法</para>
    /// </summary>
    /// <param name="winName">窗口名字，不带后缀</param>
    /// <param name="_windowBiz">窗口业务逻辑</param>
    public void OpenWindow(string winName, CatBizBase _windowBiz = null, Action<UIBaseWindow> _callback = null)
    {
        // The bundle is loaded asynchronously only when no instance exists and local UI assets are
        // off. Otherwise the window opens at once. The loading clock is shown only while the
        // current stage is MainStage.
        if (!allWinInstDict.ContainsKey(winName) && !DebugAsset.Use_localUIAssets)
        {
            LoadUIPrefabAsync(winName, () => 
            {
                // 如果没有预存该UI实例，代表该UI实例不在构造队列里，此时需要直接打开
                if (allWinPrefabDict.ContainsKey(winName))
                {
                    UIBaseWindow window = OpenWindowSync(winName, _windowBiz);
                    if (_callback != null)
                    {
                        _callback(window);
                    }
                }
                else
                {
                    CatDebugger.LogWarning("没有找到" + winName + "窗口预制");
                }
            }, Singleton<StageMgr>.Instance.Stage is MainStage);
        }
        else
        {
            UIBaseWindow window = OpenWindowSync(winName, _windowBiz);
            if (_callback != null)
            {
                _callback(window);
            }
        }
    }
    /// <summary>
    /// If the window is already active, the stored instance is returned and DoOpenWindow is not run
    /// again, so _windowBiz is ignored. A name found in neither list has never been created and is
    /// built here. InstantiateWin returns an existing instance unchanged, so an extra call does no
    /// harm.
    /// </summary>
    public UIBaseWindow OpenWindowSync(string winName, CatBizBase _windowBiz = null)
    {
        if (activatedWinList.Contains(winName))
        {
            return allWinInstDict[winName];
        }
        // 如果窗口实例既不在“已打开的”也不再“已关闭的”队列里，则该窗口实例为新构造，因此需要预存该实例；
        if (!unactivatedWinList.Contains(winName))
        {
            InstantiateWin(winName);
        }
        UIBaseWindow window = null;
        if (allWinInstDict.TryGetValue(winName, out window))
        {
            //将该窗口实例添加到“已打开的”队列里
            AddToActivatedList(winName);
            //打开该窗口
            window.DoOpenWindow(_windowBiz);
            //主界面打开时相机的操作
            UpdateMainStageCameraAndLightWhenOpen(window);
            //成为遮罩发起者后需要更新并显示窗口遮罩
            if (window.winInfo.mask)
            {
                // The name is re-added at the end of the mask list, so the most recently opened
                // masked window hosts the shared mask.
                AddMaskWinToList(winName);
                UpdateWinMask();
            }
            //判断窗口能否相应返回键（ESC键）并作相关事件的唤醒
            if (window is IEscapeClickHandler)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddEscapeHandler(window as IEscapeClickHandler);
            }
            //窗口自身的渲染设为顶层
            if (window.winInfo.windowType != WindowType.None)
                window.transform.SetAsLastSibling();
            return window;
        }
        CatDebugger.Log(string.Format("尝试打开<color=yellow>{0}</color>失败！，请检查资源是否存在！", winName));
        return null;
    }

    /// <summary>
    /// Works like OpenWindowSync, except that a new instance is built from local assets (fromLocal
    /// true) through the normal UI prefab loader.
    /// </summary>
    public UIBaseWindow OpenWindowFromResources(string winName, CatBizBase _windowBiz = null)
    {
        if (activatedWinList.Contains(winName))
        {
            return allWinInstDict[winName];
        }
        // 如果窗口实例既不在“已打开的”也不再“已关闭的”队列里，则该窗口实例为新构造，因此需要预存该实例；
        if (!unactivatedWinList.Contains(winName))
        {
            InstantiateWin(winName,false,true);
        }
        UIBaseWindow window = null;
        if (allWinInstDict.TryGetValue(winName, out window))
        {
            //将该窗口实例添加到“已打开的”队列里
            AddToActivatedList(winName);
            //打开该窗口
            window.DoOpenWindow(_windowBiz);
            //主界面打开时相机的操作
            UpdateMainStageCameraAndLightWhenOpen(window);
            //成为遮罩发起者后需要更新并显示窗口遮罩
            if (window.winInfo.mask)
            {
                AddMaskWinToList(winName);
                UpdateWinMask();
            }
            //判断窗口能否相应返回键（ESC键）并作相关事件的唤醒
            if (window is IEscapeClickHandler)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddEscapeHandler(window as IEscapeClickHandler);
            }
            //窗口自身的渲染设为顶层
            if (window.winInfo.windowType != WindowType.None)
                window.transform.SetAsLastSibling();
            return window;
        }
        CatDebugger.Log(string.Format("尝试打开<color=yellow>{0}</color>失败！，请检查资源是否存在！", winName));
        return null;
    }


    /// <summary>
    /// API for uilist and other perform list of window
    /// </summary>
    /// <param name="_winName"></param>
    /// <param name="_windowBiz"></param>
    /// <returns></returns>
    public UIBaseWindow OpenWindowFromLoading( string winName, CatBizBase _windowBiz = null ,bool _fromLocal = false)
    {
        // Like OpenWindowSync, but the prefab comes through the loading-scene loader, with
        // _fromLocal passed through. Two steps differ: the window is never moved to last sibling,
        // and a failed open returns null without a log entry.
        if (activatedWinList.Contains(winName))
        {
            return allWinInstDict[winName];
        }
        // 如果窗口实例既不在“已打开的”也不再“已关闭的”队列里，则该窗口实例为新构造，因此需要预存该实例；
        if (!unactivatedWinList.Contains(winName))
        {
            InstantiateWin(winName, true, _fromLocal);
        }
        UIBaseWindow window = null;
        if (allWinInstDict.TryGetValue(winName, out window))
        {
            //将该窗口实例添加到“已打开的”队列里
            AddToActivatedList(winName);
            //打开该窗口
            window.DoOpenWindow(_windowBiz);
            //主界面打开时相机的操作
            UpdateMainStageCameraAndLightWhenOpen(window);
            //成为遮罩发起者后需要更新并显示窗口遮罩
            if (window.winInfo.mask)
            {
                AddMaskWinToList(winName);
                UpdateWinMask();
            }
            //判断窗口能否相应返回键（ESC键）并作相关事件的唤醒
            if (window is IEscapeClickHandler)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddEscapeHandler(window as IEscapeClickHandler);
            }
            return window;
        }
        return null;
    }

    /// <summary>
    /// 关闭指定窗口
    /// </summary>
    /// <param name="winName">窗口名字，不带后缀</param>
    /// <param name="playAnimation">是否播放关闭动画</param>
    public void CloseWindow(string winName, bool playAnimation = true)
    {
        // Once the game has quit, nothing is closed and the lists are left as they are.
        if (CatGame.GameQuited)
        {
            return;
        }
        // 如果该窗口实例属于已打开的队列，则需要调用该窗口的关闭、唤醒方法
        if (activatedWinList.Contains(winName))
        {
            UIBaseWindow window = null;
            if (allWinInstDict.TryGetValue(winName, out window))
            {
                // The window moves to the unactivated list before its close logic runs. Because of
                // this, UpdateOperationWhenWindowClose no longer counts the closing window as an
                // open modal.
                AddToUnactivatedList(winName);
                window.DoCloseWindow(playAnimation);
                // The Lua-side OnPreClose runs after DoCloseWindow has already been called on the
                // window.
                LuaBehaviour lb = window.GetComponent<LuaBehaviour>();
                if (lb != null)
                {
                    lb.OnPreClose();
                }

                //主界面关闭时相机的操作
                UpdateOperationWhenWindowClose(window);
                //尝试将其移除ESC键响应队列
                TryRemoveEscapeHandler(window);
                //成为遮罩发起者后需要更新并显示窗口遮罩
                if (window.winInfo.mask)
                {
                    RemoveMaskWinFromList(winName);
                    UpdateWinMask();
                }
            }
            else
            {
                CatDebugger.LogWarning("窗体" + winName + "无法获得！");
            }
        }
        else
        {
            // A name that is not active may still be waiting in the async queue. Marking it
            // cancelled stops a close made during loading from being followed by an open. If no
            // request matches, this does nothing.
            CancelAsyncOpenWindow(winName);
        }
    }
    private void CancelAsyncOpenWindow(string _winName)
    {
        // A Queue cannot be edited in place, and UIRequest is a struct, so setting the flag on a
        // queued copy would be lost. Instead, the queue is drained into an array, the matching
        // entries are flagged, and everything is put back in the same order. For example, [A, B,
        // A] with A closed becomes [A(cancel), B, A(cancel)]. The prefab is still cached when a
        // cancelled load finishes; only the callback is skipped.
        if (requestQueue != null && requestQueue.Count > 0)
        {
            UIRequest[] requests = requestQueue.ToArray();
            requestQueue.Clear();
            for (int i = 0; i < requests.Length; i++)
            {
                if (requests[i].name.Equals(_winName))
                {
                    requests[i].cancel = true;
                }
                requestQueue.Enqueue(requests[i]);
            }
        }
    }

    /// <summary>
    /// 关闭除了游戏内系统窗口以外的窗口
    /// </summary>
    public void CloseAllWindow()
    {
        // The loop walks backwards because each CloseWindow call removes the current entry from
        // activatedWinList, and the indices still to be visited stay valid. System windows stay
        // open and close without animation.
        for (int n = activatedWinList.Count - 1; n >= 0; n--)
        {
            UIBaseWindow window = null;
            allWinInstDict.TryGetValue(activatedWinList[n], out window);

            if (window.winInfo.windowType == WindowType.System)
            {
                continue;
            }
            else
            {
                CloseWindow(activatedWinList[n],false);
            }
        }
    }

    public void CloseAllOtherWindow(string _winName)
    {
        // The named window and any System windows stay open. Active names with no instance are
        // skipped. The backwards loop survives CloseWindow shrinking the list.
        for (int n = activatedWinList.Count - 1; n >= 0; n--)
        {
            if (activatedWinList[n].Equals(_winName))
            {
                continue;
            }
            else
            {
                UIBaseWindow window = null;
                if (allWinInstDict.TryGetValue(activatedWinList[n], out window) && window.winInfo.windowType != WindowType.System)
                {
                    CloseWindow(activatedWinList[n], false);
                }
            }

        }
    }

    /// <summary>
    /// Closes every active modal or full-screen window except MainWin. This uses CloseWindow's
    /// default, so the close animation plays, unlike the other bulk close methods.
    /// </summary>
    public void CloseFullScreenAndModelWindow()
    {
        for (int n = activatedWinList.Count - 1; n >= 0; n--)
        {
            UIBaseWindow window = null;
            allWinInstDict.TryGetValue(activatedWinList[n], out window);
            if (window != null)
            {
                if (!(window is MainWin))
                {
                    if (window.winInfo.windowType == WindowType.Modal || window.winInfo.FullScreenWin)
                    {
                        CloseWindow(activatedWinList[n]);
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// The name is removed from both dictionaries and both lists. The next open must load the
    /// prefab again and create a new instance. Escape handlers and the mask list are not touched
    /// here.
    /// </summary>
    private void DestroyWin(string winName)
    {
        if (allWinInstDict.ContainsKey(winName))
        {
            GameObject window = allWinInstDict[winName].gameObject;
            GameObject.Destroy(window);
        }
        allWinInstDict.Remove(winName);
        activatedWinList.Remove(winName);
        unactivatedWinList.Remove(winName);
        allWinPrefabDict.Remove(winName);
    }

    /// <summary>
    /// 清除所有其他场景UI，只需预存该UI所在场景的UI即可,除了该场景之外的加载方法都会出现找不到UI的窗口打开方法，
    /// 解决方法在OpenWindow时增加判断窗口预制体，如果没有，那么让其同步加载
    /// </summary>
    public void DestroyOtherSeceneWin(WindowEnvironment _WE)
    {
        // Windows that do not belong to _WE are closed without animation if active. They are then
        // either kept for reuse or destroyed. Names to destroy are collected first, because
        // DestroyWin removes keys from allWinInstDict, and removing them during this foreach would
        // make the enumerator throw.
        List<string> destroyList = new List<string>();
        UIBaseWindow window = null;
        foreach (string winName in allWinInstDict.Keys)
        {
            allWinInstDict.TryGetValue(winName, out window);
            if (window != null)
            {
                if (window.winInfo.windowEnvironment != _WE)
                {
                    if (activatedWinList.Contains(winName))
                    {
                        window.DoCloseWindow(false);
                        TryRemoveEscapeHandler(window);
                        AddToUnactivatedList(winName);
                    }
                    //在这里设置内存富余判断，如果设备不够富余，且不是从主城进入副本，那么直接销毁
                    //资源才会重新加载：Loading -> MainCity，如果该判断放在外部（Firstpass），会导致MemoryLower之外的空间无法销毁，及资源无法重新加载
                    //这里可以判断流程是“Loading -> MainCity”
                    if (!GameBase.Instance.plentifulMem || LanguageSelectedWin.isSwitchLanguageing)
                    {
                        // Windows are destroyed only when memory is not plentiful or a language
                        // switch is in progress. Even then, only Dungeon windows, or any window
                        // when entering MainCity, are destroyed, and Common windows never are.
                        // Example with low memory: going to Dungeon, a MainCity window is only
                        // closed. Going to MainCity, a Dungeon window is destroyed while a Common
                        // one is only closed.
                        if (window.winInfo.windowEnvironment == WindowEnvironment.Dungeon || _WE == WindowEnvironment.MainCity)
                        {
                            if (window.winInfo.windowEnvironment != WindowEnvironment.Common)
                            {
                                destroyList.Add(winName);
                            }
                        }
                    }
                }
            }
        }
        // Destruction happens after the enumeration ends, so the dictionary can change safely.
        for (int n = destroyList.Count - 1; n >= 0; n--)
        {
            DestroyWin(destroyList[n]);
        }
    }

    /// <summary>
    /// 清除所有UI，只需预存该UI所在场景的UI即可,除了该场景之外的加载方法都会出现找不到UI的窗口打开方法，
    /// 解决方法在OpenWindow时增加判断窗口预制体，如果没有，那么让其同步加载
    /// </summary>
    public void DestroyAllWin()
    {
        // Like DestroyOtherSeceneWin, but every registered window is closed if active and then
        // destroyed, whatever its environment. Windows removed from the dictionary, such as the
        // waiting link, are not reached.
        List<string> destroyList = new List<string>();
        UIBaseWindow window = null;
        foreach (string winName in allWinInstDict.Keys)
        {
            allWinInstDict.TryGetValue(winName, out window);
            if (window != null)
            {
                if (activatedWinList.Contains(winName))
                {
                    window.DoCloseWindow(false);
                    TryRemoveEscapeHandler(window);
                    AddToUnactivatedList(winName);
                }
                destroyList.Add(winName);
            }
        }
        for (int n = destroyList.Count - 1; n >= 0; n--)
        {
            DestroyWin(destroyList[n]);
        }
    }

    /// <summary>
    /// 判断是否含有全屏窗口
    /// </summary>
    /// <returns></returns>
    public bool IsAnyFullScreenWinActived()
    {
        // Only active windows are checked, and the scan stops at the first full-screen one.
        bool isHide = false;
        UIBaseWindow window = null;
        for (int i = 0; i < activatedWinList.Count; i++)
        {
            allWinInstDict.TryGetValue(activatedWinList[i], out window);
            if (window != null)
            {
                if (window.winInfo.FullScreenWin)
                {
                    isHide = true;
                    break;
                }
            }
        }
        return isHide;
    }

    /// <summary>
    /// 动态判断
    /// </summary>
    /// <returns></returns>
    public bool IsAnyWinOpeningOrClosing()
    {
        bool tempResult = false;

        //循环遍历已打开的窗体，看窗体状态
        foreach (UIBaseWindow window in allWinInstDict.Values)
        {
            if (window.windowState == UIBaseWindow.WindowState.Opening || window.windowState == UIBaseWindow.WindowState.Closing)
            {
                tempResult = true;
                break;
            }
        }

        return tempResult;
    }

    /// <summary>
    /// 获取窗口的gameobject
    /// </summary>
    /// <param name="_winName"></param>
    /// <returns></returns>
    public GameObject GetWindowGameObject(string _winName)
    {
        // Returns null for names that were never created or have been destroyed through
        // DestroyWin.
        GameObject windowObject = null;
        UIBaseWindow window = null;
        allWinInstDict.TryGetValue(_winName, out window);
        if (window != null)
        {
            windowObject = window.gameObject;
        }
        return windowObject;
    }

    /// <summary>
    /// 加载英雄3D展示界面
    /// </summary>
    public void LoadHeroExhibition()
    {
        // Built at most once, at height 5000, and its "HeroCamera" child is published to
        // CameraManager. The object is not registered in the window dictionaries. ClearAssetObject
        // only drops the reference, so the next call makes a new copy.
        if (null == m_HeroExhibition)
        {
            GameObject objHeroExhibition = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroExhibition", false, true);
            m_HeroExhibition = GameObject.Instantiate(objHeroExhibition, new Vector3(0f, 5000f, 0f), Quaternion.identity);
            m_HeroExhibition.name = "HeroExhibition";
            CameraManager.HeroExhibitiomCamera = m_HeroExhibition.GetChildControl<Camera>("HeroCamera");
        }
    }

    /// <summary>
    /// 加载英雄故事界面
    /// </summary>
    public void LoadHeroStroy()
    {
        // Built once at height 5000, like the hero exhibition, but no camera is published.
        if (null == m_HeroStroy)
        {
            GameObject objHeroStroy = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroStroy", false, true);
            m_HeroStroy = GameObject.Instantiate(objHeroStroy, new Vector3(0f, 5000f, 0f), Quaternion.identity);
            m_HeroStroy.name = "HeroStroy";
        }
    }

    public void LoadTeamEditExhibition()
    {
        // Built once at the origin, and its "3DUICamera" child is published as
        // CameraManager.TeamEditCamera.
        if (null == m_TeamEditExhibition)
        {
            GameObject objHeroStroy = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamEditExhibition", false, true);
            m_TeamEditExhibition = GameObject.Instantiate(objHeroStroy, new Vector3(0f, 0f, 0f), Quaternion.identity);
            m_TeamEditExhibition.name = "TeamEditExhibition";
            CameraManager.TeamEditCamera = m_TeamEditExhibition.GetChildControl<Camera>("3DUICamera");
        }
    }

    /// <summary>
    /// 入口类脚本加载拿到的公开类
    /// </summary>
    private void OnInit()
    {
        // Existing windows are cleared before the root is created, so a repeated Init starts with
        // empty state.
        ClearAll();
        UGUITool.CreateUIRoot();
    }

    /// <summary>
    /// 优先构造化该窗体实例。在对某些窗体预期的行为如播放动画等产生影响（已测出部分）。
    /// </summary>
    /// <param name="_winName"></param>
    public void PreCreateWins(string _winName)
    {
        // With local UI assets, the instance is built now and filed as unactivated, so
        // OpenWindowSync finds it and skips creation. Otherwise only the prefab load is queued,
        // with no callback and no clock UI, and the instance is built on the first open.
        if (DebugAsset.Use_localUIAssets)
        {
            if (InstantiateWin(_winName) != null)
            {
                AddToUnactivatedList(_winName);
            }
        }
        else
        {
            LoadUIPrefabAsync(_winName, null, false);
        }
    }

    /// <summary>
    /// 构造窗口名字，根据路径动态加载窗口
    /// </summary>
    /// <param name="winName">窗口名字，不带后缀</param>
    private UIBaseWindow InstantiateWin(string winName, bool fromLoading = false, bool fromLocal = false)
    {
        // Returns the existing instance if there is one. A new instance is named after winName,
        // starts inactive, is parented by layer and registered, but is placed in neither list; the
        // caller decides its state. Returns null when no prefab can be obtained.
        UIBaseWindow window = null;
        if (!allWinInstDict.TryGetValue(winName, out window))
        {
            //根据名字添加窗口实例
            GameObject winObj = GetWinPrefab(winName, fromLoading ,fromLocal);
            if (winObj == null)
            {
                CatDebugger.LogWarning("无法获得窗口" + winName + "资源！");
                return null;
            }
            GameObject windowObject = GameObject.Instantiate(winObj);
            windowObject.name = winName;
            windowObject.SetActive(false);
            window = windowObject.GetComponent<UIBaseWindow>();
            WinSetParent(window);
            allWinInstDict.Add(winName, window);
        }
        //窗口实例未加入到“已关闭的”队列里，所以未作加入操作
        return window;
    }

    /// <summary>
    /// 异步加载AB包
    /// 只加载一次,将其预存入窗口预制体中
    /// </summary>
    /// <param name="_winName">窗口名字</param>
    /// <param name="_callback"></param>
    private void LoadUIPrefabAsync(string _winName, Action _callback, bool _showClockUI = true)
    {
        GameObject winObj = null;
        if (allWinPrefabDict.TryGetValue(_winName, out winObj))
        {
            if (_callback != null)
            {
                _callback();
            }
        }
        else
        {
            // The bundle asset name is "Win_" plus the window name without its last three
            // characters. For example, "MainWin" becomes "Win_Main". Names shorter than three
            // characters make Substring throw ArgumentOutOfRangeException.
            AssetBundleRequest assetBundleReq = Singleton<LocalAssetMgr>.Instance.Load_UIPrefabAsync(string.Concat("Win_", _winName.Substring(0, _winName.Length - 3)));
            // A request that has already finished is cached and its callback runs right away. Any
            // other request is queued for Update.
            if (assetBundleReq.isDone)
            {
                if (!allWinPrefabDict.ContainsKey(_winName))
                {
                    GameObject assetObj = assetBundleReq.asset as GameObject;
                    allWinPrefabDict.Add(_winName, assetObj);
                }
                if (_callback != null)
                {
                    _callback();
                }
            }
            else
            {
                UIRequest req = new UIRequest();
                req.assetBundleReq = assetBundleReq;
                req.name = _winName;
                req.callback = _callback;
                // The waiting clock is skipped during stage loading and when the caller asks for
                // no clock. It is closed again in Update once the last queued request is done.
                if (Singleton<StageMgr>.Instance.IsLoading == false)
                {
                    if (_showClockUI == true)
                    {
                        Singleton<WaitingLink>.Instance.OpenWaitting(100);
                    }
                }
                // Two requests for the same name can both be queued. Update replaces the cached
                // prefab for the second one instead of failing on a duplicate key.
                requestQueue.Enqueue(req);
            }
        }
    }
    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        if (requestQueue.Count > 0)
        {
            // Only the head of the queue is checked, so at most one request finishes per call. A
            // later request that is already done waits behind an unfinished one.
            UIRequest request = requestQueue.Peek();
            if (request.assetBundleReq.isDone)
            {
                // A count of 1 means this is the last pending request, so the waiting clock is
                // closed before it is processed. This also happens when no clock was opened for
                // it.
                if (requestQueue.Count == 1)
                {
                    Singleton<WaitingLink>.Instance.CloseWaitting(100);
                }
                try
                {
                    GameObject assetObj = request.assetBundleReq.asset as GameObject;
                    if (null == assetObj)
                    {
                        CatDebugger.LogWarning("没有找到" + request.name + "窗口预制");
                    }
                    else
                    {
                        if (allWinPrefabDict.ContainsKey(request.name))
                        {
                            allWinPrefabDict[request.name] = assetObj;
                        }
                        else
                        {
                            allWinPrefabDict.Add(request.name, assetObj);
                        }
                    }
                    // A cancelled request still caches its prefab but skips its callback, so a
                    // window closed during loading does not reopen.
                    if (null != request.callback && false == request.cancel)
                    {
                        request.callback();
                    }
                }
                catch
                {

                }
                finally
                {
                    // Dequeuing in finally removes the head even if the callback throws. The empty
                    // catch swallows that exception, and the next request can be processed on the
                    // next call.
                    requestQueue.Dequeue();
                }
            }
        }
    }

    /// <summary>
    /// 清空打开列表，及所有窗体
    /// </summary>
    public void ClearAll()
    {
        // The mask and exhibition references are set to null first, without being destroyed, and
        // then every registered window object is destroyed. The request queue is left untouched,
        // so pending loads still finish in Update.
        ClearAssetObject();
        foreach (string winName in allWinInstDict.Keys)
        {
            UIBaseWindow window = allWinInstDict[winName];
            if (window != null)
            {
                GameObject.Destroy(window.gameObject);
            }
        }
        allWinInstDict.Clear();
        allWinPrefabDict.Clear();
        unactivatedWinList.Clear();
        activatedWinList.Clear();
        maskWinList.Clear();
    }

    /// <summary>
    /// 置空已经被Destroy的GameObject对象
    /// </summary>
    private void ClearAssetObject()
    {
        // These fields are only set to null; Destroy is not called. Their lazy loaders will
        // therefore create new objects on next use.
        m_WindowMask = null;
        m_HeroExhibition = null;
        m_HeroStroy = null;
        m_TeamEditExhibition = null;
        CameraManager.HeroExhibitiomCamera = null;
        CameraManager.TeamEditCamera = null;
    }


    /// <summary>
    /// 往字典里预存GameObject，这方法是构造的重头戏，却默默无闻啊！
    /// </summary>
    /// <param name="windowName"></param>
    /// <returns></returns>
    private GameObject AddWinPrefab(string windowName, bool fromLoading = false, bool fromLocal = false)
    {
        // Reached only from GetWinPrefab after a failed lookup. A missing resource is not cached,
        // so a later open tries to load it again.
        GameObject tempObj = null;
        //如果不存在，则直接载入
        if (!allWinPrefabDict.ContainsKey(windowName))
        {
            //初始化窗口名
            tempObj = LoadResource(windowName ,fromLoading, fromLocal);
            if (null == tempObj)
            {
                CatDebugger.LogWarning("没有找到" + windowName + "窗口预制");
                return tempObj;
            }
            allWinPrefabDict[windowName] = tempObj;
        }
        return tempObj;
    }

    /// <summary>
    /// 获取窗口预制体，未预存时调用AddWinPrefab载入
    /// </summary>
    /// <param name="windowName"></param>
    /// <returns></returns>
    private GameObject GetWinPrefab(string windowName, bool fromLoading = false, bool fromLocal = false)
    {
        // A cached entry is returned as stored, even when an immediately completed async load
        // saved a null asset.
        GameObject tempObj = null;
        if (!allWinPrefabDict.TryGetValue(windowName, out tempObj))
        {
            tempObj = AddWinPrefab(windowName ,fromLoading ,fromLocal);
        }
        return tempObj;
    }

    /// <summary>
    /// 设定窗体的父节点
    /// </summary>
    /// <param name="window">设定其父节点的窗体</param>
    private void WinSetParent(UIBaseWindow window)
    {
        // The layer decides which of the three UI roots sorts the window by its type. A window on
        // any other layer is left without a parent.
        if (window.gameObject.layer == Layer.UILayer)
        {
            SingletonMonoBehaviour<UIRootTwoD>.Instance.SortWindow(window.transform, window.winInfo.windowType);
        }
        else if (window.gameObject.layer == Layer.UI3DLayer)
        {
            SingletonMonoBehaviour<UIRootThreeD>.Instance.SortWindow(window.transform, window.winInfo.windowType);
        }
        else if (window.gameObject.layer == Layer.LoadingLayer)
        {
            SingletonMonoBehaviour<UIRootOverLay>.Instance.SortWindow(window.transform, window.winInfo.windowType);
        }
    }

    private GameObject LoadResource(string windowName, bool fromLoading = false, bool fromLocal = false)
    {
        GameObject prefab = null;
        // fromLoading chooses the loading-scene loader over the normal UI loader. Both loaders get
        // the same "Win_" name without the last three characters.
        if (!fromLoading)
        {
            prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Win_" + windowName.Substring(0, windowName.Length - 3), fromLocal, true);
        }
        else
        {
            prefab = Singleton<LocalAssetMgr>.Instance.Load_LoadScenes("Win_" + windowName.Substring(0, windowName.Length - 3), fromLocal, true);
        }
        if (null == prefab)
        {
            CatDebugger.LogWarning("无法获得" + windowName + "窗体的资源！");
            return null;
        }
        return prefab;
    }

    #region 未激活和激活列表操作
    /// <summary>
    /// This and AddToActivatedList keep each name in at most one of the two lists, and add no
    /// duplicates.
    /// </summary>
    private void AddToUnactivatedList(string winName)
    {
        if (activatedWinList.Contains(winName))
        {
            activatedWinList.Remove(winName);
        }
        if (!unactivatedWinList.Contains(winName))
        {
            unactivatedWinList.Add(winName);
        }
    }

    private void AddToActivatedList(string winName)
    {
        if (unactivatedWinList.Contains(winName))
        {
            unactivatedWinList.Remove(winName);
        }
        if (!activatedWinList.Contains(winName))
        {
            activatedWinList.Add(winName);
        }
    }
    #endregion

    #region 遮罩发起列表操作
    private void AddMaskWinToList(string _winName)
    {
        // A name already in the list is moved to the end instead of being added twice. The end of
        // the list is the window that shows the mask.
        if (maskWinList.Contains(_winName))
        {
            maskWinList.Remove(_winName);
        }
        maskWinList.Add(_winName);
    }

    private void RemoveMaskWinFromList(string _winName)
    {
        if (maskWinList.Contains(_winName))
        {
            maskWinList.Remove(_winName);
        }
    }

    /// <summary>
    /// 刷新窗口遮罩
    /// </summary>
    private void UpdateWinMask()
    {
        // The mask is attached to the last masked window. Example: A and B are opened, both
        // masked, giving [A, B] with the mask on B. Closing B leaves [A], and the mask goes back
        // to A. When the list is empty, the mask is moved to the scene root and hidden. If the
        // last name has no instance, nothing changes.
        if (maskWinList.Count > 0)
        {
            UIBaseWindow window = null;
            if (allWinInstDict.TryGetValue(maskWinList[maskWinList.Count - 1], out window))
            {
                window.AddWindowMask(windowMask);
                this.windowMask.SetActive(true);
            }
        }
        else
        {
            this.windowMask.transform.SetParent(null);
            this.windowMask.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// 操作场景模型交互
    /// </summary>
    /*\brief FunctionBrief 如果当前窗体为解锁窗体，关闭窗体时
     *      所有模式窗体已解锁则开启场景交互*/
    private void UpdateOperationWhenWindowClose(UIBaseWindow _window)
    {
        try
        {
            // Only applies on the main stage when a modal or full-screen window closes. Any
            // exception is logged, so closing always finishes.
            if (_window == null)
            {
                return;
            }
            UIBaseWindow window = _window;
            UIWindowInfo info = window.winInfo;
            if (info == null)
            {
                return;
            }
            if (!(Singleton<StageMgr>.Instance.Stage is MainStage))
            {
                return;
            }
            MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (window.winInfo.windowType == WindowType.Modal || window.winInfo.FullScreenWin)
            {
                bool isAcceptOperation = false;
                UIBaseWindow mainWin;
                //如果没有窗体在打开，IndexOf = -1
                if (allWinInstDict.TryGetValue("MainWin", out mainWin) && activatedWinList.IndexOf("MainWin") != -1)
                {
                    int modelCount = 0;
                    for (int i = 0; i < activatedWinList.Count; i++)
                    {
                        UIBaseWindow tempWindow;
                        if (allWinInstDict.TryGetValue(activatedWinList[i], out tempWindow))
                        {
                            if (tempWindow.winInfo.windowType == WindowType.Modal || tempWindow.winInfo.FullScreenWin)
                            {
                                modelCount++;
                                break;
                            }
                        }
                    }
                    isAcceptOperation = modelCount > 0 ? false : true;
                }
                // On the airship, home camera input follows the result and world touch stays off.
                // On the world map, home input stays off and world touch and bubbles follow the
                // result. Any other area changes nothing.
                switch (MainStageAreaConverter.CurrentMainStageArea)
                {
                    case MainStageAreaType.AirShip:
                        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = isAcceptOperation;
                        mainStage.WorldMapPerformanceMgr.WorldCameraController.isAcceptTouch = false;
                        mainStage.WorldMapPerformanceMgr.ShowWorldBuildingBubble(false);
                        break;
                    case MainStageAreaType.WorldMap:
                        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
                        mainStage.WorldMapPerformanceMgr.WorldCameraController.isAcceptTouch = isAcceptOperation;
                        mainStage.WorldMapPerformanceMgr.ShowWorldBuildingBubble(isAcceptOperation);
                        break;
                }
            }
        }
        catch (Exception e)
        {
            CatDebugger.LogError(e.Message);
        }
    }

    private void UpdateMainStageCameraAndLightWhenOpen(UIBaseWindow _window)
    {
        try
        {
            if (_window == null)
            {
                return;
            }
            UIBaseWindow window = _window;
            UIWindowInfo info = window.winInfo;
            if (info == null)
            {
                return;
            }
            MainStage mainStage = null;
            if (Singleton<StageMgr>.Instance.Stage is MainStage)
            {
                mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            }
            else
            {
                return;
            }

            // When MainWin opens, home and building input are turned on. The camera for the
            // current area is enabled and the other one disabled. The exhibition, luck-draw and
            // team-edit cameras are switched off, and the stage lights are restored.
            if (_window is MainWin)
            {
                SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
                BuildingController.IsAllBuildingAcceptInput = true;
                switch (MainStageAreaConverter.CurrentMainStageArea)
                {
                    case MainStageAreaType.AirShip:
                        if (CameraManager.MainWorldCamera != null)
                        {
                            CameraManager.MainWorldCamera.enabled = false;
                        }
                        if (CameraManager.MainCityCamera != null)
                        {
                            CameraManager.MainCityCamera.enabled = true;
                        }
                        mainStage.WorldMapPerformanceMgr.WorldCameraController.isAcceptTouch = false;
                        mainStage.WorldMapPerformanceMgr.ShowWorldBuildingBubble(false);
                        break;
                    case MainStageAreaType.WorldMap:
                        if (CameraManager.MainWorldCamera != null)
                        {
                            CameraManager.MainWorldCamera.enabled = true;
                        }
                        if (CameraManager.MainCityCamera != null)
                        {
                            CameraManager.MainCityCamera.enabled = false;
                        }
                        mainStage.WorldMapPerformanceMgr.WorldCameraController.isAcceptTouch = true;
                        mainStage.WorldMapPerformanceMgr.ShowWorldBuildingBubble(true);
                        break;
                }

                if (CameraManager.HeroExhibitiomCamera != null)
                {
                    CameraManager.HeroExhibitiomCamera.enabled = false;
                }
                if (CameraManager.LuckDrawCamera != null)
                {
                    CameraManager.LuckDrawCamera.enabled = false;
                }
                if (CameraManager.TeamEditCamera != null)
                {
                    CameraManager.TeamEditCamera.enabled = false;
                }
                if (mainStage.MasterLight != null)
                {
                    mainStage.MasterLight.enabled = true;
                }
                if (mainStage.UILight != null)
                {
                    mainStage.UILight.enabled = false;
                }
                if (mainStage.FlareRedLight != null)
                {
                    mainStage.FlareRedLight.enabled = true;
                }
            }
            else
            {
                // When any other modal or full-screen window opens, all home and world input and
                // the bubbles are switched off. Other window types leave input as it is.
                if (window.winInfo.windowType == WindowType.Modal || window.winInfo.FullScreenWin)
                {
                    SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
                    mainStage.WorldMapPerformanceMgr.WorldCameraController.isAcceptTouch = false;
                    mainStage.WorldMapPerformanceMgr.ShowWorldBuildingBubble(false);
                }
            }
        }
        catch (Exception exception)
        {
            CatDebugger.LogError(exception.Message);
        }
    }

    private void TryRemoveEscapeHandler(UIBaseWindow window)
    {
        IEscapeClickHandler escHandle = null;
        LuaBehaviour lb = window.gameObject.GetComponent<LuaBehaviour>();
        // The window itself is checked first, then its LuaBehaviour. Opening registers only a
        // window that implements IEscapeClickHandler itself, so the Lua path removes a handler
        // added elsewhere.
        if (window is IEscapeClickHandler)
        {
            escHandle = window as IEscapeClickHandler;
        }
        else if (lb != null && lb is IEscapeClickHandler)
        {
            escHandle = lb as IEscapeClickHandler;
        }

        if(escHandle!=null)
        {
            Singleton<RollBackKeyMgr>.Instance.TryRemoveEscapeHandler(escHandle);
        }
    }
}

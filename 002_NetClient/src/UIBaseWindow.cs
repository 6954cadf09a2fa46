/*
 * Base component for UI windows that runs each window through an open and close cycle tracked by
 * windowState. DoOpenWindow stores the window's CatBizBase, calls OnPreOpen, activates the object,
 * calls AddSubscribe and starts the open animation, whose completion calls OnAfterOpenAnimation
 * and then OnAfterOpen. DoCloseWindow disposes subscriptions, calls OnPreClose and either animates
 * or jumps straight to OnAfterCloseAnimation, which deactivates the object and calls OnAfterClose.
 * Raycasts are blocked from OnPreOpen to OnAfterOpen and from OnPreClose to OnAfterClose. While
 * any full-screen window is active, opening hides main-city overlays; a full-screen window also
 * turns off world cameras once open, and closing restores overlays for the current area once none
 * remains.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(UIWindowInfo))]
[DisallowMultipleComponent]
public class UIBaseWindow : MonoBehaviour
{
    /// <summary>
    /// Set in OnDestroy before the controller is told to close, so OnPreClose and OnAfterClose skip
    /// their scene work for a window being destroyed.
    /// </summary>
    private bool IsDestroying = false;
    /// <summary>
    /// Callbacks run once by OnAfterClose after the window finishes closing; the list is cleared
    /// afterwards, so callers must add them again for each close.
    /// </summary>
    public List<Action> OnAfterCloseActionList = new List<Action>();
    public WindowState windowState { get; private set; }
    /// <summary>
    /// 窗体信息
    /// </summary>
    public UIWindowInfo winInfo { get { return m_WinInfo ?? (m_WinInfo = GetComponent<UIWindowInfo>()); } }
    /// <summary>
    /// 窗体信息
    /// </summary>
    private UIWindowInfo m_WinInfo;

    /// <summary>
    /// 动画对象
    /// </summary>
    protected Animator animator
    {
        get
        {
            return m_Animator ?? (m_Animator = GetComponent<Animator>());
        }
    }

    private UnityEngine.RectTransform rectTransform { get { return transform as RectTransform; } }

    /// <summary>
    /// 动画对象
    /// </summary>
    private Animator m_Animator;
    /// <summary>
    /// 动画时间
    /// </summary>
    private float animTime = 0.4f;

    /// <summary>
    /// 空白关闭对象
    /// </summary>
    private GameObject emptyClose;

    /// <summary>
    /// Logic object handed in by DoOpenWindow; it is disposed and cleared on close, on destroy and
    /// after close, so each open starts without one unless a new one is passed.
    /// </summary>
    protected CatBizBase windowBiz;

    /// <summary>
    /// Disposables a subclass adds in AddSubscribe; DisposeSubscribe releases them on every close
    /// and on destroy.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();
    /// <summary>
    /// Effect triggers registered through RegUIEffectTrigger; OnPreClose calls RecyleEffect on
    /// each.
    /// </summary>
    protected List<UIEffectTrigger> effectTriggerList = new List<UIEffectTrigger>();

    protected void Awake()
    {
        IsDestroying = false;
        // Subclasses set up their controls by overriding OnInitGUI, which runs once when the
        // component awakes.
        OnInitGUI();
    }

    protected virtual void OnInitGUI() { }

    protected T GetChildControl<T>(string _path) where T : Component
    {
        return UGUITool.GetChildControl<T>(gameObject, _path);
    }

    protected T GetChildControl<T>(GameObject _parent, string _path) where T : Component
    {
        return UGUITool.GetChildControl<T>(_parent, _path);
    }


    protected void OnDestroy()
    {
        IsDestroying = true;


        // While the game is quitting nothing is cleaned up or reported to the controller.
        if (!CatGame.GameQuited)
        {
            OnDestroyGUI();
            // Reports the close under the GameObject's name without animation; if the controller
            // closes this window in turn, IsDestroying is already true, so the close hooks skip
            // raycast and stage changes.
            Singleton<UIWindowController>.Instance.CloseWindow(name, false);
        }
    }

    protected virtual void OnDestroyGUI()
    {
        DisposeSubscribe();
        if (windowBiz != null)
        {
            windowBiz.Dispose();
            windowBiz = null;
        }
    }

    protected virtual void Update()
    {
    }

    public void RegUIEffectTrigger(UIEffectTrigger _effectTrigger)
    {
        // Duplicates are ignored so an effect is recycled only once per close.
        if (!effectTriggerList.Contains(_effectTrigger))
        {
            effectTriggerList.Add(_effectTrigger);
        }
    }
    #region 打开窗口(不同打开动画的处理)

    public void DoOpenWindow(CatBizBase _windowBiz = null)
    {
        //设置窗口逻辑实例
        windowBiz = _windowBiz;
        // OnPreOpen runs before SetActive so the layout reset and raycast block are in place
        // before the window shows; AddSubscribe runs after activation.
        OnPreOpen();
        gameObject.SetActive(true);

        AddSubscribe();

        PlayOpenAnimation();
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    public void DoCloseWindow(bool _playAnimation)
    {
        // Subscriptions are released first, before any animation; OnPreClose releases them again,
        // which does nothing once the list is empty.
        DisposeSubscribe();

        OnPreClose();

        if (_playAnimation)
        {
            PlayCloseAnimation();
        }
        else
        {
            // Setting Closing here lets the state check in OnAfterCloseAnimation pass without an
            // animation.
            windowState = WindowState.Closing;
            OnAfterCloseAnimation();
        }
    }

    /// <summary>
    /// 打开窗口前的处理
    /// </summary>
    protected virtual void OnPreOpen()
    {
        //打开过程中不能响应操作
        UGUITool.IgnoreRaycast(gameObject);
        //基本属性设置
        rectTransform.anchorMin = new Vector2(0, 0);
        // Anchors 0..1 with zero offset and size stretch the window over its whole parent.
        rectTransform.anchorMax = new Vector2(1, 1);
        rectTransform.anchoredPosition = new Vector2(0, 0);
        rectTransform.sizeDelta = new Vector2(0, 0);
        // Starts from the original position and scale, which the Position and Scale animations
        // then tween towards the display values.
        transform.localPosition = winInfo.originalPosition;
        transform.localRotation = Quaternion.identity;
        transform.localScale = winInfo.originalScale;
        //空白事件处理
        if (winInfo.closeOnEmpty) AddClickEmptyToCloseEvent();

        // Checked on every open, so ambience is paused and overlays hidden whenever any
        // full-screen window is active.
        if (Singleton<UIWindowController>.Instance.IsAnyFullScreenWinActived())
        {
            var _mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (_mainStage != null)
            {
                _mainStage.PauseAmbienceSound();
            }
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideUGCBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideChapterBubble();
        }
    }

    /// <summary>
    /// DO：窗口添加数据订阅或绑定，要与OnPreClose中配对
    /// </summary>
    protected virtual void AddSubscribe() { }

    /// <summary>
    /// 执行动画
    /// </summary>
    private void PlayOpenAnimation()
    {
        // The state is set before the switch because the None case completes at once and needs
        // Opening to pass the check in OnAfterOpenAnimation.
        windowState = WindowState.Opening;
        switch (winInfo.windowAnimaType)
        {
            case WindowAnimaType.None:
                {
					OnAfterOpenAnimation();
                    break;
                }
            case WindowAnimaType.Position:
                {
                    // iTween calls the method named by oncomplete on this GameObject by message,
                    // which is how the private OnAfterOpenAnimation is reached.
                    iTween.MoveTo(gameObject, iTween.Hash("position", winInfo.displayPosition, "time", animTime, "islocal", true, "oncomplete", "OnAfterOpenAnimation"));
                    break;
                }

            case WindowAnimaType.Scale:
                {
                    iTween.ScaleTo(gameObject, iTween.Hash("scale", winInfo.displayScale, "time", animTime, "oncomplete", "OnAfterOpenAnimation"));
                    break;
                }
            case WindowAnimaType.Alpha:
                {
                    // Alpha is forced to the original value first so the fade always starts from
                    // it.
                    UGUITool.UISetAlpha(gameObject, winInfo.originalAlpha);
                    iTween.ColorTo(gameObject, iTween.Hash("a", winInfo.displayAlpha, "time", animTime, "includechildren", true, "oncomplete", "OnAfterOpenAnimation"));
                    break;
                }
            case WindowAnimaType.ScaleAndAlpha:
                {
                    // Only the colour tween carries oncomplete; both tweens share animTime, so
                    // completion fires once.
                    iTween.ScaleTo(gameObject, iTween.Hash("scale", winInfo.displayScale, "time", animTime));
                    iTween.ColorTo(gameObject, iTween.Hash("a", winInfo.displayAlpha, "time", animTime, "includechildren", true, "oncomplete", "OnAfterOpenAnimation"));
                    break;
                }
            case WindowAnimaType.Custom:
                {
                    // This case never calls OnAfterOpenAnimation itself, so the window stays
                    // Opening with raycasts blocked until that method is invoked by name.
                    animator.enabled = true;
                    animator.Play("Open");
                    break;
                }
        }
    }

    /// <summary>
    /// 打开动画播放完毕
    /// </summary>
    private void OnAfterOpenAnimation()
    {
        // A completion arriving after a close has begun finds Closing and is dropped, so
        // OnAfterOpen does not re-enable raycasts on a closing window.
        if (windowState == WindowState.Opening)
        {
            OnAfterOpen();
            windowState = WindowState.Opened;
        }
    }

    /// <summary>
    /// 打开窗口后的处理
    /// </summary>
    protected virtual void OnAfterOpen()
    {
        // Lifts the raycast block set in OnPreOpen.
        UGUITool.AcceptRaycast(gameObject);
        if (winInfo.FullScreenWin)
            AfterFullScreenWinOpen(this);
    }
    #endregion

    #region 关闭窗口

    /// <summary>
    /// 关闭窗口前的操作
    /// </summary>
    protected virtual void OnPreClose()
    {
        // Runs even when destroying; the early return below only skips raycast, effect and stage
        // work.
        DisposeSubscribe();

        if (windowBiz != null)
        {
            windowBiz.Dispose();
            windowBiz = null;
        }

        if (IsDestroying)
        {
            return;
        }

        if (!CatGame.GameQuited)
        {
            UGUITool.IgnoreRaycast(gameObject);
            for (int i = 0; i < effectTriggerList.Count; ++i)
            {
                effectTriggerList[i].RecyleEffect();
            }

            // Overlays come back only when no full-screen window remains active, and only for the
            // current area: AirShip restores ambience, bubbles and building names when the main
            // stage is not observing a building and its show has ended, WorldMap restores chapter
            // bubbles, and any other area restores nothing.
            if (!Singleton<UIWindowController>.Instance.IsAnyFullScreenWinActived())
            {

                switch (MainStageAreaConverter.CurrentMainStageArea)
                {
                    case MainStageAreaType.AirShip:
                        {
                            var _mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                            if (_mainStage != null && !_mainStage.IsOberveBuilding && _mainStage.IsMainCityShowEnd)
                            {
                                _mainStage.PlayAmbienceSound();
                                SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
                                SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();
                            }
                        }
                        break;
                    case MainStageAreaType.WorldMap:
                        {
                            SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowChapterBubble();
                        }
                        break;    
                }

                
            }
        }
    }

    protected void DisposeSubscribe()
    {
        // Disposed in reverse order of addition, then cleared so a second call does nothing.
        for (int i = subscribe.Count - 1; i >= 0; --i)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    /// <summary>
    /// 执行关闭动画
    /// </summary>
    private void PlayCloseAnimation()
    {
        // Tweens mirror the open case but head back to the original values.
        windowState = WindowState.Closing;
        switch (winInfo.windowAnimaType)
        {
            case WindowAnimaType.None:
                {
					OnAfterCloseAnimation();
                    break;
                }
            case WindowAnimaType.Position:
                {
                    iTween.MoveTo(gameObject, iTween.Hash("position", winInfo.originalPosition, "time", animTime, "islocal", true, "oncomplete", "OnAfterCloseAnimation"));
                    break;
                }

            case WindowAnimaType.Scale:
                {
                    iTween.ScaleTo(gameObject, iTween.Hash("scale", winInfo.originalScale, "time", animTime, "oncomplete", "OnAfterCloseAnimation"));
                    break;
                }
            case WindowAnimaType.Alpha:
                {
                    iTween.ColorTo(gameObject, iTween.Hash("a", winInfo.originalAlpha, "time", animTime, "includechildren", true, "oncomplete", "OnAfterCloseAnimation"));
                    break;
                }
            case WindowAnimaType.ScaleAndAlpha:
                {
                    iTween.ScaleTo(gameObject, iTween.Hash("scale", winInfo.originalScale, "time", animTime));
                    iTween.ColorTo(gameObject, iTween.Hash("a", winInfo.originalAlpha, "time", animTime, "includechildren", true, "oncomplete", "OnAfterCloseAnimation"));
                    break;
                }
            case WindowAnimaType.Custom:
                {
                    // As with opening, this case waits for OnAfterCloseAnimation to be invoked by
                    // name; until then the state stays Closing and the object active.
                    animator.enabled = true;
                    animator.Play("Close");
                    break;
                }
        }
    }

    /// <summary>
    /// 关闭动画播放完毕
    /// </summary>
    private void OnAfterCloseAnimation()
    {
        // If the window was reopened before this completion arrives, the state is Opening and the
        // stale callback does nothing, so an open window is not deactivated.
        if (windowState == WindowState.Closing)
        {
            windowState = WindowState.Closed;
            // Deactivated before OnAfterClose so the close callbacks see the window already
            // hidden.
            gameObject.SetActive(false);
            OnAfterClose();
        }
    }

    /// <summary>
    /// 关闭窗口后的操作
    /// </summary>
    protected virtual void OnAfterClose()
    {
        if (IsDestroying)
        {
            return;
        }

        // Lifts the raycast block set in OnPreClose while the object is inactive.
        UGUITool.AcceptRaycast(gameObject);

        if (windowBiz != null)
        {
            windowBiz.Dispose();
            windowBiz = null;
        }

		// Count is read again on each pass, so an action appended by a running action also runs
		// before the final Clear; null entries are skipped.
		for (int i = 0; i < OnAfterCloseActionList.Count; ++i)
		{
			if (OnAfterCloseActionList[i] != null)
			{
				OnAfterCloseActionList[i]();
				OnAfterCloseActionList[i] = null;
			}
		}

		OnAfterCloseActionList.Clear();
    }
    #endregion

    #region 特殊窗体处理

    /// <summary>
    /// 添加空白关闭功能
    /// </summary>
    private void AddClickEmptyToCloseEvent()
    {
        if (emptyClose == null)
        {
            // Created once per window; reopening reuses the existing responder.
            emptyClose = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("WindowEmptyCloseResponser"));
            emptyClose.layer = gameObject.layer;
            emptyClose.name = "EmptyCloseResponser";
            UGUITool.SwitchParent(transform, emptyClose.transform);
            // The first sibling draws behind the window's content, so only clicks that miss the
            // content reach this button.
            emptyClose.transform.SetAsFirstSibling();
            Button b = emptyClose.AddMissingComponent<Button>();
            // Clears listeners added from code so CloseWindow is attached once.
            b.onClick.RemoveAllListeners();
            b.onClick.AddListener(CloseWindow);
        }
    }

    public void AddWindowMask(GameObject _mask)
    {
        if (_mask != null)
        {
            _mask.layer = gameObject.layer;
            UGUITool.SwitchParent(transform, _mask.transform);
            _mask.transform.SetAsFirstSibling();
            // MaskAlpha is clamped to 1..255 and scaled to 0..1, e.g. 0 gives 1/255 and 300 gives
            // 1.0.
            int alpha = Mathf.Clamp(winInfo.MaskAlpha, 1, 255);
            var image = _mask.GetComponentInChildren<Image>();
            if (image != null)
            {
                image.color = image.color.SetAlpha(alpha / 255f);
            }
        }
    }

    private void CloseWindow()
    {
        // Lua-driven windows close through CloseOnEmpty, called with the LuaBehaviour's object
        // name; other windows ask the controller to close by C# type name, with animation.
        LuaBehaviour lbehaviour = transform.GetComponent<LuaBehaviour>();
        if (lbehaviour != null)
        {
            LuaFramework.Util.CallMethod(lbehaviour.name, "CloseOnEmpty");
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        }
    }

    /// <summary>
    /// 全屏窗口打开后的处理
    /// </summary>
    private void AfterFullScreenWinOpen(UIBaseWindow _window)
    {
        try
        {
            if (_window == null || !_window.winInfo.FullScreenWin)
                return;
            // Only acts on a main stage: the world and city cameras, master light and any lit red
            // flare light are turned off, the UI light turned on, and home camera and building
            // input blocked.
            var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (mainStage != null)
            {
                if (CameraManager.MainWorldCamera != null)
                {
                    CameraManager.MainWorldCamera.enabled = false;
                }
                if (CameraManager.MainCityCamera != null)
                {
                    CameraManager.MainCityCamera.enabled = false;
                }
                if (mainStage.MasterLight != null)
                {
                    mainStage.MasterLight.enabled = false;
                }
                if (mainStage.UILight != null)
                {
                    mainStage.UILight.enabled = true;
                }
                if (mainStage.FlareRedLight != null && mainStage.FlareRedLight.enabled)
                {
                    mainStage.FlareRedLight.enabled = false;
                }
                SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
                BuildingController.IsAllBuildingAcceptInput = false;
            }
        }
        catch (Exception e)
        {
            // Failures are logged by message only and do not interrupt the open.
            CatDebugger.LogError(e.Message);
        }
    }
    #endregion

    /// <summary>
    /// 窗体状态
    /// </summary>
    public enum WindowState
    {
        /// <summary>
        /// Closed is the default value, so a window that has never opened reads as Closed.
        /// </summary>
        Closed,
        Opening,
        Opened,
        Closing,
    }
}

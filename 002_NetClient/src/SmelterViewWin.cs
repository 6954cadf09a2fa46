/*
 * Frames the smelter screen as three tabs, each opening one child window (recycle, combine or hero
 * inherit) while closing the other two. On subscribe it picks the starting tab by comparing the
 * team level with function-open record 54, hiding the combine tab when the level is too low, and
 * then listens to the three toggles. A toggle event switches windows only when it names a
 * different toggle from the one last handled, tracked in prevToggleName. Back and Escape close all
 * three child windows and this one, then reopen ResourceWin and MainWin.
 */
using System;
using NetClient;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SmelterViewWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Static, so the value is shared across instances; InitWin overwrites it every time the window
    /// subscribes.
    /// </summary>
    public static SmelterOpenType smelterDefaultOpenType = SmelterOpenType.CombineWin;

    private Button btnBack;
    private Toggle togRecycle;
    private Toggle togCombine;
    private Toggle togHeroInherit;
    /// <summary>
    /// Name of the toggle whose window is currently open; repeat events for it are dropped.
    /// </summary>
    private string prevToggleName;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_SmelterView/Btn_Back");
        togRecycle = UGUITool.GetChildControl<Toggle>(gameObject, "Go_SmelterView/Go_Toggle/Go_ToggleGroup/Tog_Recycle");
        togCombine = UGUITool.GetChildControl<Toggle>(gameObject, "Go_SmelterView/Go_Toggle/Go_ToggleGroup/Tog_Combine");
        togHeroInherit = UGUITool.GetChildControl<Toggle>(gameObject, "Go_SmelterView/Go_Toggle/Go_ToggleGroup/Tog_Inherit");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBack.onClick.AddListener(btnBackOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnBack.onClick.RemoveAllListeners();
    }

    private void OnToggleValueChanged(Toggle _toggle)
    {
        // Ignores events for the tab that is already open, so its window is not recreated.
        if (prevToggleName != null && prevToggleName.Equals(_toggle.name))
        {
            return;
        }
        UGUITool.IgnoreRaycast(_toggle.gameObject, 0.5f);
        prevToggleName = _toggle.name;

        if (prevToggleName.Equals(togRecycle.name))
        {
            DoOpenRecycleWin();

        }
        else if (prevToggleName.Equals(togCombine.name))
        {
            DoOpenCombineWin();
        }
        else if (prevToggleName.Equals(togHeroInherit.name))
        {
            DoOpenHeroInherit();
        }
    }

    private void DoOpenRecycleWin()
    {
        // Each DoOpen method closes the two sibling windows first and opens its own window with a
        // new biz object.
        Singleton<UIWindowController>.Instance.CloseWindow("CombineWin");
        Singleton<UIWindowController>.Instance.CloseWindow("HeroInheritWin");
        RecycleBiz biz = new RecycleBiz();
        Singleton<UIWindowController>.Instance.OpenWindow(RecycleWin.recycleWinName, biz);
    }

    private void DoOpenCombineWin()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RecycleWin");
        Singleton<UIWindowController>.Instance.CloseWindow("HeroInheritWin");
        CombineBiz biz = new CombineBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("CombineWin", biz);
    }

    private void DoOpenHeroInherit()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RecycleWin");
        Singleton<UIWindowController>.Instance.CloseWindow("CombineWin");
        HeroInheritBiz biz = new HeroInheritBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInheritWin", biz);
    }

    private void btnBackOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RecycleWin");
        Singleton<UIWindowController>.Instance.CloseWindow("CombineWin");
        Singleton<UIWindowController>.Instance.CloseWindow("HeroInheritWin");
        // Child windows are closed before this window itself.
        Singleton<UIWindowController>.Instance.CloseWindow("SmelterViewWin");
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // InitWin runs before the toggle subscriptions are added.
        InitWin();
        subscribe.Add(togRecycle.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
        subscribe.Add(togCombine.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
        subscribe.Add(togHeroInherit.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
    }

    private void InitWin()
    {
        // A level of 25 against a TeamLevelNeed of 30 hides the combine tab and starts on recycle;
        // at 30 or above the combine tab shows and opens first.
        RefFunctionOpen refFunctionOpen = RefFunctionOpen.GetRefData(54);
        togCombine.gameObject.SetActive(CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpen.TeamLevelNeed);
        smelterDefaultOpenType = (CharacterMgr.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed) ? SmelterOpenType.RecycleWin : SmelterOpenType.CombineWin;
        if (smelterDefaultOpenType == SmelterOpenType.CombineWin)
        {
            // prevToggleName is recorded first so that a value-change event for the default toggle
            // does not open its window a second time.
            prevToggleName = togCombine.name;
            togCombine.isOn = true;
            DoOpenCombineWin();
        }
        else if (smelterDefaultOpenType == SmelterOpenType.RecycleWin)
        {
            prevToggleName = togRecycle.name;
            togRecycle.isOn = true;
            DoOpenRecycleWin();
        }
        else if (smelterDefaultOpenType == SmelterOpenType.HeroInherit)
        {
            prevToggleName = togHeroInherit.name;
            togHeroInherit.isOn = true;
            DoOpenHeroInherit();
        }
    }

    public bool OnEscapeClick()
    {
        // Escape acts only while the window is open and IsShutUpRaycaster reports true; otherwise
        // it returns false and leaves the event unhandled here.
        if (windowState == WindowState.Opened && UIRootTwoD.Instance.IsShutUpRaycaster())
        {
            btnBackOnClick();
            return true;
        }
        return false;
    }
}

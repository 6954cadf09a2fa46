/*
 * Runs the play mode selection window. When subscriptions are added, it takes the
 * PlayModeSelectionBiz from the window biz, gets the ordered mode ids from it, and gives one id to
 * each PlayModeControl under the list. Controls beyond the number of modes are hidden. Closing the
 * window by button or by escape closes this window and opens the resource and main windows again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;


public class PlayModeSelectionWin : UIBaseWindow,IEscapeClickHandler {

    Button btnClose;

    PlayModeControl[] playModeSet;

    ScrollRect scrollRect;

    PlayModeSelectionBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject,"Go_PlayModeSelection/Btn_Close");
        scrollRect = UGUITool.GetChildControl<ScrollRect>(gameObject, "Go_PlayModeSelection/Go_Mask");
        // Passing true includes inactive children, so controls hidden on an earlier open are still
        // found and reused.
        playModeSet = transform.Find("Go_PlayModeSelection/Go_Mask/Go_PlayModeList").GetComponentsInChildren<PlayModeControl>(true);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The list is built in AddSubscribe, so the window biz must already be a
        // PlayModeSelectionBiz at this point; otherwise biz is null.
        biz = windowBiz as PlayModeSelectionBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }


    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
    }

    void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");

    }

    void InitWindowInfo()
    {
        //获取玩法集合
        List<int> gameplaySet = biz.GetGamePlaySet();
        
        for (int i = 0; i < playModeSet.Length; i++)
        {
            if (i < gameplaySet.Count)
            {
                playModeSet[i].gameObject.SetActive(true);
                playModeSet[i].Init(gameplaySet[i],biz);
            }
            else playModeSet[i].gameObject.SetActive(false);
        }

        // The position (0, 1) is the top-left corner, so the list starts at its first entry on
        // every open.
        scrollRect.normalizedPosition = new Vector2(0, 1);

    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

}

/*
 * Shows the rob avoid-war panel: one RobAvoidWarItem per child slot, each bound to the matching
 * entry of the biz's aviodWarList, plus a countdown label. OnInitGUI collects the slots once,
 * AddSubscribe binds data and the close button on every open, OnAfterClose drops that listener,
 * and Update refreshes the countdown each frame from RobBiz.avoidWarTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RobAvoidWarWin : UIBaseWindow, IEscapeClickHandler
{
    private RobBiz winBiz;
    private GameObject timeGo;
    private Text remainingTimeText;
    private Button closeBtn;

    /// <summary>
    /// Filled in child order by OnInitGUI; index i here pairs with _list[i] in InitItem.
    /// </summary>
    private List<RobAvoidWarItem> itemList = new List<RobAvoidWarItem>();

    bool IEscapeClickHandler.OnEscapeClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RobAvoidWarWin", true);
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject itemGo = transform.Find("Go_RobWarFree/Go_WarFreeType").gameObject;

        remainingTimeText = gameObject.GetChildControl<Text>("Go_RobWarFree/Go_TimeLeft/Txt_Num");
        closeBtn = gameObject.GetChildControl<Button>("Btn_Close");
        timeGo = transform.Find("Go_RobWarFree/Go_TimeLeft").gameObject;

        for (int i = 0; i < itemGo.transform.childCount; i++)
        {
            GameObject go = itemGo.transform.GetChild(i).gameObject;
            RobAvoidWarItem item = go.transform.AddMissingComponent<RobAvoidWarItem>();
            itemList.Add(item);
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        winBiz = windowBiz as RobBiz;

        InitItem(winBiz.aviodWarList);

        closeBtn.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        // Clears the listener added in AddSubscribe so reopening the window does not stack close
        // handlers.
        closeBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Needs _list to hold at least itemList.Count entries, since item i reads _list[i]; extra
    /// entries are ignored.
    /// </summary>
    private void InitItem(List<RobAvoidWarModel> _list)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            RobAvoidWarItem item = itemList[i];
            item.Init(_list[i], winBiz);
        }
    }

    /// <summary>
    /// Returns its argument so Update can use it as a guard: true (timer at or below zero) hides
    /// the countdown row and skips the label update, false shows the row.
    /// </summary>
    private bool SetVisiable(bool isVisiable)
    {
        if (isVisiable)
        {
            if(timeGo.activeSelf)
            {
                timeGo.SetActive(false);
            }
        }
        else
        {
            if(!timeGo.activeSelf)
                timeGo.SetActive(true);
        }

        return isVisiable;
    }

    protected override void Update()
    {
        if (winBiz == null || SetVisiable(RobBiz.avoidWarTime <= 0))
            return;

        // For example, an avoidWarTime of 3725.8 is truncated to 3725 seconds before formatting.
        remainingTimeText.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)RobBiz.avoidWarTime);
    }

    private void OnBtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RobAvoidWarWin", true);
    }
}

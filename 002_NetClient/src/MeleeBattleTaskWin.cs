/*
 * Lists the melee daily tasks held by the biz in pooled item controls. AddSubscribe caches the biz
 * and draws the list once. OnAfterOpen subscribes InitInfo to the biz refresh event so later
 * updates redraw the list, and OnPreClose undoes that along with the button listeners. The task
 * button asks the biz's model to query daily tasks, and Back returns to the melee hall window.
 */
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

    
/// <summary>
/// Win_MeleeBattleTask_乱战任务界面
/// </summary>
public class MeleeBattleTaskWin : UIBaseWindow, IEscapeClickHandler
{
    #region 界面组件
    private GameObject goList;
    private Button btnBack;
    private Button btnFreePvPTask;
    /// <summary>
    /// Set in AddSubscribe; OnAfterOpen, OnPreClose and InitInfo all dereference it.
    /// </summary>
    private MeleeBattleTaskBiz biz;

    List<Go_MeleeBattleTaskItem> meleeBattleTaskItemList = new List<Go_MeleeBattleTaskItem>();
    /// <summary>
    /// Task ids from the latest redraw, in the task dictionary's key order; row i shows id i.
    /// </summary>
    List<int> meleeBattleTaskItemListID = new List<int>();
    #endregion
    
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack = gameObject.GetChildControl<Button>("Btn_Back");
        btnFreePvPTask = gameObject.GetChildControl<Button>("Go_Quest/Go_ButtonList/Btn_FreePvPTask");
        goList = transform.Find("Go_Quest/Go_QuestList/Go_ScrollRect/Go_Content").gameObject;
    }

    #region 系统函数

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Subscribing here and unsubscribing in OnPreClose keeps one handler per open, so a closed
        // window is not redrawn.
        biz.MeleeBattleTaskRefreshList += InitInfo;
        btnFreePvPTask.onClick.AddListener(BtnFreePvPTask_OnClick);
        btnBack.onClick.AddListener(BtnBack_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        biz.MeleeBattleTaskRefreshList -= InitInfo;
        btnFreePvPTask.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
    }
    #endregion

    #region BaseClass

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as MeleeBattleTaskBiz;
        InitInfo();
    }
    #endregion

    #region 功能函数

    /// <summary>
    /// 初始化每条乱斗任务
    /// </summary>
    private void InitInfo()
    {
        // The id list is rebuilt from scratch on each call, so removed tasks disappear. Rows
        // beyond the new count are hidden rather than destroyed.
        meleeBattleTaskItemListID.Clear();
        meleeBattleTaskItemListID.AddRange(biz.GetFreePvPDailyTaskDic().Keys);

        // With 5 tasks and 3 pooled rows, 2 more rows are created. With 7 pooled rows, rows 5 and
        // 6 are hidden.
        if (meleeBattleTaskItemListID.Count > meleeBattleTaskItemList.Count)
        {
            LoadCtrl(meleeBattleTaskItemListID.Count - meleeBattleTaskItemList.Count);
        }

        for (int i = 0; i < meleeBattleTaskItemList.Count; i++)
        {
            if (i < meleeBattleTaskItemListID.Count)
            {
                meleeBattleTaskItemList[i].gameObject.SetActive(true);
                meleeBattleTaskItemList[i].InitInfo(meleeBattleTaskItemListID[i],biz);
            }
            else
            {
                meleeBattleTaskItemList[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 加载预设
    /// </summary>
    private void LoadCtrl(int _count)
    {
        // A zero or negative count loads nothing.
        if (_count > 0)
        {
            GameObject goTalentSkillItem = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_MeleeBattleTaskItem", false, true);
            for (int i = 0; i < _count; ++i)
            {
                GameObject creatGo = GameObject.Instantiate(goTalentSkillItem);
                creatGo.transform.SetParentEx(goList.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                Go_MeleeBattleTaskItem talentSkillItem = creatGo.AddComponentEx<Go_MeleeBattleTaskItem>();

                creatGo.name = StringUtil.StringBuild("Go_MeleeBattleTaskItem", i);
                meleeBattleTaskItemList.Add(talentSkillItem);
            }
        }

    }

    /// <summary>
    /// 获取每日乱斗任务回调
    /// </summary>
    private void QueryFreePvPQueryDailyTaskCallBack(bool _isOK)
    {
        if (_isOK)
        {
        }
    }
    #endregion

    #region Event

    private void BtnFreePvPTask_OnClick()
    {
        biz.redemptionMode.QueryFreePvPQueryDailyTask(QueryFreePvPQueryDailyTaskCallBack);
    }

    private void BtnBack_OnClick()
    {
        UIWindowController.Instance.CloseWindow(GetType().Name, true);
        // No callback is passed because this window is already closed at this point.
        TangledWarfareWinBiz.OpenTabgledWarfareWin(null);
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        return false;
    }
    #endregion
}

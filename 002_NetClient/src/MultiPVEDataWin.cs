/*
 * Shows per-hero battle records from the statistics biz as rows in a scroll list. AddSubscribe
 * casts the biz and draws the rows, and OnPreOpen scrolls back to the top. The close button
 * listener lives between OnAfterOpen and OnPreClose. The button and Escape both close the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiPVEDataWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private GameObject goRecorderContainer;
    private ScrollRect recorderScrollRect;
    private MultiPVEStatisticsBiz biz;

    /// <summary>
    /// Pooled row controls grow with the record count and are hidden, never destroyed, when fewer
    /// records arrive.
    /// </summary>
    private List<MultiHeroBattleRecorderCtrl> recorderCtrlList = new List<MultiHeroBattleRecorderCtrl>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_DateInfo/Btn_close");
        goRecorderContainer = transform.Find("Go_DateInfo/Go_PlayerHero/Go_HeroList").gameObject;
        recorderScrollRect = gameObject.GetChildControl<ScrollRect>("Go_DateInfo/Go_PlayerHero");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // 1 is the top of a vertical ScrollRect, so each open starts at the first row.
        recorderScrollRect.verticalNormalizedPosition = 1;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        base.OnPreClose();
    }
    
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // This is a direct cast, so a biz of another type throws here instead of leaving biz null.
        biz = (MultiPVEStatisticsBiz)this.windowBiz;
        this.DrawHeroRecorderList();
    }

    private void BtnClose_OnClick()
    {
        // Uses FullName as the window name. This class is declared outside any namespace, so
        // FullName equals Name.
        UIWindowController.Instance.CloseWindow(this.GetType().FullName, true);
    }

    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

   

    private void DrawHeroRecorderList()
    {
        List<HeroBattleRecorder> recorderList = biz.HeroBattleRecorderList;
        // With 6 records and 4 pooled rows, 2 more rows are instantiated. With 3 records and 4
        // rows, the last row is hidden.
        int needCount = recorderList.Count - recorderCtrlList.Count;
        if (needCount > 0)
        {
            MultiHeroBattleRecorderCtrl recorderCtrl = null;
            GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_HeroInfo_Win_MultiPVEData", false, true);
            GameObject instance = null;
            for (int i = 0; i < needCount; ++i)
            {
                instance = GameObject.Instantiate(prefab);
                recorderCtrl = instance.GetComponent<MultiHeroBattleRecorderCtrl>();
                recorderCtrlList.Add(recorderCtrl);
                recorderCtrl.transform.SetParentEx(goRecorderContainer.transform, Vector3.zero, Quaternion.identity, Vector3.one);
            }
        }

        for (int i = 0; i < recorderCtrlList.Count; ++i)
        {
            if (i < recorderList.Count)
            {
                recorderCtrlList[i].gameObject.SetActive(true);
                // Every row receives the same TotalHurt along with its own recorder.
                recorderCtrlList[i].Init(recorderList[i], biz.TotalHurt);
            }
            else
            {
                recorderCtrlList[i].gameObject.SetActive(false);
            }
        }
    }
}

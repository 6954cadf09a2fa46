/*
 * Shows the player's duelist score and rank above a rank list. Setup runs through the window's
 * overrides: OnInitGUI finds the text fields and the list, OnPreOpen takes the window's biz, and
 * OnAfterOpen gives that biz to the list. AddSubscribe reads biz, so it needs OnPreOpen to have
 * run first.
 */
using System;
using UniRx;
using UnityEngine.UI;

public class DuelistRankWin : UIBaseWindow
{
    public static string WinName = "DuelistRankWin";

    private DuelistRankDetailBiz biz;

    private Text txtMyScoreNum;
    private Text txtMyRankNum;
    private DuelistRankScrollRect duelistRankScrollRect;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtMyScoreNum = UGUITool.GetChildControl<Text>(gameObject, "Go_MyRankInfo/Go_MyScore/Txt_ScoreNum");
        txtMyRankNum = UGUITool.GetChildControl<Text>(gameObject, "Go_MyRankInfo/Go_MyRank/Txt_RankNum");
        duelistRankScrollRect = this.transform.Find("Go_RankList").GetComponent<DuelistRankScrollRect>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The cast gives null when windowBiz is not a DuelistRankDetailBiz, and the later calls on
        // biz need it set.
        biz = windowBiz as DuelistRankDetailBiz;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        duelistRankScrollRect.InitData(biz);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Each subscription is kept in subscribe, and the text is rewritten with every value the
        // model emits.
        subscribe.Add(biz.Model.GetRpDuelistScore().Subscribe(val =>
        {
            txtMyScoreNum.text = val.ToString();
        }));

        subscribe.Add(biz.Model.GetRpDuelistRank().Subscribe(val =>
        {
            txtMyRankNum.text = val.ToString();
        }));
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
}

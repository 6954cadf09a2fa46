/*
 * Shows arena rank rewards from AsyncArenaPvpBiz: the previous best rank and grade icon, the
 * current rank and grade, the rank-up amount and the extra diamonds. InitInfo starts a UI effect
 * on the window when the biz arrives, and OnPreClose stops the same effect by name. The background
 * button and Escape both close the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaRecordRewardWin : UIBaseWindow, IEscapeClickHandler
{
    Image Img_TopIcon;
    Text Txt_TopNum;
    Image Img_CurIcon;
    Text Txt_CurNum;
    GameObject Go_ExtraRankUp;
    Text Txt_RankUpNum;
    Text Txt_RewardNum;
    Button Btn_Bg;

    AsyncArenaPvpBiz Biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Img_TopIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_ArenaRecordReward/Go_Rank/Go_TopRank/Img_TopIcon");
        Txt_TopNum = UGUITool.GetChildControl<Text>(gameObject, "Go_ArenaRecordReward/Go_Rank/Go_TopRank/Txt_TopRank/Txt_TopNum");
        Img_CurIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_ArenaRecordReward/Go_Rank/Go_Ranking/Img_CurIcon");
        Txt_CurNum = UGUITool.GetChildControl<Text>(gameObject, "Go_ArenaRecordReward/Go_Rank/Go_Ranking/Txt_Ranking/Txt_CurNum");
        Go_ExtraRankUp = transform.Find("Go_ArenaRecordReward/Go_Rank/Go_Ranking/Go_ExtraRankUp").gameObject;
        Txt_RewardNum = UGUITool.GetChildControl<Text>(gameObject, "Go_ArenaRecordReward/Go_Rank/Go_Reward/Txt_RewardNum");
        Txt_RankUpNum = UGUITool.GetChildControl<Text>(gameObject, "Go_ArenaRecordReward/Go_Rank/Go_Ranking/Go_ExtraRankUp/Txt_RankUpNum");
        Btn_Bg = UGUITool.GetChildControl<Button>(gameObject, "Btn_Bg");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Bg.onClick.AddListener(ClosedBtn);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Bg.onClick.RemoveAllListeners();
        Singleton<SFXPlay>.Instance.Stop(gameObject, "E_UI_BuildingItemDrop_1");
    }

    private void ClosedBtn()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ArenaRecordRewardWin");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // InitInfo reads Biz directly, so windowBiz must be an AsyncArenaPvpBiz.
        Biz = windowBiz as AsyncArenaPvpBiz;
        InitInfo();
    }

    private void InitInfo()
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BuildingItemDrop_1", 1, true, winInfo.windowType, 0);
        // A previous rank of 0 means the player was off the leaderboard, so a localized text is
        // shown instead of a number.
        Txt_TopNum.text = Biz.oldMyRank != 0 ? Biz.oldMyRank.ToString() : GameMessage.GetLang("OutLeaderboard");
        // A previous stage of 0 falls back to grade icon 6, giving "Icon_Grade_6"; stage 3 gives
        // "Icon_Grade_3". The current stage has no such fallback.
        int icon = Biz.historyOldStage != 0 ? Biz.historyOldStage : 6;
        RefIcon.SetSprite(Img_TopIcon, string.Format("Icon_Grade_{0}", icon));
        Txt_CurNum.text = Biz.mMyRank.ToString();
        RefIcon.SetSprite(Img_CurIcon, string.Format("Icon_Grade_{0}", Biz.mMyStage));
        Txt_RankUpNum.text = Biz.historyUpRank.ToString();
        Txt_RewardNum.text = Biz.extraDiamond.ToString();
    }

    /// <summary>
    /// 处理界面返回的状态。当界面处于Opened状态并且管理状态队列是，返回true，会关闭界面。
    /// </summary>
    /// <returns></returns>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            ClosedBtn();
            return true;
        }
        return false;
    }
}

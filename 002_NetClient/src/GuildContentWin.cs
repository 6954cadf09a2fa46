/*
 * Acts as the guild activity menu: four buttons for prayer, chest, mutual help and guild war, each
 * with a red dot. The dots are driven by reactive values on the shared guild model, by the guild
 * competition model's stage flag, and by a chest event on the navigation biz. Each button sends a
 * request through the biz. In the callback, it closes the guild info windows and opens the
 * matching activity window with a new biz. Every such biz gets OpenPlayingmethodCallBack, which
 * reopens this menu together with the navigation window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildContentWin : UIBaseWindow, IEscapeClickHandler {
    private Button btnClose;
    private Button guildPray;
    private Button guildChest;
    private Button guildHelp;
    private Button guildWar;

    private Image guildPrayRedPoint;
    private Image guildChestRedPoint;
    private Image guildHelpRedPoint;
    private Image guildWarRedPoint;

    /// <summary>
    /// Shared guild data from the persistent manager; its reactive values feed the help and prayer
    /// red dots.
    /// </summary>
    private GuildModel guildModel;

    private GuildNavigationBiz biz;

    protected override void OnInitGUI() {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
        guildPray = UGUITool.GetChildControl<Button>(gameObject, "Go_ContentList/Go_ScrollRect/Go_GuildPray");
        guildChest = UGUITool.GetChildControl<Button>(gameObject, "Go_ContentList/Go_ScrollRect/Go_GuildChest");
        guildHelp = UGUITool.GetChildControl<Button>(gameObject, "Go_ContentList/Go_ScrollRect/Go_GuildHelp");
        guildWar = UGUITool.GetChildControl<Button>(gameObject, "Go_ContentList/Go_ScrollRect/Go_GuildWar");
        guildPrayRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ContentList/Go_ScrollRect/Go_GuildPray/Img_RedPoint");
        guildChestRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ContentList/Go_ScrollRect/Go_GuildChest/Img_RedPoint");
        guildHelpRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ContentList/Go_ScrollRect/Go_GuildHelp/Img_RedPoint");
        guildWarRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ContentList/Go_ScrollRect/Go_GuildWar/Img_RedPoint");
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnCloseOnClick);
        guildPray.onClick.AddListener(BtnGuildPrayOnClick);
        guildChest.onClick.AddListener(BtnGuildChestOnClick);
        guildHelp.onClick.AddListener(BtnGuildHelptOnClick);
        guildWar.onClick.AddListener(BtnGuildWarOnClick);
        biz.GuildChestRedpointUpdateEvent += OnGuildChestRedpointUpdate;
    }

    /// <summary>
    /// Each listener and the chest event added in OnAfterOpen are removed here, so reopening the
    /// window does not stack handlers.
    /// </summary>
    protected override void OnPreClose() {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        guildPray.onClick.RemoveAllListeners();
        guildChest.onClick.RemoveAllListeners();
        guildHelp.onClick.RemoveAllListeners();
        guildWar.onClick.RemoveAllListeners();
        biz.GuildChestRedpointUpdateEvent -= OnGuildChestRedpointUpdate;
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();
        biz = windowBiz as GuildNavigationBiz;
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        // Each subscription handle is added to subscribe, so the handles are kept with the
        // window's other subscriptions.
        subscribe.Add(guildModel.heroShardHelp.Subscribe(x => {
            RefreshGuildHelpRedPoint(x);
        }));
        // Both prayer flags go to the same refresher. It ignores the pushed value and asks the
        // model for the combined state, so a change to either flag re-evaluates the dot.
        subscribe.Add(guildModel.prayExistsBless.Subscribe(x => {
            RefreshGuildPrayRedPoint(x);
        }));
        subscribe.Add(guildModel.prayExistsBlessReward.Subscribe(x => {
            RefreshGuildPrayRedPoint(x);
        }));
        subscribe.Add(biz.GetGuildCompetitionModel().fightStageChage.Subscribe(x => {
            RefreshGuildWarRedPointUpdate(x);
        }));
        // The chest dot has no reactive source here, so it is set once from the biz's current
        // flag. Later changes arrive through the event hooked in OnAfterOpen.
        OnGuildChestRedpointUpdate();
    }

    private void RefreshGuildHelpRedPoint(bool _isShow) {
        guildHelpRedPoint.gameObject.SetActive(_isShow);
    }

    private void RefreshGuildPrayRedPoint(bool _isShow) {
        guildPrayRedPoint.gameObject.SetActive(guildModel.IsPrayRedPointShow());
    }
    

    private void OnGuildChestRedpointUpdate() {
        guildChestRedPoint.gameObject.SetActive(biz.guildChestRedpoint);
    }

    private void RefreshGuildWarRedPointUpdate(bool _isShow) {
        guildWarRedPoint.gameObject.SetActive(_isShow);
    }

    private void OpenPlayingmethodCallBack() {
        // One PlayingMethod biz is shared by both reopened windows, which open in order:
        // navigation first, then this menu.
        GuildNavigationBiz vGuildNavigationBiz = new GuildNavigationBiz(GuildNavigationBiz.ViewType.PlayingMethod);
        Singleton<UIWindowController>.Instance.OpenWindow("GuildNavigationWin", vGuildNavigationBiz);
        Singleton<UIWindowController>.Instance.OpenWindow("GuildContentWin", vGuildNavigationBiz);
    }

    private void BtnGuildPrayOnClick() {
        biz.RequestGuildPray(RequestGuildPrayCallBack);
    }

    /// <summary>
    /// On failure nothing opens and the menu stays as it is.
    /// </summary>
    private void RequestGuildPrayCallBack(bool _ok) {
        if (_ok) {
            GuildNavigationWin.CloseGuildInfoWin();
            GuildPrayBiz vGuildPrayBiz = new GuildPrayBiz(OpenPlayingmethodCallBack);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildPrayWin", vGuildPrayBiz);
        }
    }

    private void BtnGuildChestOnClick() {
        biz.RequestGuildChestInfo(RequestGuildChestInfoCallBack);
    }

    private void RequestGuildChestInfoCallBack(bool _ok) {
        if (_ok) {
            GuildNavigationWin.CloseGuildInfoWin();
            GuildChestBiz vGuildChestBiz = new GuildChestBiz(OpenPlayingmethodCallBack);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildChestWin", vGuildChestBiz);
        }
    }

    //公会互助
    private void BtnGuildHelptOnClick() {
        biz.RequestGuildMutualHelp(RequestGuildMutualHelpCallBack);
    }

    private void RequestGuildMutualHelpCallBack(bool _ok) {
        // Unlike the other activities, the help window opens whatever the result; _ok only adds
        // the result window on top, sharing the same biz.
        GuildNavigationWin.CloseGuildInfoWin();
        GuildMutualHelpBiz vGuildMutualHelpBiz = new GuildMutualHelpBiz(OpenPlayingmethodCallBack);
        Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpWin", vGuildMutualHelpBiz);
        if (_ok) {
            Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpResultWin", vGuildMutualHelpBiz);
        }
    }

    //公会战
    private void BtnGuildWarOnClick() {
        biz.RequestCompetition(RequestCompetitionCallBack);
    }

    private void RequestCompetitionCallBack(bool _ok) {
        if (_ok) {
            // The stage decides the target: ApplyInfo and RankList open the war list, FightResult
            // opens the prepare window, FightInfo depends on the current stage, and CrossServer
            // opens the global list. Any other stage value does nothing.
            switch (biz.GetStageType()) {
                case GuildStageType.ApplyInfo:
                case GuildStageType.RankList:
                    GuildNavigationWin.CloseGuildInfoWin();
                    GuildCompetitionApplicantBiz vApplicantBiz = new GuildCompetitionApplicantBiz(OpenPlayingmethodCallBack);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarListWin", vApplicantBiz);
                    break;
                case GuildStageType.FightResult:
                    GuildNavigationWin.CloseGuildInfoWin();
                    GuildCompetitionBattlePrepareBiz vGuildCompetitionBattlePrepareBiz = new GuildCompetitionBattlePrepareBiz(OpenPlayingmethodCallBack);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarPrepareWin", vGuildCompetitionBattlePrepareBiz);
                    break;
                case GuildStageType.FightInfo:
                    // During the fight, the prepare window opens only while the current stage is a
                    // GuildStage; from anywhere else a confirm box is shown instead.
                    GuildStage vGuildStage = Singleton<StageMgr>.Instance.Stage as GuildStage;
                    if (vGuildStage == null) {
                        // The first action is empty. The second turns on auto-navigation before
                        // entering the guild stage, and the info windows stay open on this path.
                        GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildWarPrepareTip"), GameMessage.GetLang("Cancel"),
                            GameMessage.GetLang("Confirm"), () => {
                            }, () => {
                                biz.SetAuToNavigation(true);
                                SingletonMonoBehaviour<CatGame>.Instance.EnterGuildStage();
                            }, string.Empty, false);
                    } else {
                        GuildNavigationWin.CloseGuildInfoWin();
                        GuildCompetitionBattlePrepareBiz vBattlePrepareBiz = new GuildCompetitionBattlePrepareBiz(OpenPlayingmethodCallBack);
                        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarPrepareWin", vBattlePrepareBiz);
                    }
                    break;
                case GuildStageType.CrossServer:
                    GuildNavigationWin.CloseGuildInfoWin();
                    GuildWarGlobalListBiz vGuildWarGlobalListBiz = new GuildWarGlobalListBiz(OpenPlayingmethodCallBack);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarGlobalListWin", vGuildWarGlobalListBiz);
                    break;
            }
        }
    }

    private void BtnCloseOnClick() {
        // Closing uses the same helper as the activity callbacks, not CloseWindow with this
        // window's name.
        GuildNavigationWin.CloseGuildInfoWin();
    }

    public bool OnEscapeClick() {
        if (windowState == WindowState.Opened) {
            BtnCloseOnClick();
            return true;
        }
        return false;
    }
}

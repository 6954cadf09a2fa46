/*
 * Drives the guild navigation bar, a row of five tab buttons that each close the current guild
 * content window and open another. Most tabs first send a request through GuildNavigationBiz and
 * switch only when the callback reports success, so a failed request leaves the previous window
 * and highlight in place. GuildModel reactive values and biz events keep the red points and the
 * visibility of the apply tab up to date. The initial tab comes from biz.viewType when
 * subscriptions are set up. Listeners are added in OnAfterOpen and removed in OnPreClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GuildNavigationWin : UIBaseWindow
{
    /// <summary>
    /// Wraps one tab object: its Button, the checkmark image that marks the selected tab, and a red
    /// point image. BindController must run before any other member, since all of them dereference
    /// the fields it sets.
    /// </summary>
    public class NavigationButton
    {
        private GameObject parent;
        private Button button;
        private Image imgSelected;
        private Image imgRedpoint;

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.button = parent.GetComponent<Button>();
            this.imgSelected = parent.GetChildControl<Image>("Background/Checkmark");
            this.imgRedpoint = parent.GetChildControl<Image>("Img_RedPoint");
        }

        public void AddListener(UnityAction _action)
        {
            button.onClick.AddListener(_action);
        }

        public void Dispose()
        {
            // RemoveAllListeners clears every listener on the button, not only those added through
            // AddListener.
            button.onClick.RemoveAllListeners();
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void SetSelectedState(bool _state)
        {
            imgSelected.gameObject.SetActiveEx(_state);
        }

        public void SetRedpoint(bool _value)
        {
            imgRedpoint.gameObject.SetActive(_value);
        }
    }

    private NavigationButton btnBaseInfo = new NavigationButton();
    private NavigationButton btnLog = new NavigationButton();
    private NavigationButton btnApplyInfo = new NavigationButton();
    private NavigationButton btnplayingMethod = new NavigationButton();
    private NavigationButton btnSkill = new NavigationButton();
    /// <summary>
    /// Resolved from the same path as btnApplyInfo's red point, so both refer to the same image.
    /// </summary>
    private Image applyInfoRedPoint;
    private Button btnEnterGuildScene;
    private GuildModel guildModel;
    private GuildNavigationBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Button_0 to Button_4 map to base info, log, apply info, playing method and skill, in
        // that order.
        btnBaseInfo.BindController(transform.Find("Go_ButtonList/Button_0").gameObject);
        btnLog.BindController(transform.Find("Go_ButtonList/Button_1").gameObject);
        btnApplyInfo.BindController(transform.Find("Go_ButtonList/Button_2").gameObject);
        btnplayingMethod.BindController(transform.Find("Go_ButtonList/Button_3").gameObject);
        btnSkill.BindController(transform.Find("Go_ButtonList/Button_4").gameObject);

        btnEnterGuildScene = gameObject.GetChildControl<Button>("Btn_EnterGuildScene");
        applyInfoRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ButtonList/Button_2/Img_RedPoint");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // ViewType.None matches no tab, so every checkmark is hidden until InitInfo or a click
        // selects one.
        UpdateNavigationButton(GuildNavigationBiz.ViewType.None);
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = (GuildNavigationBiz)windowBiz;
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();

        // Join requests drive the apply tab's red point directly with the pushed value, while the
        // values below all recompute the playing-method red point from the biz.
        subscribe.Add(guildModel.joinRequest.Subscribe((x) =>
        {
            RefreshApplyInfoRedPoint(x);
        }));
        subscribe.Add(guildModel.heroShardHelp.Subscribe((x) =>
        {
            RefreshGuildRedPoint();
        }));
        subscribe.Add(guildModel.prayExistsBless.Subscribe((x) =>
        {
            RefreshGuildRedPoint();
        }));
        subscribe.Add(guildModel.prayExistsBlessReward.Subscribe((x) =>
        {
            RefreshGuildRedPoint();
        }));


        subscribe.Add(guildModel.competitionModel.fightStageChage.Subscribe((x) =>
        {
            RefreshGuildRedPoint();
        }));
        // Runs after the subscriptions so the tab chosen by biz.viewType starts from current
        // red-point state.
        InitInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnSkill.AddListener(BtnSkill_OnClick);
        btnBaseInfo.AddListener(BtnInfo_OnClick);
        btnLog.AddListener(BtnLog_OnClick);
        btnApplyInfo.AddListener(BtnApplyInfo_OnClick);
        btnplayingMethod.AddListener(BtnplayingMethod_OnClick);
        btnEnterGuildScene.onClick.AddListener(BtnEnterGuildScene_OnClick);
        biz.GuildJobChangeEvent += OnBecomePresident;
        guildModel.cultivateModel.GuildRedpointUpdateEvent += RefreshGuildRedPoint;
    }

    protected override void OnPreClose()
    {
        biz.GuildJobChangeEvent -= OnBecomePresident;
        guildModel.cultivateModel.GuildRedpointUpdateEvent -= RefreshGuildRedPoint;
        btnSkill.Dispose();
        btnBaseInfo.Dispose();
        btnLog.Dispose();
        btnApplyInfo.Dispose();
        btnplayingMethod.Dispose();
        biz.ActionClose();
        btnEnterGuildScene.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    void BtnplayingMethod_OnClick()
    {
        CloseExceptNavigation();
        UpdateNavigationButton(GuildNavigationBiz.ViewType.PlayingMethod);
        // Unlike the other tabs, this opens its window at once with the navigation biz itself and
        // sends no request.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildContentWin", biz);
    }

    void BtnCompetition_OnClick()
    {
        ViewCompetitionInfo();
    }

    void BtnEnterGuildScene_OnClick()
    {
        // Auto-navigation is turned off in the biz before the stage switch, so entering the scene
        // from here does not reopen the navigation.
        biz.SetAuToNavigation(false);
        SingletonMonoBehaviour<CatGame>.Instance.EnterGuildStage();
    }

    void BtnSkill_OnClick()
    {
        ViewGuildSkill();
    }
    void BtnInfo_OnClick()
    {
        ViewGuildInfo();
    }

    void BtnLog_OnClick()
    {
        ViewGuildLog();
    }

    void BtnApplyInfo_OnClick()
    {
        ViewGuildApplyInfo();
    }

    void RefreshGuildRedPoint()
    {
        btnplayingMethod.SetRedpoint(biz.IsPlayingMethodRedPoint());
    }
    void RefreshApplyInfoRedPoint(bool _isShow)
    {
        applyInfoRedPoint.gameObject.SetActive(_isShow);
    }

    /// <summary>
    /// Closes every guild info window including this one. CloseExceptNavigation lists the same
    /// windows minus this one, so the two lists have to change together.
    /// </summary>
    public static void CloseGuildInfoWin()
    {

        Singleton<UIWindowController>.Instance.CloseWindow("GuildBaseInfoWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildNavigationWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildJoinRequestManageWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildLogWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildContentWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildSkillWin");
    }


    /// <summary>
    /// 切换界面时，同步关闭其他已打开的引导界面
    /// </summary>
    void CloseExceptNavigation()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildBaseInfoWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildJoinRequestManageWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildLogWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildContentWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildSkillWin");

    }

    void InitInfo()
    {
        // BaseInfo requests data, then opens the base info window and decides whether the apply
        // tab is shown. PlayingMethod and GuildSkill only highlight their tab without opening a
        // window. Other values leave the tab states as OnPreOpen set them.
        switch (biz.viewType)
        {
            case GuildNavigationBiz.ViewType.BaseInfo:
                biz.RequestGuildBaseInfo((_ok) =>
                {
                    RequestGuildBaseInfoCallBack(_ok);
                    btnApplyInfo.SetActive(biz.CanViewJoinApplyInfo());
                });
                break;
            case GuildNavigationBiz.ViewType.PlayingMethod:
                UpdateNavigationButton(GuildNavigationBiz.ViewType.PlayingMethod);
                break;

            case GuildNavigationBiz.ViewType.GuildSkill:
                UpdateNavigationButton(GuildNavigationBiz.ViewType.GuildSkill);
                break;

        }
        // The enter-scene button is shown only when the current stage is the main stage.
        btnEnterGuildScene.gameObject.SetActive(Singleton<StageMgr>.Instance.Stage is MainStage);
    }

    private void ViewGuildSkill()
    {
        CloseExceptNavigation();
        UpdateNavigationButton(GuildNavigationBiz.ViewType.GuildSkill);
        // The skill tab needs no request; it builds a fresh GuildSkillBiz and opens immediately.
        GuildSkillBiz _biz = new GuildSkillBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("GuildSkillWin", _biz);
    }

    private void ViewCompetitionInfo()
    {
        biz.RequestCompetition(RequestCompetitionCallBack);
    }
    private void ViewGuildInfo()
    {
        biz.RequestGuildBaseInfo(RequestGuildBaseInfoCallBack);
    }

    private void ViewGuildLog()
    {
        biz.RequestGuildLog(RequestGuildLogCallBack);
    }

    private void ViewGuildApplyInfo()
    {
        // The apply tab chains two requests, manager info and then apply info, and opens its
        // window only when both succeed.
        biz.RequestGuildManagerInfo(RequestGuildManagerInfoCallBack);
    }

    void RequestGuildSkillCallBack(bool _ok)
    {
        if (_ok)
        {
            CloseExceptNavigation();
        }
    }


    void RequestCompetitionCallBack(bool _ok)
    {
        if (_ok)
        {
            CloseExceptNavigation();
            // ApplyInfo opens the war list, and FightInfo or FightResult open the prepare window.
            // Any other stage type closes the content windows and opens nothing.
            switch (biz.GetStageType())
            {
                case GuildStageType.ApplyInfo:
                    GuildCompetitionApplicantBiz applicantBiz = new GuildCompetitionApplicantBiz();
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarListWin", applicantBiz);
                    break;
                case GuildStageType.FightInfo:
                case GuildStageType.FightResult:
                    GuildCompetitionBattlePrepareBiz prepareBiz = new GuildCompetitionBattlePrepareBiz();
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarPrepareWin", prepareBiz);
                    break;
            }
        }
    }

    void RequestGuildManagerInfoCallBack(bool _ok)
    {

        if (_ok)
        {
            biz.RequestGuildApplyInfo(RequestGuildApplyInfoCallBack);
        }
    }


    void RequestGuildBaseInfoCallBack(bool _ok)
    {
        if (_ok)
        {
            CloseExceptNavigation();
            UpdateNavigationButton(GuildNavigationBiz.ViewType.BaseInfo);
            GuildBaseInfoBiz _biz = new GuildBaseInfoBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildBaseInfoWin", _biz);
        }
    }

    void RequestGuildLogCallBack(bool _ok)
    {
        if (_ok)
        {
            CloseExceptNavigation();
            UpdateNavigationButton(GuildNavigationBiz.ViewType.Log);
            GuildLogBiz _biz = new GuildLogBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildLogWin", _biz);
        }
    }

    void RequestGuildApplyInfoCallBack(bool _ok)
    {
        if (_ok)
        {
            CloseExceptNavigation();
            UpdateNavigationButton(GuildNavigationBiz.ViewType.ApplyInfo);
            GuildOperationBiz _biz = new GuildOperationBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildJoinRequestManageWin", _biz);
        }
    }

    private void OnBecomePresident(GuildJob _job)
    {
        // A job change can grant or remove the right to review join requests, so the apply tab's
        // visibility is re-evaluated from the biz.
        btnApplyInfo.SetActive(biz.CanViewJoinApplyInfo());
    }

    void UpdateNavigationButton(GuildNavigationBiz.ViewType _type)
    {
        // Each tab is compared against the chosen type, so at most one checkmark is shown.
        btnBaseInfo.SetSelectedState(GuildNavigationBiz.ViewType.BaseInfo == _type);
        btnLog.SetSelectedState(GuildNavigationBiz.ViewType.Log == _type);
        btnApplyInfo.SetSelectedState(GuildNavigationBiz.ViewType.ApplyInfo == _type);
        btnplayingMethod.SetSelectedState(GuildNavigationBiz.ViewType.PlayingMethod == _type);
        btnSkill.SetSelectedState(GuildNavigationBiz.ViewType.GuildSkill == _type);


    }
}

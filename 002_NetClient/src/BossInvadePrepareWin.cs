/*
 * Runs the preparation screen for a team fight against an invading boss: up to three team slots,
 * the reward list, a countdown, and a 3D boss model that can be turned by dragging. The viewer's
 * role comes from the runtime type of the window's biz object. A BITeamLeaderBiz makes the viewer
 * the leader, who can start, abandon, kick and invite. A BITeammateBiz makes the viewer a member,
 * who can set or cancel ready and leave. The lifecycle hooks run in a fixed order: OnInitGUI binds
 * controls, OnPreOpen sets up the 3D showcase, AddSubscribe picks the role, draws everything and
 * subscribes to biz events, OnAfterOpen wires input and spawns the boss, and OnPreClose undoes all
 * of it. The nested TeammatePanel, RewardPanel and TimerPanel share that same biz object and
 * redraw when the window calls them after biz events, network replies or the once-per-second tick
 * in Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BossInvadePrepareWin : UIBaseWindow, IEscapeClickHandler
{
    #region UI Member

    /// <summary>
    /// Accumulates frame time in Update; once it passes one second the timer and activity countdown
    /// are redrawn and it drops back to 0. InitWindowInfo seeds it with 0.99 so the first redraw
    /// comes after only a few hundredths of a second instead of a full second.
    /// </summary>
    float intervalTimer;

    Text txtBossName;
    Text txtBossLevel;
    Text txtRewardTimes;
    Button btnBack;
    Button btnFight;
    Button btnReady;
    Button btnCancelReady;
    Button btnLuckyHero;
    Button btnBuyRewardTimes;
    Button btnBossAbandon;
    Image bgImage;

    // 3 different panels
    TeammatePanel leaderPanel;
    /// <summary>
    /// Slots 1 and 2 of the team; leaderPanel above is slot 0. Every biz event handler maps the
    /// slot index 0, 1 or 2 it receives onto one of these three panels.
    /// </summary>
    TeammatePanel teammatePanel01;
    TeammatePanel teammatePanel02;
    RewardPanel rewardPanel;
    TimerPanel timerPanel;

    #endregion
    #region Biz Member

    /// <summary>
    /// Only one of these two is set for a given opening, chosen in AddSubscribe, and isLeader tells
    /// which; every role-dependent read below goes through isLeader ? teamLeaderBiz : teammateBiz.
    /// </summary>
    BITeamLeaderBiz teamLeaderBiz;
    BITeammateBiz teammateBiz;
    bool isLeader;

    #endregion

    #region 英雄展示

    /// <summary>
    /// Looked up once from the HeroExhibition scene object in InitWindowInfo and kept across
    /// openings; drags rotate the platform and heroContainer together so the model turns with its
    /// stage.
    /// </summary>
    Transform platform;
    /// <summary>
    /// The instantiated boss model, created in ShowBoss and destroyed and set back to null in
    /// DestroyBoss when the window closes.
    /// </summary>
    Actor boss;
    Animator heroAnimator;
    Transform heroContainer;
    Image heroShowImage;
    /// <summary>
    /// Component on the boss showcase background image; it forwards pointer down, drag and up to
    /// this window's handlers, which are added in OnAfterOpen and removed in OnPreClose.
    /// </summary>
    CPDHandler cpdHandler;
    /// <summary>
    /// True only between a pointer down and the next pointer up, so only drags that started on the
    /// showcase image rotate the model.
    /// </summary>
    bool isStartDrag = false;

    #endregion

    #region PreDefine

    /// <summary>
    /// Binds every control by its child path and creates the nested panels, binding each to its own
    /// GameObject. All later hooks use these fields, so this must run first.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        bgImage = UGUITool.GetChildControl<Image>(gameObject, "Image_BG");
        heroShowImage = UGUITool.GetChildControl<Image>(gameObject, "Go_BossInvadePrepare/Go_BossShow/Image_BG");
        cpdHandler = heroShowImage.GetComponent<CPDHandler>();

        txtBossName = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInvadePrepare/Go_BossName/Txt_Name");
        txtBossLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInvadePrepare/Go_BossName/Txt_Level");
        txtRewardTimes = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInvadePrepare/Go_KillTime/Txt_Time");

        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Go_Back");
        btnFight = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_Start");
        btnReady = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_Ready");
        btnCancelReady = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_CancelReady");
        btnLuckyHero = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_LuckyHero");
        btnBuyRewardTimes = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Go_KillTime/Btn_Add");
        btnBossAbandon = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_Abandon");

        leaderPanel = new TeammatePanel();
        leaderPanel.BindController(transform.Find("Go_BossInvadePrepare/Go_TeamList/Go_TeamInfo0").gameObject);
        teammatePanel01 = new TeammatePanel();
        teammatePanel01.BindController(transform.Find("Go_BossInvadePrepare/Go_TeamList/Go_TeamInfo1").gameObject);
        teammatePanel02 = new TeammatePanel();
        teammatePanel02.BindController(transform.Find("Go_BossInvadePrepare/Go_TeamList/Go_TeamInfo2").gameObject);

        rewardPanel = new RewardPanel();
        rewardPanel.BindController(transform.Find("Go_BossInvadePrepare/Go_RewardList").gameObject);
        timerPanel = new TimerPanel();
        timerPanel.BindController(transform.Find("Go_BossInvadePrepare/Go_Time").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        Singleton<UIWindowController>.Instance.LoadHeroExhibition();
        // Moves the background under the 3D root's normal canvas and stretches it with anchors
        // 0..1 to fill that canvas; OnPreClose moves it back under this window.
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, bgImage.transform);
        bgImage.rectTransform.anchorMin = Vector2.zero;
        bgImage.rectTransform.anchorMax = Vector2.one;

        CameraManager.HeroExhibitiomCamera.enabled = true;
    }

    protected override void AddSubscribe()
    {
        // The role is decided from the runtime type of windowBiz; InitWindowInfo and RegEvent both
        // read isLeader and the chosen biz field, so they must run after this choice.
        base.AddSubscribe();
        // add essential data to view
        if (windowBiz is BITeamLeaderBiz)
        {
            teamLeaderBiz = windowBiz as BITeamLeaderBiz;
            isLeader = true;
        }
        else if (windowBiz is BITeammateBiz)
        {
            teammateBiz = windowBiz as BITeammateBiz;
            isLeader = false;
        }
        // The initial draw comes from the biz state as it is now; RegEvent then keeps the panels
        // current as teammates join, leave, change ready or change heroes.
        InitWindowInfo();
        RegEvent();
    }

    protected override void OnAfterOpen()
    {
        // Every listener added here is removed in OnPreClose, by RemoveAllListeners for buttons
        // and by Del for the pointer handlers, so a window that is opened again does not collect
        // duplicate handlers.
        base.OnAfterOpen();
        btnBack.onClick.AddListener(BtnBack_OnClick);
        btnFight.onClick.AddListener(BtnFight_OnClick);
        btnReady.onClick.AddListener(BtnSetReady_OnClick);
        btnCancelReady.onClick.AddListener(BtnCancelReady_OnClick);
        btnLuckyHero.onClick.AddListener(BtnLuckyHero_OnClick);
        btnBuyRewardTimes.onClick.AddListener(BtnBuyRewardTimes_OnClick);
        btnBossAbandon.onClick.AddListener(BtnBossAbandon_OnClick);
    
        leaderPanel.AddClickEventLisenter();
        teammatePanel01.AddClickEventLisenter();
        teammatePanel02.AddClickEventLisenter();
        rewardPanel.AddClickEventLisenter();

        cpdHandler.PointDownHandler.Add(OnPointerDown);
        cpdHandler.PointDragHandler.Add(OnDrag);
        cpdHandler.PointUpHandler.Add(OnPointerUp);

        // The boss model's actor id is resolved from the boss id and level held by whichever biz
        // applies. ShowBoss relies on heroContainer, which InitWindowInfo has already found during
        // AddSubscribe.
        int bossActorId = 0;
        if (isLeader)
        {
            bossActorId = BossInvadeModel.QueryBossActorId(teamLeaderBiz.BossId,teamLeaderBiz.BossLevel);
        }
        else
        {
            bossActorId = BossInvadeModel.QueryBossActorId(teammateBiz.BossId,teammateBiz.BossLevel);
        }
        ShowBoss(bossActorId);
    }

    protected override void OnPreClose()
    {
        // Teardown runs in this order: detach input, release the panels (the reward panel also
        // closes its rule and random reward windows), unsubscribe from the biz, return the
        // background, turn off the camera, destroy the model and close the lucky hero window. Only
        // then does the base close run.
        btnBack.onClick.RemoveAllListeners();
        btnFight.onClick.RemoveAllListeners();
        btnReady.onClick.RemoveAllListeners();
        btnCancelReady.onClick.RemoveAllListeners();
        btnLuckyHero.onClick.RemoveAllListeners();
        btnBuyRewardTimes.onClick.RemoveAllListeners();
        btnBossAbandon.onClick.RemoveAllListeners();
        cpdHandler.PointDownHandler.Del(OnPointerDown);
        cpdHandler.PointDragHandler.Del(OnDrag);
        cpdHandler.PointUpHandler.Del(OnPointerUp);

        leaderPanel.UnInit();
        teammatePanel01.UnInit();
        teammatePanel02.UnInit();
        rewardPanel.UnInit();

        UnRegEvent();
        UGUITool.SetParentEx(this.transform, bgImage.transform);
        CameraManager.HeroExhibitiomCamera.enabled = false;
        DestroyBoss();
        Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeLuckyHeroWin", true);
        base.OnPreClose();
    }

    protected override void Update()
    {
        base.Update();
        // Once the interval passes one second, the remaining seconds come from the biz.
        // DisplayTimeLeft clamps negatives to 0 and turns the text red under 180.
        if (intervalTimer < 1f)
        {
            intervalTimer += Time.deltaTime;
            if (intervalTimer > 1f)
            {
                intervalTimer = 0f;
                timerPanel.DisplayTimeLeft(isLeader? teamLeaderBiz.SecondLeft : teammateBiz.SecondLeft);
                // Has a visible effect only while the extra reward tooltip is held, because the
                // reward panel gates the countdown on its own flag.
                rewardPanel.DisplayActivityCountDown();
            }
        }

        //防止切界面时切到其它场景里，其它场景里的相机没有关掉，由于depth比大世界的相机要大，所以显示出来遮住了大世界界面
        if (windowState == WindowState.Opened && CameraManager.HeroExhibitiomCamera != null && !CameraManager.HeroExhibitiomCamera.enabled)
        {
            CameraManager.HeroExhibitiomCamera.enabled = true;
        }
    }

    #endregion

    #region 监听BossInvade内部改变，用Action来实现，避免直接引用BossInvadeMgr
    /// <summary>
    /// The leader subscribes to four events. A member also subscribes to team destroyed and
    /// teammate kicked, because only a member has to react to those. Each handler receives a slot
    /// index from 0 to 2. UnRegEvent must detach exactly this set for each role.
    /// </summary>
    void RegEvent()
    {
        if (isLeader)
        {
            teamLeaderBiz.ChangeReadyEvent += OnChangeReady;
            teamLeaderBiz.ChangeHeroesEvent += OnChangeHeroes;
            teamLeaderBiz.JoinTeamEvent += OnJoinTeam;
            teamLeaderBiz.LeaveTeamEvent += OnLeaveTeam;
        }
        else
        {
            teammateBiz.DestroyTeamEvent += OnDestroyTeam;
            teammateBiz.ChangeReadyEvent += OnChangeReady;
            teammateBiz.ChangeHeroesEvent += OnChangeHeroes;
            teammateBiz.JoinTeamEvent += OnJoinTeam;
            teammateBiz.LeaveTeamEvent += OnLeaveTeam;
            teammateBiz.KickTeammateEvent += OnKickTeam;
        }
    }

    void UnRegEvent()
    {
        if (isLeader)
        {
            // The biz's own notify registration is released before the window detaches its
            // handlers.
            teamLeaderBiz.UnRegNotify();
            teamLeaderBiz.ChangeHeroesEvent -= OnChangeHeroes;
            teamLeaderBiz.ChangeReadyEvent -= OnChangeReady;
            teamLeaderBiz.JoinTeamEvent -= OnJoinTeam;
            teamLeaderBiz.LeaveTeamEvent -= OnLeaveTeam;     
        }
        else
        {
            teammateBiz.UnRegNotify();
            teammateBiz.DestroyTeamEvent -= OnDestroyTeam;
            teammateBiz.ChangeReadyEvent -= OnChangeReady;
            teammateBiz.ChangeHeroesEvent -= OnChangeHeroes;
            teammateBiz.JoinTeamEvent -= OnJoinTeam;
            teammateBiz.LeaveTeamEvent -= OnLeaveTeam;
            teammateBiz.KickTeammateEvent -= OnKickTeam;
        }
    }

    #endregion

    #region UI Callback

    void BtnFight_OnClick()
    {
        // Starting a fight is refused with a tip while the item manager reports the stack count
        // limit exceeded; otherwise only the leader, who alone sees this button, sends the
        // request.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }
        if (isLeader)
        {
            teamLeaderBiz.BeginFight(FightCallBack);
        }
    }

    /// <summary>
    /// Both roles get a confirm box whose cancel action does nothing. A leader's confirm destroys
    /// the team and a member's confirm leaves it, and both success callbacks end in
    /// ProcessQuitRoom. OnEscapeClick also routes here.
    /// </summary>
    void BtnBack_OnClick()
    {
        if (isLeader)
        {
            // 仅队长可退出队伍
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeTeamDestroyActionWarning"), GameMessage.GetLang("Cancel"),
                GameMessage.GetLang("Confirm"), () =>
                {
                    //do nothing
                }, () =>
                {
                    teamLeaderBiz.DestroyTeam(TeamDestroyCallBack);
                });
        }
        else
        {
            // 队员可选择取消备战或退出队伍
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeLeaveTeamActionWarning"), GameMessage.GetLang("Cancel"),
                GameMessage.GetLang("Confirm"), () =>
                {
                    //do nothing
                }, () =>
                {
                    teammateBiz.LeaveTeam(LeaveTeamCallBack);
                });
        }
    }

    void BtnSetReady_OnClick()
    {
        // Only members can set ready; OnSetReadyCallBack swaps the ready and cancel-ready buttons
        // once the request succeeds.
        if (!isLeader)
        {
            teammateBiz.SetReady(OnSetReadyCallBack);
        }
    }
    //设置备战成功
    void OnSetReadyCallBack(bool _isOk)
    {
        // On failure the buttons stay as they were, so the member can press ready again.
        if (_isOk)
        {
            btnReady.gameObject.SetActive(false);
            btnCancelReady.gameObject.SetActive(true);
        }
    }

    void BtnCancelReady_OnClick()
    {
        if (!isLeader)
        {
            teammateBiz.CancelReady(OnCancelReadyCallBack);
        }
    }
    //取消备战成功
    void OnCancelReadyCallBack(bool _isOk)
    {
        // On success the ready button returns and cancel-ready hides again; on failure nothing
        // changes.
        if (_isOk)
        {
            btnReady.gameObject.SetActive(true);
            btnCancelReady.gameObject.SetActive(false);
        }
    }

    void BtnLuckyHero_OnClick()
    {
        // Each press opens the lucky hero window with a new biz; OnPreClose closes that window
        // together with this one.
        BossInvadeLuckyHeroBiz luckyHeroBiz = new BossInvadeLuckyHeroBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeLuckyHeroWin", luckyHeroBiz);
    }

    void BtnBuyRewardTimes_OnClick()
    {
        // remainBuyTimes is the limit minus the purchases already made. For example, a limit of 3
        // with 1 bought leaves 2, so the confirm box opens; with 3 bought it leaves 0 and only the
        // limit tip is shown.
        int errorId = 0;
        int rewardBuyTimes = isLeader ? teamLeaderBiz.bossRewardBuyTimes : teammateBiz.bossRewardBuyTimes;
        int rewardBuyTimesLimit = isLeader ? teamLeaderBiz.bossRewardCanBuyTimes : teammateBiz.bossRewardCanBuyTimes;
        int remainBuyTimes = rewardBuyTimesLimit - rewardBuyTimes;
        if (remainBuyTimes > 0)
        {
            // The price comes from BossInvadeRewardBuyCostList at index min(Count - 1, purchases
            // made). With a 3-entry list and 5 purchases the index is 2, so the last price repeats
            // once the list runs out. The confirm action sends the purchase through the biz that
            // matches the role.
            GameMessage.CostConfirmCancelBox(GameMessage.GetLang("BossBuyKillTimesTip", remainBuyTimes), () =>
            {
                //do nothing
            },
            () =>
            {
                if (isLeader)
                {
                    teamLeaderBiz.RequestBuyRewardTimes(BuyRewardTimesCallBack, out errorId);
                }
                else
                {
                    teammateBiz.RequestBuyRewardTimes(BuyRewardTimesCallBack, out errorId);
                }
            }, new List<int>() { 1 },
            new List<int>() { Singleton<GeneralDefine>.Instance.BossInvadeRewardBuyCostList[Mathf.Min(Singleton<GeneralDefine>.Instance.BossInvadeRewardBuyCostList.Count - 1, rewardBuyTimes)] });
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossBuyKillTimesLimitTip"), 200f, 1f);
        }
    }

    void BtnBossAbandon_OnClick()
    {
        // Only the leader can abandon; confirming first destroys the team, and BossAbandonCallBack
        // then sends the abandon request.
        if (isLeader)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossAbandonAndDestroyTeamTip"), GameMessage.GetLang("Cancel"),
                GameMessage.GetLang("Confirm"), () =>
                {
                    //do nothing
                }, () =>
                {
                    teamLeaderBiz.DestroyTeam(BossAbandonCallBack);
                });
        }
    }
    #endregion

    #region NetMsg CallBack

    void BuyRewardTimesCallBack(bool _ok)
    {
        // After a successful purchase, the done/total text and the reward display are redrawn,
        // since the extra reward visibility depends on those counts.
        if (_ok)
        {
            RefreshRewardTimes();
            DisplayRewards();
        }
    }

    void FightCallBack(bool _isOk)
    {
        if (_isOk)
        {
        }
    }

    void TeamDestroyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // After the team is destroyed, the leader leaves the room the same way a member does
            // after leaving.
            ProcessQuitRoom();
        }
    }

    void BossAbandonCallBack(bool _ok)
    {
        // The room is left before the abandon request is sent. The reply lambda touches only the
        // biz and GameMessage, not this window's controls, and the success tip appears only if
        // that second request succeeds.
        if (_ok && isLeader)
        {
            ProcessQuitRoom();
            teamLeaderBiz.RequestBossAbandon((_isOk) => {
                if (_isOk)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("BossAbandonAndDestroyTeamSucceedTip"), 200f, 1f);
                }
            });
        }
    }

    void LeaveTeamCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // Also reached from OnDestroyTeam, when a member confirms after the leader dissolved
            // the team.
            ProcessQuitRoom();
        }
    }
    #endregion

    #region Delegate

    /// <summary>
    /// Shown to members when the leader dissolves the team. The cancel action is null, and the
    /// confirm action leaves the team, which ends in ProcessQuitRoom through LeaveTeamCallBack.
    /// </summary>
    void OnDestroyTeam()
    {
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeTeamDestroyNotify"), GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"), null, () =>
            {
                teammateBiz.LeaveTeam(LeaveTeamCallBack);
            });
    }

    void OnJoinTeam(int _index)
    {
        // The joined slot switches to its details view before its info and ready state are drawn;
        // the reward ratio is redrawn because the biz computes it from the current team.
        switch (_index)
        {
            case 0:
                leaderPanel.SetOperative(TeammatePanel.OperationState.Details);
                break;
            case 1:
                teammatePanel01.SetOperative(TeammatePanel.OperationState.Details);
                break;
            case 2:
                teammatePanel02.SetOperative(TeammatePanel.OperationState.Details);
                break;
        }
        DisplayTeammateBasicInfo(_index);
        DisplayReadyState(_index);
        rewardPanel.DisplayRewardRatio();
        string teammateName = string.Empty;
        // Only slots 1 and 2 look up a name; for slot 0 or any other index the name stays empty,
        // but the tip is still shown.
        switch (_index)
        {
            case 1:
                teammateName = isLeader? teamLeaderBiz.Teammate01.Name : teammateBiz.Teammate01.Name;
                break;
            case 2:
                teammateName = isLeader ? teamLeaderBiz.Teammate02.Name : teammateBiz.Teammate02.Name;
                break;
        }
        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BossInvadeTeammateEnterTeam"), teammateName), 200f, 1f);
    }

    void OnLeaveTeam(int _index)
    {
        // ResetTeammatePanel ignores slot 0, so the leader's slot is never cleared here.
        ResetTeammatePanel(_index);
        rewardPanel.DisplayRewardRatio();
    }

    void OnKickTeam(int _index)
    {
        // This handler is subscribed only for members. A kick aimed at the viewer's own slot
        // leaves the panels as they are; any other slot is cleared and the ratio redrawn.
        if (_index != teammateBiz.myIndex)
        {
            ResetTeammatePanel(_index);
            rewardPanel.DisplayRewardRatio();
        }
    }

    void OnChangeReady(int _index)
    {
        DisplayReadyState(_index);
    }

    void OnChangeHeroes(int _index)
    {
        DisplayBattleTeam(_index);
    }

    #endregion

    #region Update

    /// <summary>
    /// Reads the slot's member from the biz and hands it to the matching panel; an index outside
    /// 0-2 draws nothing.
    /// </summary>
    void DisplayTeammateBasicInfo(int _index)
    {
        BITeammate teammate = new BITeammate();
        switch (_index)
        {
            case 0:
                teammate = isLeader? teamLeaderBiz.TeamLeader : teammateBiz.TeamLeader;
                leaderPanel.DisplayTeammateInfo(teammate);
                break;
            case 1:
                teammate = isLeader? teamLeaderBiz.Teammate01 : teammateBiz.Teammate01;
                teammatePanel01.DisplayTeammateInfo(teammate);
                break;
            case 2:
                teammate = isLeader? teamLeaderBiz.Teammate02 : teammateBiz.Teammate02;
                teammatePanel02.DisplayTeammateInfo(teammate);
                break;
        }
    }

    void ResetTeammatePanel(int _index)
    {
        // An emptied slot shows the invite button to the leader and nothing at all to a member.
        switch (_index)
        {
            case 1:
                teammatePanel01.SetOperative(isLeader ? TeammatePanel.OperationState.Invite : TeammatePanel.OperationState.None);
                break;
            case 2:
                teammatePanel02.SetOperative(isLeader ? TeammatePanel.OperationState.Invite : TeammatePanel.OperationState.None);
                break;
        }
    }

    /// <summary>
    /// Redraws only the power and hero portraits of the given slot from the biz, leaving name and
    /// ready state as they are.
    /// </summary>
    void DisplayBattleTeam(int _index)
    {
        BIBattleTeam battleTeam = new BIBattleTeam();
        switch (_index)
        {
            case 0:
                battleTeam = isLeader ? teamLeaderBiz.TeamLeaderHeroes : teammateBiz.TeamLeaderHeroes;
                leaderPanel.DisplayBattleTeamInfo(battleTeam);
                break;
            case 1:
                battleTeam = isLeader ? teamLeaderBiz.TeammateHeroes01 : teammateBiz.TeammateHeroes01;
                teammatePanel01.DisplayBattleTeamInfo(battleTeam);
                break;
            case 2:
                battleTeam = isLeader ? teamLeaderBiz.TeammateHeroes02 : teammateBiz.TeammateHeroes02;
                teammatePanel02.DisplayBattleTeamInfo(battleTeam);
                break;
        }
    }

    void DisplayRewards()
    {
        // The random reward button and plus sign show only while completed times are below the
        // total. For example, 2 of 3 shows them and 3 of 3 hides them.
        Reward[] rewards = isLeader ? teamLeaderBiz.Rewards.ToArray() : teammateBiz.Rewards.ToArray();
        int hasCompleteTimes = isLeader ? teamLeaderBiz.GetHasRewardTimes() : teammateBiz.GetHasRewardTimes();
        int totalTimes = isLeader ? teamLeaderBiz.GetTotalRewardTimes() : teammateBiz.GetTotalRewardTimes();
        bool hasExtraAward = hasCompleteTimes < totalTimes;

        rewardPanel.DisplayBaseRewards(rewards);
        rewardPanel.DisplayRewardRatio();
        rewardPanel.SetRandomRewardActive(hasExtraAward);
    }

    void RefreshRewardTimes()
    {
        int totalTimes = isLeader ? teamLeaderBiz.GetTotalRewardTimes() : teammateBiz.GetTotalRewardTimes();
        int hasCompleteTimes = isLeader ? teamLeaderBiz.GetHasRewardTimes() : teammateBiz.GetHasRewardTimes();
        // Writes the count as done/total, for example "2/3", and shows either the extra award
        // group or the no-chance group.
        txtRewardTimes.text = StringUtil.StringBuild(hasCompleteTimes, "/", totalTimes);
        rewardPanel.SwitchExtraAward(hasCompleteTimes < totalTimes);
    }

    void DisplayReadyState(int _index)
    {
        // The six conditionals pick the Ready flag of one slot from the biz that matches the role;
        // at most one of them matches, and the rest keep the earlier value. An index outside 0-2
        // leaves it false and updates no panel.
        bool isReady = false;
        isReady = isLeader && _index == 0 ? teamLeaderBiz.TeamLeader.Ready : isReady;
        isReady = isLeader && _index == 1 ? teamLeaderBiz.Teammate01.Ready : isReady;
        isReady = isLeader && _index == 2 ? teamLeaderBiz.Teammate02.Ready : isReady;
        isReady = !isLeader && _index == 0 ? teammateBiz.TeamLeader.Ready : isReady;
        isReady = !isLeader && _index == 1 ? teammateBiz.Teammate01.Ready : isReady;
        isReady = !isLeader && _index == 2 ? teammateBiz.Teammate02.Ready : isReady;
        switch (_index)
        {
            case 0:
                leaderPanel.SetReadyInfoActive(isReady);
                break;
            case 1:
                teammatePanel01.SetReadyInfoActive(isReady);
                break;
            case 2:
                teammatePanel02.SetReadyInfoActive(isReady);
                break;
        }
    }
    #endregion

    #region utils

    /// <summary>
    /// 场景初始化
    /// </summary>
    void ShowBoss(int _actorId)
    {
        // Loads the model named by the actor config, instantiates it at the origin and adds Actor
        // and SFXEventHelper if they are missing. It then puts the model in exhibition mode, swaps
        // in an animation controller and plays Show. Last, it parents the model under
        // heroContainer, scaled by HeroInfoWinActorScale times 0.025; a config scale of 40 gives a
        // scale of 1.
        RefActor cfg = RefActor.GetRefData(_actorId);
        GameObject resource = Singleton<LocalAssetMgr>.Instance.Load_Actor(cfg.ModelId, false);
        GameObject o = Instantiate(resource, Vector3.zero, Quaternion.identity);
        if (o != null)
        {
            boss = UGUITool.AddMissingComponent<Actor>(o);
            UGUITool.AddMissingComponent<SFXEventHelper>(o);
            boss.Exhibition(true, cfg, ActorMatType.InGame);
            boss.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(_actorId, boss.Animator, "NoneShow", "Victory_1");
            boss.gameObject.SetActive(true);
            heroAnimator = boss.Animator;
            heroAnimator.Play("Show");
            boss.transform.SetParentEx(heroContainer, Vector3.zero, Quaternion.identity, Vector3.one * (cfg.HeroInfoWinActorScale * 0.025f));
        }
    }

    void DestroyBoss()
    {
        // Stops any effects playing on the model before destroying it; the null check allows this
        // to be called when no model was spawned.
        if (boss != null)
        {
            Singleton<SFXPlay>.Instance.Stop(boss.gameObject);
            Destroy(boss.gameObject);
            boss = null;
        }
    }

    #region 英雄旋转 拖动

    //按住
    void OnPointerDown(PointerEventData eventData)
    {
        // Marks the start of a drag so that OnDrag begins rotating.
        isStartDrag = true;
    }
    //松开
    void OnPointerUp(PointerEventData eventData)
    {
        // On release the Show animation plays again and rotation stops until the next press.
        if (heroAnimator != null)
        {
            heroAnimator.Play("Show");
        }
        isStartDrag = false;
    }
    //拖拽
    void OnDrag(PointerEventData eventData)
    {
        if (isStartDrag)
        {
            // Rotates the platform and the model around Y by the negative of the horizontal
            // pointer delta, so a drag of 10 pixels to the right turns both by -10 degrees.
            platform.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
            heroContainer.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
        }
    }

    #endregion

    /// <summary>
    /// Runs on every opening from AddSubscribe and draws the whole window from the biz state:
    /// buttons by role, the three slots, the reward panel, the boss name and level, and the reward
    /// counts.
    /// </summary>
    void InitWindowInfo()
    {
        //fast trigger timer logic
        intervalTimer = 0.99f;

        // The stage transforms are cached after the first lookup, which relies on a scene object
        // named HeroExhibition existing by this point.
        if (platform == null)
        {
            GameObject goHeroExhibitiom = GameObject.Find("HeroExhibition");
            platform = goHeroExhibitiom.transform.Find("UI_Model_Stage");
            heroContainer = goHeroExhibitiom.transform.Find("Hero_Position");
        }

        // Fight goes to the leader and ready to members. Cancel-ready always starts hidden and
        // appears only after a successful ready request.
        btnFight.gameObject.SetActive(isLeader);
        btnReady.gameObject.SetActive(!isLeader);
        btnCancelReady.gameObject.SetActive(false);

        // 队长可以放弃boss
        btnBossAbandon.gameObject.SetActive(isLeader);

        // The leader is always slot 0 and a member uses its myIndex. isSelf decides which slot
        // shows the edit button and which slots show kick.
        int selfIndex = isLeader? 0 : teammateBiz.myIndex;
        leaderPanel.Init(isLeader ? teamLeaderBiz : teammateBiz, 0, isLeader, selfIndex == 0);
        leaderPanel.SetOperative(TeammatePanel.OperationState.Details);
        leaderPanel.DisplayTeammateInfo(isLeader ? teamLeaderBiz.TeamLeader : teammateBiz.TeamLeader);
        teammatePanel01.Init(isLeader ? teamLeaderBiz : teammateBiz, 1, isLeader, selfIndex == 1);
        if (isLeader)
        {
            // A PlayerId of 0 or less marks an empty slot; the leader then sees the invite button
            // and a member sees nothing.
            teammatePanel01.SetOperative(teamLeaderBiz.Teammate01.PlayerId <= 0 ? TeammatePanel.OperationState.Invite : TeammatePanel.OperationState.Details);
        }
        else
        {
            teammatePanel01.SetOperative(teammateBiz.Teammate01.PlayerId <= 0 ? TeammatePanel.OperationState.None : TeammatePanel.OperationState.Details);
        }
        teammatePanel01.DisplayTeammateInfo(isLeader ? teamLeaderBiz.Teammate01 : teammateBiz.Teammate01);

        teammatePanel02.Init(isLeader ? teamLeaderBiz : teammateBiz, 2, isLeader, selfIndex == 2);
        if (isLeader)
        {
            teammatePanel02.SetOperative(teamLeaderBiz.Teammate02.PlayerId <= 0 ? TeammatePanel.OperationState.Invite : TeammatePanel.OperationState.Details);
        }
        else
        {
            teammatePanel02.SetOperative(teammateBiz.Teammate02.PlayerId <= 0 ? TeammatePanel.OperationState.None : TeammatePanel.OperationState.Details);
        }
        teammatePanel02.DisplayTeammateInfo(isLeader ? teamLeaderBiz.Teammate02 : teammateBiz.Teammate02);

        rewardPanel.Init(isLeader ? teamLeaderBiz : teammateBiz, isLeader);

        // boss name, level
        int bossId = isLeader? teamLeaderBiz.BossId : teammateBiz.BossId;
        int bossLevel = isLeader? teamLeaderBiz.BossLevel : teammateBiz.BossLevel;
        // The displayed name is the language key of the actor named by the boss raid config for
        // this boss id and level.
        RefbossRaid bossCfg = RefbossRaid.GetRefData(bossId,bossLevel);
        txtBossName.text = GameMessage.GetLang(RefActor.GetRefData(bossCfg.actorId).Name);
        txtBossLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), bossLevel);

        // The count text must be refreshed before DisplayRewards; both read the same completed and
        // total counts from the biz.
        RefreshRewardTimes();
        DisplayRewards();
    }

    void ProcessQuitRoom()
    {
        // Leaving depends on the current stage. In the main city this window closes and the main
        // and resource windows open. In a dungeon an online battle is cleared first, then a guild
        // dungeon returns to the guild scene window and any other dungeon sends QuitStage without
        // closing this window here. Any other stage only logs.
        if (Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        }
        else if (Singleton<StageMgr>.Instance.GameScene == GameStage.Dungeon)
        {
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                Singleton<NetBattleMgr>.Instance.Clear();
            }
            if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Guild)
            {
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
                Singleton<UIWindowController>.Instance.OpenWindow("GuildSceneWin");
            }
            else
            {
                MsgSender.SendMsg(SendType.QuitStage);
            }
        }
        else
        {
            CatDebugger.Log("未知情况！");
        }
    }
	public bool OnEscapeClick()
    {
        // Escape acts like the back button only while the window is fully opened and reports that
        // it was handled; in any other state it returns false and does nothing.
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }

        return false;
    }
	#endregion

    /// <summary>
    /// One team slot. BindController runs once; Init runs on each opening with the biz, the slot
    /// index, the viewer's role and whether this slot is the viewer's own, and those values decide
    /// which buttons appear.
    /// </summary>
    public class TeammatePanel
    {
        /// <summary>
        /// None hides both the content and the invite button, Invite shows only the invite button,
        /// and Details shows the member's content.
        /// </summary>
        public enum OperationState
        {
            None,
            Invite,
            Details
        }

        public TeammatePanel()
        {
        }

        // Prepare
        GameObject parent;
        GameObject goContent;
        GameObject goReadyStatus;

        Text txtLevel;
        Text txtName;
        Text txtPower;
        TeammatePortrait[] heroPortraits;

        Button btnInvite;
        Button btnTeamEdit;
        Button btnKick;
        Image imgFriend;
        Image imgUnFriend;
        Image imgGuild;
        Image imgUnGuild;
        Text txtReady;
        Text txtUnReady;

        int index;
        bool isLeader;
        bool isSelf;

        BITeamLeaderBiz teamLeaderBiz;
        BITeammateBiz teammateBiz;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            goContent = parent.transform.Find("Go_TeamEdit").gameObject;
            imgFriend = parent.GetChildControl<Image>("Go_TeamEdit/Go_Friend/Img_Friend");
            imgUnFriend = parent.GetChildControl<Image>("Go_TeamEdit/Go_Friend/Img_Friend_Unactivated");
            imgGuild = parent.GetChildControl<Image>("Go_TeamEdit/Go_Union/Img_Union");
            imgUnGuild = parent.GetChildControl<Image>("Go_TeamEdit/Go_Union/Img_Union_Unactivated");
            goReadyStatus = goContent.transform.Find("Go_BtnList/Go_Status").gameObject;
            txtLevel = parent.GetChildControl<Text>("Go_TeamEdit/Go_PlayerName/Txt_Level");
            txtName = parent.GetChildControl<Text>("Go_TeamEdit/Go_PlayerName/Txt_Name");
            txtPower = parent.GetChildControl<Text>("Go_TeamEdit/Go_TeamPower/Txt_PowerNum");
            // Exactly three hero portraits per slot, bound to Go_HeroInfo0 through Go_HeroInfo2;
            // DisplayBattleTeamInfo fills them in index order.
            heroPortraits = new TeammatePortrait[3];
            for (int i = 0; i < heroPortraits.Length; i++)
            {
                heroPortraits[i] = new TeammatePortrait();
                heroPortraits[i].BindController(goContent.transform.Find(StringUtil.StringBuild("Go_HeroInfoList/Go_HeroInfo", i)).gameObject);
            }
            btnTeamEdit = parent.GetChildControl<Button>("Go_TeamEdit/Go_BtnList/Btn_TeamEdit");
            btnKick = parent.GetChildControl<Button>("Go_TeamEdit/Go_BtnList/Btn_ForceQuit");
            btnInvite = parent.GetChildControl<Button>("Btn_Invite");
            txtReady = parent.GetChildControl<Text>("Go_TeamEdit/Go_BtnList/Go_Status/Txt_Status_Ready");
            txtUnReady = parent.GetChildControl<Text>("Go_TeamEdit/Go_BtnList/Go_Status/Txt_Status_NotReady");
        }

        /// <summary>
        /// The cast must match _isLeader, or it throws an InvalidCastException; only the biz field
        /// for that role is set.
        /// </summary>
        public void Init(CatBizBase _biz, int _index, bool _isLeader, bool _isSelf)
        {
            index = _index;
            isLeader = _isLeader;
            isSelf = _isSelf;
            if (isLeader)
            {
                teamLeaderBiz = (BITeamLeaderBiz)_biz;
            }
            else
            {
                teammateBiz = (BITeammateBiz)_biz;
            }
        }

        public void AddClickEventLisenter()
        {
            btnTeamEdit.onClick.AddListener(BtnRequestEditTeam_OnClick);
            btnKick.onClick.AddListener(BtnKickTeammate_OnClick);
            btnInvite.onClick.AddListener(BtnInvite_OnClick);
        }

        public void UnInit()
        {
            btnTeamEdit.onClick.RemoveAllListeners();
            btnKick.onClick.RemoveAllListeners();
            btnInvite.onClick.RemoveAllListeners();
        }

        public void SetOperative(OperationState _state)
        {
            // Details shows content and hides the invite button, Invite does the reverse, and None
            // hides both.
            goContent.SetActive(_state == OperationState.Details);
            btnInvite.gameObject.SetActive(_state == OperationState.Invite);

            if (_state == OperationState.Details)
            {
                // Edit is offered only on the viewer's own slot, kick only to the leader on other
                // slots, and the ready status area to the leader for other slots and to members
                // for every slot.
                btnTeamEdit.gameObject.SetActive(isSelf);
                btnKick.gameObject.SetActive(isLeader && !isSelf);
                goReadyStatus.SetActive(isLeader && !isSelf || !isLeader);

                txtReady.gameObject.SetActive(false);  // Didn't allow switch button to show ready/unready
                txtUnReady.gameObject.SetActive(!isLeader);
            }
        }

        public void DisplayTeammateInfo(BITeammate _mateInfo)
        {
            // The viewer's own slot is drawn in green. Relation icons are hidden on it, and on
            // other slots each icon shows its active or inactive form. For example, a GUILD
            // relation shows the inactive friend icon and the active guild icon, while BOTH shows
            // both active ones.
            txtLevel.color = txtName.color = isSelf ? Constant.CatColorGreen : Constant.CatColorWhite;
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _mateInfo.Level);
            txtName.text = _mateInfo.Name;
            imgFriend.gameObject.SetActive(!isSelf && (_mateInfo.Relation == (int)Relation.FRIEND || _mateInfo.Relation == (int)Relation.BOTH));
            imgGuild.gameObject.SetActive(!isSelf && (_mateInfo.Relation == (int)Relation.GUILD || _mateInfo.Relation == (int)Relation.BOTH));
            imgUnFriend.gameObject.SetActive(!isSelf && _mateInfo.Relation != (int)Relation.FRIEND && _mateInfo.Relation != (int)Relation.BOTH);
            imgUnGuild.gameObject.SetActive(!isSelf && _mateInfo.Relation != (int)Relation.GUILD && _mateInfo.Relation != (int)Relation.BOTH);
            // Power and heroes are drawn through the same path used for hero-change events, and
            // the ready text is then set from the member data, overriding what SetOperative chose.
            DisplayBattleTeamInfo(new BIBattleTeam(_mateInfo.PlayerId, _mateInfo.Power, _mateInfo.HeroList));
            SetReadyInfoActive(_mateInfo.Ready);
        }

        public void DisplayBattleTeamInfo(BIBattleTeam _battleTeam)
        {
            txtPower.text = _battleTeam.Power.ToString();
            // Portraits are filled in list order. A null list or a short list sends the remaining
            // portraits to the default, so a team of 2 heroes fills portraits 0 and 1 and resets
            // portrait 2.
            for (int i = 0; i < heroPortraits.Length; i++)
            {
                if (_battleTeam.Heros != null && i < _battleTeam.Heros.Count)
                {
                    heroPortraits[i].DisplayHeroInfo(_battleTeam.Heros[i].heroId, _battleTeam.Heros[i].rankLevel, _battleTeam.Heros[i].level, _battleTeam.Heros[i].starLevel);
                }
                else
                {
                    heroPortraits[i].DisplayDefautInfo();
                }
            }
        }

        public void SetReadyInfoActive(bool _isReady)
        {
            // Exactly one of the ready and not-ready texts is visible after this call.
            txtReady.gameObject.SetActive(_isReady);
            txtUnReady.gameObject.SetActive(!_isReady);
        }

        void BtnRequestEditTeam_OnClick()
        {
            // Both roles request team editing through their own biz, and both replies go to the
            // same callback.
            if (isLeader)
            {
                teamLeaderBiz.BeginEditTeam(OnRequestEditTeamCallBack);
            }
            else
            {
                teammateBiz.BeginEditTeam(OnRequestEditTeamCallBack);
            }
        }

        void OnRequestEditTeamCallBack(bool _ok)
        {
            if (_ok)
            {
                // On success the dungeon type is set to BossInvade before the team edit window
                // opens; once that window has opened, this prepare window is closed by name. On
                // failure only a tip is shown.
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.BossInvade;
                TeamEditBiz teamInfoBiz = new TeamEditBiz(true, EDungeonType.BossInvade, EDungeonTeamType.Attacker, TeamEditType.BossInvade, 0);
                Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamInfoBiz, (win) =>
                 {
                     Singleton<UIWindowController>.Instance.CloseWindow("BossInvadePrepareWin", true);
                 });
            }
            else
            {
                GameMessage.TipsMessage("Failed to Request editTeam !", 200f, 1f);
            }
        }

        void BtnKickTeammate_OnClick()
        {
            // Kicks the member in this panel's own slot; only a leader's panel sends the request.
            if (isLeader)
            {
                teamLeaderBiz.KickTeammate(index, OnKickTeammateCallBack);
            }
        }

        void OnKickTeammateCallBack(bool _ok)
        {
            if (_ok)
            {
            }
        }

        void BtnInvite_OnClick()
        {
            // Only the leader can query invitees; the reply goes to QueryInviteCallBack.
            if (isLeader)
            {
                teamLeaderBiz.QueryInviteeList(QueryInviteCallBack);
            }
        }

        void QueryInviteCallBack(bool _ok, List<BIInviteeData> _inviteeList)
        {
            if (_ok)
            {
            }
        }


        /// <summary>
        /// Thin wrapper over the HeroPortraitCtrl on a Go_HeroInfo object; an empty hero position
        /// is drawn by passing zeros for every field.
        /// </summary>
        public class TeammatePortrait
        {
            // parent container - Go_HeroInfo
            GameObject parent;
            HeroPortraitCtrl heroProtrait;

            public TeammatePortrait()
            {
            }

            public void BindController(GameObject _parent)
            {
                parent = _parent;
                heroProtrait = _parent.GetComponent<HeroPortraitCtrl>();
            }

            public void DisplayHeroInfo(int _id, int _rank, int _level, int _starLevel)
            {
                heroProtrait.SetContent(_id, _rank, _level, _starLevel);
            }

            public void DisplayDefautInfo()
            {
                heroProtrait.SetContent(0, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Shows up to five base rewards, the reward ratio, and an extra reward area whose tooltip,
    /// while held, shows an activity countdown. Which biz it reads depends on the role passed to
    /// Init.
    /// </summary>
    public class RewardPanel
    {
        // Prepare parent transform
        GameObject parent;

        /// <summary>
        /// Five base reward slots, Go_Reward0 through Go_Reward4; DisplayBaseRewards hides any slot
        /// without a reward.
        /// </summary>
        ItemSlotCtrl[] itemSlotSet;
        GameObject goBaseAward;
        GameObject goExtraAward;
        GameObject goNoChance;
        GameObject goToolTip;
        ImageAction imageActionTooltip;
        Image imgPlusSign;
        Button btnRandomReward;
        Button btnRule;
        Text txtAwardRatio;
        /// <summary>
        /// True only while the extra reward tooltip is held; DisplayActivityCountDown does nothing
        /// while it is false, so the per-second tick in the window's Update has no effect then.
        /// </summary>
        bool showActivityCountDown = false;
        Text txtActivityCountDown;
        Text txtActivityComing;
        Text txtActivityDuring;


        BITeamLeaderBiz teamLeaderBiz;
        BITeammateBiz teammateBiz;
        bool isLeader;

        List<IDisposable> subscribe = new List<IDisposable>();

        public RewardPanel() { }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            goBaseAward = parent.transform.Find("Go_List/Go_BaseReward").gameObject;
            goExtraAward = parent.transform.Find("Go_ExtraReward").gameObject;
            goNoChance = parent.transform.Find("Go_NoChance").gameObject;
            goToolTip = parent.transform.Find("Go_ExtraReward/Go_Tooltip").gameObject;

            itemSlotSet = new ItemSlotCtrl[5];

            for (int i = 0; i < itemSlotSet.Length; i++)
            {
                itemSlotSet[i] = parent.GetChildControl<ItemSlotCtrl>(StringUtil.StringBuild("Go_List/Go_BaseReward/Go_Reward",i));
            }

            imgPlusSign = parent.GetChildControl<Image>("Go_List/Img_");
            btnRandomReward = parent.GetChildControl<Button>("Go_List/Btn_RandomReward");   
            btnRule = parent.GetChildControl<Button>(string.Empty);
            imageActionTooltip = parent.GetChildControl<ImageAction>("Go_ExtraReward");
            txtAwardRatio = parent.GetChildControl<Text>("Go_ExtraReward/Text_Num");
            txtActivityCountDown = parent.GetChildControl<Text>("Go_ExtraReward/Go_Tooltip/Go_Achievement/Txt_CountDown");
            txtActivityComing = parent.GetChildControl<Text>("Go_ExtraReward/Go_Tooltip/Go_Achievement/Txt_AchievementNotYet");
            txtActivityDuring = parent.GetChildControl<Text>("Go_ExtraReward/Go_Tooltip/Go_Achievement/Txt_AchievementGoing");
        }

        public void Init(CatBizBase _biz, bool _isLeader)
        {
            isLeader = _isLeader;
            if (isLeader)
            {
                teamLeaderBiz = (BITeamLeaderBiz)_biz;
            }
            else
            {
                teammateBiz = (BITeammateBiz)_biz;
            }
            // Each opening starts with the tooltip hidden and the countdown off, whatever state
            // the previous opening left behind.
            goToolTip.SetActive(false);
            showActivityCountDown = false;
        }

        public void UnInit()
        {
            // Besides detaching its listeners, the panel closes the rule and random reward
            // windows, so none of them outlive the prepare window.
            UGUITool.DisposeSubscribeList(subscribe);
            RemoveClickEventLisenter();
            Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeRuleWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("BossRandomRewardWin", true);
        }


        public void SwitchExtraAward(bool _active)
        {
            // Exactly one of the extra award group and the no-chance group is visible.
            goExtraAward.SetActive(_active);
            goNoChance.SetActive(!_active);
        }

        #region  AddEventLisenter

        public void AddClickEventLisenter()
        {
            // The press handler shows the tooltip and starts the countdown, and the release
            // handler hides it again.
            imageActionTooltip.SetPressEvent(0f, DisplayExtraRewardDetail, HideExtraRewardDetail);
            btnRandomReward.onClick.AddListener(BtnRandomReward_OnClick);
        }

        private void RemoveClickEventLisenter()
        {
            imageActionTooltip.RemovePressEvent();
            btnRandomReward.onClick.RemoveAllListeners();
        }

        #endregion

        #region Control Panel
        public void DisplayBaseRewards(Reward[] _rewards)
        {
            // Rewards fill slots in order and unused slots are hidden; with 3 rewards, slots 0-2
            // show and 3-4 hide, and rewards past the fifth are not shown.
            for (int i = 0; i < itemSlotSet.Length; i++)
            {
                if (i < _rewards.Length)
                {
                    itemSlotSet[i].gameObject.SetActive(true);
                    itemSlotSet[i].Init(_rewards[i]);
                }
                else
                {
                    itemSlotSet[i].gameObject.SetActive(false);
                }
            }
        }

        public void SetRandomRewardActive(bool _active)
        {
            imgPlusSign.gameObject.SetActive(_active);
            btnRandomReward.gameObject.SetActive(_active);
        }

        public void DisplayRewardRatio()
        {
            float ratio = isLeader? teamLeaderBiz.GetRewardRate() : teammateBiz.GetRewardRate();
            // The biz's rate is shown as a rounded percentage, so a rate of 1.25 reads "125%".
            txtAwardRatio.text = StringUtil.StringBuild(Mathf.RoundToInt(ratio * 100f), "%");
        }

        public void DisplayActivityCountDown()
        {
            // During an activity the text counts down to its end; otherwise it counts down to the
            // next activity and the reward ratio is redrawn as well. Either count is formatted by
            // TimeUtil as hours, minutes and seconds.
            if (showActivityCountDown)
            {
                bool inActivityDuration = isLeader? teamLeaderBiz.IsDuringActivity() : teammateBiz.IsDuringActivity();
                int countDownSecond = 0;
                if (inActivityDuration)
                {
                    countDownSecond = isLeader? teamLeaderBiz.GetActivityRemainderSeconds() : teammateBiz.GetActivityRemainderSeconds();
                }
                else
                {
                    countDownSecond = isLeader? teamLeaderBiz.GetNextActivityRemainderSeconds() : teammateBiz.GetNextActivityRemainderSeconds();
                }
                if (inActivityDuration)
                {
                    txtActivityComing.gameObject.SetActive(false);
                    txtActivityCountDown.gameObject.SetActive(true);
                    txtActivityDuring.gameObject.SetActive(true);
                }
                else
                {
                    txtActivityComing.gameObject.SetActive(true);
                    txtActivityCountDown.gameObject.SetActive(true);
                    txtActivityDuring.gameObject.SetActive(false);
                    DisplayRewardRatio();
                }

                txtActivityCountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS(countDownSecond);
            }
        }

        void BtnRandomReward_OnClick()
        {
            int bossId = isLeader? teamLeaderBiz.BossId : teammateBiz.BossId;
            int bossLevel = isLeader? teamLeaderBiz.BossLevel : teammateBiz.BossLevel;
            // Opens the random reward window for the same boss id and level that the prepare
            // window shows.
            BossRandomRewardBiz rewardInfoBiz = new BossRandomRewardBiz(bossId, bossLevel);
            Singleton<UIWindowController>.Instance.OpenWindow("BossRandomRewardWin", rewardInfoBiz);
        }

        void BtnRule_OnClick()
        {
            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeRuleWin", new BossInvadeRuleBiz());
        }

        void DisplayExtraRewardDetail()
        {
            // The flag is set before the immediate redraw so the tooltip opens with a current
            // countdown; after that the window's one-second tick keeps it updated.
            showActivityCountDown = true;
            DisplayActivityCountDown();
            goToolTip.SetActive(true);
        }

        void HideExtraRewardDetail()
        {
            // Clearing the flag stops the per-second countdown updates until the next press.
            showActivityCountDown = false;
            goToolTip.SetActive(false);
        }
        #endregion
    }

    public class TimerPanel
    {
        GameObject parent;
        Text txtTimeLeft;

        public TimerPanel() { }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtTimeLeft = parent.GetChildControl<Text>("Txt_Time");
        }

        public void DisplayTimeLeft(int _secondLeft)
        {
			// Negative remaining time is shown as zero. The colour check uses the raw value, so
			// 179 seconds or less, including negatives, shows red, and 180 or more shows white.
			var left = Mathf.Clamp(_secondLeft, 0, int.MaxValue);
            txtTimeLeft.text = TimeUtil.ConvertSecondsToFormatStringHMS(left);
            if (_secondLeft < 180)
            {
                txtTimeLeft.color = Constant.CatColorRed;
            }
            else
            {
                txtTimeLeft.color = Constant.CatColorWhite;
            }
        }

        public void ShowWarning()
        {

        }
    }
}

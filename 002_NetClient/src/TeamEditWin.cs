/*
 * Runs the team-editing screen. OnInitGUI finds the controls by child path. AddSubscribe takes the
 * TeamEditBiz given as the window biz, binds its class filter and team power to the hero list and
 * power label, and fills the screen through InitWindowInfo. OnAfterOpen wires the buttons, and
 * OnPreClose removes the listeners, handlers and lighting change again. The biz's window type and
 * dungeon type choose the title, the substitute row, Start or Save, and where Back goes. Start and
 * Save hand the team to BattleTeamMgr.SetDungeonTeam with a callback for that mode. Callbacks, the
 * session rebuild handler and each open clear isStart, which blocks Back while a submitted team
 * waits.
 */
using static HeroModule;
using NetClient;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 队伍编辑界面
/// </summary>
public class TeamEditWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>The name the window controller knows this window by.</summary>
    public const string WinName = "TeamEditWin";

    /// <summary>
    /// Names of the windows the team editor was opened over; a caller that closes them itself
    /// before opening the editor clears the list.
    /// </summary>
    public static List<string> WindowNames = new List<string>();

    #region 控件绑定变量
    #region 顶部栏
    //当前战力
    private Text txtPower;
    //系统名
    private Text txtName;
    //切换英雄列表左箭头按钮
    private Button btnLift;
    //切换英雄列表右箭头按钮
    private Button btnRight;
    //英雄类型
    private Image imgHeroType;//英雄类型图标
    private Text txtHeroType;//英雄类型文字
    //出战按钮
    private Button btnStart;
    //保存按钮
    private Button btnSave;
    //返回按钮
    private Button btnBack;
    //自动编队按钮
    private Button btnAuto;
    #endregion
    #region 解锁部分
    /// <summary>
    /// Lock buttons for the three team slots, matched by index to goLock0 to goLock2 and the
    /// Go_TeamEditHeroModel children.
    /// </summary>
    private Button mBtnLock0;
    private Button mBtnLock1;
    private Button mBtnLock2;
    /// <summary>
    /// Lock overlays. InitWindowInfo always hides goLock0 and shows goLock1 or goLock2 from stage
    /// stars and team size. HideEffect hides whichever overlay was tapped last.
    /// </summary>
    private GameObject goLock0;
    private GameObject goLock1;
    private GameObject goLock2;
    /// <summary>
    /// Unlock hints under the slot 1 and slot 2 locks, filled only while the matching lock is
    /// visible.
    /// </summary>
    private Text txtLockTip1;
    private Text txtLockTip2;
    #endregion
    //选择英雄列表
    private GameObject mGoHeroListRoot;
    //列表上方职业切换
    private GameObject goClassChange;
    //战力下限
    private GameObject goPowerLimit;
    /// <summary>
    /// Shows RequirePower. Its parent goPowerLimit is hidden when the requirement is 0, and the
    /// text turns red while team power is below it.
    /// </summary>
    private Text txtPowerLimit;
    //选择列表
#pragma warning disable 414
    private GameObject curLock;
    //说明按钮
    private ImageAction btnPress;
    /// <summary>
    /// Shown while btnPress is held and hidden on release, through the press events registered in
    /// AddSubscribe.
    /// </summary>
    private GameObject goTooltip;

    #endregion

    //英雄列表
    private GameObject goSubstitutionTeam;
    /// <summary>
    /// One substitute slot per PvP squad position. The length comes from GeneralDefine when the
    /// window object is built, and OnInitGUI binds each entry to child
    /// Go_HeroIcon_BattleSettlement_{index}.
    /// </summary>
    private SubstitutionTeamItem[] SubstitutionTeamArry = new SubstitutionTeamItem[Singleton<GeneralDefine>.Instance.PvpSquadnumber];

    //世界boss后备队伍
    private GameObject goWorldBossTeam;
    /// <summary>
    /// Seven world boss substitute slots, bound to children Go_Hero1 to Go_Hero7, so slot index j
    /// uses child j + 1.
    /// </summary>
    private WorldBossSubstitutionTeamItem[] WorldBossSubstitutionTeamArry = new WorldBossSubstitutionTeamItem[7];

    //模型列表
    private List<GameObject> mGoTeamHeroModels = new List<GameObject>();

    //编队逻辑
    private TeamEditBiz mTeamEditBiz;
    //按钮防重复点击判断
    bool isStart = false;
    //英雄编队解锁条件
    int unlockTeam1Location;
    /// <summary>
    /// Stage ids read in OnInitGUI. BtnLockOnClick1 and BtnLockOnClick2 check these for stars, and
    /// the lock hints show their stage names.
    /// </summary>
    int unlockTeam2Location;
    //职业选择图片
    private Dictionary<ActorClass, string> mActorClassToImg = new Dictionary<ActorClass, string>()
    {
        {ActorClass.none, "Icon_class_all" },
        {ActorClass.dps, "Icon_class_dps_01" },
        {ActorClass.tank, "Icon_class_tank_01" },
        {ActorClass.heals, "Icon_class_support_01" },
    };
    //职业选择列表
    private List<ActorClass> mActorClassList = new List<ActorClass>() { ActorClass.none, ActorClass.dps, ActorClass.tank, ActorClass.heals };
    //列表英雄预设体
    private GameObject heroInfoPrefab;
    //列表英雄模型
    private List<TeamChangeHeroInfo> heroInfoCtrlList = new List<TeamChangeHeroInfo>();
    //解锁光效
    private EffectCtrl lockEffect;
    /// <summary>
    /// Team biz that Start or Save last looked up. StartAdventure and StartAdventureForMeleeBattle
    /// read its hero counts, so it must be set before either runs.
    /// </summary>
    private BattleTeamBiz battleTeamBiz;

    /// <summary>
    /// 绑定控件
    /// </summary>
    protected override void OnInitGUI()
    {
        // Controls are found by fixed child paths. If a child is renamed in the prefab,
        // transform.Find returns null and the following .gameObject throws.
        base.OnInitGUI();
        //职业列表
        var goHeroClass = transform.Find("Go_List/Go_ClassChange").gameObject;

        mGoHeroListRoot = transform.Find("Go_List/Go_ScrollList/Go_HeroList").gameObject;
        goClassChange = transform.Find("Go_List/Go_ClassChange").gameObject;
        // The arrows, class label and class icon live under Go_ClassChange, the same object
        // goClassChange holds.
        btnLift = UGUITool.GetChildControl<Button>(goHeroClass, "Btn_LeftArrow");
        btnRight = UGUITool.GetChildControl<Button>(goHeroClass, "Btn_RightArrow");
        txtHeroType = UGUITool.GetChildControl<Text>(goHeroClass, "Txt_Class");
        imgHeroType = UGUITool.GetChildControl<Image>(goHeroClass, "Img_Class");

        btnStart = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Start");
        btnSave = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Save");
        // The auto button sits under the world boss panel, and InitWindowInfo shows it only for
        // WorldBoss windows.
        btnAuto = UGUITool.GetChildControl<Button>(this.gameObject, "Go_WorldBossTeamChoice/Btn_Automation");
        btnBack = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Back/Btn_Back");
        txtName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Back/Btn_Back/Txt_SystemName");
        txtPower = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Power/Txt_PowerNum");

        mBtnLock0 = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamEditHeroModel0/Go_Lock/Btn_Lock");
        mBtnLock1 = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamEditHeroModel1/Go_Lock/Btn_Lock");
        mBtnLock2 = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamEditHeroModel2/Go_Lock/Btn_Lock");

        goLock0 = transform.Find("Go_TeamEditHeroModel0/Go_Lock").gameObject;
        goLock1 = transform.Find("Go_TeamEditHeroModel1/Go_Lock").gameObject;
        goLock2 = transform.Find("Go_TeamEditHeroModel2/Go_Lock").gameObject;

        // Collects the three slot roots in index order. InitWindowInfo and OnPreClose look up
        // TeamEditHeroModelCtrl on each entry by this index.
        for (int x = 0; x < 3; x++)
        {
            GameObject go = transform.Find(string.Concat("Go_TeamEditHeroModel", x)).gameObject;
            mGoTeamHeroModels.Add(go);
        }

        goPowerLimit = transform.Find("Go_PowerLimit").gameObject;
        txtPowerLimit = UGUITool.GetChildControl<Text>(goPowerLimit, "Text_PowerLimit");

        goSubstitutionTeam = transform.Find("Go_SubstitutionTeam").gameObject;
        // The loop bound matches the array length set from PvpSquadnumber when the field was
        // initialized.
        for (int j = 0; j < Singleton<GeneralDefine>.Instance.PvpSquadnumber; j++)
        {
            SubstitutionTeamArry[j] = transform.Find(string.Format("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_{0}", j)).GetComponent<SubstitutionTeamItem>();
        }

        for (int j = 0; j < WorldBossSubstitutionTeamArry.Length; j++)
        {
            WorldBossSubstitutionTeamArry[j] = transform.Find(string.Format("Go_WorldBossTeamChoice/Go_Team/Go_Hero{0}", j + 1)).GetComponent<WorldBossSubstitutionTeamItem>();
        }

        btnPress = UGUITool.GetChildControl<ImageAction>(this.gameObject, "Go_SubstitutionTeam/Btn_Press");
        txtLockTip1 = UGUITool.GetChildControl<Text>(this.gameObject, "Go_TeamEditHeroModel1/Go_Lock/Txt_LockTip");
        txtLockTip2 = UGUITool.GetChildControl<Text>(this.gameObject, "Go_TeamEditHeroModel2/Go_Lock/Txt_LockTip");

        goTooltip = transform.Find("Go_SubstitutionTeam/Go_Tooltip").gameObject;
        // Read on each GUI init. Both ids go to ChapterModel for star checks and to RefChallenge
        // for stage names.
        unlockTeam1Location = RefGeneral.GetIntValue("LuckdrawUnLockStageCondition", 0);
        unlockTeam2Location = RefGeneral.GetIntValue("LuckdrawDiamondCondition", 0);

        goWorldBossTeam = transform.Find("Go_WorldBossTeamChoice").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        //打开遮挡界面时调整主界面功能场景光照
        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (mainStage.MasterLight != null)
            {
                mainStage.MasterLight.enabled = false;
                mainStage.UILight.enabled = true;
            }
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Cleared on every open, so a flag left from an earlier time the window was shown doesn't
        // block Back.
        isStart = false;

        // Listeners are added on each open and removed with RemoveAllListeners in OnPreClose, so
        // reopening doesn't stack handlers.
        mBtnLock0.onClick.AddListener(BtnLockOnClick0);
        mBtnLock1.onClick.AddListener(BtnLockOnClick1);
        mBtnLock2.onClick.AddListener(BtnLockOnClick2);

        btnLift.onClick.AddListener(BtnLeft_OnClick);
        btnRight.onClick.AddListener(BtnRight_OnClick);
        btnBack.onClick.AddListener(BtnBack_OnClick);
        btnAuto.onClick.AddListener(BtnAuto_OnClick);
        // Save replaces Start for these modes. For GuildWar5V5, BtnSave_OnClick still goes through
        // StartAdventure, so the not-full confirm and isStart apply there too.
        if (mTeamEditBiz.mWinType == TeamEditType.DefendAsyncArena ||
            mTeamEditBiz.mDungeonType.Value == EDungeonType.BossInvade ||
            mTeamEditBiz.mWinType == TeamEditType.Tower ||
            mTeamEditBiz.mWinType == TeamEditType.GuildWar5V5)
        {
            //显示保存按钮
            btnStart.gameObject.SetActive(false);
            btnSave.gameObject.SetActive(true);
            btnSave.onClick.AddListener(BtnSave_OnClick);
        }
        else
        {
            //显示开始按钮
            btnStart.gameObject.SetActive(true);
            btnSave.gameObject.SetActive(false);
            btnStart.onClick.AddListener(BtnStart_OnClick);
        }
        //设定战力下限
        txtPowerLimit.text = mTeamEditBiz.RequirePower.ToString();
        // A requirement of 0 hides the limit. A nonzero requirement above current team power, e.g.
        // 5000 against 4800, turns the label red and grays Start. The gray is visual only, because
        // BtnStart_OnClick doesn't compare power.
        goPowerLimit.SetActive(mTeamEditBiz.RequirePower != 0);
        // AddMissingComponent returns the button's ImageEffect, adding one if needed.
        // OnTeamCombatPowerChange repeats this same check whenever power changes.
        var imageEffect = UGUITool.AddMissingComponent<ImageEffect>(btnStart);
        if (mTeamEditBiz.RequirePower > mTeamEditBiz.mMyTeamCombatPower.Value)
        {
            txtPowerLimit.color = Constant.CatColorRed;
            imageEffect.BeginGray();
        }
        else
        {
            txtPowerLimit.color = Constant.CatColorWhite;
            imageEffect.EndGray();
        }

        // Stage updates are listened for only in guild war mode, and OnPreClose unregisters under
        // the same condition.
        if (mTeamEditBiz.mWinType == TeamEditType.GuildWar5V5)
        {
            WinMsg.RegisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The press handlers show the tooltip while btnPress is held and hide it on release.
        // OnPreClose removes them with RemovePressEvent.
        btnPress.SetPressEvent(0, TipShow, TipHide);
        // The window must be opened with a TeamEditBiz. Any other biz type leaves this field null,
        // and the next line throws. OnAfterOpen and every click handler read this field, so they
        // depend on this method having run.
        mTeamEditBiz = windowBiz as TeamEditBiz;
        // A class change rebuilds the hero list rows. A power change updates the label and the
        // Start gray state.
        subscribe.Add(mTeamEditBiz.mCurShowHeroClass.Subscribe(x => OnActorClassChange(x)));
        subscribe.Add(mTeamEditBiz.mMyTeamCombatPower.Subscribe(x =>
        {
            OnTeamCombatPowerChange(x);
        }));
        //打开编队界面时，调整额外的界面光照（防止遮挡界面光照问题）
        Singleton<UIWindowController>.Instance.OpenWindowSync("TeamEditBgWin", mTeamEditBiz);

        // Paired with UnRegSessionBuiltEvent in OnPreClose. A rebuilt session clears isStart and,
        // in async arena mode, replaces this window with the arena.
        NetClient.LogicSession.Instance.RegSessionBuiltEvent(OnSessionRebulit);

        // Lets the biz accept editing again. StartAdventure and StartAdventureForMeleeBattle call
        // BlockOperation when a team is submitted.
        mTeamEditBiz.AcceptOperation();

        // Runs last because it needs mTeamEditBiz and registers the substitute-list redraw
        // handlers.
        InitWindowInfo();
    }

    private void TipShow()
    {
        goTooltip.SetActive(true);
    }

    private void TipHide()
    {
        goTooltip.SetActive(false);
    }

    private void GuildFightStageUpdate(params object[] _objs)
    {
        // Ignores the message if no biz is bound. Otherwise it refreshes competition data and
        // reacts in RequestCompetitionCallBack.
        if(mTeamEditBiz != null)
        {
            mTeamEditBiz.RequestCompetition(RequestCompetitionCallBack);
        }
    }

    void RequestCompetitionCallBack(bool _ok)
    {
        if(_ok)
        {
            // Leaves for the guild scene and prepare windows only when the stage is ApplyInfo,
            // RankList or FightResult and the current round is 0. FightInfo, any other stage, a
            // nonzero round or a failed request all keep the editor open.
            var type = mTeamEditBiz.GetStageType();
            switch(type)
            {
                case GuildStageType.ApplyInfo:
                case GuildStageType.RankList:
                case GuildStageType.FightResult:
                    {
                        if(mTeamEditBiz.GetCurbattleRround() == 0)
                        {
                            // Closes the editor by full type name before opening the guild
                            // windows, so it doesn't stay underneath them.
                            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName, true);
                            var newGuildSceneWinBiz = new GuildSceneWinBiz();
                            Singleton<UIWindowController>.Instance.OpenWindow("GuildSceneWin", newGuildSceneWinBiz);
                            var newGuildWarPrepareWinBiz = new GuildCompetitionBattlePrepareBiz(null);
                            Singleton<UIWindowController>.Instance.OpenWindow("GuildWarPrepareWin", newGuildWarPrepareWinBiz);
                        }
                    }
                    break;
                case GuildStageType.FightInfo:
                    break;
            }
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Unregisters only in guild war mode, mirroring the registration in OnAfterOpen.
        if(mTeamEditBiz.mWinType == TeamEditType.GuildWar5V5)
        {
            WinMsg.UnregisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
        }
        mBtnLock0.onClick.RemoveAllListeners();
        mBtnLock1.onClick.RemoveAllListeners();
        mBtnLock2.onClick.RemoveAllListeners();

        btnLift.onClick.RemoveAllListeners();
        btnRight.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        // Both Start and Save are cleared, because OnAfterOpen attached a handler to only one of
        // them.
        btnStart.onClick.RemoveAllListeners();
        btnSave.onClick.RemoveAllListeners();
        btnAuto.onClick.RemoveAllListeners();

        //关闭编队界面时，恢复界面光照
        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            // Restores the lighting changed in OnPreOpen, under the same stage and null checks.
            var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (mainStage.MasterLight != null)
            {
                mainStage.MasterLight.enabled = true;
                mainStage.UILight.enabled = false;
            }
        }

        // Removes both redraw handlers, because InitWindowInfo adds only the one matching the
        // window type. Removing a delegate that was never added leaves the event unchanged.
        mTeamEditBiz.mBattleTeamBiz.OnSubstitutionListChangeHandler -= InitSubstitutionTeam;
        mTeamEditBiz.mBattleTeamBiz.OnSubstitutionListChangeHandler -= InitWorldBossSubstitutionTeam;
        NetClient.LogicSession.Instance.UnRegSessionBuiltEvent(OnSessionRebulit);

        btnPress.RemovePressEvent();

        // Disposes the three slot controllers that InitWindowInfo initialized.
        for (int i = 0; i < mGoTeamHeroModels.Count; i++)
        {
            mGoTeamHeroModels[i].GetComponent<TeamEditHeroModelCtrl>().Dispose();
        }
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        // Closes the background window opened in AddSubscribe.
        Singleton<UIWindowController>.Instance.CloseWindow("TeamEditBgWin", true);
    }

    /// <summary>
    /// 角色职业切换通知
    /// </summary>
    /// <param name="actorClass"></param>
    private void OnActorClassChange(ActorClass actorClass)
    {
        // Rows come from mCurShowHeroList, and actorClass only selects the icon and label below.
        List<BoHeroInfoStruct> list = mTeamEditBiz.mCurShowHeroList.Value;
        // During the FightToLevel6 guide step, hero 110 is moved to the front by sorting the list
        // in place.
        if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.FightToLevel6)
        {
            //引导期间把110号英雄排至第一位
            list = SortGuideHeroList(list, 110);
        }

        // The row pool grows but never shrinks. With 12 heroes and 8 rows, 4 rows are created. A
        // later list of 5 then shows rows 0 to 4 and hides the other 7.
        int count = list.Count - heroInfoCtrlList.Count;
        if (count > 0)
        {
            // The prefab is loaded on the first growth and reused after that.
            if (heroInfoPrefab == null)
            {
                heroInfoPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_TeamChangeHeroInfo", false);
            }
            //补充至足够的英雄数量
            for (int i = 0; i < count; i++)
            {
                var goTeamChangeHeroInfo = Instantiate(heroInfoPrefab);
                goTeamChangeHeroInfo.transform.SetParentEx(mGoHeroListRoot.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                TeamChangeHeroInfo heroInfoCtrl = goTeamChangeHeroInfo.GetComponent<TeamChangeHeroInfo>();

                // Rows are named by pool index, e.g. the ninth row becomes
                // Go_TeamChangeHeroInfo_8.
                goTeamChangeHeroInfo.name = StringUtil.StringBuild("Go_TeamChangeHeroInfo_", heroInfoCtrlList.Count);
                heroInfoCtrlList.Add(heroInfoCtrl);
            }
        }

        for (int i = 0; i < heroInfoCtrlList.Count; i++)
        {
            if (i < list.Count)
            {
                heroInfoCtrlList[i].gameObject.SetActive(true);
                // Active rows are re-initialized on every change, so the hero in a given row can
                // differ each time.
                heroInfoCtrlList[i].InitCtrl(list[i], mTeamEditBiz);
            }
            else
            {
                heroInfoCtrlList[i].gameObject.SetActive(false);
            }
        }

        //刷新显示
        RefIcon.SetSprite(imgHeroType, mActorClassToImg[actorClass]);

        // Each class in mActorClassList has an icon entry and a case here. The dictionary lookup
        // above would throw for a class without an entry.
        switch (actorClass)
        {
            case ActorClass.none:
                txtHeroType.text = GameMessage.GetLang("Class_All");
                break;

            case ActorClass.tank:
                txtHeroType.text = GameMessage.GetLang("Class_MT");
                break;

            case ActorClass.heals:
                txtHeroType.text = GameMessage.GetLang("Class_Support");
                break;

            case ActorClass.dps:
                txtHeroType.text = GameMessage.GetLang("Class_Dps");
                break;
        }
    }

    private void BtnLockOnClick0()
    {
        // Slot 0 has no unlock condition and plays the effect on every tap.
        PlayLockEffect(mBtnLock0.gameObject, goLock0);
    }

    private void BtnLockOnClick1()
    {
        // Slot 1 unlocks only once its stage has stars. With none, a tip names that stage and the
        // overlay stays.
        ChapterModel _chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        if(_chapterModel.GetChallengeStarData(unlockTeam1Location) <= 0)
        {
            RefChallenge _refdata = RefChallenge.GetRefdata(unlockTeam1Location);
            GameMessage.TipsMessage(GameMessage.GetLang("HeroSkillUnLockTip_01", GameMessage.GetLang(_refdata.name)), 200, 1);
            return;
        }
        PlayLockEffect(mBtnLock1.gameObject, goLock1);
    }

    private void BtnLockOnClick2()
    {
        // Same check as slot 1, against the second stage id.
        ChapterModel _chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        if (_chapterModel.GetChallengeStarData(unlockTeam2Location) <= 0)
        {
            RefChallenge _refdata = RefChallenge.GetRefdata(unlockTeam2Location);
            GameMessage.TipsMessage(GameMessage.GetLang("HeroSkillUnLockTip_01", GameMessage.GetLang(_refdata.name)), 200, 1);
            return;
        }
        PlayLockEffect(mBtnLock2.gameObject, goLock2);
    }

    private void PlayLockEffect(GameObject _go,GameObject _lockgo)
    {
        // The target is stored in a field because Invoke can't pass arguments to HideEffect.
        curLock = _lockgo;
        lockEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(_go, "E_WeaponEvolution_2_1");
        // Invoke finds HideEffect by its name string. Renaming that method would stop the overlay
        // from hiding after the 0.5 second effect.
        Invoke("HideEffect", 0.5f);
    }

    private void HideEffect()
    {
        // Stops the effect if one was returned, then hides the stored overlay. The overlay stays
        // hidden until InitWindowInfo sets it again.
        if (lockEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(lockEffect);
        }
        curLock.SetActive(false);
    }

    /// <summary>
    /// 切换列表显示类型
    /// </summary>
    private void BtnLeft_OnClick()
    {
        // Steps back through the four classes with wraparound. From none (0) the index goes to -1,
        // and adding 4 gives 3, heals. From tank (2) it goes to 1, dps. A class missing from the
        // list gives IndexOf -1, which becomes 2, tank. The modulo leaves in-range indexes
        // unchanged.
        var classType = mActorClassList.IndexOf(mTeamEditBiz.mCurShowHeroClass.Value);
        --classType;
        if (classType < 0)
        {
            classType += 4;
        }
        ActorClass classNext = mActorClassList[classType % mActorClassList.Count];
        mTeamEditBiz.SetCurHeroClass(classNext);
    }

    private void BtnRight_OnClick()
    {
        // Steps forward with wraparound. Heals (3) gives 4 % 4 = 0, none. A class missing from the
        // list gives -1 + 1 = 0, none.
        var classType = mActorClassList.IndexOf(mTeamEditBiz.mCurShowHeroClass.Value);
        ActorClass classNext = mActorClassList[(classType + 1) % mActorClassList.Count];
        mTeamEditBiz.SetCurHeroClass(classNext);
    }

    private void BtnBack_OnClick()
    {
        // isStart stays set while a submitted team awaits its callback, and Back does nothing
        // during that time.
        if (isStart)
        {
            return;
        }
        // Back discards edits by restoring the team to its origin before leaving.
        mTeamEditBiz.mBattleTeamBiz.RestoreTeamFromOrigin();

        // These five modes don't close here. Duelist, WorldBoss and MeleeBattle close in their own
        // branches or callbacks. AsyncArena and DefendAsyncArena only request the opponent list
        // below.
        if (mTeamEditBiz.mWinType != TeamEditType.AsyncArena && 
            mTeamEditBiz.mWinType != TeamEditType.DefendAsyncArena &&
            mTeamEditBiz.mWinType != TeamEditType.Duelist &&
            mTeamEditBiz.mWinType != TeamEditType.WorldBoss &&
            mTeamEditBiz.mWinType != TeamEditType.MeleeBattle)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true);
        }
        if (mTeamEditBiz.mWinType == TeamEditType.Dungeon)
        {
            var chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            // Dungeon mode returns to the stage list of the current chapter.
            QuicklySkipProcessor.OpenStageListWin(chapterModel.GetCurChapterId(), 0);
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.GuildWar5V5)
        {
            var newGuildCompetitionCandidateBiz = new GuildCompetitionCandidateBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildWarSlotNewWin", newGuildCompetitionCandidateBiz);
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.AsyncArena)
        {
            IAsyncArenaData asyncData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            // Arena Back only requests the opponent list and doesn't close this window itself.
            asyncData.RequestOpponentList();
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.Duelist)
        {
            // Closing the editor is handed to OpenDuelistMainWin as its callback.
            DuelistMainBiz.OpenDuelistMainWin(()=> { Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true); });
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.GlobalDungeon)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true);
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.SynPVE)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.UGCMode)
        {
            // Test play returns to the tile editor. A real attack returns to the main and resource
            // windows plus the deploy window for the current base.
            if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.Test)
            {
                //试玩返回UGC编辑界面
                var _ugcTileEditWinBiz = new UGCTileEditBiz();
                Singleton<UIWindowController>.Instance.OpenWindow("UGCTileEditWin",_ugcTileEditWinBiz);
            }
            else
            {
                //挑战返回布阵界面
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");

                //打开布阵界面
                var _ugcAttackDeployBiz = new UGCAttackDeployBiz(UGCModuleDungeon.currentAttackBaseId);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", _ugcAttackDeployBiz);
            }
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.Tower)
        {
            TowerBiz towerBiz = new TowerBiz();
            Singleton<UIWindowController>.Instance.OpenWindow(TowerWin.towerWinName, towerBiz);
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.DefendAsyncArena)
        {
            IAsyncArenaData asyncData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            asyncData.RequestOpponentList();
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.BossInvade)
        {
            // Routes by the boss model's prepare stage. With no team, a tip says whether the
            // player was kicked or the team dissolved, and the hall opens. In room or waiting, the
            // room reopens. Any other stage opens nothing.
            BossChallengeModel bossModel = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
            switch (bossModel.prepareStage)
            {
                case BossChallengeModel.PrepareStage.None:
                    {
                        string _strBossMsg = string.Empty;
                        if (bossModel.dissolveReason == BossChallengeModel.TeamDissolveReason.Kick)
                        {
                            _strBossMsg = GameMessage.GetLang("BossKickTeammateNotify");
                        }
                        else
                        {
                            _strBossMsg = GameMessage.GetLang("BossInvadeTeamDestroyNotify");
                        }
                        GameMessage.TipsMessage(_strBossMsg, 200, 1);

                        Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeHallWin", new BossChallengeHallBiz());
                        // Reset after the tip, so the same reason isn't shown again.
                        bossModel.dissolveReason = BossChallengeModel.TeamDissolveReason.None;
                    }
                    break;

                case BossChallengeModel.PrepareStage.InRoom:
                case BossChallengeModel.PrepareStage.FightWait:
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeRoomWin", new BossChallengeRoomBiz());
                    }
                    break;
            }
        }
        else if(mTeamEditBiz.mWinType == TeamEditType.Trial)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("TrialsSelectionWin");
            Singleton<UIWindowController>.Instance.OpenWindow("TrialsInfoWin");
        }
        else if(mTeamEditBiz.mWinType == TeamEditType.WorldBoss)
        {
            //返回时需要重新发起请求
            var model = Singleton<PersistentMgr>.Instance.GetInterface<WorldBossModel>();
            // World boss data is fetched again, and the window closes only when that request
            // succeeds.
            model.RequestWorldBossInfo(RequestWorldBossInfoCallBack);
        }
        else if(mTeamEditBiz.mWinType == TeamEditType.MeleeBattle)
        {
            //这里由于内部要多层判断的原因[比如页面入口有多个]，使用代理返回上一个页面+关闭当前页面
            if (mTeamEditBiz.OnBackAction != null)
            {
                // A stored back action is used once and cleared, so a later Back without one falls
                // back to the melee battle window.
                mTeamEditBiz.OnBackAction();
                mTeamEditBiz.OnBackAction = null;
                Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true);
            }
            else
            {
                TangledWarfareWinBiz.OpenTabgledWarfareWin(()=>Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true));
            }
        }
    }

    void RequestWorldBossInfoCallBack(bool _isOk)
    {
        // A failed request leaves the editor open.
        if(_isOk)
        {
            //关闭当前界面，放置出现上一次请求的数据
            Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true);
        }
    }

    private void BtnAuto_OnClick()
    {
        //世界boss才有自动编队
        if (mTeamEditBiz.mWinType != TeamEditType.WorldBoss)
        {
            return;
        }
        //后备队伍有被锁定，编队队伍已满，点击无效
        int lockindex = mTeamEditBiz.mBattleTeamBiz.SubstitutionList.IndexOf(0);
        // IndexOf(0) finds the first empty substitute slot, or -1 if none.
        // IsUnlockSubstitutionList's result for that index decides whether a full main team can
        // still take substitutes.
        var islock = mTeamEditBiz.mBattleTeamBiz.IsUnlockSubstitutionList(lockindex);
        // With the main team full and that check false, a tip reports no room and nothing changes.
        if (mTeamEditBiz.mBattleTeamBiz.HeroList.Count >= mTeamEditBiz.mBattleTeamBiz.MaxHeroCount && !islock)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("NoVacanciesInBattleTeam"), 200, 1);
            return;
        }
        //从高到低排序英雄列表
        List<int> heroList = HeroModule.BizHero.SortOriginalHeroList();
        // Heroes are taken in SortOriginalHeroList order. Inactive heroes and those already in the
        // team or the substitutes are skipped.
        for (int i = 0; i < heroList.Count; i++)
        {
            //如果该英雄存在未激活，或者队伍内已经携带该个英雄
            if (!HeroModule.BizHero.GetBoHeroInList(heroList[i]).actived.Value || mTeamEditBiz.mBattleTeamBiz.HeroList.Contains(heroList[i])
                || mTeamEditBiz.mBattleTeamBiz.SubstitutionList.Contains(heroList[i]))
            {
                continue;
            }
            //不符合战力从高到低添加英雄的条件时，跳出
            if (!(mTeamEditBiz.mBattleTeamBiz.HeroList.Count < mTeamEditBiz.mBattleTeamBiz.MaxHeroCount || mTeamEditBiz.mBattleTeamBiz.SubstitutionList.Contains(0)))
            {
                break;
            }
            //当可以上场的位置有空缺，为可上场位置添加英雄
            if (mTeamEditBiz.mBattleTeamBiz.HeroList.Count < mTeamEditBiz.mBattleTeamBiz.MaxHeroCount)
            {
                // Main slots fill first through SelectedHero; once HeroList reaches MaxHeroCount,
                // later heroes go to substitutes. E.g. with MaxHeroCount 3 and an empty team, the
                // first three eligible heroes join the team. The loop ends once the team is full
                // and no substitute is 0.
                mTeamEditBiz.SelectedHero(BizHero.GetBoHeroData(heroList[i]));
            }
            //当上阵位置没有空缺，后备位置的英雄未被锁定时，添加英雄
            else
            {
                // The check is redone for each hero, because each AddHero can fill the slot that
                // IndexOf(0) found.
                var boolisLock = mTeamEditBiz.mBattleTeamBiz.IsUnlockSubstitutionList(mTeamEditBiz.mBattleTeamBiz.SubstitutionList.IndexOf(0));
                if (boolisLock)
                {
                    mTeamEditBiz.mBattleTeamBiz.AddHero(heroList[i]);
                }
            }
        }
        // Both change events are raised once after the loop, and team power is recalculated. In
        // WorldBoss mode the first event runs InitWorldBossSubstitutionTeam.
        if (mTeamEditBiz.mBattleTeamBiz.OnSubstitutionListChangeHandler != null)
        {
            mTeamEditBiz.mBattleTeamBiz.OnSubstitutionListChangeHandler();
        }
        if (mTeamEditBiz.OnSubstitutionListChangeHandler != null)
        {
            mTeamEditBiz.OnSubstitutionListChangeHandler();
        }
        mTeamEditBiz.CalcTeamCombatPower();
    }

    /// <summary>
    /// 初始化后备队伍
    /// </summary>
    private void InitSubstitutionTeam()
    {
        // Slots past the end of SubstitutionList get hero id 0. E.g. a list of 2 with 5 slots
        // gives ids for slots 0 and 1 and 0 for slots 2 to 4. Team power is recalculated after
        // each slot.
        for (int i = 0; i < SubstitutionTeamArry.Length; i++)
        {
            int _heroid = 0;
            if (mTeamEditBiz.mBattleTeamBiz.SubstitutionList.Count > i)
            {
                _heroid = mTeamEditBiz.mBattleTeamBiz.SubstitutionList[i];
            }

            SubstitutionTeamArry[i].InitInfo(mTeamEditBiz, i, _heroid);
            mTeamEditBiz.CalcTeamCombatPower();
        }
    }

    /// <summary>
    /// 初始化世界boss后备队伍
    /// </summary>
    private void InitWorldBossSubstitutionTeam()
    {
        // Same fill over the seven world boss slots, with 0 for slots beyond the list.
        for (int i = 0; i < WorldBossSubstitutionTeamArry.Length; i++)
        {
            int _heroid = 0;
            if (mTeamEditBiz.mBattleTeamBiz.SubstitutionList.Count > i)
            {
                _heroid = mTeamEditBiz.mBattleTeamBiz.SubstitutionList[i];
            }

            WorldBossSubstitutionTeamArry[i].InitInfo(mTeamEditBiz, i, _heroid);
            mTeamEditBiz.CalcTeamCombatPower();
        }
    }

    /// <summary>
    /// The comparison puts entries with _heroID ahead of all others and treats every other pair as
    /// equal. List.Sort isn't stable, so the other heroes' order can change. The caller's list is
    /// sorted in place and also returned.
    /// </summary>
    private List<BoHeroInfoStruct> SortGuideHeroList(List<BoHeroInfoStruct> _heroList,int _heroID)
    {
        _heroList.Sort((id1, id2) =>
        {
            if (id1.id == _heroID && id2.id != _heroID)
            {
                return -1;
            }
            if (id2.id == _heroID && id1.id != _heroID)
            {
                return 1;
            }
            return 0;
        });
        return _heroList;
    }

    private void InitWindowInfo()
    {
        // Initializes one slot controller per entry of mHeroOrderList. More than three entries
        // would index past mGoTeamHeroModels.
        var heroOrder = mTeamEditBiz.mHeroOrderList;
        for (int i = 0; i < heroOrder.Count; ++i)
        {
            mGoTeamHeroModels[i].GetComponent<TeamEditHeroModelCtrl>().InitCtrl(mTeamEditBiz, i);
        }

        // Sets defaults first: class switcher, Start and title on; both substitute panels and Auto
        // off. The switch below turns on what each mode needs.
        goClassChange.SetActive(true);
        btnStart.gameObject.SetActive(true);
        txtName.gameObject.SetActive(true);
        goSubstitutionTeam.SetActive(false);
        goWorldBossTeam.SetActive(false);
        btnAuto.gameObject.SetActive(false);

        switch (mTeamEditBiz.mWinType)
        {
            // Modes with a substitute row draw it now and register the redraw for later list
            // changes. OnPreClose removes that handler.
            case TeamEditType.AsyncArena:
                txtName.text = GameMessage.GetLang("ArenaName");
                goSubstitutionTeam.SetActive(true);
                InitSubstitutionTeam();
                mTeamEditBiz.mBattleTeamBiz.OnSubstitutionListChangeHandler += InitSubstitutionTeam;
                break;
            case TeamEditType.Duelist:
                txtName.text = GameMessage.GetLang("$Win_DuelistMain_06");
                break;
            case TeamEditType.GlobalDungeon:
                txtName.text = "Global Dungeon";
                break;
            case TeamEditType.SynPVE:
            case TeamEditType.DefendAsyncArena:
                txtName.text = GameMessage.GetLang("ArenaName");
                goSubstitutionTeam.SetActive(true);
                InitSubstitutionTeam();
                mTeamEditBiz.mBattleTeamBiz.OnSubstitutionListChangeHandler += InitSubstitutionTeam;
                break;
            case TeamEditType.Dungeon:
                // The dungeon title joins the chapter id and the stage number within the chapter
                // with a dash, e.g. chapter 3 stage 5 gives 3-5.
                txtName.text = StringUtil.StringBuild(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.chapterId, "-",
                    Singleton<StageInfoMgr>.Instance.chanllengeData.Value.IDInChapter);
                break;
            case TeamEditType.Tower:
                txtName.text = GameMessage.GetLang("$Win_Main_09");
                goSubstitutionTeam.SetActive(true);
                InitSubstitutionTeam();
                mTeamEditBiz.mBattleTeamBiz.OnSubstitutionListChangeHandler += InitSubstitutionTeam;
                break;
            case TeamEditType.Trial:
                txtName.text = GameMessage.GetLang("Trial");
                break;
            case TeamEditType.BossInvade:
                txtName.text = GameMessage.GetLang("$Win_BossInvadeInfo_04");
                break;
            case TeamEditType.UGCMode:
                txtName.text = GameMessage.GetLang("$Win_Main_07");
                break;
            case TeamEditType.GuildWar5V5:
                txtName.text = GameMessage.GetLang("GuildWarSlotBack");
                break;
            case TeamEditType.WorldBoss:
                txtName.text = GameMessage.GetLang("$Win_Main_23");
                goWorldBossTeam.SetActive(true);
                btnAuto.gameObject.SetActive(true);
                InitWorldBossSubstitutionTeam();
                mTeamEditBiz.mBattleTeamBiz.OnSubstitutionListChangeHandler += InitWorldBossSubstitutionTeam;
                break;
            case TeamEditType.MeleeBattle:
                txtName.text = GameMessage.GetLang("SystemName_75");
                break;
            default:
                txtName.text = string.Empty;
                break;
        }

        // Sets Start and Save again from the dungeon type alone. OnAfterOpen sets them from the
        // window type, so for Tower, DefendAsyncArena and GuildWar5V5 the later call decides which
        // button shows.
        if (mTeamEditBiz.mDungeonType.Value == EDungeonType.BossInvade)
        {
            btnSave.gameObject.SetActive(true);
            btnStart.gameObject.SetActive(false);
        }
        else
        {
            btnSave.gameObject.SetActive(false);
            btnStart.gameObject.SetActive(true);
        }

        ChapterModel _chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        goLock0.SetActive(false);
        // The stage id checked for the slot 1 lock depends on whether the GuideAward guide step is
        // finished.
        int _chapterID = !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.GuideAward) ? 1003 : 1002;
        int _chapterID2 = RefGeneral.GetIntValue("LuckdrawDiamondPos", 0);
        // A slot lock shows only when its stage has no stars and the team has fewer heroes than
        // that slot needs. Slot 1 hides with 2 or more heroes, slot 2 with 3 or more.
        bool isLockBattleTeam1 = _chapterModel.GetChallengeStarData(_chapterID) <= 0 && mTeamEditBiz.mBattleTeamBiz.HeroList.Count < 2;
        goLock1.SetActive(isLockBattleTeam1);
        bool isLockBattleTeam2 = _chapterModel.GetChallengeStarData(_chapterID2) <= 0 && mTeamEditBiz.mBattleTeamBiz.HeroList.Count < 3;
        goLock2.SetActive(isLockBattleTeam2);

        // The hints name stages from unlockTeam1Location and unlockTeam2Location, which come from
        // other RefGeneral keys than the ids checked above.
        if (goLock1.activeSelf)
        {
            RefChallenge _refdata = RefChallenge.GetRefdata(unlockTeam1Location);
            txtLockTip1.text = GameMessage.GetLang("HeroSkillUnLockTip_01", GameMessage.GetLang(_refdata.name));
        }
        if (goLock2.activeSelf)
        {
            RefChallenge _refdata = RefChallenge.GetRefdata(unlockTeam2Location);
            txtLockTip2.text = GameMessage.GetLang("HeroSkillUnLockTip_01", GameMessage.GetLang(_refdata.name));
        }
    }

    private void OnTeamCombatPowerChange(int power)
    {
        // The label shows the pushed value. The color and gray test reads RequirePower against the
        // property's current Value.
        txtPower.text = power.ToString();

        var imageEffect = UGUITool.AddMissingComponent<ImageEffect>(btnStart);
        if (mTeamEditBiz.RequirePower > mTeamEditBiz.mMyTeamCombatPower.Value)
        {
            txtPowerLimit.color = Constant.CatColorRed;
            imageEffect.BeginGray();
        }
        else
        {
            txtPowerLimit.color = Constant.CatColorWhite;
            imageEffect.EndGray();
        }
    }


    #region 开始战斗
    private void BtnStart_OnClick()
    {
        //按钮新手引导出现过程中有可能会触发一下双击
        //防止出现触发该按钮两次的情况
        //关闭前屏蔽按钮为防双击
        UGUITool.IgnoreRaycast(btnStart.gameObject);
        // Looks up the attacker team for the DungeonMgr dungeon type, and StartAdventure checks
        // this team.
        battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker));
        // The DungeonMgr dungeon type picks the branch here, not mWinType. GuildWar5V5 and any
        // unlisted type send nothing.
        switch (Singleton<DungeonMgr>.Instance.EDungeonType)
        {
            case EDungeonType.LevelChallenge:

                if (Singleton<StageInfoMgr>.Instance.IsCanEnterStage())
                {
                    // When the stage cannot be entered nothing is sent; Start takes taps again
                    // after its guard against a double tap.
                    StartAdventure(EDungeonType.LevelChallenge, SetLevelChallengeTeamCallBack);
                }
                break;

            case EDungeonType.AsyncBattle:

                StartAdventure(EDungeonType.AsyncBattle, SetAsyncAttackTeamCallBack);
                // Team power is stored on tap, whether or not StartAdventure submits the team.
                var asyncArenaTeam = Singleton<PersistentMgr>.Instance.GetInterface<IAyncArenaTeam>();
                asyncArenaTeam.SetCurTeamPower(mTeamEditBiz.mMyTeamCombatPower.Value);
                break;

            case EDungeonType.Duelist:
                StartAdventure(EDungeonType.Duelist, SetDueListTeamCallBack);
                break;

            case EDungeonType.UGCMode:
                StartAdventure(EDungeonType.UGCMode, SetUGCModeTeamBack);
                break;

            case EDungeonType.Trial:
                StartAdventure(EDungeonType.Trial, SetTrailTeamCallBack);
                break;

            case EDungeonType.GlobalDungeon:
                StartAdventure(EDungeonType.GlobalDungeon, SetGlobalDungeonTeamCallBack);
                break;
            case EDungeonType.WorldBoss:
                StartAdventure(EDungeonType.WorldBoss, SetWorldBossTeamCallBack);
                break;
            case EDungeonType.MeleeBattle:
                // Melee battle uses its own start, which refuses any team that isn't full.
                StartAdventureForMeleeBattle(EDungeonType.MeleeBattle, SetMeleeBattleTeamCallBack);
                break;
            case EDungeonType.GuildWar5V5:
                break;
        }
    }

    private void BtnSave_OnClick()
    {
        // BossInvade saves at once with no hero count check. The other modes here need at least
        // one hero first.
        if (mTeamEditBiz.mDungeonType.Value == EDungeonType.BossInvade)
        {
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.BossInvade, EDungeonTeamType.Attacker, SaveBattleTeamCallBack);
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.DefendAsyncArena)
        {
            // Defense checks and saves the defender-side team instead of the attacker.
            battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Defender));
            if (battleTeamBiz.HeroList.Count <= 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("PleaseSelectAHeroToCombat"), 200, 1);
                return;
            }
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(mTeamEditBiz.mDungeonType.Value, EDungeonTeamType.Defender, SetAsyncBattleDefenseTeamCallBack);
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.Tower)
        {
            if (mTeamEditBiz.mBattleTeamBiz.HeroList.Count <= 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("PleaseSelectAHeroToCombat"), 200, 1);
                return;
            }
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.Tower, EDungeonTeamType.Attacker, SaveTowerAttacker);
        }
        else if(mTeamEditBiz.mWinType == TeamEditType.GuildWar5V5)
        {
            // Guild war Save reuses StartAdventure, so it gets the empty and not-full checks and
            // sets isStart.
            battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.GuildWar5V5, EDungeonTeamType.Attacker));

            StartAdventure(EDungeonType.GuildWar5V5, SetGuildWar5V5TeamCallBack);
        }
    }

    void SaveTowerAttacker(bool _isok)
    {
        if(_isok)
        {
            // After a successful save the tower window opens, and this one closes only if that
            // open reports success. A failed save does nothing.
            TowerBiz.OpenTowerWin((_ok) =>
            {
                if (_ok) 
                    Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            });
        }
    }

    private void SaveBattleTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            // Closes the editor, then opens the boss window for the current prepare stage, with
            // the same routing as BossInvade Back.
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);

            BossChallengeModel bossModel = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
            switch (bossModel.prepareStage)
            {
                case BossChallengeModel.PrepareStage.None:
                    {
                        string _strBossMsg = string.Empty;
                        if (bossModel.dissolveReason == BossChallengeModel.TeamDissolveReason.Kick)
                        {
                            _strBossMsg = GameMessage.GetLang("BossKickTeammateNotify");
                        }
                        else
                        {
                            _strBossMsg = GameMessage.GetLang("BossInvadeTeamDestroyNotify");
                        }
                        GameMessage.TipsMessage(_strBossMsg, 200, 1);

                        Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeHallWin", new BossChallengeHallBiz());
                        bossModel.dissolveReason = BossChallengeModel.TeamDissolveReason.None;
                    }
                    break;

                case BossChallengeModel.PrepareStage.InRoom:
                case BossChallengeModel.PrepareStage.FightWait:
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeRoomWin", new BossChallengeRoomBiz());
                    }
                    break;
            }
        }
        else
        {
            // Failure only logs, and the window stays open.
            CatDebugger.Log("Failed to save BattleTeam!");
        }
        
    }

    private void StartAdventure(EDungeonType _type, System.Action<bool> _setTeamCallBack)
    {
        // An empty team gets a tip. A team smaller than the lesser of MaxHeroCount and the owned
        // hero count asks for confirmation; otherwise the team is submitted at once. E.g. max 3, 5
        // owned, 2 picked asks; max 3, 2 owned, 2 picked submits.
        if (battleTeamBiz.HeroList.Count <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseSelectAHeroToCombat"), 200, 1);
        }
        else if(battleTeamBiz.HeroList.Count < Mathf.Min(battleTeamBiz.MaxHeroCount, Singleton<BattleTeamMgr>.Instance.AllHeroList.Count))
        {
            GameMessage.ConfirmCancelBox(RefLanguage.GetLanguage("TeamNotFullTips").Content, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), ()=> { }, () =>
            {
                // isStart is set only on confirm; cancel leaves the window usable, and Start takes
                // taps again after its guard against a double tap.
                isStart = true;
                mTeamEditBiz.BlockOperation();
                Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(_type, EDungeonTeamType.Attacker, _setTeamCallBack);
            });
        }
        else
        {
            // Sets isStart and blocks editing before the asynchronous save, so Back and editing
            // wait for the callback.
            isStart = true;
            mTeamEditBiz.BlockOperation();
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(_type, EDungeonTeamType.Attacker, _setTeamCallBack);
        }
    }

    /// <summary>
    /// 战歌竞技场开始战斗
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_setTeamCallBack"></param>
    private void StartAdventureForMeleeBattle(EDungeonType _type, System.Action<bool> _setTeamCallBack)
    {
        // Unlike StartAdventure, any gap in the team is refused with a tip, with no option to
        // confirm.
        if (battleTeamBiz.HeroList.Count < battleTeamBiz.MaxHeroCount)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("MeleeBattleTeamNotFullTips").Content, 200, 1);
            return;
        }
        mTeamEditBiz.BlockOperation();
        Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.MeleeBattle, EDungeonTeamType.Attacker, _setTeamCallBack);
    }

    private void SetLevelChallengeTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            // On success, sends the stage pass request with the saved attacker heroes and leaves
            // isStart set. Only failure clears it, so Back works again.
            List<int> heroList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).HeroList;
            Singleton<StageInfoMgr>.Instance.SenPassFight(Singleton<StageInfoMgr>.Instance.StageID, heroList);
        }
        else
        {
            isStart = false;
        }
    }

    private void SetAsyncBattleDefenseTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            IAsyncArenaData asyncData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            asyncData.RequestOpponentList();
        }
        // Cleared whether or not the save worked, as in the other mode callbacks below.
        isStart = false;
    }

    private void SetAsyncAttackTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            IAsyncBattleHeroData asyncData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
            asyncData.RequestChallengerInformation();
        }
        isStart = false;
    }

    private void SetUGCModeTeamBack(bool _ok)
    {
        // Cleared before loading. Test mode loads the dungeon directly. Attack mode first asks the
        // server to attack a base or resource island by the island's type, and loads only if that
        // request succeeds. Without island info nothing loads.
        isStart = false;
        if (_ok)
        {
            //载入场景
            if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.Test)
            {
                CatDebugger.Log("队伍编辑界面 => 试玩");
                DungeonStage.LoadDungeon((int)EDungeonType.UGCMode);
            }
            else
            {
                var ugcWarModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
                var worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
                WorldMapModel.UGCIsland ugcIslandInfo;
                if (worldMapModel.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out ugcIslandInfo))
                {
                    if(ugcIslandInfo.islandType == WorldMapModel.IslandType.UgcBaseIsland)
                    {
                        //基地
                        ugcWarModel.RequestAttackBaseIsland(UGCModuleDungeon.currentAttackBaseId, (ok) =>
                        {
                            if (ok)
                            {
                                DungeonStage.LoadDungeon((int) EDungeonType.UGCMode);
                            }
                        });
                    }
                    else
                    {
                        //资源岛
                        ugcWarModel.RequestAttackResIsland(UGCModuleDungeon.currentAttackBaseId, (ok) =>
                        {
                            if (ok)
                            {
                                DungeonStage.LoadDungeon((int)EDungeonType.UGCMode);
                            }
                        });
                    }
                }
            }
        }
    }

    void SetDueListTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            var duelistModel = Singleton<PersistentMgr>.Instance.GetInterface<IDuelistModel>();
            duelistModel.JoinFightQueue();
        }
        isStart = false;
    }

    void SetGlobalDungeonTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            var globalDungeonModel = Singleton<PersistentMgr>.Instance.GetInterface<IGlobalDungeonModel>();
            globalDungeonModel.JoinFightQueue();
        }
        isStart = false;
    }

    void SetGuildWar5V5TeamCallBack(bool _ok)
    {
        if(_ok)
        {
            var model = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
            // Reports the save to the guild model, then replaces the editor with the slot window.
            model.SaveHerosTeamCallBack(true);
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName, true);
            var newGuildCompetitionCandidateBiz = new GuildCompetitionCandidateBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildWarSlotNewWin", newGuildCompetitionCandidateBiz);
        }
        isStart = false;
    }

    void SetTowerTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            var towerBiz = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
            // The tower id is cast to byte, so it must fit in 0 to 255.
            towerBiz.TowerBeginFight((byte)TowerBiz.CurrentTowerId);
        }
        isStart = false;
    }

    void SetTrailTeamCallBack(bool _ok)
    {
        if(_ok)
        {
            var trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
            trialModel.RequestTrialBeginFight();
        }
        isStart = false;
    }

    void SetWorldBossTeamCallBack(bool _ok)
    {
        if(_ok)
        {
            var worldBossModel = Singleton<PersistentMgr>.Instance.GetInterface<IWorldBossModel>();
            worldBossModel.JoinFightQueue();
        }
        isStart = false;
    }

    /// <summary>
    /// 设置战歌竞技场阵容回调
    /// </summary>
    /// <param name="_ok"></param>
    void SetMeleeBattleTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            var meleeBattleModel = Singleton<PersistentMgr>.Instance.GetInterface<IMeleeBattleModel>();
            // The match window opens from the reply callback of JoinFightQueue. isStart is cleared
            // below without waiting for that reply.
            meleeBattleModel.JoinFightQueue((_protoSend, _protoRecv) =>
            {
                CatDebugger.Log("SetMeleeBattleTeamCallBack() => 成功加入FightQueue,等待匹配......");
                Singleton<UIWindowController>.Instance.OpenWindowSync("MeleeBattleMatchWin", mTeamEditBiz);
            });
        }
        isStart = false;
    }

    #endregion

    #region 重连

    /// <summary>
    /// 继续对战失败的回调
    /// </summary>
    private void OnSessionRebulit()
    {
        // Clears isStart in every mode. Only AsyncArena goes on to rebuild its arena screens.
        isStart = false;
        if (mTeamEditBiz == null || mTeamEditBiz.mWinType != TeamEditType.AsyncArena)
        {
            return;
        }
        // Replaces the editor with the arena window, opening ArenaBgWin only if it isn't already
        // open. The dungeon type is set to AsyncBattle before the arena biz is built.
        Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true);
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened("ArenaBgWin"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("ArenaBgWin");
        }

        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.AsyncBattle;
        IAsyncArenaData asyncData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        ICurrencyData currencyData = Singleton<CurrencyMgr>.Instance.Data;
        ICharacterCombatPower player = Singleton<CharacterMgr>.Instance;
        AsyncArenaPvpBiz asyncArenaPvpBiz = new AsyncArenaPvpBiz(asyncData, currencyData, player);
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaWin",asyncArenaPvpBiz);
    }

    #endregion

    public bool OnEscapeClick()
    {
        // Escape acts as Back only while the window is fully open, and returns true to report the
        // key handled.
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        else
            return false;
    }
}

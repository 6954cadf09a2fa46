/*
 * Runs the new-character screen. The three hero buttons change the selected hero, fill the info
 * panel from reference data, turn the stage camera pivot by 120 degrees in a coroutine and swap
 * the FMOD show sound. The random-name button fills the name field from the server's reply, and
 * Confirm checks the name locally before it sends a create-role request. OnPreOpen must run before
 * any handler, because it fetches the CreateRoleStage that the other methods use. Listeners are
 * attached in OnAfterOpen and removed in OnPreClose. A successful create plays a selection
 * animation, waits four seconds and then enters the world.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using NetClient;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using LuaFramework;

public class NoviceChargenWin : UIBaseWindow
{
    #region Private Vars

    #region Vars
    private GameObject BlankGraphic;
    private Image Img_TypeIcon;
    private Text Txt_Name;
    private Text Txt_Info0;
    private Text Txt_Info1;
    private Text Txt_Introduce;
    private Button Btn_Confirm;
    private Image Img_Selected1;
    private Image Img_Selected2;
    private Image Img_Selected3;


    private Button Btn_Hero_1;
    private Button Btn_Hero_2;
    private Button Btn_Hero_3;

    private Button Btn_Random;
    private Button Btn_Back;
    private InputField Ipf_Account;
    #endregion
    /// <summary>
    /// Added to BlankGraphic in OnInitGUI; its drag and click handler lists are filled in
    /// OnAfterOpen and emptied in OnPreClose.
    /// </summary>
    private CPDHandler cpdHandler;
    /// <summary>
    /// True only while Co_MovingCamera runs. The hero buttons and OnClick return early while it is
    /// set, so a second rotation cannot start partway through a turn.
    /// </summary>
    private bool isMovingCamera = false;
    #endregion
    #region Public Callback
    #region Life Cycle
    /// <summary>
    /// Fetched with `as` in OnPreOpen, so it is null when the current dungeon stage is not a
    /// CreateRoleStage.
    /// </summary>
    CreateRoleStage stage;
    /// <summary>
    /// The show sound of the hero now playing. Each hero switch fades it out before it creates the
    /// next one, so two show sounds never overlap.
    /// </summary>
    FMOD.Studio.EventInstance show_event;
    /// <summary>
    /// The name-length bounds are read from the language string-length table and compared with
    /// Ipf_Account.text.Length in Btn_Confirm_OnClick.
    /// </summary>
    int nameLimitMax;
    int nameLimitMin;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        nameLimitMax = RefLanguageStringLength.GetStringLength("NameBitLmit");
        nameLimitMin = RefLanguageStringLength.GetStringLength("NameBitLmit_1");
        BlankGraphic = transform.FindChild("Go_NoviceChargen/BlankGraphic").gameObject;

        Img_TypeIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_NoviceChargen/Go_HeroAttribute/Go_HeroInfo/Go_Type/Img_TypeIcon");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_NoviceChargen/Go_HeroAttribute/Go_HeroInfo/Go_Name/Txt_Name");
        Txt_Info0 = UGUITool.GetChildControl<Text>(gameObject, "Go_NoviceChargen/Go_HeroAttribute/Go_HeroInfo/Go_Name/Go_TypeInfo/Txt_Info0");
        Txt_Info1 = UGUITool.GetChildControl<Text>(gameObject, "Go_NoviceChargen/Go_HeroAttribute/Go_HeroInfo/Go_Name/Go_TypeInfo/Txt_Info1");
        Txt_Introduce = UGUITool.GetChildControl<Text>(gameObject, "Go_NoviceChargen/Go_HeroAttribute/Go_HeroInfo/Go_Introduce/Txt_Introduce");
        Btn_Confirm = UGUITool.GetChildControl<Button>(gameObject, "Go_NoviceChargen/Btn_Confirm");

        Img_Selected1 = UGUITool.GetChildControl<Image>(gameObject, "Go_NoviceChargen/Go_HeroIcon/Go_Hero_01/Img_Selected");
        Img_Selected2 = UGUITool.GetChildControl<Image>(gameObject, "Go_NoviceChargen/Go_HeroIcon/Go_Hero_02/Img_Selected");
        Img_Selected3 = UGUITool.GetChildControl<Image>(gameObject, "Go_NoviceChargen/Go_HeroIcon/Go_Hero_03/Img_Selected");

        Btn_Hero_1 = UGUITool.GetChildControl<Button>(gameObject, "Go_NoviceChargen/Go_HeroIcon/Go_Hero_01");
        Btn_Hero_2 = UGUITool.GetChildControl<Button>(gameObject, "Go_NoviceChargen/Go_HeroIcon/Go_Hero_02");
        Btn_Hero_3 = UGUITool.GetChildControl<Button>(gameObject, "Go_NoviceChargen/Go_HeroIcon/Go_Hero_03");

        Btn_Random = UGUITool.GetChildControl<Button>(gameObject, "Go_NoviceChargen/Go_PlayerName/Btn_Random");
        Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_NoviceChargen/Btn_Back");
        Ipf_Account = UGUITool.GetChildControl<InputField>(gameObject, "Go_NoviceChargen/Go_PlayerName/Ipf_Account");

        cpdHandler = UGUITool.AddMissingComponent<CPDHandler>(BlankGraphic);

        // Sends one string: the literal 9, then the account id, server id and server name, joined
        // by ";_;_;".
        Singleton<ThirdPlatformManager>.Instance.statisticalInterface(9 + ";_;_;" + ThirdPlatformConfig.AccountID + ";_;_;" + ThirdPlatformConfig.ServerID + ";_;_;" + ThirdPlatformConfig.ServerName);
        ThirdPlatformConfig.isCreatePlayerSuccess = true;

        // The random-name button is shown only when the configured language type matches the
        // language currently selected.
        if (Config.GetConfig().LanguageType == LanguageSelectedWin.currentLanguageType)
        {
            Btn_Random.gameObject.SetActive(true);
        }
        else
        {
            Btn_Random.gameObject.SetActive(false);
        }

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as CreateRoleStage;
        // Every open starts on the first button and hero 111, whatever was chosen before.
        // oldHeroId keeps its earlier value.
        Img_Selected1.gameObject.SetActive(true);
        Img_Selected2.gameObject.SetActive(false);
        Img_Selected3.gameObject.SetActive(false);
        curHeroId = 111;
        SetHeroInfo(curHeroId);
        // 播放角色出场动画
        stage.PlayActorAnimator(curHeroId, "Victory");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // These listeners are paired with RemoveAllListeners in OnPreClose. Without that removal,
        // a reopened window would add each handler again, and each click would then run the
        // handler twice.
        Btn_Confirm.onClick.AddListener(Btn_Confirm_OnClick);
        Btn_Hero_1.onClick.AddListener(Btn_Hero_1_OnClick);
        Btn_Hero_2.onClick.AddListener(Btn_Hero_2_OnClick);
        Btn_Hero_3.onClick.AddListener(Btn_Hero_3_OnClick);
        Btn_Random.onClick.AddListener(Btn_Random_OnClick);
        Btn_Back.onClick.AddListener(Btn_BackOnClick);

        cpdHandler.PointBeginDragHandler.Add(OnBeginDrag);
        cpdHandler.PointEndDragHandler.Add(OnEndDrag);
        cpdHandler.PointClickHandler.Add(OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Confirm.onClick.RemoveAllListeners();
        Btn_Hero_1.onClick.RemoveAllListeners();
        Btn_Hero_2.onClick.RemoveAllListeners();
        Btn_Hero_3.onClick.RemoveAllListeners();
        Btn_Random.onClick.RemoveAllListeners();
        Btn_Back.onClick.RemoveAllListeners();

        // Removes the same method groups that OnAfterOpen added, so a later open starts with no
        // stale callbacks.
        cpdHandler.PointBeginDragHandler.Del(OnBeginDrag);
        cpdHandler.PointEndDragHandler.Del(OnEndDrag);
        cpdHandler.PointClickHandler.Del(OnClick);
    }
    #endregion
    #region Touch Function
    /// <summary>
    /// Screen position saved when a drag starts, later compared in OnEndDrag.
    /// </summary>
    Vector2 BeginDragPostion;

    /// <summary>
    /// Minimum horizontal travel, in screen pixels, before a drag counts as a swipe in either
    /// direction.
    /// </summary>
    float dragTolerance = 50;

    /// <summary>
    /// Smooth time in seconds passed to Mathf.SmoothDamp; a smaller value makes the camera turn
    /// faster.
    /// </summary>
    float moveCameraDamping = 0.2f;

    public void OnBeginDrag(PointerEventData eventData)
    {
        BeginDragPostion = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        //当x轴位置有差距时
        if (eventData.position.x - BeginDragPostion.x > dragTolerance)
        {
        }
        else if (eventData.position.x - BeginDragPostion.x < -dragTolerance)
        {
        }
    }

    /// <summary>
    /// Current interpolated pivot yaw during a rotation. curRotYVel is the velocity that SmoothDamp
    /// carries between frames through its ref parameter.
    /// </summary>
    float newRotY;
    float curRotYVel;

    /// <summary>
    /// Ignored while the camera is turning; otherwise it replays the current hero's Victory
    /// animation.
    /// </summary>
    public void OnClick(PointerEventData eventData)
    {
        if (isMovingCamera)
        {
            return;
        }
        // 播放角色待机动画
        stage.PlayActorAnimator(curHeroId, "Victory");
    }
    #endregion
    #region Logic Function
    /// <summary>
    /// 返回登陆界面
    /// </summary>
    void Btn_BackOnClick()
    {
        // Switches back to title music and sets the flag before ReLogin.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic("event:/music/title", true, 0);
        Singleton<LoginMgr>.Instance.IsBackfromNovice = true;
        SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
    }
    /// <summary>
    /// 随机名字
    /// </summary>
    void Btn_Random_OnClick()
    {
        UGUITool.IgnoreRaycast(Btn_Random.gameObject, 0.5f);
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70017);
        // The sex comes from CharacterMgr and is cast to byte. The server reply goes to
        // OnRecv_AllocplayerRoleName.
        Send_AllocplayerRoleName((byte)Singleton<CharacterMgr>.Instance.Sex.Value, OnRecv_AllocplayerRoleName);

    }

    /// <summary>
    /// Returns early during a rotation or when hero 111 is already selected, so tapping the same
    /// hero again sends no step, moves no camera and restarts no sound. oldHeroId is saved before
    /// curHeroId changes because Co_MovingCamera compares the two to pick a turn direction.
    /// </summary>
    void Btn_Hero_1_OnClick()
    {
        if(isMovingCamera || curHeroId == 111)
        {
            return;
        }

        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70015);

        Img_Selected1.gameObject.SetActive(true);
        Img_Selected2.gameObject.SetActive(false);
        Img_Selected3.gameObject.SetActive(false);
        oldHeroId = curHeroId;
        curHeroId = 111;
        SetHeroInfo(curHeroId);
        //这个协程是用来做摄像机转动动画的
        StartCoroutine("Co_MovingCamera");
        //播放英雄切换出现的音乐
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic("event:/music/chooseHero@@transition@@0",true,0);
        // Fades out the previous show sound before the handle is replaced.
        if (show_event != null)
        {
            show_event.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
        show_event = FMODUnity.RuntimeManager.CreateInstance("event:/111/111_noviceShow");
        if (show_event != null)
        {
            show_event.start();
        }
    }
    /// <summary>
    /// Same flow as the first hero button, plus a button one-shot. It passes 1 as PlayMusic's last
    /// argument, where the first button passes 0 and the third passes 2.
    /// </summary>
    void Btn_Hero_2_OnClick()
    {
        if (isMovingCamera || curHeroId == 120)
        {
            return;
        }

        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70015);

        Img_Selected1.gameObject.SetActive(false);
        Img_Selected2.gameObject.SetActive(true);
        Img_Selected3.gameObject.SetActive(false);
        oldHeroId = curHeroId;
        curHeroId = 120;
        SetHeroInfo(curHeroId);
        StartCoroutine("Co_MovingCamera");
        FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_novice_rock", Vector3.zero);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic("event:/music/chooseHero@@transition@@0", true, 1);
        if (show_event != null)
        {
            show_event.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
        show_event = FMODUnity.RuntimeManager.CreateInstance("event:/120/120_noviceShow");
        if (show_event != null)
        {
            show_event.start();
        }
    }
    /// <summary>
    /// Same flow for hero 129, with its own one-shot and 2 as PlayMusic's last argument.
    /// </summary>
    void Btn_Hero_3_OnClick()
    {
        if (isMovingCamera || curHeroId == 129)
        {
            return;
        }

        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70015);

        Img_Selected1.gameObject.SetActive(false);
        Img_Selected2.gameObject.SetActive(false);
        Img_Selected3.gameObject.SetActive(true);
        oldHeroId = curHeroId;
        curHeroId = 129;
        SetHeroInfo(curHeroId);

        StartCoroutine("Co_MovingCamera");
        FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_novice_taiko", Vector3.zero);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic("event:/music/chooseHero@@transition@@0", true, 2);

        if (show_event != null)
        {
            show_event.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
        show_event = FMODUnity.RuntimeManager.CreateInstance("event:/129/129_noviceShow");
        if (show_event != null)
        {
            show_event.start();
        }
    }
    /// <summary>
    /// 移动摄像机协程
    /// </summary>
    IEnumerator Co_MovingCamera()
    {
        // Set before any yield so that clicks arriving during the turn are already blocked.
        isMovingCamera = true;
        
        float targetRotY = 0f;
        // && binds tighter than ||, so this reads as three ordered pairs: 111→120, 120→129 and
        // 129→111. Those pairs add 120 degrees, and every other pair subtracts it. Example: with
        // the pivot at 0, a switch from 111 to 120 targets 120, and switching back from 120 to 111
        // targets 120 − 120 = 0.
        if (oldHeroId == 111 && curHeroId == 120 || oldHeroId == 120 && curHeroId == 129 || oldHeroId == 129 && curHeroId == 111)
        {
            targetRotY = stage.GetCameraPivotRotY() + 120f;
        }
        else
        {
            targetRotY = stage.GetCameraPivotRotY() - 120f;
        }
        
        // Interpolation starts from the pivot's current yaw.
        newRotY = stage.GetCameraPivotRotY();
        if (stage != null)
        {
            // 播放角色待机动画
            stage.PlayActorAnimator(curHeroId, "View");
            // Each frame, SmoothDamp moves newRotY toward the target and the stage pivot is set to
            // that value. The loop ends once the gap is below 0.01 degrees.
            while (Mathf.Abs(targetRotY - newRotY) >= 0.01f)
            {
                newRotY = Mathf.SmoothDamp(newRotY, targetRotY, ref curRotYVel, moveCameraDamping);
                stage.SetCameraPivotRotY(newRotY);
                yield return null;
            }
        }
        // Cleared only after the loop, which re-enables the hero buttons and clicks.
        isMovingCamera = false;
    }
    /// <summary>
    /// Looks up the hero's intro row. If no row exists, it returns before changing any text or the
    /// directional light.
    /// </summary>
    void SetHeroInfo(int _heroId)
    {
        RefheroIntro refheroIntro = RefheroIntro.GetRefData(_heroId);
        if (refheroIntro == null)
        {
            return;
        }
        // The reference fields hold language keys, which GetLang turns into display text.
        Txt_Name.text = GameMessage.GetLang(refheroIntro.NameDes);
        RefIcon.SetSprite(Img_TypeIcon, refheroIntro.heroClassIcon);
        Txt_Info0.text = GameMessage.GetLang(refheroIntro.actorRange);
        Txt_Info1.text = GameMessage.GetLang(refheroIntro.heroClass);
        Txt_Introduce.text = GameMessage.GetLang(refheroIntro.heroDes);

        stage.ChangeDirectionalLight(_heroId);
    }
    //===========================================
    // 随机创建角色姓名
    //===========================================
    public static void Send_AllocplayerRoleName(byte _sex, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Static and uses no window state. It builds the request from the sex and the fixed
        // arguments and sends it through LogicSession with the given reply handler.
        AllocPlayerRoleName proto = new AllocPlayerRoleName();
        proto._sex = _sex;

        ProtoSend protoSend = new ProtoSend(OutCodes.AllocPlayerRoleName
                                , MessageType.Request
                                , 109
                                , proto, true);

        LogicSession.Instance.InteralSend(protoSend, _handler);
    }
    /// <summary>
    /// On success, the server's name goes into the input field and a step is reported. OpNg only
    /// reports a step. Any other InCode falls through the switch with no effect.
    /// </summary>
    void OnRecv_AllocplayerRoleName(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.AllocPlayerRoleNameOk:
                AllocPlayerRoleNameOk proto_OK = new AllocPlayerRoleNameOk();
                _protoRecv.UnPack(proto_OK);
                Ipf_Account.text = proto_OK._name;
                UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70018);
                break;
            case InCodes.OpNg:
                UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70019);
                break;
        }
    }

    /// <summary>
    /// Checks run in a fixed order: maximum length, minimum length, placeholder text, blocked
    /// words, invalid characters, then spaces. The first check that fails shows a tip and returns.
    /// Example: if nameLimitMax were 12, a 13-character name gets InputWordsTips formatted with 12.
    /// </summary>
    void Btn_Confirm_OnClick()
    {
        UGUITool.IgnoreRaycast(Btn_Confirm.gameObject, 0.5f);
        if (Ipf_Account.text.Length > nameLimitMax)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("InputWordsTips"), nameLimitMax), 200, 1);
            return;
        }
        else if (Ipf_Account.text.Length < nameLimitMin)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("InputWordsTips_1"), nameLimitMin), 200, 1);
            return;
        }
        // A name equal to this language string is rejected, whether it was typed or left
        // unchanged.
        if (Ipf_Account.text == GameMessage.GetLang("$Win_CharacterInfo_09"))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("InputNameTips"), 200, 1);
            return;
        }
        else if (StringUtil.IsInBlockedWords(Ipf_Account.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BlockWordTip"), 200, 1);
            return;
        }
        else if (StringUtil.IsInvalidCharacter(Ipf_Account.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("IncorrectCharacter"), 200, 1);
            return;
        }
        else if(RefFunctionOpen.IsFunctionOpen(69))
        {
            if(Ipf_Account.text.Contains(" "))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("NameNoBlank"), 200, 1);
                return;
            }
        }
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70020);
        // Copied into a static so the chosen hero stays available after this window closes.
        selectHeroId = curHeroId;
        LogicSession.Instance.Send_CreatePlayerRole(11, 1, Ipf_Account.text, (ushort)curHeroId, OnResp_CreatePlayerRole);
    }
    /// <summary>
    /// A brief-info reply means the role was created and starts the success coroutine. A duplicate
    /// name shows a tip, and OpNg logs an error; each of these reports its own step. Other InCodes
    /// are ignored.
    /// </summary>
    void OnResp_CreatePlayerRole(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.PlayerRoleBriefInfo:
                PlayerRoleBriefInfo proto_Brief = new PlayerRoleBriefInfo();
                _protoRecv.UnPack(proto_Brief);
                StartCoroutine("Co_CreatePlayerRoleSuccess");
                UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70021);
                
                break;
            case InCodes.NameAlreadyExists:
                GameMessage.TipsMessage(GameMessage.GetLang("PlayerNameExist"), 200, 1);
                UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70023);
                break;
            case InCodes.OpNg:
                CatDebugger.LogError("创建角色错误");
                UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70022);
                break;
        }
    }

    /// <summary>
    /// Static, so it is shared across instances. OnPreOpen replaces the 110 initial value with 111.
    /// </summary>
    public static int curHeroId = 110;

    /// <summary>
    /// Instance field that the hero buttons set and Co_MovingCamera reads.
    /// </summary>
    int oldHeroId = 110;

    public static int selectHeroId;

    /// <summary>
    /// 播放表现并且进入游戏
    /// </summary>
    IEnumerator Co_CreatePlayerRoleSuccess()
    {
        // Plays the Select animation, then the chosen hero's one-shot. Ids other than 111, 120 and
        // 129 play no sound.
        stage.PlayActorAnimator(curHeroId, "Select");
        switch (curHeroId)
        {
            case 111:
                FMODBankManager.GetInstances().PlayOneShot("event:/111/111_noviceSelected",Vector3.zero);
                break;
            case 120:
                FMODBankManager.GetInstances().PlayOneShot("event:/120/120_noviceSelected", Vector3.zero);
                break;
            case 129:
                FMODBankManager.GetInstances().PlayOneShot("event:/129/129_noviceSelected", Vector3.zero);
                break;
        }
        
        // The four-second wait lets the selection animation and sound play before stage audio is
        // released and the world is entered.
        yield return new WaitForSeconds(4f);
        stage.ReleaseFmode();
        // The dungeon type is reset to None before EnterWorld.
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.None;
        LogicSession.Instance.EnterWorld();
    }
    #endregion
    #endregion
    #region Private Callback
    #region Life Cycle

    #endregion
    #endregion
}

/*
 * Plays a story dialogue as a full-screen window: two portraits, a left one and a right one, and a
 * chat box whose text is typed out one line at a time. Rows come from `Biz.ChapterList` and are
 * read in order. `FirstEnter` shows the first speaker(s). Each `DialogueComplete` message then
 * arms a timer in `Update`, and `DelayNext` moves on to the next row. After the last row,
 * `ReplyInfo` fades everything out and closes the window. `LeftData`, `RightData` and
 * `CurStrotyInfoData` hold the shared per-side state that `ShowActor`, `CreateActor` and
 * `SortDialogBox` read and write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Caches the parts of one dialog bubble object so callers do not have to look them up each time.
/// </summary>
public struct DialogData
{
    public GameObject ActorDialogMeg;
    public TypewriterEffect Typewriter;
    public RectTransform RectDialog;
    public Text Txt_Dialog;
    public Text Txt_ActorName;
    public bool Isuse;
    public Image Img_Bg;
    public int LeftorRight;

    public DialogData(GameObject _ActorDialogMeg)
    {
        ActorDialogMeg = _ActorDialogMeg;
        // `Typewriter`, `RectDialog` and `Txt_Dialog` all come from the same `Txt_Dialog` child,
        // so that child must carry both a `TypewriterEffect` and a `Text`.
        Typewriter = ActorDialogMeg.transform.Find("Txt_Dialog").GetComponent<TypewriterEffect>();
        RectDialog = Typewriter.GetComponent<RectTransform>();
        Txt_Dialog = Typewriter.GetComponent<Text>();
        Txt_ActorName = UGUITool.GetChildControl<Text>(ActorDialogMeg, "Go_ActorName/Txt_ActorName");
        Img_Bg = UGUITool.GetChildControl<Image>(ActorDialogMeg, "Img_Bg");
        Isuse = false;
        LeftorRight = 0;
    }
}
/// <summary>
/// Per-portrait state. Each instance gets its own new `AnimatorOverrideController`, so two
/// instances never share override clips.
/// </summary>
public class StrotyInfoData
{
    public RefActor ActorData;
    public Actor HeroActor;
    public Animator HeroAnimator;
    public string DefaultClip;
    public AnimatorOverrideController overrideController;
    public float AimVale;
    public RefStoryMode RefInfo;
    public StrotyInfoData()
    {
        HeroActor = null;
        HeroAnimator = null;
        ActorData = null;
        overrideController = new AnimatorOverrideController();
        DefaultClip = null;
        AimVale = 0;
    }
}

/// <summary>
/// Handles a pointer click (to speed up or advance) and the escape key (same as the back button) on
/// top of the base window lifecycle.
/// </summary>
public class StoryModeNewWin : UIBaseWindow, IPointerClickHandler,IEscapeClickHandler
{
    /// <summary>
    /// Anchor for left-side portraits (`PosLeftorRight == 0`). `goCharacterPoint1` holds the
    /// right-side ones.
    /// </summary>
    private GameObject goCharacterPoint0;
    private GameObject goCharacterPoint1;

    private GameObject goNameRight; //人物名背景，右（默认不显示）
    private Text txtNameRight;//右边人物名字
    private GameObject goNameLeft;//人物名背景，
    private Text txtNameLeft;//左边人物名字
    private GameObject goChat;//聊天框
    private Animator GoChatAni;
    private GameObject btnFastForward; //快进一个聊天按钮
    private Button btnBack;//返回按钮
    string CharacterString = "StoryHeroImg";
    private bool isSkipByPlot = false;
    private bool isNewActor;
    /// <summary>
    /// Added to the speaking portrait's base scale so it stands out. Z is left unchanged.
    /// </summary>
    private Vector3 ScaleOffSet = new Vector3(0.2f, 0.2f, 0);
    StoryWinBiz Biz;
    /// <summary>
    /// Story rows in `Biz.ChapterList` order. `index` is the position of the row now on screen.
    /// </summary>
    List<RefStoryMode> StorySataList = new List<RefStoryMode>();
    private GameObject Go_WinMask; //遮罩
    private Animator Go_WinMaskAni;
    int index;
    NewStrotyInfoData LeftData;
    NewStrotyInfoData RightData;
    /// <summary>
    /// Points at either `LeftData` or `RightData`, whichever side is speaking. `DelayCutActor` and
    /// `DelayFirst` act on it.
    /// </summary>
    NewStrotyInfoData CurStrotyInfoData;

    TypewriterEffect Typewriter;
    Text txtTypewriter;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goChat = transform.Find("Go_StoryMode/Go_Chat").gameObject;
        GoChatAni = goChat.GetComponent<Animator>();
        goCharacterPoint0 = transform.Find("Go_StoryMode/Go_CharacterPoint/Go_CharacterPoint0").gameObject;
        goCharacterPoint1 = transform.Find("Go_StoryMode/Go_CharacterPoint/Go_CharacterPoint1").gameObject;
        goNameRight = transform.Find("Go_StoryMode/Go_Chat/Go_NameRight").gameObject;
        txtNameRight = UGUITool.GetChildControl<Text>(gameObject, "Go_StoryMode/Go_Chat/Go_NameRight/Txt_Name");
        goNameLeft = transform.Find("Go_StoryMode/Go_Chat/Go_NameLeft").gameObject;
        txtNameLeft = UGUITool.GetChildControl<Text>(gameObject, "Go_StoryMode/Go_Chat/Go_NameLeft/Txt_Name");
        btnFastForward = transform.Find("Go_StoryMode/Go_Chat/Btn_FastForward").gameObject;
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_StoryMode/Go_WinMask/Btn_Back");
        Go_WinMask = transform.Find("Go_StoryMode/Go_WinMask").gameObject;
        Go_WinMaskAni = Go_WinMask.GetComponent<Animator>();
        Typewriter = UGUITool.GetChildControl<TypewriterEffect>(gameObject, "Go_StoryMode/Go_Chat/Txt_Content");
        txtTypewriter = UGUITool.GetChildControl<Text>(gameObject, "Go_StoryMode/Go_Chat/Txt_Content");
        // Both side slots are created once per window init and reused across openings.
        // `OnPreClose` clears their portrait references.
        LeftData = new NewStrotyInfoData();
        RightData = new NewStrotyInfoData();
        // Typing speed that a click switches the typewriter to.
        quickenCharsPerSecond = RefGeneral.GetIntValue("StoryQuickenCharsPerSecond");
    }
    //订阅消息
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Biz = windowBiz as StoryWinBiz;
        // Camera input is blocked only for trigger-opened stories. `OnPreClose` restores it under
        // the same condition.
        if(Biz.IsOpenTrigger && SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
        }
        // The delay is reset on every subscription, so a reopened window does not inherit a
        // shortened or negative timer, nor a pending auto-advance.
        nextTime = 1.2f;
        IsClickNext = true;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        isSkipByPlot = false;
        Go_WinMask.SetActive(false);
        goNameLeft.SetActive(false);
        goNameRight.SetActive(false);
        btnFastForward.gameObject.SetActive(false);
        goChat.SetActive(true);
        txtTypewriter.text = string.Empty;
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            mainStage.WorldMapPerformanceMgr.WorldCameraController.blur.enabled = true;
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        }


        // Each `DialogueComplete` message starts the post-line wait through `StartDialogue`. It is
        // unregistered in `OnPreClose` so a closed window stops reacting.
        WinMsg.RegisterMsg(WinMsgType.DialogueComplete, StartDialogue);
        btnBack.onClick.AddListener(BtnBackOnClick);
        GoChatAni.Play("Open",0,0f);
        GetTalkInfo();
        // The first portraits and the dim mask appear 0.3 s after the chat box open animation
        // starts.
        Invoke("FirstEnter", 0.3f);
    }
    /// <summary>
    /// 关闭前
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        if (LeftData.heroActor!=null)
        {
            LeftData.heroActor = null;
        }
        if (RightData.heroActor!=null)
        {
            RightData.heroActor = null;
        }
        
        // Destroys every portrait object under both anchors, so the next opening starts with empty
        // slots.
        CleanStoryActor(goCharacterPoint0);
        CleanStoryActor(goCharacterPoint1);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            mainStage.WorldMapPerformanceMgr.WorldCameraController.blur.enabled = false;
            // The main-city bubbles and building names are hidden on every open but shown again
            // only when the current area is AirShip.
            if(MainStageAreaConverter.CurrentMainStageArea ==MainStageAreaType.AirShip)
            {
                SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
                SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();
            }
        }

        WinMsg.UnregisterMsg(WinMsgType.DialogueComplete, StartDialogue);
        if (Biz.IsOpenTrigger && SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        }
        btnBack.onClick.RemoveAllListeners();


        // Both branches invoke and then clear `closeCallback`, so a callback set on `Biz` runs at
        // most once.
        if (Biz.isOpenByPlot)
        {
            if (Biz.closeCallback != null)
            {
                Biz.closeCallback();
                Biz.closeCallback = null;
            }
        }
        else
        {
            if(Biz.closeCallback!=null)
            {
                Biz.closeCallback();
                Biz.closeCallback = null;
                return;
            }
        }
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        // Sent only after the close has finished, so listeners see the window already gone.
        WinMsg.SendMsg(WinMsgType.StoryOver);
    }


    void CleanStoryActor(GameObject _go)
    {
        // Walks the children from last to first and destroys each one. The anchor object itself is
        // kept.
        for (int i = _go.transform.childCount - 1; i >= 0; i--)
        {
            _go.transform.GetChild(i).gameObject.Destroy();
        }
    }
    /// <summary>
    /// 获取对话表数据
    /// </summary>
    void GetTalkInfo()
    {
        // Cleared first so a reopened window does not append to the previous story's rows.
        StorySataList.Clear();
        btnBack.gameObject.SetActive(false);
        for (int i = 0; i < Biz.ChapterList.Count; i++)
        {
            RefStoryMode refStory = RefStoryMode.GetRefData(Biz.ChapterList[i]);
            int modid = RefActor.GetRefData(refStory.ActorID).ModelId;
            StorySataList.Add(refStory);
        }
    }
    /// <summary>
    /// 压暗打开
    /// </summary>
    void FirstEnter()
    {
        Go_WinMask.SetActive(true);
        Go_WinMaskAni.Play("Open");
        // Example: row 0 is left and row 1 is right, so both portraits are created and the
        // listener is already on screen. If both rows are on the left, only row 0 is created,
        // because each side holds one portrait.
        if (StorySataList.Count>=2)
        {
            if(StorySataList[0].PosLeftorRight == StorySataList[1].PosLeftorRight)
            {
                FirsCreate(StorySataList[0]);
            }
            else
            {
                FirsCreate(StorySataList[0]);
                FirsCreate(StorySataList[1]);
            }
        }
        else if (StorySataList.Count == 1)
        {
            FirsCreate(StorySataList[0]);
        }
        // Reads row 0 without a count check, so the list must hold at least one row at this point.
        CurStrotyInfoData = StorySataList[0].PosLeftorRight != 0 ? RightData : LeftData;
        index = 0;
        // The first line is typed 0.5 s after the portraits appear.
        StartCoroutine("DelayFirst");
    }
    /// <summary>
    /// Puts the row into the slot for its side and builds that side's portrait.
    /// </summary>
    void FirsCreate(RefStoryMode _storyInfo)
    {
        if(_storyInfo.PosLeftorRight==0)
        {
            LeftData.refInfo = _storyInfo;
            CreateActor(LeftData);
        }
        else
        {
            RightData.refInfo = _storyInfo;
            CreateActor(RightData);
        }
    }
    int quickenCharsPerSecond = 0;
    bool IsClickNext = true;
    void Update()
    {
        // `IsClickNext` true means idle or typing. False means a line has finished and the timer
        // is running. Example: at 60 fps, 1.2 s takes about 72 frames before `DelayNext` runs.
        if (!IsClickNext)
        {
            if (nextTime > 0)
            {
                nextTime -= Time.deltaTime;
                
            }
            else
            {
                DelayNext();
                // Set back to true right after advancing, so each `DialogueComplete` leads to
                // exactly one advance.
                IsClickNext = true;
            }
        }
    }

    IEnumerator DelayFirst()
    {
        yield return new WaitForSeconds(0.5f);
        SortDialogBox(CurStrotyInfoData);
    }
    float nextTime = 1.2f;
    /// <summary>
    /// 下一个对话
    /// </summary>
    void DelayNext()
    {
        btnFastForward.gameObject.SetActive(false);
        // Example with 3 rows: `index` goes 0 → 1 → 2. At 2 (`Count - 1`) the next call starts
        // `ReplyInfo` and the window closes.
        if (index < StorySataList.Count - 1)
        {
            index++;
            ShowContent(StorySataList[index]);
        }
        else
        {
            StartCoroutine("ReplyInfo");
        }
    }
    private void StartDialogue(params object[] _objs)
    {
        btnFastForward.gameObject.SetActive(true);
        // Resets any -1 left by a click during typing. A click while text is still typing only
        // speeds up the text; a click during the wait skips the rest of it.
        nextTime = 1.2f;
        IsClickNext = false;
    }
    /// <summary>
    /// 显示内容
    /// </summary>
    /// <param name="_data"></param>
    void ShowContent(RefStoryMode _data)
    {
        if(_data.PosLeftorRight == 0 )
        {
            CurStrotyInfoData = LeftData;
            LeftData.refInfo = _data;
            ShowActor(LeftData);
        }
        else
        {
            CurStrotyInfoData = RightData;
            RightData.refInfo = _data;

            ShowActor(RightData);
        }
    }
    /// <summary>
    /// 是否创建和播放动画
    /// </summary>
    /// <param name="_Info"></param>
    void ShowActor(NewStrotyInfoData _Info)
    {
        // A side shown for the first time gets its portrait here.
        if (_Info.heroActor == null)
        {
            isNewActor = true;
            CreateActor(_Info);
        }
        // `CreateActor` sets `actorID` to `refInfo.ActorID`, so a freshly created portrait always
        // takes the else branch. `DelayCutActor` runs only when the slot held a different actor.
        if (_Info.actorID != _Info.refInfo.ActorID)
        {
            Vector3 localpos = _Info.heroActor.transform.localPosition;
            StartCoroutine("DelayCutActor");
        }
        else
        {
            // `StartCoroutine` runs `NewActorDelay` up to its first yield before returning, so it
            // reads `isNewActor` while it is still true. The reset below only affects later calls.
            StartCoroutine("NewActorDelay", _Info);
        }
        isNewActor = false;
    }
    IEnumerator NewActorDelay(NewStrotyInfoData _Info)
    {
        // A newly created portrait waits 1 s before its text. An existing one goes straight on.
        float time = isNewActor ? 1f : 0f;
        yield return new WaitForSeconds(time);
        SortDialogBox(_Info);
    }
    /// <summary>
    /// Swaps the portrait of the current side: 0.2 s, then destroy and rebuild, then 0.5 s, then
    /// the text. That is 0.7 s in total.
    /// </summary>
    IEnumerator DelayCutActor()
    {
        yield return new WaitForSeconds(0.2f);

        UnityEngine.Object.Destroy(CurStrotyInfoData.heroActor.gameObject);
        CreateActor(CurStrotyInfoData);
        yield return new WaitForSeconds(0.5f);
        SortDialogBox(CurStrotyInfoData);
    }
    /// <summary>
    /// Builds one portrait from the shared `StoryHeroImg` prefab with the sprite `Race_` plus the
    /// actor ID. It records the object, ID and layout row in the slot.
    /// </summary>
    void CreateActor(NewStrotyInfoData _newStrotyInfoData)
    {
        RefStoryActorInfo actnfo = RefStoryActorInfo.GetRefData(_newStrotyInfoData.refInfo.ActorID);
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(StringUtil.StringBuild(CharacterString), false, true);
        // If the prefab fails to load, the slot is left as it was, and `heroActor` may stay null.
        if (prefab != null)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            RefIcon.SetSprite(go.GetComponent<Image>(), StringUtil.StringBuild("Race_", _newStrotyInfoData.refInfo.ActorID));
            _newStrotyInfoData.heroActor = go;
            _newStrotyInfoData.actorID = _newStrotyInfoData.refInfo.ActorID;
            _newStrotyInfoData.storyActorInfo = actnfo;
            // Side 0 goes under the left anchor with `LeftPos`. Any other value goes under the
            // right anchor with `RightPos`.
            Transform stransform = _newStrotyInfoData.refInfo.PosLeftorRight == 0 ? goCharacterPoint0.transform : goCharacterPoint1.transform;
            go.transform.SetParentEx(stransform, Vector3.zero, Quaternion.identity, actnfo.Sacle);
            Vector3 localpos = _newStrotyInfoData.refInfo.PosLeftorRight == 0 ? actnfo.LeftPos : actnfo.RightPos;
            go.transform.localPosition = localpos;
            // Left portraits are turned 180° around Y, so they are mirrored compared with right
            // ones.
            Vector3 RotateTo = _newStrotyInfoData.refInfo.PosLeftorRight == 0 ? new Vector3(0, 180, 0) : Vector3.zero;
            _newStrotyInfoData.heroActor.transform.localEulerAngles = RotateTo;
            // Starts gray. `SortDialogBox` decides which side is highlighted.
            _newStrotyInfoData.heroActor.GetComponent<Image>().color = Color.gray;
            go.SetActive(true);
        }
    }
    IEnumerator FusionAnim(NewStrotyInfoData _Info)
    {
        float endValue = 1;
        float f = 0;
        float y1;
        while (f < 1f)
        {
            f += 0.05f;
            y1 = Mathf.Lerp(0.5f, endValue, f);
            yield return null;
        }
    }
    /// <summary>
    /// 排序对话框
    /// </summary>
    /// <param name="_Info"></param>
    void SortDialogBox(NewStrotyInfoData _Info)
    {
        // Shows the name plate on the speaker's side, types the line, and highlights the speaker
        // while dimming the other portrait.
        goNameLeft.SetActive(_Info.refInfo.PosLeftorRight == 0);
        goNameRight.SetActive(_Info.refInfo.PosLeftorRight != 0);
        RefActor refactor = RefActor.GetRefData(_Info.refInfo.ActorID);
        Text txtName = _Info.refInfo.PosLeftorRight != 0 ? txtNameRight : txtNameLeft;
        txtName.text = GameMessage.GetLang(refactor.Name);
        Typewriter.Startalk(GameMessage.GetLang(_Info.refInfo.LanguageKeys));
        if (LeftData.heroActor != null)
        {
            // Example: with `Sacle` (1,1,1), a speaking left portrait tweens to (1.2,1.2,1) over
            // 0.3 s and turns white. The right one tweens back to (1,1,1) and turns gray.
            Vector3 localSale = _Info.refInfo.PosLeftorRight != 0 ? LeftData.storyActorInfo.Sacle : LeftData.storyActorInfo.Sacle + ScaleOffSet;
            LeftData.heroActor.GetComponent<Image>().color = _Info.refInfo.PosLeftorRight != 0 ? Color.gray : Color.white;
            iTween.ScaleTo(LeftData.heroActor.gameObject, localSale, 0.3f);
        }
        if (RightData.heroActor != null)
        {
            Vector3 localSale = _Info.refInfo.PosLeftorRight != 0 ? RightData.storyActorInfo.Sacle + ScaleOffSet : RightData.storyActorInfo.Sacle;
            RightData.heroActor.GetComponent<Image>().color = _Info.refInfo.PosLeftorRight != 0 ? Color.white : Color.gray;
            iTween.ScaleTo(RightData.heroActor.gameObject, localSale, 0.3f);
        }
    }
    IEnumerator ReplyInfo()
    {
        // Stops the typewriter and resets both portraits to base scale and gray before the 0.2 s
        // fade. Then it hides everything and closes the window by name.
        Go_WinMaskAni.Play("Closed",0,0f);
        Typewriter.isActive = false;
        if (LeftData.heroActor != null)
        {
            LeftData.heroActor.transform.localScale = LeftData.storyActorInfo.Sacle;
            LeftData.heroActor.GetComponent<Image>().color = Color.gray;
            
        }
        if (RightData.heroActor != null)
        {
            RightData.heroActor.transform.localScale = RightData.storyActorInfo.Sacle;
            RightData.heroActor.GetComponent<Image>().color = Color.gray;
        }
        yield return new WaitForSeconds(0.2f);
        Go_WinMask.SetActive(false);
        GoChatAni.Play("Close",0,0f);
        goChat.SetActive(false);
        Singleton<UIWindowController>.Instance.CloseWindow("StoryModeNewWin");
    }
    /// <summary>
    /// 点击加速
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        // Faster typing stays in effect for the rest of this line. A click also skips any wait
        // that is already running.
        Typewriter.charsPerSecond = quickenCharsPerSecond;
        nextTime = -1;
    }
    void BtnBackOnClick()
    {
        if (Biz.isOpenByPlot)
        {
            // Recorded only for plot-opened stories. Either way the window closes through
            // `ReplyInfo`.
            isSkipByPlot = true;
        }
        StartCoroutine("ReplyInfo");
    }

    public bool OnEscapeClick()
    {
        // Acts only while fully opened. Returning true reports that escape was handled.
        if (windowState == WindowState.Opened)
        {
            BtnBackOnClick();
            return true;
        }
        return false;
    }
}

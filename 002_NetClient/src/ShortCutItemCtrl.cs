/*
 * Drives one row of the quick-entry list. ShortCutWin calls Init with a RefquickEnter entry and
 * itself, and the row fills its icon, title and count or schedule text from the function-open data
 * and from win.biz._challenge_info. A row is active once the team level reaches the entry's
 * TeamLevelNeed. For WorldBoss, Duelist and FreePVP the current client time must also fall inside
 * a window parsed from the server string, and Update re-checks this every frame. Clicking the row
 * makes the window show its rewards and call SetUnCheck on every row to switch backgrounds between
 * selected, normal and locked. The Go button jumps to the matching feature through
 * QuicklySkipProcessor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShortCutItemCtrl : MonoBehaviour,IPointerClickHandler
{
    private Image Img_BG_Unactivity; //未激活状态的背景
    /// <summary>
    /// Background for an active row that is not selected.
    /// </summary>
    private Image Img_BG; 
    private Image Img_BG_CheckMark; //选中状态背景Checkmark
    private Image Img_Icon;
    private Text Txt_Title, Txt_Activity, Txt_Content, Txt_Num;
    private Button Btn_GO;
    private Image Adorn_PVP;
    private Image Img_Btn_Orange;
    private ShortCutWin win;
    private RefquickEnter refquickEnterData;
    private RefFunctionOpen refFunctionOpenData;
    private bool isActivity; //功能的活动开启状态
    /// <summary>
    /// isActivity as of the previous Update, so Txt_Num is rebuilt only when the state flips;
    /// UnInit resets it to false.
    /// </summary>
    private bool oldIsActivity;
    private bool isOpend;//功能开启状态
    /// <summary>
    /// Set at the end of Init and cleared by UnInit and OnDisable; Update does nothing while it is
    /// false, so it never reads refquickEnterData before Init has run.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// Opening windows stored as flat pairs of seconds since midnight, as [start0, end0, start1,
    /// end1, ...]; null when the entry has no schedule.
    /// </summary>
    private int[] TimeArray;
    /// <summary>
    /// Same pair layout for the double-reward windows; stays null when the part after ';' is empty
    /// or the type has none.
    /// </summary>
    private int[] doubleTimeArray;
    
    void Awake()
    {
        // Child controls are looked up once by fixed hierarchy paths, and every later method
        // assumes these references are set.
        Img_BG_Unactivity = UGUITool.GetChildControl<Image>(gameObject, "Go_Background/Img_BG_Unactivity");
        Img_BG = UGUITool.GetChildControl<Image>(gameObject, "Go_Background/Img_BG");
        Img_BG_CheckMark = UGUITool.GetChildControl<Image>(gameObject, "Go_Background/Img_BG_CheckMark");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        Txt_Title = UGUITool.GetChildControl<Text>(gameObject, "Go_Title/Txt_Title");
        Txt_Activity = UGUITool.GetChildControl<Text>(gameObject, "Go_Title/Txt_Activity");
        Txt_Content = UGUITool.GetChildControl<Text>(gameObject, "Go_Time/Txt_Content");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Go_Time/Txt_Num");
        Btn_GO = UGUITool.GetChildControl<Button>(gameObject, "Btn_GO");
        Adorn_PVP = UGUITool.GetChildControl<Image>(gameObject, "Adorn_PVP");
        Img_Btn_Orange = UGUITool.GetChildControl<Image>(gameObject, "Btn_GO/Img_Btn_Orange");
        
    }

    void OnDisable()
    {
        // A disabled row stops its per-frame work until Init is called again.
        isInit = false;
    }

    void Update()
    {
        if (!isInit)
        {
            return;
        }
        if (!isOpend)
        {
            return;
        }

        // Only the three timed activities are re-evaluated per frame; other types keep the
        // isActivity value set by Init.
        if (((refquickEnterData.type == QuickEnterType.WorldBoss) || (refquickEnterData.type == QuickEnterType.Duelist) || (refquickEnterData.type == QuickEnterType.FreePVP)))
        {
            // No schedule was parsed (for example FreePVP with an empty info string), so the row
            // keeps the state Init gave it.
            if (TimeArray == null)
            {
                return;
            }
            var Dt = TimeUtil.GetCurrentTimeByClient();
            // Seconds since midnight on the client clock: 12:30:15 gives 12*3600 + 30*60 + 15 =
            // 45015.
            int pvpTime = Dt.Hour * 60 * 60 + TimeUtil.GetCurrentTimeByClient().Minute * 60 + TimeUtil.GetCurrentTimeByClient().Second;
            var b = false;
            // Both bounds are exclusive. With TimeArray [43200, 46800], 45015 is inside, while
            // exactly 43200 or 46800 is not. The Length / 2 bound skips a trailing unpaired value.
            for (int i = 0; i < TimeArray.Length / 2; i++)
            {
                if (pvpTime > TimeArray[i * 2] && pvpTime < TimeArray[i * 2 + 1])
                {
                    b = true;
                    break;
                }
            }
            // Being inside a window counts only once the team level reaches TeamLevelNeed.
            isActivity = CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpenData.TeamLevelNeed ? b : false;
            if (isActivity)
            {
                Btn_GO.gameObject.SetActive(true);
                Img_BG_Unactivity.gameObject.SetActive(false);
                // Keeps the selection highlight: the plain background shows only when the
                // checkmark is not already on.
                Img_BG.gameObject.SetActive(!Img_BG_CheckMark.gameObject.activeSelf);
                Txt_Activity.gameObject.SetActive(true);
                Img_Btn_Orange.gameObject.SetActive(true);
            }
            else
            {
                Btn_GO.gameObject.SetActive(false);
                Img_BG_Unactivity.gameObject.SetActive(true);
                Img_BG.gameObject.SetActive(false);
                Img_BG_CheckMark.gameObject.SetActive(false);
                Txt_Activity.gameObject.SetActive(false);
                Img_Btn_Orange.gameObject.SetActive(false);
            }
            // Schedule text is rebuilt only when the state changes, not every frame. UnInit resets
            // oldIsActivity to false, so a row that turns active gets rewritten, while one that
            // stays inactive keeps the text written by Init.
            if (oldIsActivity != isActivity)
            {
                // While active, the double-reward windows are listed under the QE_ActivityDouble
                // label. Otherwise the normal windows are listed under the entry's timesDes label.
                // Each pair is formatted as start--end, and pairs are separated by two spaces.
                if (isActivity && doubleTimeArray != null)
                {
                    Txt_Num.text = string.Empty;
                    Txt_Num.text += GameMessage.GetLang("QE_ActivityDouble");
                    for (int i = 0; i < doubleTimeArray.Length / 2; i++)
                    {
                        if (i != 0) Txt_Num.text += "  ";
                        Txt_Num.text += TimeUtil.ConvertSecondsToFormatStringHM(doubleTimeArray[i * 2]) + "--" + TimeUtil.ConvertSecondsToFormatStringHM(doubleTimeArray[i * 2 + 1]);
                    }
                }
                else if (TimeArray != null)
                {
                    Txt_Num.text = string.Empty;
                    Txt_Num.text += GameMessage.GetLang(refquickEnterData.timesDes);
                    for (int i = 0; i < TimeArray.Length / 2; i++)
                    {
                        if (i != 0) Txt_Num.text += "  ";
                        Txt_Num.text += TimeUtil.ConvertSecondsToFormatStringHM(TimeArray[i * 2]) + "--" + TimeUtil.ConvertSecondsToFormatStringHM(TimeArray[i * 2 + 1]);
                    }
                }
            }
            oldIsActivity = isActivity;
        }
    }
    
    /// <summary>
    /// ShortCutWin calls this on every row when the window closes; it stops Update and clears both
    /// activity flags so the next Init starts from inactive.
    /// </summary>
    public void UnInit()
    {
        isInit = false;
        isActivity = false;
        oldIsActivity = false;
    }

    /// <summary>
    /// Must run after win.biz is assigned, because most cases read win.biz._challenge_info. Rows
    /// are reused across openings, so the schedules are cleared first.
    /// </summary>
    public void Init(RefquickEnter _refdata, ShortCutWin _win)
    {
        win = _win;
        refquickEnterData = _refdata;        
        TimeArray = null;
        doubleTimeArray = null;
        refFunctionOpenData = RefFunctionOpen.GetRefData(_refdata.id);

        // Clearing before adding keeps a single click handler even when the same row is
        // initialised repeatedly.
        Btn_GO.onClick.RemoveAllListeners();
        Btn_GO.onClick.AddListener(onBtnGoClick);

        RefIcon.SetSprite(Img_Icon, refFunctionOpenData.SystemIcon);
        Txt_Title.text = GameMessage.GetLang(refFunctionOpenData.Name);
        Adorn_PVP.gameObject.SetActive(false);
        // isOpend is fixed here. While it is false, Update returns early and Txt_Num ends up as
        // the unlock-level message.
        isOpend = CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpenData.TeamLevelNeed;
        // Duelist, WorldBoss and FreePVP (unless its info is empty) do not set isActivity here, so
        // it keeps its current value (false after UnInit or on a new component) until Update
        // evaluates the time windows.
        switch (_refdata.type)
        {
            case QuickEnterType.Arena:
                Adorn_PVP.gameObject.SetActive(true);
                isActivity = CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpenData.TeamLevelNeed;
                // The matching challenge entry's _info is read as "used,total": "3,5" shows the
                // timesDes label followed by "3/5". If no entry matches, Txt_Num keeps its
                // previous text.
                for (int i = 0; i < win.biz._challenge_info.Count; i++)
                {
                    if (win.biz._challenge_info[i]._type_id == (int)DailyPlayChallengeType.Arena)
                    {
                        var c = win.biz._challenge_info[i]._info.Split(',');
                        Txt_Num.text = GameMessage.GetLang(refquickEnterData.timesDes) + c[0] + "/" + c[1];
                        break;
                    }
                }
                break;
            case QuickEnterType.BossInvasion:
                isActivity = CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpenData.TeamLevelNeed;
                // Same "used,total" display as Arena, taken from the BossChallenge challenge
                // entry.
                for (int i = 0; i < win.biz._challenge_info.Count; i++)
                { 
                    if (win.biz._challenge_info[i]._type_id == (int)DailyPlayChallengeType.BossChallenge)
                    {
                        var c = win.biz._challenge_info[i]._info.Split(',');
                        Txt_Num.text = GameMessage.GetLang(refquickEnterData.timesDes) + c[0] + "/" + c[1];
                        break;
                    }
                }
                break;
            case QuickEnterType.Tower:
                isActivity = CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpenData.TeamLevelNeed;
                // Same count display, taken from the Tower challenge entry.
                for (int i = 0; i < win.biz._challenge_info.Count; i++)
                {     
                    if (win.biz._challenge_info[i]._type_id == (int)DailyPlayChallengeType.Tower)
                    {
                        var c = win.biz._challenge_info[i]._info.Split(',');
                        Txt_Num.text = GameMessage.GetLang(refquickEnterData.timesDes) + c[0] + "/" + c[1];
                        break;
                    }
                }

                break;
            case QuickEnterType.Trial:
                
                isActivity = CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpenData.TeamLevelNeed;
                // Same count display, taken from the Trial challenge entry.
                for (int i = 0; i < win.biz._challenge_info.Count; i++)
                {                   
                    if (win.biz._challenge_info[i]._type_id == (int)DailyPlayChallengeType.Trial)
                    {
                        var c = win.biz._challenge_info[i]._info.Split(',');
                        Txt_Num.text = GameMessage.GetLang(refquickEnterData.timesDes) + c[0] + "/" + c[1];
                        break;
                    }
                }

                break;
            // Daily tasks and Rob depend only on team level and set no count text.
            case QuickEnterType.DailyTask:
                isActivity = CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpenData.TeamLevelNeed;
                break;
            case QuickEnterType.Duelist:
                Adorn_PVP.gameObject.SetActive(true);
                // Txt_Num starts with the timesDes label, and the parsed windows are appended
                // after it below.
                Txt_Num.text = string.Empty;
                Txt_Num.text += GameMessage.GetLang(refquickEnterData.timesDes);
                for (int i = 0; i < win.biz._challenge_info.Count; i++)
                {
                    if (win.biz._challenge_info[i]._type_id == (int)DailyPlayChallengeType.Duelist)
                    {
                        // _info layout is "<windows>;<double windows>", each part a '|'-separated
                        // list of "start,end" in minutes. "720,780|1200,1260;" gives TimeArray
                        // [43200, 46800, 72000, 75600] and leaves doubleTimeArray null. info[1] is
                        // read, so the string needs a ';'.
                        string[] info = win.biz._challenge_info[i]._info.Split(';');
                        string[] time1 = info[0].Split('|');
                        TimeArray = new int[time1.Length * 2];
                        for (int j = 0; j < time1.Length; j++)
                        {
                            string[] time2 = time1[j].Split(',');
                            for (int k = 0; k < time2.Length; k++)
                            {
                                int return_Value;
                                // A value that does not parse becomes 0; the result is scaled from
                                // minutes to seconds.
                                int.TryParse(time2[k], out return_Value);
                                // j * 2 + k puts each pair's start at an even index and its end at
                                // the next odd index.
                                TimeArray[j * 2 + k] = return_Value * 60;
                            }
                        }
                        if (!string.IsNullOrEmpty(info[1]))
                        {
                            string[] dtime1 = info[1].Split('|');
                            doubleTimeArray = new int[dtime1.Length * 2];
                            for (int j = 0; j < dtime1.Length; j++)
                            {
                                string[] dtime2 = dtime1[j].Split(',');
                                for (int k = 0; k < dtime2.Length; k++)
                                {
                                    int return_Value;
                                    int.TryParse(dtime2[k], out return_Value);
                                    doubleTimeArray[j * 2 + k] = return_Value * 60;
                                }
                            }
                        }
                        break;
                    }
                }
                // Appends every window pair after the label, separated by two spaces.
                if (TimeArray != null)
                {
                    for (int i = 0; i < TimeArray.Length / 2; i++)
                    {
                        if (i != 0) Txt_Num.text += "  ";
                        Txt_Num.text += TimeUtil.ConvertSecondsToFormatStringHM(TimeArray[i * 2]) + "--" + TimeUtil.ConvertSecondsToFormatStringHM(TimeArray[i * 2 + 1]);
                    }
                }
                break;
            case QuickEnterType.Rob:
                isActivity = CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpenData.TeamLevelNeed;
                break;
            // Only the normal windows are parsed; anything after ';' is ignored, so WorldBoss
            // never gets double-reward text.
            case QuickEnterType.WorldBoss:
                Txt_Num.text = string.Empty;
                Txt_Num.text += GameMessage.GetLang(refquickEnterData.timesDes);
                for (int i = 0; i < win.biz._challenge_info.Count; i++)
                {
                    if (win.biz._challenge_info[i]._type_id == (int)DailyPlayChallengeType.WorldBoss)
                    {
                        var info = win.biz._challenge_info[i]._info.Split(';');
                        var time1 = info[0].Split('|');
                        TimeArray = new int[time1.Length * 2];
                        for (int j = 0; j < time1.Length; j++)
                        {
                            var time2 = time1[j].Split(',');                          
                            for (int k = 0; k < time2.Length; k++)
                            {
                                int return_Value;
                                int.TryParse(time2[k], out return_Value);
                                TimeArray[j * 2 + k] = return_Value * 60;
                            }
                        }
                        break;
                    }
                }
                if (TimeArray != null)
                {
                    for (int i = 0; i < TimeArray.Length / 2; i++)
                    {
                        if (i != 0) Txt_Num.text += "  ";
                        Txt_Num.text += TimeUtil.ConvertSecondsToFormatStringHM(TimeArray[i * 2]) + "--" + TimeUtil.ConvertSecondsToFormatStringHM(TimeArray[i * 2 + 1]);
                    }
                }

                break;
            case QuickEnterType.FreePVP:
                Adorn_PVP.gameObject.SetActive(true);
                Txt_Num.text = string.Empty;
                Txt_Num.text += GameMessage.GetLang(refquickEnterData.timesDes);
                // Unlike the other cases, FreePVP parsing is wrapped so that a malformed _info
                // string is logged instead of aborting Init.
                try
                {
                    for (int i = 0; i < win.biz._challenge_info.Count; i++)
                    {
                        if (win.biz._challenge_info[i]._type_id == (int)DailyPlayChallengeType.FreePVP)
                        {
                            // With no server schedule, the text comes from TangledWarfareModel's
                            // configured days and begin and end times, and the row is forced
                            // inactive. TimeArray stays null, so Update leaves the row alone too.
                            if (string.IsNullOrEmpty(win.biz._challenge_info[i]._info))
                            {
                                var tangleWarfareModel = PersistentMgr.Instance.GetInterface<TangledWarfareModel>();
                                tangleWarfareModel.InitConfig();
                                Txt_Num.text += TimeUtil.CovertDayOfWeekToString(tangleWarfareModel.ActivityDays) +
                                               TimeUtil.GetBeginAndEndTime(tangleWarfareModel.BegIntTimeInt, tangleWarfareModel.EndIntTime);
                                isActivity = false;
                                break;
                            }
                            var info = win.biz._challenge_info[i]._info.Split(';');
                            var time1 = info[0].Split('|');
                            TimeArray = new int[time1.Length * 2];
                            for (int j = 0; j < time1.Length; j++)
                            {
                                var time2 = time1[j].Split(',');
                                for (int k = 0; k < time2.Length; k++)
                                {
                                    int return_Value;
                                    int.TryParse(time2[k], out return_Value);
                                    TimeArray[j * 2 + k] = return_Value * 60;
                                }
                            }
                            if (!string.IsNullOrEmpty(info[1]))
                            {
                                var dtime1 = info[1].Split('|');
                                doubleTimeArray = new int[dtime1.Length * 2];
                                for (int j = 0; j < dtime1.Length; j++)
                                {
                                    var dtime2 = dtime1[j].Split(',');
                                    for (int k = 0; k < dtime2.Length; k++)
                                    {
                                        int return_Value;
                                        int.TryParse(dtime2[k], out return_Value);
                                        doubleTimeArray[j * 2 + k] = return_Value * 60;
                                    }
                                }
                            }
                            break;
                        }
                    }
                    if (TimeArray != null)
                    {
                        for (int i = 0; i < TimeArray.Length / 2; i++)
                        {
                            if (i != 0) Txt_Num.text += "  ";
                            Txt_Num.text += TimeUtil.ConvertSecondsToFormatStringHM(TimeArray[i * 2]) + "--" + TimeUtil.ConvertSecondsToFormatStringHM(TimeArray[i * 2 + 1]);
                        }
                    }
                }
                catch (System.Exception)
                {
                    CatDebugger.LogError("快捷入口数据格式出错!!!");
                }
                break;
        }
        // Set only after all data is filled, so Update never runs on half-initialised state.
        isInit = true;
        // Initial backgrounds clear any selection; the window's SetSelect call afterwards puts the
        // checkmark on the selected row.
        if (isActivity)
        {
            Btn_GO.gameObject.SetActive(true);
            Img_BG_Unactivity.gameObject.SetActive(false);
            Img_BG.gameObject.SetActive(true);
            Img_BG_CheckMark.gameObject.SetActive(false);
        }
        else
        {
            Btn_GO.gameObject.SetActive(false);
            Img_BG_Unactivity.gameObject.SetActive(true);
            Img_BG.gameObject.SetActive(false);
            Img_BG_CheckMark.gameObject.SetActive(false);
        }
        if (!isOpend)//未开启状态
        {
            // Replaces any count or schedule text with the unlock message, formatted with
            // TeamLevelNeed.
            Txt_Num.text = string.Format(GameMessage.GetLang("QE_UnlockLevel"), refFunctionOpenData.TeamLevelNeed);
        }


    }

    private void onBtnGoClick()
    {
        // Guards clicks on a row that has never been initialised.
        if (refquickEnterData == null)
        {
            return;
        }
        // Routes to the feature for this row's type; a type not listed here does nothing.
        switch (refquickEnterData.type)
        {
            case QuickEnterType.Arena:
                QuicklySkipProcessor.GotoAsyncArea();
                break;
            case QuickEnterType.BossInvasion:
                QuicklySkipProcessor.GotoBossChallenge();
                break;
            case QuickEnterType.Tower:
                QuicklySkipProcessor.GotoTower();
                break;
            case QuickEnterType.Trial:
                QuicklySkipProcessor.GotoTrial();
                break;
            case QuickEnterType.DailyTask:
                QuicklySkipProcessor.GotoDailyQuest();
                break;
            case QuickEnterType.Duelist:
                QuicklySkipProcessor.GotoDuelist();
                break;
            case QuickEnterType.Rob:
                QuicklySkipProcessor.GotoRob();
                break;
            case QuickEnterType.WorldBoss:
                QuicklySkipProcessor.GotoWorldBoss();
                break;
            case QuickEnterType.FreePVP:
                QuicklySkipProcessor.GotoTangledWarfare();
                break;
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Reports the click first. SetSelect then calls SetUnCheck on every row, this one
        // included, and the background of this row is set again directly afterwards.
        UIRootTwoD.Instance.SendUseInteractiveDataToPhp(gameObject);
        win.SetReward(refquickEnterData);
        win.SetSelect(refquickEnterData.id);
        if (isActivity)
        {
            Img_BG_Unactivity.gameObject.SetActive(false);
            Img_BG.gameObject.SetActive(false);
            Img_BG_CheckMark.gameObject.SetActive(true);
        }
        else
        {
            Img_BG_Unactivity.gameObject.SetActive(true);
            Img_BG.gameObject.SetActive(false);
            Img_BG_CheckMark.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called by ShortCutWin.SetSelect with the selected id. Active rows show the checkmark when
    /// the id matches and the plain background otherwise. Inactive rows always show the locked
    /// background, so they never appear selected.
    /// </summary>
    public void SetUnCheck(int _curId)
    {
        if (isActivity)
        {
            if (_curId == refquickEnterData.id)
            {
                Img_BG_Unactivity.gameObject.SetActive(false);
                Img_BG.gameObject.SetActive(false);
                Img_BG_CheckMark.gameObject.SetActive(true);
            }
            else
            {
                Img_BG_Unactivity.gameObject.SetActive(false);
                Img_BG.gameObject.SetActive(true);
                Img_BG_CheckMark.gameObject.SetActive(false);
            }
        }
        else
        {
            Img_BG_Unactivity.gameObject.SetActive(true);
            Img_BG.gameObject.SetActive(false);
            Img_BG_CheckMark.gameObject.SetActive(false);
        }
    }
}

/*
 * Team level-up popup. On subscribe it fills a five-row table comparing stats before and after the
 * level, plus up to three panels for functions opening at the new level. After opening, a
 * coroutine waits, then decides whether a guide needs a return button. If so, only that button
 * shows; otherwise a full-screen button closes the window. Closing removes listeners and sends
 * TeamLevelUpWinClose.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TeamLevelUPWin : UIBaseWindow,IEscapeClickHandler
{
    /// <summary>
    /// Helper that binds one function-unlock panel's icon and texts and fills them from
    /// RefFunctionOpen data by id.
    /// </summary>
    public class SystemOpenShowPanel
    {
        GameObject parent;
        Image imgIcon;
        Text txtUnLockTip;
        Text txtDescription;
        Text txtUnLockLevel;

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            imgIcon = parent.GetChildControl<Image>("Img_Icon");
            txtUnLockTip = parent.GetChildControl<Text>(string.Empty);
            txtDescription = parent.GetChildControl<Text>("Txt_Name");
            txtUnLockLevel = parent.GetChildControl<Text>("Txt_Level");
        }

        public void SetActive(bool _value)
        {
            parent.SetActive(_value);
        }

        public void DrawSystemOpenInfo(int _id)
        {
            RefFunctionOpen systemOpenData = RefFunctionOpen.GetRefData(_id);
            RefIcon.SetSprite(imgIcon, systemOpenData.SystemIcon);
            txtDescription.text = GameMessage.GetLang(systemOpenData.Name);
            // Builds the unlock-level label from the localized LvKey text and the team level the
            // function requires.
            txtUnLockLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), systemOpenData.TeamLevelNeed);
        }
    }

    Text txtLevelUpTitle;

    GameObject goPropertiesUp;
    GameObject goSystemUnLock;
    /// <summary>
    /// The fixed length of 5 matches the five stat rows written in InitPropertyUp and the loops in
    /// OnInitGUI and OnPreOpen.
    /// </summary>
    GameObject[] goPropertyBarArray = new GameObject[5];

    Text[] txtTitle = new Text[5];
    Text[] txtValueOld = new Text[5];
    Text[] txtValueNew = new Text[5];

    SystemOpenShowPanel[] functionPanelArray;
    Text txtUnLockTile;

    Button btnScreenClick;

    TeamLevelUpBiz biz;

    bool guideShow = false;
    int functionOpenCount = 0;
    Button btnReturn;
    Text txtReturn;
    GameObject goReturnPoint0;
    GameObject goReturnPoint1;
    private Vector3 guidePos = Vector3.zero;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtLevelUpTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Title/Txt_Title");

        for (int i = 0; i < 5; ++i)
        {
            goPropertyBarArray[i] = transform.Find("Go_Win/Go_LevelUPInfo/Go_TeamLevelUpInfo" + i).gameObject;
            txtTitle[i] = UGUITool.GetChildControl<Text>(goPropertyBarArray[i], "Txt_TeamLevel_Old");
            txtValueOld[i] = UGUITool.GetChildControl<Text>(goPropertyBarArray[i], "Txt_Num_Old");
            txtValueNew[i] = UGUITool.GetChildControl<Text>(goPropertyBarArray[i], "Txt_Num_New");
        }

        goSystemUnLock = transform.Find("Go_Win/Go_SystemUnLockInfo").gameObject;
        goPropertiesUp = transform.Find("Go_Win/Go_LevelUPInfo").gameObject;
        // Three unlock panels are bound, found by appending 0, 1 and 2 to the Go_System path;
        // InitSystemOpen shows at most this many functions.
        functionPanelArray = new SystemOpenShowPanel[3];
        string path = string.Empty;
        for (int i = 0; i < functionPanelArray.Length; ++i)
        {
            functionPanelArray[i] = new SystemOpenShowPanel();
            path = StringUtil.StringBuild("Go_Win/Go_SystemUnLockInfo/Go_SystemList/Go_System", i);
            functionPanelArray[i].BindController(transform.Find(path).gameObject);
        }
        txtUnLockTile = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_SystemUnLockInfo/Go_Title/Txt_Title");
        btnScreenClick = this.GetChildControl<Button>("Go_Win/Btn_Click");

        btnReturn = UGUITool.GetChildControl<Button>(gameObject, "Btn_Return");
        txtReturn = UGUITool.GetChildControl<Text>(gameObject, "Btn_Return/Txt_Content");

        goReturnPoint0 = transform.Find("Go_ReturnPoint0").gameObject;
        goReturnPoint1 = transform.Find("Go_ReturnPoint1").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Visibility is reset on every open. The click and return buttons stay hidden until the
        // delayed coroutine enables one of them.
        goSystemUnLock.SetActive(true);
        goPropertiesUp.SetActive(true);

        btnScreenClick.gameObject.SetActive(false);
        btnReturn.gameObject.SetActive(false);
        for (int i = 0; i < 5; ++i)
        {
            goPropertyBarArray[i].gameObject.SetActive(true);
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        guideShow = false;
        // windowBiz is expected to be a TeamLevelUpBiz; the as cast yields null otherwise.
        biz = windowBiz as TeamLevelUpBiz;
        // Content is drawn from the team level, which is expected to already hold the new value.
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnReturn.onClick.AddListener(OnBtn_BackToCity);
        btnScreenClick.onClick.AddListener(ScreenClickResponser);

        StartCoroutine(Co_DelayActivedClick());
    }

    protected override void OnPreClose()
    {
        btnScreenClick.onClick.RemoveAllListeners();
        btnReturn.onClick.RemoveAllListeners();

        base.OnPreClose();

        MsgSender.SendMsg(SendType.TeamLevelUpWinClose);
    }

    void InitWindowInfo()
    {
        // The previous level is taken as the current level minus one, so a single level gained is
        // assumed. At level 10, the table compares level 9 with level 10.
        InitPropertyUp(Singleton<CharacterMgr>.Instance.TeamLevel.Value-1, Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        InitSystemOpen(Singleton<CharacterMgr>.Instance.TeamLevel.Value);

        goPropertiesUp.SetActive(true);
        txtLevelUpTitle.text = GameMessage.GetLang("$Levelup");
    }

    void InitPropertyUp(int _oldLevel, int _newLevel)
    {
        RefPlayerExp oldData = RefPlayerExp.GetRefdata(_oldLevel);
        RefPlayerExp newData = RefPlayerExp.GetRefdata(_newLevel);

        // If either level row is missing, the table keeps whatever texts it had before.
        if (null != oldData && null != newData)
        {
            // Pre-level energy and vigor are rebuilt by subtracting the new level's bonus from
            // current values. For example, 120 energy with an energyAdd of 20 shows 100 as the old
            // value.
            int oldEnergy = Singleton<CurrencyMgr>.Instance.Energy.Value - newData.energyAdd;
            int oldVigor = Singleton<CurrencyMgr>.Instance.Vigor.Value - newData.VigourAdd;

            //初始化属性标题
            txtTitle[0].text = GameMessage.GetLang("TeamLevel");
            txtTitle[1].text = GameMessage.GetLang("CurEnergy");
            txtTitle[2].text = GameMessage.GetLang("EnergyMax");
            txtTitle[3].text = GameMessage.GetLang("CurVigor");
            txtTitle[4].text = GameMessage.GetLang("HeroLevelLimit");

            //初始化老等级数值区域
            txtValueOld[0].text = oldData.Level.ToString();
            txtValueOld[1].text = oldEnergy.ToString();
            txtValueOld[2].text = oldData.energyMax.ToString();
            txtValueOld[3].text = oldVigor.ToString();
            txtValueOld[4].text = oldData.heroLv.ToString();

            //初始化新等级数值
            txtValueNew[0].text = newData.Level.ToString();
            txtValueNew[1].text = Singleton<CurrencyMgr>.Instance.Energy.Value.ToString();
            txtValueNew[2].text = newData.energyMax.ToString();
            txtValueNew[3].text = Singleton<CurrencyMgr>.Instance.Vigor.Value.ToString();
            txtValueNew[4].text = newData.heroLv.ToString();
        }
    }

    void InitSystemOpen(int _level)
    {
        List<int> comingFunctionList = RefFunctionOpen.GetComingFunctionListByLevel(_level);

        functionOpenCount = comingFunctionList.Count;
        // The unlock section is hidden when no function opens at this level. functionOpenCount is
        // also used later to place the return button.
        goSystemUnLock.SetActive(functionOpenCount > 0);
        if (functionOpenCount > 0)
        {
            txtUnLockTile.text = GameMessage.GetLang("SystemTips_1");

            for (int i = 0; i < functionPanelArray.Length; ++i)
            {
                // Example: 2 coming functions show panels 0 and 1 and hide panel 2. A fourth or
                // later function is not displayed.
                if (i < functionOpenCount)
                {
                    functionPanelArray[i].SetActive(true);
                    functionPanelArray[i].DrawSystemOpenInfo(comingFunctionList[i]);
                }
                else
                {
                    functionPanelArray[i].SetActive(false);
                }
            }
        }
        
    }

    void OnBtn_BackToCity()
    {
        // In the main stage the window closes and, unless the player is already in the airship
        // area, the area switches to the airship immediately.
        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);

            if (mainStage != null && MainStageAreaConverter.CurrentMainStageArea != MainStageAreaType.AirShip)
            {
                mainStage.AreaConverter.ConvertToAirShipImmediately();
            }
        }
        else if (Singleton<StageMgr>.Instance.Stage is DungeonStage)
        {
            // From a dungeon the window is not closed here; instead the guide flag is set and a
            // QuitStage message is sent.
            Singleton<GameGuideManager>.Instance.IsLevelChallengeToAirShip = true;
            MsgSender.SendMsg(SendType.QuitStage);
        }
    }

    void GuideShow(bool _isSystemOpen)
    {
        // With unlock panels shown, the button uses the second anchor; otherwise it uses the
        // first.
        btnReturn.transform.localPosition = _isSystemOpen ? goReturnPoint1.transform.localPosition : goReturnPoint0.transform.localPosition;
        // Guide limit row for the new team level. A Level of 0 is treated as having no guide at
        // this level.
        RefGuideLimit pData = RefGuideLimit.GetRefData(Singleton<CharacterMgr>.Instance.TeamLevel.Value);

        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            // In the main stage the button appears only while a further function guide step is
            // pending. Its label reads Close when already in the airship, and back-to-city
            // otherwise.
            if(pData.Level != 0 && Singleton<GameGuideManager>.Instance.NextFuncGuideStep != GuideType.None)
            {                
                btnReturn.gameObject.SetActive(true);

                if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
                {
                    txtReturn.text = GameMessage.GetLang("$Close");
                }
                else
                {
                    txtReturn.text = GameMessage.GetLang("$BacktoCity");
                }
                Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.TeamLevelUpBackToCity);
                guideShow = true;
            }
        }
        else if (Singleton<StageMgr>.Instance.Stage is DungeonStage)
        {
            GuideType guideType = GuideType.None;
            if (pData.Level != 0)
            {
                // In a dungeon, the first unfinished guide in the level's list triggers the
                // button; once all are finished, none shows.
                for (int i = 0; i < pData.GuideList.Count; ++i)
                {
                    if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(pData.GuideList[i]))
                    {
                        guideType = pData.GuideList[i];
                        break;
                    }
                }
            }

            if (guideType != GuideType.None)
            {
                guideShow = true;
                btnReturn.gameObject.SetActive(true);
                txtReturn.text = GameMessage.GetLang("$BacktoCity");
                Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.TeamLevelUpBackToCity);
            }
        }      
    }

    void ScreenClickResponser()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    IEnumerator Co_DelayActivedClick()
    {
        // Both buttons stay hidden for at least one frame plus 0.5 seconds after opening.
        yield return null;

        yield return new WaitForSeconds(0.5f);

        GuideShow(functionOpenCount > 0);

        // Exactly one of the two buttons ends up active: the return button when a guide was
        // opened, and the full-screen close button otherwise.
        btnReturn.gameObject.SetActive(guideShow);
        btnScreenClick.gameObject.SetActive(!guideShow);
    }
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
}

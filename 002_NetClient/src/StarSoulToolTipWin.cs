/*
 * Shows a tooltip for one or two star souls: a main panel with strengthen, wear and unload
 * buttons, and a second panel used for comparison. OnInitGUI finds every widget once by hierarchy
 * path. OnPreOpen wires the buttons and fetches the StarSoulModel. AddSubscribe then reads the
 * soul id and position type from the StarSoulBiz, decides which soul goes into which panel, places
 * the panels and fills both. Button handlers either send wear or unload requests through the biz
 * and close on success, or hand off to the upgrade window. OnPreClose drops the listeners and both
 * souls, so each opening starts from nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StarSoulToolTipWin : UIBaseWindow,IEscapeClickHandler
{
    #region 组件
    /// <summary>
    /// Root of the main panel; SetMainStarSoul hides it whenever _mainSoul is null.
    /// </summary>
    private GameObject Go_Main;
    StarSoulBehavior StarSoulItem = null;
    private Text Txt_Name = null;
    private Text Txt_Level = null;
    /// <summary>
    /// The six property rows are filled in order: base properties first, then extra ones. Rows past
    /// the combined count are hidden.
    /// </summary>
    GameObject[] Go_BasePropertiesArray = new GameObject[6];
    Text[] Txt_BasicPropertyNameArray = new Text[6];
    Text[] Txt_BasicPropertyArray = new Text[6];
    /// <summary>
    /// Index 0 holds the two-piece suit text and index 1 the four-piece text; each turns green once
    /// enough pieces are counted.
    /// </summary>
    Text[] Txt_SuitsPropertyArray = new Text[2];
    private Button Btn_Streng = null;
    private Button Btn_Wear = null;
    private Button Btn_Unload = null;

    /// <summary>
    /// Root of the comparison panel, which mirrors the main panel's widgets but has no buttons.
    /// </summary>
    private GameObject Go_Other;    
    StarSoulBehavior StarSoulItem_Other = null;
    private Text Txt_Name_other = null;
    private Text Txt_Level_other = null;
    GameObject[] Go_BasePropertiesArray_other = new GameObject[6];
    Text[] Txt_BasicPropertyNameArray_other = new Text[6];
    Text[] Txt_BasicPropertyArray_other = new Text[6];
    Text[] Txt_SuitsPropertyArray_other = new Text[2];

    /// <summary>
    /// Shown only when the comparison soul is worn by some hero (heroId not 0).
    /// </summary>
    private GameObject Go_EquipInfo = null;
    /// <summary>
    /// Three anchor objects; AddSubscribe copies their positions onto the two panels according to
    /// the biz position type.
    /// </summary>
    private GameObject[] Go_ToolTipPointArray = new GameObject[3];

    #endregion

    #region 数据

    /// <summary>
    /// Soul with the action buttons. It is null when the upgrade window is open, and it is cleared
    /// on close.
    /// </summary>
    private StarSoul _mainSoul;
    /// <summary>
    /// Soul shown beside the main one. It is either the soul being viewed from the upgrade window
    /// or an equipped soul in the same slot.
    /// </summary>
    private StarSoul _otherSoul;
    private StarSoulBiz biz;
    ScreenClickActionProcessor scap;

    private StarSoulModel model;

    #endregion

    #region unity回调

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_Main = transform.Find("Go_Main").gameObject;
        // Every lookup here assumes the prefab hierarchy matches these paths; a missing child
        // makes Find return null and .gameObject throws.
        StarSoulItem=transform.Find("Go_Main/Go_PropertyAndButton/Go_BasicInformation/Img_Icon").gameObject.GetComponent<StarSoulBehavior>();
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_PropertyAndButton/Go_BasicInformation/Go_Name/Txt_Name");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_PropertyAndButton/Go_BasicInformation/Go_Name/Txt_Level");
        for (int i=0;i< Go_BasePropertiesArray.Length; i++)
        {
            // Row paths are built as "_0" plus i+1, giving _01 to _06; an array longer than nine
            // would produce names like _010.
            Go_BasePropertiesArray[i]=transform.Find(string.Format("Go_Main/Go_PropertyAndButton/Go_Properties/Go_Properties_0{0}",i+1)).gameObject;
        }
        for (int i = 0; i < Txt_BasicPropertyNameArray.Length; i++)
        {
            Txt_BasicPropertyNameArray[i]= UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_Main/Go_PropertyAndButton/Go_Properties/Go_Properties_0{0}/Txt_BasicPropertyName",i+1));
        }
        for (int i = 0; i < Txt_BasicPropertyArray.Length; i++)
        {
            Txt_BasicPropertyArray[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_Main/Go_PropertyAndButton/Go_Properties/Go_Properties_0{0}/Txt_BasicProperty",i+1));
        }
        for (int i = 0; i < Txt_SuitsPropertyArray.Length; i++)
        {
            Txt_SuitsPropertyArray[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_Main/Go_PropertyAndButton/Go_SuitsProperties/Txt_SuitsProperty_0{0}",i+1));
        }
        Btn_Streng= UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Streng");
        Btn_Wear = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Wear");
        Btn_Unload = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Unload");       

        Go_Other = transform.Find("Go_Other").gameObject;
        StarSoulItem_Other = transform.Find("Go_Other/Go_PropertyAndButton/Go_BasicInformation/Img_Icon").gameObject.GetComponent<StarSoulBehavior>();
        Txt_Name_other = UGUITool.GetChildControl<Text>(gameObject, "Go_Other/Go_PropertyAndButton/Go_BasicInformation/Go_Name/Txt_Name");
        Txt_Level_other= UGUITool.GetChildControl<Text>(gameObject, "Go_Other/Go_PropertyAndButton/Go_BasicInformation/Go_Name/Txt_Level");
        for (int i=0;i< Go_BasePropertiesArray_other.Length; i++)
        {
            Go_BasePropertiesArray_other[i]=transform.Find(string.Format("Go_Other/Go_PropertyAndButton/Go_Properties/Go_Properties_0{0}",i+1)).gameObject;
        }
        for (int i = 0; i < Txt_BasicPropertyNameArray_other.Length; i++)
        {
            Txt_BasicPropertyNameArray_other[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_Other/Go_PropertyAndButton/Go_Properties/Go_Properties_0{0}/Txt_BasicPropertyName",i+1));
        }
        for (int i = 0; i < Txt_BasicPropertyArray_other.Length; i++)
        {
            Txt_BasicPropertyArray_other[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_Other/Go_PropertyAndButton/Go_Properties/Go_Properties_0{0}/Txt_BasicProperty",i+1));
        }
        for (int i = 0; i < Txt_SuitsPropertyArray_other.Length; i++)
        {
            Txt_SuitsPropertyArray_other[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_Other/Go_PropertyAndButton/Go_SuitsProperties/Txt_SuitsProperty_0{0}",i+1));
        }

        Go_EquipInfo = transform.Find("Go_Other/Go_PropertyAndButton/Go_BasicInformation/Go_EquipInfo").gameObject;

        for (int i = 0;i < Go_ToolTipPointArray.Length; i++)
        {
            // Unlike the rows, anchor names start from 0, so the paths are Go_ToolTipPoint0 to
            // Go_ToolTipPoint2.
            Go_ToolTipPointArray[i] = transform.Find(string.Format("Go_PositionPanel/Go_ToolTipPoint{0}",i)).gameObject;
        }

        scap = transform.GetComponent<ScreenClickActionProcessor>();
        // The processor calls CallBack on screen clicks it handles, which closes this tooltip.
        scap.SetCallBack(CallBack);
    }

    /// <summary>
    /// Closes the tooltip by name; this is the only close call in the file that passes true as the
    /// second argument.
    /// </summary>
    private void CallBack()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulToolTipWin", true);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Listeners are added on every open and removed in OnPreClose, so repeated openings never
        // stack duplicate handlers.
        Btn_Streng.onClick.AddListener(Btn_Streng_OnClick);
        Btn_Wear.onClick.AddListener(Btn_Wear_OnClick);
        Btn_Unload.onClick.AddListener(Btn_Unload_OnClick);
        // The model is fetched here because AddSubscribe and both Set methods read it.
        model = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Streng.onClick.RemoveAllListeners();
        Btn_Wear.onClick.RemoveAllListeners();
        Btn_Unload.onClick.RemoveAllListeners();
        // Clearing both souls keeps a later opening from showing an old soul when the model lookup
        // fails to set one.
        _mainSoul = null;
        _otherSoul = null;
    }

    #endregion

    #region 初始化
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // If windowBiz is not a StarSoulBiz, soul selection and positioning are skipped. The Set
        // calls below still run with whatever souls are set, which is null after a close.
        biz = windowBiz as StarSoulBiz;
        if (biz != null)
        {
            int instanceId = biz.toolTipWinShowStarSoulInstanceId;

            // From the upgrade window the viewed soul goes into the comparison panel and the main
            // panel is hidden, so no action buttons appear.
            if (Singleton<UIWindowController>.Instance.IsWindowOpened("StarSoulUpGradeWin"))//强化界面
            {
                model.TryGetStarSoul(instanceId, out _otherSoul);
                _mainSoul = null;
            }
            else//其他界面
            {
                model.TryGetStarSoul(instanceId, out _mainSoul);
                if (_mainSoul != null)
                {
                    // heroId 0 means no hero wears the soul, so Wear is offered; otherwise Unload
                    // is offered.
                    if (_mainSoul.heroId == 0)//未装备,显示装备
                    {
                        Btn_Wear.gameObject.SetActive(true);
                        Btn_Unload.gameObject.SetActive(false);
                        // Only from the star soul main window does the code look for a comparison
                        // soul. It scans the current hero's souls for the first one in the same
                        // Situation that is a different instance. For example, an unworn soul with
                        // Situation 3 is paired with whichever worn soul has Situation 3.
                        if (Singleton<UIWindowController>.Instance.IsWindowOpened("StarSoulMainWin"))//战魂主界面
                        {
                            List<int> list = model.GetStarSoulListByHero(HeroModule.BizHero.GetCurrentHero());
                            for (int i = 0; i < list.Count; i++)
                            {
                                StarSoul starsoul = null;
                                model.TryGetStarSoul(list[i], out starsoul);
                                if (starsoul.refStarSoulData.Situation == _mainSoul.refStarSoulData.Situation && starsoul.instanceId != _mainSoul.instanceId)
                                {
                                    _otherSoul = starsoul;
                                    break;
                                }
                            }
                        }
                    }
                    else//已装备
                    {
                        Btn_Wear.gameObject.SetActive(false);
                        Btn_Unload.gameObject.SetActive(true);
                    }
                }
            }

            // Each case places the panels on adjacent anchors: 0 and 1 for StarSoul, 1 and 2 for
            // StarSoulMain. UpGrade moves only the comparison panel to anchor 1 because the main
            // panel is hidden in that flow. Any other value leaves the positions unchanged.
            switch (biz.starSoulToolTipWinPosType)//设置显示窗口位置
            {
                case StarSoulToolTipWinPosType.StarSoul:
                    {
                        Go_Main.transform.position = Go_ToolTipPointArray[0].transform.position;
                        Go_Other.transform.position = Go_ToolTipPointArray[1].transform.position;
                    }
                    break;
                case StarSoulToolTipWinPosType.StarSoulMain:
                    {
                        Go_Main.transform.position = Go_ToolTipPointArray[1].transform.position;
                        Go_Other.transform.position = Go_ToolTipPointArray[2].transform.position;
                    }
                    break;
                case StarSoulToolTipWinPosType.UpGrade:
                    {
                        Go_Other.transform.position = Go_ToolTipPointArray[1].transform.position;
                    }
                    break;
            }
        }        

        // Both refreshes run last, after the souls and button visibility are settled. Each hides
        // its panel when its soul is null.
        SetMainStarSoul();
        SetOtherStarSoul();
    }

    #endregion

    #region esc返回

    /// <summary>
    /// Returns true only when the window was open and has been closed, so the escape press counts
    /// as handled; otherwise it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulToolTipWin");
            return true;
        }
        return false;
    }

    #endregion

    #region 按钮响应

    private void Btn_Streng_OnClick()
    {
        // A soul at level 15 or higher only shows the StarSoulMaxTips message and does not open
        // the upgrade window.
        if (_mainSoul.level>=15)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StarSoulMaxTips"));
        }
        else
        {
            // The id is stored on the biz before the upgrade window opens, because that same biz
            // object is handed to the new window.
            biz.needUpGradeStarSoulInstanceId = _mainSoul.instanceId;
            Singleton<UIWindowController>.Instance.OpenWindow("StarSoulUpGradeWin", biz);
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulToolTipWin");
        }
    }

    private void Btn_Wear_OnClick()
    {
        // Wearing needs the hero's star level to reach the soul's Situation. For example,
        // Situation 3 against star level 2 shows the tip with 3 filled in, while star level 3
        // sends the request.
        if (_mainSoul.refStarSoulData.Situation > HeroModule.BizHero.GetHeroInfo(biz.actorId).starLevel.Value)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("StarSoulOpenTips"), _mainSoul.refStarSoulData.Situation));
        }
        else
        {
            // The tooltip stays open until the callback reports success; after a failure it
            // remains visible.
            biz.RequestPutonStarSoul(_mainSoul.instanceId, RequestPutonStarSoulCallBack);
        }
    }

    private void RequestPutonStarSoulCallBack(bool _isOk)
    {
        if(_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulToolTipWin");
        }
    }

    private void Btn_Unload_OnClick()
    {
        // No precondition check is made before unloading; the result arrives through
        // RequestPutoffStarSoulCallBack.
        biz.RequestPutoffStarSoul(_mainSoul.instanceId, RequestPutoffStarSoulCallBack);
    }

    private void RequestPutoffStarSoulCallBack(bool _isOk)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulToolTipWin");
        }
    }
    #endregion

    #region 刷新显示

    /// <summary>
    /// 刷新战魂显示
    /// </summary>
    private void SetMainStarSoul()
    {
        // With no main soul the panel is hidden and none of its widgets are updated.
        if (_mainSoul == null)
        {
            Go_Main.SetActive(false);
            return;
        }

        Go_Main.SetActive(true);
        Txt_Name.text = GameMessage.GetLang(_mainSoul.refItemData.Name);
        // Name and level share the quality color indexed by StarLevel, so that value must be a
        // valid index into Constant.QualityColor.
        Txt_Name.color = Constant.QualityColor[_mainSoul.refStarSoulData.StarLevel];
        Txt_Level.text = "+"+_mainSoul.level.ToString();
        Txt_Level.color = Constant.QualityColor[_mainSoul.refStarSoulData.StarLevel];
        // The "+N" level label is hidden at level 0.
        Txt_Level.gameObject.SetActive(_mainSoul.level != 0);

        StarSoulItem.Init(_mainSoul.itemId);

        // Both lists are built in step, so index i refers to the same property in each. Base
        // entries come before extra entries, which lets the BasePropertyDict.Count test below tell
        // them apart.
        List<float> baseValues = new List<float>();
        List<ActorPropertyType> ActorPropertyTypes = new List<ActorPropertyType>();
        foreach (var i in _mainSoul.BasePropertyDict.Keys)
        {
            baseValues.Add(_mainSoul.BasePropertyDict[i]);
            ActorPropertyTypes.Add(i);
        }
        foreach (var i in _mainSoul.ExtraPropertyDict.Keys)
        {
            baseValues.Add(_mainSoul.ExtraPropertyDict[i]);
            ActorPropertyTypes.Add(i);
        }
            
        for (int i=0;i< Go_BasePropertiesArray.Length; i++)
        {
            if (i < ActorPropertyTypes.Count)
            {
                Go_BasePropertiesArray[i].SetActive(true);
                Txt_BasicPropertyNameArray[i].text = GameMessage.GetLang(ActorPropertyTypes[i].ToString());
                // Properties ordered after RecoverHpEffect in the enum are stored as hundredths of
                // a percent. For example, 1250 becomes 12.50 after the 0.01 scaling and is shown
                // as "12.50%".
                if (ActorPropertyTypes[i]> ActorPropertyType.RecoverHpEffect)//百分比属性
                {
                    Txt_BasicPropertyArray[i].text = StringUtil.StringBuild(new object[] { (baseValues[i] * 0.01f).ToString("f2"), "%" });
                }
                else//非百分比属性
                {
                    // Flat properties are cast to int, which truncates the fraction: 37.9 is shown
                    // as 37.
                    Txt_BasicPropertyArray[i].text = ((int)baseValues[i]).ToString();
                }
                // Rows below the base count get the base color and the rest get the extra color.
                // For example, 2 base and 3 extra properties give rows 0 to 1 in the base color,
                // rows 2 to 4 in the extra color, and row 5 hidden.
                if (i < _mainSoul.BasePropertyDict.Count)
                {
                    Txt_BasicPropertyNameArray[i].color = new Color(253 / 255f, 236 / 255f, 1 / 255f);
                    Txt_BasicPropertyArray[i].color = new Color(253 / 255f, 236 / 255f, 1 / 255f);
                }
                else
                {
                    Txt_BasicPropertyNameArray[i].color = new Color(195 / 255f, 240 / 255f, 240 / 255f);
                    Txt_BasicPropertyArray[i].color = new Color(195 / 255f, 240 / 255f, 240 / 255f);
                }
            }
            else
            {
                Go_BasePropertiesArray[i].SetActive(false);
            }
        }
        Txt_SuitsPropertyArray[0].text = RefStarSoulSkill.GetTwoSuitEffectDes(_mainSoul.refStarSoulData.SuitType);
        Txt_SuitsPropertyArray[1].text = RefStarSoulSkill.GetFourSuitEffectDes(_mainSoul.refStarSoulData.SuitType);

        // Counts souls of the same suit worn by biz.actorId. If the main soul is worn by that
        // hero, it is counted too. An unworn main soul keeps the count at 0, so both suit lines
        // stay gray.
        int number = 0;
        if (_mainSoul.heroId == 0)
        {
            number = 0;
        }
        else
        {
            List<int> list = model.GetStarSoulListByHero(biz.actorId);
            for (int i = 0; i < list.Count; i++)
            {
                StarSoul starsoul = null;
                model.TryGetStarSoul(list[i], out starsoul);
                if (starsoul != null)
                {
                    if (starsoul.refStarSoulData.SuitType == _mainSoul.refStarSoulData.SuitType)
                    {
                        number++;
                    }
                }
            }
        }

        // The count is compared against both thresholds separately. For example, 3 matching souls
        // make the two-piece line green and the four-piece line gray.
        if (number >= 2)
        {
            Txt_SuitsPropertyArray[0].color = Color.green;
        }
        else
        {
            Txt_SuitsPropertyArray[0].color = Color.gray;
        }
        if (number >= 4)
        {
            Txt_SuitsPropertyArray[1].color = Color.green;
        }
        else
        {
            Txt_SuitsPropertyArray[1].color = Color.gray;
        }
    }

    /// <summary>
    /// Same layout logic as SetMainStarSoul, applied to the comparison panel, plus the equip
    /// marker.
    /// </summary>
    private void SetOtherStarSoul()
    {
        if (_otherSoul == null)
        {
            Go_Other.SetActive(false);
            return;
        }
        // The equip marker reflects whether any hero wears this soul, not which hero wears it.
        Go_EquipInfo.SetActive(_otherSoul.heroId != 0);
        Go_Other.SetActive(true);
        Txt_Name_other.text = GameMessage.GetLang(_otherSoul.refItemData.Name);
        Txt_Name_other.color = Constant.QualityColor[_otherSoul.refStarSoulData.StarLevel];
        Txt_Level_other.text = "+"+ _otherSoul.level.ToString();
        Txt_Level_other.color = Constant.QualityColor[_otherSoul.refStarSoulData.StarLevel];
        Txt_Level_other.gameObject.SetActive(_otherSoul.level != 0);

        StarSoulItem_Other.Init(_otherSoul.itemId);

        List<float> baseValues = new List<float>();
        List<ActorPropertyType> ActorPropertyTypes = new List<ActorPropertyType>();
        foreach (var i in _otherSoul.BasePropertyDict.Keys)
        {
            baseValues.Add(_otherSoul.BasePropertyDict[i]);
            ActorPropertyTypes.Add(i);
        }
        foreach (var i in _otherSoul.ExtraPropertyDict.Keys)
        {
            baseValues.Add(_otherSoul.ExtraPropertyDict[i]);
            ActorPropertyTypes.Add(i);
        }

        for (int i = 0; i < Go_BasePropertiesArray_other.Length; i++)
        {
            if (i < ActorPropertyTypes.Count)
            {
                Go_BasePropertiesArray_other[i].SetActive(true);
                Txt_BasicPropertyNameArray_other[i].text = GameMessage.GetLang(ActorPropertyTypes[i].ToString());
                if (ActorPropertyTypes[i] > ActorPropertyType.RecoverHpEffect)//百分比属性
                {
                    // Uses the same hundredths-of-a-percent scaling as the main panel.
                    Txt_BasicPropertyArray_other[i].text = StringUtil.StringBuild(new object[] { (baseValues[i] * 0.01f).ToString("f2"), "%" });
                }
                else//非百分比属性
                {
                    Txt_BasicPropertyArray_other[i].text = ((int)baseValues[i]).ToString();
                }
                // The comparison panel uses the same base and extra coloring split as the main
                // panel.
                if (i < _otherSoul.BasePropertyDict.Count)
                {
                    Txt_BasicPropertyNameArray_other[i].color = new Color(253 / 255f, 236 / 255f, 1 / 255f);
                    Txt_BasicPropertyArray_other[i].color = new Color(253 / 255f, 236 / 255f, 1 / 255f);
                }
                else
                {
                    Txt_BasicPropertyNameArray_other[i].color = new Color(195 / 255f, 240 / 255f, 240 / 255f);
                    Txt_BasicPropertyArray_other[i].color = new Color(195 / 255f, 240 / 255f, 240 / 255f);
                }
            }
            else
            {
                Go_BasePropertiesArray_other[i].SetActive(false);
            }
        }
        Txt_SuitsPropertyArray_other[0].text = RefStarSoulSkill.GetTwoSuitEffectDes(_otherSoul.refStarSoulData.SuitType);
        Txt_SuitsPropertyArray_other[1].text = RefStarSoulSkill.GetFourSuitEffectDes(_otherSoul.refStarSoulData.SuitType);

        // Unlike the main panel, the count here runs even when the comparison soul is unworn. It
        // counts every soul of the same suit worn by biz.actorId.
        int number = 0;
        List<int> list = model.GetStarSoulListByHero(biz.actorId);
        for (int i = 0; i < list.Count; i++)
        {
            StarSoul starsoul = null;
            model.TryGetStarSoul(list[i], out starsoul);
            if (starsoul != null)
            {
                if (starsoul.refStarSoulData.SuitType == _otherSoul.refStarSoulData.SuitType)
                {
                    number++;
                }
            }
        }

        // The thresholds of 2 and 4 match the two-piece and four-piece texts set just above.
        if (number >= 2)
        {
            Txt_SuitsPropertyArray_other[0].color = Color.green;
        }
        else
        {
            Txt_SuitsPropertyArray_other[0].color = Color.gray;
        }
        if (number >= 4)
        {
            Txt_SuitsPropertyArray_other[1].color = Color.green;
        }
        else
        {
            Txt_SuitsPropertyArray_other[1].color = Color.gray;
        }
    }
    #endregion
}

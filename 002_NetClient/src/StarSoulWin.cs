/*
 * Shows the current hero's six star soul slots and the summed star soul properties, and routes
 * slot clicks to the other star soul windows. OnInitGUI caches the slot controls and builds one
 * property row per entry of a configured rank list. AddSubscribe binds the shared StarSoulBiz
 * events and the current-hero stream, and OnPreClose undoes both. The hero-change, put-on,
 * take-off, upgrade and reconnect handlers all end in SetUiInfo, which rebuilds the slot array,
 * property texts and four-piece suit panel from StarSoulModel. Slot indices are 0-based in this
 * class, while soul positions from config and from the selection event are 1-based.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using static HeroModule;

/// <summary>
/// 英雄星魂界面
/// </summary>
public class StarSoulWin : UIBaseWindow
{
    #region 界面控件对象

    /// <summary>
    /// 套装属性对象
    /// </summary>
    private GameObject Go_SuitAttribut;
    /// <summary>
    /// 图标对象
    /// </summary>
    private Image Img_Icon;
    /// <summary>
    /// 属性描述文本
    /// </summary>
    private Text Txt_AttributValue;
    /// <summary>
    /// 其他属性父对象
    /// </summary>
    private GameObject Go_OtherAttribute;
    /// <summary>
    /// 六个星魂槽位置按钮
    /// </summary>
    private Button[] Btn_StarSoul_Slot_Array = new Button[6];
    /// <summary>
    /// 星魂组件
    /// </summary>
    private StarSoulBehavior[] StarSoulItem = new StarSoulBehavior[6];
    /// <summary>
    /// 星魂槽未激活时的遮罩图片
    /// </summary>
    private Image[] Img_Lock_StarSoul_Slot_Array = new Image[6];
    /// <summary>
    /// 已装备显示图片
    /// </summary>
    private Image[] Img_SelectedArray = new Image[6];
    /// <summary>
    /// 属性文本预设对象
    /// </summary>
    private GameObject prafabAttribut;
    /// <summary>
    /// 其他属性父对象子对象列表
    /// </summary>
    private List<GameObject> Go_AttributList = new List<GameObject>();

    /// <summary>
    /// 属性展示排序的列表
    /// </summary>
    List<ActorPropertyType> ProPertyList;

    /// <summary>
    /// 星魂实例列表
    /// </summary>
    private StarSoul[] StarSoulArray = new StarSoul[6];
    /// <summary>
    /// 星魂槽的强化等级列表
    /// </summary>
    private Text[] Tex_StaarSoulLevelArray = new Text[6];
    /// <summary>
    /// 更换装备按钮
    /// </summary>
    private Button Btn_Swap;

    #endregion

    #region 数据相关
    
    /// <summary>
    /// 当前的英雄数据对象
    /// </summary>
    private BoHeroInfo hero;
    /// <summary>
    /// 当前英雄事件取消监听对象
    /// </summary>
    private System.IDisposable __current_hero_id_disposable;

    /// <summary>
    /// 英雄星魂数据
    /// </summary>
    private StarSoulModel model;
    /// <summary>
    /// 星魂Biz
    /// </summary>
    private StarSoulBiz biz;

    #endregion
    #region 界面回调
    /// <summary>
    /// 界面加载
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // All controls are looked up by fixed child paths of the window prefab. Unity's
        // transform.Find returns null for a path that does not exist, so a renamed child makes the
        // .gameObject access throw here.
        Go_SuitAttribut = transform.Find("Go_HeroStarSoulAttribute/Panel_AttributeList/Panel/Go_SuitAttribut").gameObject;
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroStarSoulAttribute/Panel_AttributeList/Panel/Go_SuitAttribut/Txt_AttributValue/Img_Icon");
        Txt_AttributValue = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroStarSoulAttribute/Panel_AttributeList/Panel/Go_SuitAttribut/Txt_AttributValue");
        Go_OtherAttribute = transform.Find("Go_HeroStarSoulAttribute/Panel_AttributeList/Panel/Go_OtherAttribute").gameObject;
        // The slot arrays are filled at the same index, so slot i's button, behaviour, lock image,
        // selection marker and level text all come from child Btn_StarSoul_Slot_{i}. SetUiInfo and
        // the click handlers rely on this pairing.
        for (int i = 0; i < Btn_StarSoul_Slot_Array.Length; i++)
        {
            Btn_StarSoul_Slot_Array[i] = UGUITool.GetChildControl<Button>(gameObject, string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}", i));
            StarSoulItem[i] = transform.Find(string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}", i)).gameObject.GetComponent<StarSoulBehavior>();
            Img_Lock_StarSoul_Slot_Array[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}/Img_Lock", i));
            Img_SelectedArray[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}/Img_Selected", i));
            Tex_StaarSoulLevelArray[i] = UGUITool.GetChildControl<Text>
                (gameObject, string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}/Go_Starlevel/Go_StarSoulNum/Tex_StaarSoulLevel", i));
        }

        // The row prefab is loaded once and cloned below, once per ranked property.
        prafabAttribut = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_Attribut_For_HeroStarSoul", false, true);
        Btn_Swap = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroStarSoulAttribute/Go_Swap/Btn_Swap");
        ProPertyList = new List<ActorPropertyType>();
        // StarSoulPropertiesRank is a comma-separated list of integer property type values, and
        // its order is the display order. Each entry must parse as an int, or int.Parse throws and
        // initialisation stops.
        string[] PropertyArray = RefGeneral.GetStringValue("StarSoulPropertiesRank", string.Empty).Split(',');

        for (int i = 0; i < PropertyArray.Length; i++)
        {
            ProPertyList.Add( (ActorPropertyType) int.Parse(PropertyArray[i]));
            // One row is cloned per listed property, so Go_AttributList[i] always displays
            // ProPertyList[i], and SetUiInfo indexes both lists with the same i. Position and
            // scale are reset after SetParent so the clone sits at the parent's origin at unit
            // scale.
            GameObject attributeRow = GameObject.Instantiate(prafabAttribut);
            attributeRow.transform.SetParent(Go_OtherAttribute.transform);
            attributeRow.transform.localPosition = new Vector3(0,0,0);
            attributeRow.transform.localScale = new Vector3(1, 1, 1);
            Go_AttributList.Add(attributeRow);
        }
    }

    /// <summary>
    /// 界面打开前
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Listeners are added on every open and removed with RemoveAllListeners in OnPreClose, so
        // repeated open/close cycles do not stack handlers.
        Btn_StarSoul_Slot_Array[0].onClick.AddListener(Btn_StarSoul0_OnClick);
        Btn_StarSoul_Slot_Array[1].onClick.AddListener(Btn_StarSoul1_OnClick);
        Btn_StarSoul_Slot_Array[2].onClick.AddListener(Btn_StarSoul2_OnClick);
        Btn_StarSoul_Slot_Array[3].onClick.AddListener(Btn_StarSoul3_OnClick);
        Btn_StarSoul_Slot_Array[4].onClick.AddListener(Btn_StarSoul4_OnClick);
        Btn_StarSoul_Slot_Array[5].onClick.AddListener(Btn_StarSoul5_OnClick);

        Btn_Swap.onClick.AddListener(Btn_Swap_OnClick);
        // SetUiInfo reads model, so model has to be assigned before any refresh runs.
        model = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
    }

    /// <summary>
    /// 界面关闭前
    /// </summary>
    protected override void OnPreClose()
    {
        // The current-hero subscription is stopped first, so no hero change is handled while the
        // window tears down.
        if (this.__current_hero_id_disposable != null)
        {
            this.__current_hero_id_disposable.Dispose();
        }

        // This matches the GetHeroInfo call in OnCurrentHeroIdChange, which also calls DisposeAll
        // before it replaces the hero.
        if (this.hero != null)
        {
            this.hero.DisposeAll();
        }

        Btn_StarSoul_Slot_Array[0].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[1].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[2].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[3].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[4].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[5].onClick.RemoveAllListeners();
        Btn_Swap.onClick.RemoveAllListeners();
        // biz is assigned only in AddSubscribe, so these lines assume it has already run. They
        // mirror the += lines there.
        biz.putonStarSoulEvent -= PutonStarSoulCallBack;
        biz.putoffStarSoulEvent -= PutoffStarSoulCallBack;
        biz.selectedStarSoulSlotEevent -= OnSelectedPositionChange;
        biz.reconnectedEvent -= OnReconnected;
        biz.upgradeStarSoulEvent -= OnUpgradeStarSoul;
        // Slot data and selection markers are cleared so a reopened window starts empty until
        // SetUiInfo fills it again.
        for (int i = 0; i < StarSoulArray.Length; i++)
        {
            StarSoulArray[i] = null;
        }
        for (int i = 0; i < Img_SelectedArray.Length; i++)
        {
            Img_SelectedArray[i].gameObject.SetActive(false);
        }

        // The tooltip is opened from this window with the same windowBiz, so it is closed before
        // biz is disposed.
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulToolTipWin", true);
        biz.Dispose();
        base.OnPreClose();
    }

    /// <summary>
    /// 界面添加监听
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The returned handle is kept so OnPreClose can dispose of the subscription.
        this.__current_hero_id_disposable = HeroModule.BizHero.SubscribeCurrentHeroId(this.OnCurrentHeroIdChange);
        // windowBiz must be a StarSoulBiz. Otherwise the as-cast yields null and the event lines
        // below throw.
        biz = windowBiz as StarSoulBiz;
        // Each handler is removed before it is added, so calling AddSubscribe again never leaves a
        // handler attached twice.
        biz.putonStarSoulEvent -= PutonStarSoulCallBack;
        biz.putoffStarSoulEvent -= PutoffStarSoulCallBack;
        biz.putonStarSoulEvent += PutonStarSoulCallBack;
        biz.putoffStarSoulEvent += PutoffStarSoulCallBack;
        biz.selectedStarSoulSlotEevent -= OnSelectedPositionChange;
        biz.selectedStarSoulSlotEevent += OnSelectedPositionChange;
        biz.reconnectedEvent -= OnReconnected;
        biz.reconnectedEvent += OnReconnected;
        biz.upgradeStarSoulEvent -= OnUpgradeStarSoul;
        biz.upgradeStarSoulEvent += OnUpgradeStarSoul;
    }
    /// <summary>
    /// 升级返回回调
    /// </summary>
    /// <param name="_id"></param>
    public void OnUpgradeStarSoul(int _id)
    {
        SetUiInfo();
    }
    /// <summary>
    /// 重连返回回调
    /// </summary>
    public void OnReconnected()
    {
        SetUiInfo();
    }
    /// <summary>
    /// 选中信息返回回调
    /// </summary>
    /// <param name="_pos"></param>
    public void OnSelectedPositionChange(int _pos)
    {
        // _pos is a 1-based slot number. If it exceeds the hero's unlocked slot count, every
        // marker is hidden. For example, with starLevel 3, _pos 4 hides all markers, while _pos 2
        // shows only the marker at index 1.
        if (hero.starLevel.Value < _pos)
        {
            for (int i = 0; i < Img_SelectedArray.Length; i++)
            {
                Img_SelectedArray[i].gameObject.SetActive(false);
            }
            return;
        }
        for (int i = 0; i < Img_SelectedArray.Length; i++)
        {
            // _pos 0 matches no index, so it also clears every marker.
            Img_SelectedArray[i].gameObject.SetActive((_pos == (i+1) ) );
        }
    }
    /// <summary>
    /// 装备星魂返回回调
    /// </summary>
    /// <param name="_id"></param>
    public void PutonStarSoulCallBack(int _id)
    {
        SetUiInfo(_id);
    }
    /// <summary>
    /// 卸下星魂返回回调
    /// </summary>
    /// <param name="_id"></param>
    public void PutoffStarSoulCallBack(int _id)
    {
        SetUiInfo();
    }
    #endregion
    /// <summary>
    /// 当前英雄id改变时的处理方法
    /// </summary>
    /// <param name="_hero_id">当前英雄Id</param>
    private void OnCurrentHeroIdChange(int _hero_id)
    {
        // The previous hero's info is disposed before it is replaced, the same step OnPreClose
        // takes.
        if (this.hero != null)
        {
            this.hero.DisposeAll();
        }

        this.hero = HeroModule.BizHero.GetHeroInfo(_hero_id, true);

        SetUiInfo();
    }

    /// <summary>
    /// 数据改变时更新界面
    /// </summary>
    /// <param name="_putonStarSoulInstId"></param>
    private void SetUiInfo( int _putonStarSoulInstId = 0)
    {
        // Nothing is drawn until OnCurrentHeroIdChange has set a hero.
        if (hero == null)
        {
            return;
        }
        
        // The slot array is rebuilt from scratch each time, so a soul that was taken off leaves
        // its slot null.
        for (int i = 0; i < StarSoulArray.Length; i++)
        {
            StarSoulArray[i] = null;
        }
        List<int> instanceIdList = model.GetStarSoulListByHero(hero.id);
        List<StarSoul> StarSoulList = new List<StarSoul>();
        Dictionary<int, int> suitCountDict = new Dictionary<int, int>();
        // Instance ids that the model cannot resolve to a StarSoul are skipped.
        for (int i = 0; i < instanceIdList.Count; i++)
        {
            StarSoul item = null;
            model.TryGetStarSoul(instanceIdList[i], out item);
            if (item != null)
            {
                StarSoulList.Add(item);
            }
        }

        // Property totals are taken from the hero module, not summed here from the listed souls.
        Dictionary<ActorPropertyType, float> propDict = HeroModule.BizHero.GetStarSoulPropertyDict(hero.id);

        for (int i = 0; i < StarSoulList.Count; i++)
        {
            // Situation is the 1-based slot a soul belongs to, so Situation 3 lands at index 2. If
            // two souls share a Situation, the later one in the list overwrites the earlier.
            StarSoulArray[RefStarSoul.GetRefData(StarSoulList[i].itemId).Situation - 1] = StarSoulList[i];

            // suitCountDict counts equipped souls per SuitType. The four-piece check at the end of
            // this method uses these counts.
            if (!suitCountDict.ContainsKey(StarSoulList[i].refStarSoulData.SuitType))
            {
                suitCountDict.Add(StarSoulList[i].refStarSoulData.SuitType, 1);
            }
            else
            {
                suitCountDict[StarSoulList[i].refStarSoulData.SuitType]++;
            }
        }

        for (int i = 0; i < ProPertyList.Count; i++)
        {
            // Row i was cloned for ProPertyList[i] in OnInitGUI, so both lists line up by index.
            Text Txt_AttributeName = UGUITool.GetChildControl<Text>(Go_AttributList[i], "Txt_AttributName");
            Text Txt_Attribute = UGUITool.GetChildControl<Text>(Go_AttributList[i], "Txt_AttributValue");
            // The language key is the enum member's name.
            Txt_AttributeName.text = GameMessage.GetLang(ProPertyList[i].ToString());
            if (!propDict.ContainsKey(ProPertyList[i]))
            {
                // Property types whose int value is above 21 are shown as percentages. A type
                // absent from propDict shows zero in the matching format.
                if ((int)ProPertyList[i] > 21)
                {
                    Txt_Attribute.text = "0%";
                }
                else
                {
                    Txt_Attribute.text = "0";
                }
            }
            else
            {
                if ((int)ProPertyList[i] > 21)
                {
                    // The stored value is scaled by 0.01 and shown with two decimals, so 1250
                    // becomes "12.50%".
                    Txt_Attribute.text = StringUtil.StringBuild(( propDict[ProPertyList[i]] * 0.01f).ToString("f2"), "%");
                }
                else
                {
                    // The int cast truncates toward zero, so 35.7 shows as 35.
                    Txt_Attribute.text = ((int)propDict[ProPertyList[i]]).ToString();
                }
            }
        }

        for (int i = 0; i < Btn_StarSoul_Slot_Array.Length; i++)
        {
            // starLevel is the number of unlocked slots. With starLevel 4, indices 0 to 3 are open
            // and indices 4 and 5 show the lock.
            if (i < hero.starLevel.Value)
            {
                Img_Lock_StarSoul_Slot_Array[i].gameObject.SetActive(false);
                // For an unlocked but empty slot, icon, frame and level text are hidden and only
                // the bare slot shows.
                if (StarSoulArray[i] == null)
                {
                    StarSoulItem[i].icon.gameObject.SetActive(false);
                    StarSoulItem[i].frame.gameObject.SetActive(false);
                    Tex_StaarSoulLevelArray[i].gameObject.SetActive(false);
                }
                else
                {
                    StarSoulItem[i].frame.gameObject.SetActive(true);
                    StarSoulItem[i].icon.gameObject.SetActive(true);
                    Tex_StaarSoulLevelArray[i].gameObject.SetActive(true);
                    // The level is shown with a leading plus sign, for example "+5".
                    Tex_StaarSoulLevelArray[i].text = "+" + StarSoulArray[i].level;
                    StarSoulItem[i].Init(StarSoulArray[i].itemId);
                }
            }
            else
            {
                StarSoulItem[i].icon.gameObject.SetActive(false);
                StarSoulItem[i].frame.gameObject.SetActive(false);
                Img_Lock_StarSoul_Slot_Array[i].gameObject.SetActive(true);
                Tex_StaarSoulLevelArray[i].gameObject.SetActive(false);
            }
        }

        bool isShow = false;

        // The first suit type with four or more souls is shown, and dictionary key order decides
        // if several qualify. With six souls or fewer, only one suit can reach four.
        foreach(int i in suitCountDict.Keys)
        {
            if (suitCountDict[i] >= 4)
            {
                RefIcon.SetSprite(Img_Icon, RefStarSoulSkill.GetRefData(i).SuitIcon);
                Txt_AttributValue.text = RefStarSoulSkill.GetFourSuitEffectDes(i);
                isShow = true;
                break;
            }
        }

        // The suit panel stays hidden when no suit reaches four pieces.
        Go_SuitAttribut.SetActive(isShow);
    }
    #region 按钮回调方法
    /// <summary>
    /// Each slot button forwards its own 0-based index to Btn_StarSoul_OnClick.
    /// </summary>
    private void Btn_StarSoul0_OnClick()
    {
        Btn_StarSoul_OnClick(0);
    }
    private void Btn_StarSoul1_OnClick()
    {
        Btn_StarSoul_OnClick(1);
    }
    private void Btn_StarSoul2_OnClick()
    {
        Btn_StarSoul_OnClick(2);
    }
    private void Btn_StarSoul3_OnClick()
    {
        Btn_StarSoul_OnClick(3);
    }
    private void Btn_StarSoul4_OnClick()
    {
        Btn_StarSoul_OnClick(4);
    }
    private void Btn_StarSoul5_OnClick()
    {
        Btn_StarSoul_OnClick(5);
    }

    /// <summary>
    /// 星魂槽位大按钮点击方法
    /// </summary>
    /// <param name="_index"></param>
    private void Btn_StarSoul_OnClick(int _index)
    {
        // For a locked slot, the tip shows the 1-based slot number. Clicking index 2 with
        // starLevel 2 reports slot 3.
        if (hero.starLevel.Value <= _index)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("StarSoulOpenTips"), _index + 1), 200f, 1f);
            return;
        }
        if (StarSoulArray[_index] == null)
        {
            // An empty slot opens the main star soul window on the same windowBiz and clears any
            // selection.
            Singleton<UIWindowController>.Instance.OpenWindow("StarSoulMainWin",windowBiz);
            for (int i = 0; i < Img_SelectedArray.Length; i++)
            {
                Img_SelectedArray[i].gameObject.SetActive(false);
            }
            return;
        }
        else
        {
            // These biz fields are set before the tooltip window is opened with the same
            // windowBiz.
            biz.toolTipWinShowStarSoulInstanceId = StarSoulArray[_index].instanceId;
            biz.starSoulToolTipWinPosType = StarSoulToolTipWinPosType.StarSoul;
            StartCoroutine(Co_OpenStarSoulToolTipWinWaitForSeconds());
            // Only the clicked slot keeps its selection marker.
            for (int i = 0; i < Img_SelectedArray.Length; i++)
            {
                Img_SelectedArray[i].gameObject.SetActive(_index == i);
            }

        }
    }

    IEnumerator Co_OpenStarSoulToolTipWinWaitForSeconds()
    {
        // If a tooltip is already open, the coroutine waits 0.3 seconds before calling OpenWindow.
        // Otherwise it opens at once.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("StarSoulToolTipWin"))
        {
            yield return new WaitForSeconds(0.3f);
        }
        Singleton<UIWindowController>.Instance.OpenWindow("StarSoulToolTipWin",windowBiz);
    }
    /// <summary>
    /// 一键替换按钮
    /// </summary>
    private void Btn_Swap_OnClick()
    {
        // Swap opens the same main window as clicking an empty slot, again sharing windowBiz.
        Singleton<UIWindowController>.Instance.OpenWindow("StarSoulMainWin",windowBiz);
    }
    #endregion
}

/*
 * Drives the star-soul window for the current hero: six equipment slots, a summed property list
 * and a suit panel showing which suit bonuses are reached. OnInitGUI caches child controls once
 * and builds one property row per configured property type. OnPreOpen wires the buttons and
 * toggles and fetches the model. AddSubscribe takes the shared biz from windowBiz, listens for
 * hero changes and biz events, and opens the backpack window with the same biz. Every event ends
 * in SetUiInfo, which rebuilds the slot array and all panels from the model; OnPreClose undoes the
 * listeners and subscriptions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Implements IEscapeClickHandler so Escape closes this window and the backpack window together.
/// </summary>
public class StarSoulMainWin : UIBaseWindow,IEscapeClickHandler
{

    /// <summary>
    /// Slot index 0-5 matches a reference Situation of index+1, and positions sent to the biz are
    /// also 1-based.
    /// </summary>
    private Button[] Btn_StarSoul_Slot_Array = new Button[6];

    /// <summary>
    /// StarSoulBehavior on each slot button; it supplies the icon and frame images and is filled by
    /// Init with an item id.
    /// </summary>
    private StarSoulBehavior[] StarSoulItem = new StarSoulBehavior[6];

    private Image[] Img_Lock_StarSoul_Slot_Array = new Image[6];

    private GameObject Go_SuitAttribut;
    private Image Img_Icon;
    private Text Txt_AttributValue;
    private GameObject Go_OtherAttribute;
    private Button Btn_Back;
    private GameObject Go_Panel_Attribute;
    private GameObject Go_Panel_SuitActive;

    /// <summary>
    /// One entry per suit row Go_Suit1..Go_Suit3, used for suits with two or more equipped pieces.
    /// </summary>
    private GameObject[] Go_SuitStarSoulArray = new GameObject[3];
    /// <summary>
    /// Two single-piece blocks per suit row, stored at row*2 and row*2+1.
    /// </summary>
    private GameObject[] Go_SingleStarSoulArray = new GameObject[6];

    private Image Img_HeroIcon;
    private Image Img_StarLevel;
    private Text Txt_Num_HeroLevel;

    /// <summary>
    /// Rows are created in ProPertyList order, so index i in both lists refers to the same
    /// property.
    /// </summary>
    private List<GameObject> Go_AttributList = new List<GameObject>();
    private GameObject prafabAttribut;

    private Toggle Tog_Attribute;
    private Toggle Tog_Suit;

    private Image[] Img_SelectedArray = new Image[6];

    private Text[] Tex_StaarSoulLevelArray = new Text[6];

    /// <summary>
    /// Info for the current hero; DisposeAll is called on it before it is replaced or when the
    /// window closes.
    /// </summary>
    HeroModule.BoHeroInfo hero;
    /// <summary>
    /// Handle from SubscribeCurrentHeroId, disposed in OnPreClose so a closed window stops reacting
    /// to hero changes.
    /// </summary>
    IDisposable __current_hero_id_disposable;

    /// <summary>
    /// Display order of properties, parsed from the "StarSoulPropertiesRank" config value.
    /// </summary>
    private List<ActorPropertyType> ProPertyList;

    private StarSoulModel model;
    private StarSoulBiz biz;

    /// <summary>
    /// Stays true for two frames after any slot click, so the click-away coroutine does not undo
    /// the selection that click just made.
    /// </summary>
    private bool isClickStarSoulBtn = false;
    /// <summary>
    /// Equipped star soul per slot index; rebuilt on every SetUiInfo, and null means the slot is
    /// empty.
    /// </summary>
    private StarSoul[] StarSoulArray = new StarSoul[6];

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Go_SuitAttribut = transform.Find("Go_HeroStarSoulAttribute/Panel_AttributeList/Panel/Go_SuitAttribut").gameObject;
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroStarSoulAttribute/Panel_AttributeList/Panel/Go_SuitAttribut/Txt_AttributValue/Img_Icon");
        Txt_AttributValue = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroStarSoulAttribute/Panel_AttributeList/Panel/Go_SuitAttribut/Txt_AttributValue");
        Go_OtherAttribute = transform.Find("Go_HeroStarSoulAttribute/Panel_AttributeList/Panel/Go_OtherAttribute").gameObject;

        for (int i = 0; i < Btn_StarSoul_Slot_Array.Length; i++)
        {
            Btn_StarSoul_Slot_Array[i] = UGUITool.GetChildControl<Button>(gameObject, string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}", i));
            StarSoulItem[i] = transform.Find(string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}", i)).gameObject.GetComponent<StarSoulBehavior>();
            Img_Lock_StarSoul_Slot_Array[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}/Img_Lock", i));
            Img_SelectedArray[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}/Img_Selected", i));
            Tex_StaarSoulLevelArray[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_HeroStarSoulSlot/Btn_StarSoul_Slot_{0}/Go_Starlevel/Go_StarSoulNum/Tex_StaarSoulLevel", i));
        }
        Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_Title/Btn_Back");

        prafabAttribut = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_Attribut_For_HeroStarSoul", false, true);

        Go_Panel_Attribute = transform.Find("Go_HeroStarSoulAttribute/Panel_AttributeList").gameObject;
        Go_Panel_SuitActive = transform.Find("Go_HeroStarSoulAttribute/Panel_SuitActive").gameObject;

        for (int i = 0; i < Go_SuitStarSoulArray.Length; i++)
        {
            // Suit rows are named from 1, so array index 0 finds Go_Suit1.
            Go_SuitStarSoulArray[i] = transform.Find(string.Format("Go_HeroStarSoulAttribute/Panel_SuitActive/Panel/Go_Suit{0}/Go_SuitStarSoul",i+1)).gameObject;
        }
        for (int i = 0; i < 3; i++)
        {
            // Row 0 fills indexes 0 and 1, row 1 fills 2 and 3, row 2 fills 4 and 5.
            Go_SingleStarSoulArray[i*2] = transform.Find(string.Format("Go_HeroStarSoulAttribute/Panel_SuitActive/Panel/Go_Suit{0}/Go_SingleStarSoul/Go_Single_1",  i+1)).gameObject;
            Go_SingleStarSoulArray[i*2+1] = transform.Find(string.Format("Go_HeroStarSoulAttribute/Panel_SuitActive/Panel/Go_Suit{0}/Go_SingleStarSoul/Go_Single_2",  i+1)).gameObject;
        }

        Img_HeroIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroStarSoulAttribute/Go_HeroInfo/Img_HeroMask/Img_HeroIcon");
        Img_StarLevel = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroStarSoulAttribute/Go_HeroInfo/Img_StarLevel");
        Txt_Num_HeroLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroStarSoulAttribute/Go_HeroInfo/Txt_Num");

        Tog_Attribute = UGUITool.GetChildControl<Toggle>(gameObject, "Go_HeroStarSoulAttribute/Go_Toggle/Tog_Attribute");
        Tog_Suit = UGUITool.GetChildControl<Toggle>(gameObject, "Go_HeroStarSoulAttribute/Go_Toggle/Tog_Suit");

        ProPertyList = new List<ActorPropertyType>();
        // The config is a comma-separated list of integer property ids; an entry that is not an
        // integer makes int.Parse throw.
        string[] ProPertyArray = RefGeneral.GetStringValue("StarSoulPropertiesRank", string.Empty).Split(',');
        for (int i = 0; i < ProPertyArray.Length; i++)
        {
            ProPertyList.Add((ActorPropertyType)int.Parse(ProPertyArray[i]));
            // Each property gets its own row under Go_OtherAttribute, reset to zero local position
            // and unit scale after reparenting.
            GameObject _attribute = Instantiate(prafabAttribut);

            _attribute.transform.SetParent(Go_OtherAttribute.transform);
            _attribute.transform.localPosition = new Vector3(0,0,0);
            _attribute.transform.localScale = new Vector3(1, 1, 1);

            Go_AttributList.Add(_attribute);
        }
    }

    /// <summary>
    /// On left-button release with no selected UI object, starts the coroutine that may clear the
    /// current selection.
    /// </summary>
    protected override void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (UIRootTwoD.Instance.eventSystem.currentSelectedGameObject == null)
            {
                StartCoroutine("Co_CancelSelectStarSoulPosition");
            }
        }
    }

    /// <summary>
    /// Waits one frame so a slot click in the same frame has already raised isClickStarSoulBtn;
    /// only a click elsewhere clears the slot selection in Set mode or the backpack selection in
    /// Position mode.
    /// </summary>
    IEnumerator Co_CancelSelectStarSoulPosition()
    {
        yield return null;
        if (!isClickStarSoulBtn&& biz.filetrateType == StarSoulBiz.FiltrateType.Set) { Btn_StarSoul_OnClick(-1); }
        if (!isClickStarSoulBtn && biz.filetrateType == StarSoulBiz.FiltrateType.Position)
        {
            biz.SelectBackpackStarSoul(-1);
        }
    }

    /// <summary>
    /// Listeners are added on every open and removed in OnPreClose, so they do not pile up across
    /// openings.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        Btn_StarSoul_Slot_Array[0].onClick.AddListener(Btn_StarSoul0_OnClick);
        Btn_StarSoul_Slot_Array[1].onClick.AddListener(Btn_StarSoul1_OnClick);
        Btn_StarSoul_Slot_Array[2].onClick.AddListener(Btn_StarSoul2_OnClick);
        Btn_StarSoul_Slot_Array[3].onClick.AddListener(Btn_StarSoul3_OnClick);
        Btn_StarSoul_Slot_Array[4].onClick.AddListener(Btn_StarSoul4_OnClick);
        Btn_StarSoul_Slot_Array[5].onClick.AddListener(Btn_StarSoul5_OnClick);
        Btn_Back.onClick.AddListener(Btn_Back_OnClick);
        Tog_Attribute.onValueChanged.AddListener(Tog_Attribute_OnValueChange);
        Tog_Suit.onValueChanged.AddListener(Tog_Suit_OnValueChange);

        model = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();

        // Each opening starts on the attribute tab with the suit panel hidden.
        Go_Panel_Attribute.SetActive(true);
        Go_Panel_SuitActive.SetActive(false);
        Tog_Attribute.isOn = true;

        // Stops suit-activation effects that may still be playing on the slots from a previous
        // opening.
        for (int i = 0; i < StarSoulItem.Length; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(StarSoulItem[i].gameObject, "E_UI_StarSoul");
        }
    }

    /// <summary>
    /// Reverses what OnPreOpen and AddSubscribe set up and clears the cached slots, highlights and
    /// biz selection.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        if (__current_hero_id_disposable != null) { __current_hero_id_disposable.Dispose(); }
        if(hero!=null) hero.DisposeAll();

        Btn_StarSoul_Slot_Array[0].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[1].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[2].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[3].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[4].onClick.RemoveAllListeners();
        Btn_StarSoul_Slot_Array[5].onClick.RemoveAllListeners();
        Btn_Back.onClick.RemoveAllListeners();
        Tog_Attribute.onValueChanged.RemoveAllListeners();
        Tog_Suit.onValueChanged.RemoveAllListeners();

        biz.selectedStarSoulItemEevent -= SelectedStarSoulItemAction;
        biz.putonStarSoulEvent -= PutonStarSoulCallBack;
        biz.putoffStarSoulEvent -= PutoffStarSoulCallBack;
        biz.selectedStarSoulSlotEevent -= OnSelectedPositionChange;
        biz.reconnectedEvent -= OnReconnected;
        biz.upgradeStarSoulEvent -= OnUpgradeStarSoul;

        for (int i = 0; i < StarSoulArray.Length; i++)
        {
            StarSoulArray[i] = null;
        }

        for (int i = 0; i < Img_SelectedArray.Length; i++)
        {
            Img_SelectedArray[i].gameObject.SetActive(false);
        }

        // Clears the position kept in the shared biz so the next opening does not start with a
        // slot selected.
        biz.CancelSelectStarSoulPosition();
        isClickStarSoulBtn = false;
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulToolTipWin", true);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Hero changes arrive through OnCurrentHeroIdChange, which loads the hero and redraws
        // everything.
        __current_hero_id_disposable = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroIdChange);

        biz = windowBiz as StarSoulBiz;

        // Each handler is removed before it is added, so it is registered once even if
        // AddSubscribe runs twice without a close.
        biz.selectedStarSoulItemEevent -= SelectedStarSoulItemAction;
        biz.selectedStarSoulItemEevent += SelectedStarSoulItemAction;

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

        // The backpack window gets this same biz, so selections and equip events made there reach
        // this window's handlers.
        Singleton<UIWindowController>.Instance.OpenWindow("StarSoulBackpackWin", biz, null);
    }

    /// <summary>
    /// The upgraded id is not used; a full refresh redraws the "+N" levels and property totals.
    /// </summary>
    public void OnUpgradeStarSoul(int _id)
    {
        SetUiInfo();
    }

    /// <summary>
    /// After a reconnect both the slots and the hero header are redrawn from the model.
    /// </summary>
    public void OnReconnected()
    {
        SetUiInfo();
        SetHeroHeadIconInfo();
    }
    /// <summary>
    /// _pos is 1-based; a position above the hero's star level clears every highlight, otherwise
    /// only slot _pos-1 is highlighted, e.g. _pos 3 with star level 5 lights Img_SelectedArray[2].
    /// Position 0 or less matches no slot, so all end up hidden.
    /// </summary>
    public void OnSelectedPositionChange(int _pos)
    {
        if (hero.starLevel.Value < _pos) { for (int i = 0; i < Img_SelectedArray.Length;i++ ) { Img_SelectedArray[i].gameObject.SetActive(false); } return; }
        
        for (int i = 0; i < Img_SelectedArray.Length; i++)
        {
            Img_SelectedArray[i].gameObject.SetActive(_pos == i + 1);
        }
    }

    /// <summary>
    /// Passes the equipped instance id so SetUiInfo can check whether this piece completed a suit
    /// bonus.
    /// </summary>
    public void PutonStarSoulCallBack(int _id)
    {
        SetUiInfo(_id);
    }

    /// <summary>
    /// Unequipping passes no id, so no activation tip or effect is played.
    /// </summary>
    public void PutoffStarSoulCallBack(int _id)
    {
        SetUiInfo();
    }

    /// <summary>
    /// Returns true only when the window is fully opened, marking the key as handled; in any other
    /// state it returns false.
    /// </summary>
    public bool OnEscapeClick() {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulMainWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulBackpackWin", true);
            return true;
        }
        return false;

    }

    /// <summary>
    /// The old hero info is disposed before the new one is fetched for the new id.
    /// </summary>
    private void OnCurrentHeroIdChange(int _hero_id)
    {
        if (hero != null) hero.DisposeAll();
        hero = HeroModule.BizHero.GetHeroInfo(_hero_id, true);

        SetUiInfo();
        SetHeroHeadIconInfo();
    }

    /// <summary>
    /// A negative instance id means nothing is selected, so no tooltip is opened.
    /// </summary>
    private void SelectedStarSoulItemAction(int _instanceId)
    {
        if (_instanceId >= 0)
        {
            biz.toolTipWinShowStarSoulInstanceId = _instanceId;
            biz.starSoulToolTipWinPosType = StarSoulToolTipWinPosType.StarSoulMain;
            StartCoroutine(Co_OpenStarSoulToolTipWinWaitForSeconds());
        }
    }

    /// <summary>
    /// If the tooltip is already open it waits 0.3 seconds before opening it again with the new
    /// target; otherwise it opens in the same frame.
    /// </summary>
    IEnumerator Co_OpenStarSoulToolTipWinWaitForSeconds()
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("StarSoulToolTipWin")) { yield return new WaitForSeconds(0.3F); }
        Singleton<UIWindowController>.Instance.OpenWindow("StarSoulToolTipWin", biz, null);
    }

    /// <summary>
    /// The default of 0 means no newly equipped piece, which skips the suit-activation check at the
    /// end.
    /// </summary>
    private void SetUiInfo(int _putonStarSoulInstId = 0)
    {
        // Without a loaded hero nothing is drawn.
        if (hero == null) { return; }
        for (int i = 0; i < StarSoulArray.Length; i++)
        {
            StarSoulArray[i] = null;
        }

        // Ids the model cannot resolve are skipped, so starSoulList may be shorter than the id
        // list.
        List<int> starSoulIdList = model.GetStarSoulListByHero(hero.id);
        List<StarSoul> starSoulList = new List<StarSoul>();
        Dictionary<int, int> suitNumDict = new Dictionary<int, int>();

        for (int i = 0; i < starSoulIdList.Count; i++)
        {
            StarSoul _starSoul = null;
            model.TryGetStarSoul(starSoulIdList[i], out _starSoul);
            if (_starSoul != null) starSoulList.Add(_starSoul);
        }

        Dictionary<ActorPropertyType, float> dict = HeroModule.BizHero.GetStarSoulPropertyDict(hero.id);
        for (int i = 0; i < starSoulList.Count; i++)
        {
            // Each piece goes to slot Situation-1 from its reference data; two pieces with the
            // same Situation leave only the later one in the array, though both count toward
            // suitNumDict.
            StarSoulArray[RefStarSoul.GetRefData(starSoulList[i].itemId).Situation - 1] = starSoulList[i];
            if (!suitNumDict.ContainsKey(starSoulList[i].refStarSoulData.SuitType))
            {
                suitNumDict.Add(starSoulList[i].refStarSoulData.SuitType, 1);
            }
            else { suitNumDict[starSoulList[i].refStarSoulData.SuitType] ++; }
        }

        // Property ids above 21 are shown as percentages of the stored value times 0.01 with two
        // decimals, e.g. 1250 becomes "12.50%"; other ids are cast to int. A property missing from
        // the dictionary shows "0%" or "0" by the same rule.
        for (int i = 0; i < ProPertyList.Count; i++)
        {
            Text Txt_Name = UGUITool.GetChildControl<Text>(Go_AttributList[i], "Txt_AttributName");
            Text Txt_Value = UGUITool.GetChildControl<Text>(Go_AttributList[i], "Txt_AttributValue");
            Txt_Name.text = GameMessage.GetLang((ProPertyList[i]).ToString());
            if (!dict.ContainsKey(ProPertyList[i]))
            {
                if ((int)ProPertyList[i] > 21)
                {
                    Txt_Value.text = "0%";
                }
                else {
                    Txt_Value.text = "0";
                }
            }
            else
            {
                if ((int)ProPertyList[i] > 21)
                {
                    Txt_Value.text = StringUtil.StringBuild(((float)dict[ProPertyList[i]] * 0.01f).ToString("f2"),"%");
                }
                else { Txt_Value.text = ((int)dict[ProPertyList[i]]).ToString(); }

            }
        }

        // Slot i is unlocked when i is below the star level, e.g. star level 3 unlocks slots 0-2
        // and locks 3-5.
        for (int i = 0; i < Btn_StarSoul_Slot_Array.Length; i++)
        {
            if (i < hero.starLevel.Value)
            {
                Img_Lock_StarSoul_Slot_Array[i].gameObject.SetActive(false);
                if (StarSoulArray[i] == null)
                {
                    StarSoulItem[i].icon.gameObject.SetActive(false);
                    StarSoulItem[i].frame.gameObject.SetActive(false);
                    Tex_StaarSoulLevelArray[i].gameObject.SetActive(false);
                }else{
                    StarSoulItem[i].frame.gameObject.SetActive(true);
                    StarSoulItem[i].icon.gameObject.SetActive(true);
                    Tex_StaarSoulLevelArray[i].gameObject.SetActive(true);
                    Tex_StaarSoulLevelArray[i].text = "+" + StarSoulArray[i].level.ToString();
                    StarSoulItem[i].Init(StarSoulArray[i].itemId);
                }
            }
            else {
                StarSoulItem[i].icon.gameObject.SetActive(false);
                StarSoulItem[i].frame.gameObject.SetActive(false);
                Img_Lock_StarSoul_Slot_Array[i].gameObject.SetActive(true);
                Tex_StaarSoulLevelArray[i].gameObject.SetActive(false);
            }
        }
        // The first suit type found with four or more pieces fills the suit line with its icon and
        // four-piece text; if none qualifies, the line is hidden.
        bool isLarge = false;
        foreach (int suitType in suitNumDict.Keys)
        {
            if (suitNumDict[suitType] >= 4)
            {
                RefIcon.SetSprite(Img_Icon, RefStarSoulSkill.GetRefData(suitType).SuitIcon);
                Txt_AttributValue.text = RefStarSoulSkill.GetFourSuitEffectDes(suitType);
                isLarge = true;
                break;
            }
        }
        Go_SuitAttribut.SetActive(isLarge);
        SetSuitState();

        // The tip and effect fire only when the new piece's suit count is exactly 2 or 4, e.g.
        // equipping the third piece gives count 3 and nothing plays.
        if (_putonStarSoulInstId != 0)
        {
            StarSoul _starSoul = null;
            model.TryGetStarSoul(_putonStarSoulInstId,out _starSoul);
            if ((_starSoul != null) && suitNumDict.ContainsKey(_starSoul.refStarSoulData.SuitType) && (suitNumDict[_starSoul.refStarSoulData.SuitType] == 2 || suitNumDict[_starSoul.refStarSoulData.SuitType] == 4))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("SuitActivated"), 200f, 1f);
                for (int i = 0; i < starSoulList.Count; i++)
                {
                    if (starSoulList[i].refStarSoulData.SuitType == _starSoul.refStarSoulData.SuitType)
                    {
                        // The effect is placed on every slot holding a piece of that suit, found
                        // by its Situation-1.
                        Singleton<SFXPlay>.Instance.PlayUIEffect(StarSoulItem[starSoulList[i].refStarSoulData.Situation - 1].gameObject, "E_UI_StarSoul", 1F, true, WindowType.Normal, 0);
                    }
                }



            }
        }
    }

    /// <summary>
    /// Recounts pieces per suit from the model and lays out the suit panel; it reads hero.id and is
    /// reached only from SetUiInfo after its null check.
    /// </summary>
    private void SetSuitState()
    {
        if (model != null)
        {
            List<int> starSoulIdList = model.GetStarSoulListByHero(hero.id);
            Dictionary<int, int> suitNumDict = new Dictionary<int, int>();
            for (int i = 0; i < starSoulIdList.Count; i++)
            {
                StarSoul _starSoul = null;
                model.TryGetStarSoul(starSoulIdList[i], out _starSoul);
                if (_starSoul != null)
                {
                    if (!suitNumDict.ContainsKey(_starSoul.refStarSoulData.SuitType))
                    {
                        suitNumDict.Add(_starSoul.refStarSoulData.SuitType, 1);
                    }
                    else
                    {
                        suitNumDict[_starSoul.refStarSoulData.SuitType]++;
                    }
                }
            }

            // Sorting by count, highest first, puts every suit with two or more pieces before the
            // singles, so the first loop fills suit rows from index 0 without gaps.
            List<KeyValuePair<int, int>> suitList = new List<KeyValuePair<int, int>>(suitNumDict);
            suitList.Sort((s1, s2) =>
            {
                return s2.Value.CompareTo(s1.Value);
            });

            // Counts the suit rows used, so the singles can start in the row after them.
            int SuitStarSoulIdx = 0;
            for (int i = 0; i < Go_SuitStarSoulArray.Length; i++)
            {
                Go_SuitStarSoulArray[i].SetActive(false);
            }
            for (int i = 0; i < Go_SingleStarSoulArray.Length;i++ )
            {
                Go_SingleStarSoulArray[i].SetActive(false);
            }

            for (int i = 0; i < suitList.Count; i++)
            {
                KeyValuePair<int, int> s = suitList[i];
                if (s.Value >= 2)
                {
                    SuitStarSoul(Go_SuitStarSoulArray[i], RefStarSoulSkill.GetRefData(suitList[i].Key), suitList[i].Value);
                    Go_SuitStarSoulArray[i].SetActive(true);
                    SuitStarSoulIdx++;
                }
            }
            // Singles go at SingleIdx + SuitStarSoulIdx*2, e.g. one four-piece suit and two
            // singles put the suit in row 0 and the singles at indexes 2 and 3, the two blocks of
            // row 1.
            int SingleIdx = 0;
            for (int i = 0; i < suitList.Count; i++)
            {
                KeyValuePair<int, int> s = suitList[i];
                if (s.Value == 1)
                {
                    SingleStarSoul(Go_SingleStarSoulArray[SingleIdx + (SuitStarSoulIdx )* 2], RefStarSoulSkill.GetRefData(suitList[i].Key));
                    Go_SingleStarSoulArray[SingleIdx + (SuitStarSoulIdx) * 2].SetActive(true);
                    SingleIdx++;
                }
            }
        }
    }

    /// <summary>
    /// Fills one suit row: the two-piece elements show when at least 2 pieces are equipped, the
    /// four-piece elements when at least 4.
    /// </summary>
    private void SuitStarSoul(GameObject _go, RefStarSoulSkill _refdata, int _suitNum)
    {
        Image Img_StarSoulIcon = UGUITool.GetChildControl<Image>(_go, "Img_StarSoulIcon");
        Text Txt_Name = UGUITool.GetChildControl<Text>(_go, "Txt_Name");
        Image Img_BG_LOck_1 = UGUITool.GetChildControl<Image>(_go, "Go_SuitAttribut_1/Img_BG_LOck");
        Image Img_BG_LOck_2 = UGUITool.GetChildControl<Image>(_go, "Go_SuitAttribut_2/Img_BG_LOck");
        Text Text_Skill_1 = UGUITool.GetChildControl<Text>(_go, "Go_SuitAttribut_1/Txt_Static");
        Text Text_Skill_2 = UGUITool.GetChildControl<Text>(_go, "Go_SuitAttribut_2/Txt_Static");
        RefIcon.SetSprite(Img_StarSoulIcon, _refdata.SuitIcon);
        Txt_Name.text = GameMessage.GetLang(_refdata.SuitName);
        Img_BG_LOck_1.gameObject.SetActive(_suitNum >= 2);
        Img_BG_LOck_2.gameObject.SetActive(_suitNum >= 4);
        Text_Skill_1.gameObject.SetActive(_suitNum >= 2);
        Text_Skill_2.gameObject.SetActive(_suitNum >= 4);
    }

    /// <summary>
    /// A single piece shows only its suit icon and name, with no bonus texts.
    /// </summary>
    private void SingleStarSoul(GameObject _go, RefStarSoulSkill _refdata)
    {
        Image Img_StarSoulIcon = UGUITool.GetChildControl<Image>(_go, "Img_StarSoulIcon");
        Text Txt_Name = UGUITool.GetChildControl<Text>(_go, "Txt_Name");
        RefIcon.SetSprite(Img_StarSoulIcon, _refdata.SuitIcon);
        Txt_Name.text = GameMessage.GetLang(_refdata.SuitName);
    }

    /// <summary>
    /// The star sprite name is "HeroStarLevel0" plus the star level, e.g. star level 3 gives
    /// "HeroStarLevel03".
    /// </summary>
    private void SetHeroHeadIconInfo()
    {
        if (hero == null) { return; }
        RefIcon.SetSprite(Img_HeroIcon, RefActor.GetRefData(hero.id).HeadIcon);
        Txt_Num_HeroLevel.text = hero.level.Value.ToString();
        RefIcon.SetSprite(Img_StarLevel, "HeroStarLevel0" + hero.starLevel.Value.ToString());
    }

    /// <summary>
    /// One parameterless handler per slot, since Button.onClick takes no argument.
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
    /// Index -1 clears the selection; 0-5 selects that slot if the hero's star level has unlocked
    /// it.
    /// </summary>
    private void Btn_StarSoul_OnClick(int _index)
    {
        // Started before any branch, so even the -1 call from the click-away coroutine raises the
        // flag for two frames.
        StartCoroutine("Co_ClickStarSoulBtnBuffer");
        if (_index == -1) 
        {
            biz.CancelSelectStarSoulPosition();
            for (int i = 0; i < Img_SelectedArray.Length; i++)
            {
                Img_SelectedArray[i].gameObject.SetActive(false);
            }
            return; 
        }
        // A locked slot shows a tip with the 1-based slot number, e.g. index 4 at star level 4
        // shows 5, and nothing is selected.
        if (hero.starLevel.Value <= _index) { GameMessage.TipsMessage(string.Format(GameMessage.GetLang("StarSoulOpenTips"), _index + 1), 200F, 1f); return; }

        // The biz takes 1-based positions.
        biz.SelectStarSoulPosition(_index + 1);

        for (int i = 0; i < Img_SelectedArray.Length; i++)
        {
            Img_SelectedArray[i].gameObject.SetActive(_index == i);
        }
        // An occupied slot also opens the tooltip for its piece, with the slot-side position type
        // instead of the main one.
        if (StarSoulArray[_index] != null)
        {
            biz.toolTipWinShowStarSoulInstanceId = StarSoulArray[_index].instanceId;
            biz.starSoulToolTipWinPosType = StarSoulToolTipWinPosType.StarSoul;
            StartCoroutine(Co_OpenStarSoulToolTipWinWaitForSeconds());
        }
    }

    /// <summary>
    /// The flag is held for two frames, longer than the one frame the cancel coroutine waits before
    /// checking it.
    /// </summary>
    IEnumerator Co_ClickStarSoulBtnBuffer()
    {
        isClickStarSoulBtn = true;
        yield return null;
        yield return null;
        //等待SelectStarSoul相关逻辑结束后
        isClickStarSoulBtn = false;
    }

    /// <summary>
    /// Same effect as Escape: closes this window and the backpack window.
    /// </summary>
    private void Btn_Back_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulMainWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulBackpackWin", true);
    }

    /// <summary>
    /// The attribute and suit panels are shown one at a time; each toggle's handler shows its own
    /// panel and hides the other.
    /// </summary>
    private void Tog_Attribute_OnValueChange(bool _isOn)
    {
        Go_Panel_Attribute.SetActive(_isOn);
        Go_Panel_SuitActive.SetActive(!_isOn);
    }

    private void Tog_Suit_OnValueChange(bool _isOn)
    {
        Go_Panel_Attribute.SetActive(!_isOn);
        Go_Panel_SuitActive.SetActive(_isOn);
    }

}

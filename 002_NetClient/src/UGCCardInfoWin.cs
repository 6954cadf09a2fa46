/*
 * Displays the details of one monster card: icon, name, level, cost, description, type, four
 * resistances and six attributes. OnInitGUI binds every widget once, including four resistance
 * texts and six AttributeInfoPanel helpers found by indexed child names. AddSubscribe casts
 * windowBiz to UGCCardInfoBiz and draws biz.monster. It reads the card reference table keyed by id
 * and level, then the actor reference that card names. Only the close button is wired: it is added
 * in OnAfterOpen and removed in OnPreClose, and this window does not implement the Escape handler.
 */
using UnityEngine;
using UnityEngine.UI;

 public class UGCCardInfoWin : UIBaseWindow {
     /// <summary>
     /// Number of attribute rows; the draw loop indexes a six-entry array with it, and the prefab
     /// children Go_UGCUpgradeAttributeItem0 to 5 are looked up with it.
     /// </summary>
     private const int ATTRIB_NUM = 6;

    /// <summary>
    /// Wraps one attribute row; BindController must run before SetActive or DrawAttributeInfo,
    /// since both use the fields it fills.
    /// </summary>
    public class AttributeInfoPanel  {
        private GameObject parent;
        private Image imgIcon;
        private Text txtValue;
        private Text txtName;

        public void BindController(GameObject _parent) {
            parent = _parent;
            imgIcon = parent.GetChildControl<Image>("Img_Icon");
            txtName = parent.GetChildControl<Text>("Txt_Name");
            txtValue = parent.GetChildControl<Text>("Go_Attribute/Txt_Basic");
        }

        public void SetActive(bool _active) {
            parent.SetActive(_active);
        }

        public void DrawAttributeInfo(string _iconKey, string _name, string _value) {
            // The icon comes from a sprite key, while name and value are plain strings already
            // localized by the caller.
            RefIcon.SetSprite(imgIcon, _iconKey);
            txtValue.text = _value;
            txtName.text = _name;
        }
    }

    #region controller
    private Button btnClose;

    private GameObject mGoCardInfo;

    //卡牌图片
    private Image imgIcon;
    private Image imgCardFrame;
    private GameObject goCost;
    private Text txtCostNum;
    private Text txtLevel;
    private Text txtName;
    private Text txtType;
    private Text txtDescription;

    //抗性
    private GameObject goResistSet;
    private Text[] txtResistSet;

    //基础属性
    private GameObject mGoCardAttrib;
    private AttributeInfoPanel[] attributePanelSet;

    #endregion

    //data
    private UGCCardInfoBiz biz;


    #region UI callback

    protected override void OnInitGUI() {
        base.OnInitGUI();
        btnClose = gameObject.GetChildControl<Button>("Go_UGCCardInfo/Btn_Close");

        mGoCardInfo = transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_ItemInfo").gameObject;

        imgIcon = UGUITool.GetChildControl<Image>(mGoCardInfo, "Go_Icon/Img_Icon");
        goCost = mGoCardInfo.transform.Find("Go_Icon/Img_RoundNumbase").gameObject;
        txtCostNum = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Icon/Img_RoundNumbase/Txt_RoundNum");
        txtName = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_Name");
        txtLevel = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_Level");
        txtDescription = UGUITool.GetChildControl<Text>(mGoCardInfo, "Txt_Interduce");
        txtType = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Type/Txt_Type");

        imgCardFrame = UGUITool.GetChildControl<Image>(mGoCardInfo, "Go_Icon/Img_Frame");

        goResistSet = transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_Resistance").gameObject;
        // Four resistance texts, read from children Go_Icon0 to Go_Icon3 and filled in
        // DrawMonsterInfo in the order poison, burn, bleed, plague.
        txtResistSet = new Text[4];
        for (int i = 0; i < txtResistSet.Length; i++) {
            string path = string.Format("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_Resistance/Go_IconList/Go_Icon{0}/Txt_Level", i);
            txtResistSet[i] = UGUITool.GetChildControl<Text>(gameObject, path);
        }

        mGoCardAttrib = transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_DetailList/Go_AttributeList").gameObject;

        attributePanelSet = new AttributeInfoPanel[ATTRIB_NUM];
        for (int i = 0; i < attributePanelSet.Length; i++) {
            attributePanelSet[i] = new AttributeInfoPanel();
            // Rows are found by name with the index appended, so the prefab must contain
            // Go_UGCUpgradeAttributeItem0 through Go_UGCUpgradeAttributeItem5.
            attributePanelSet[i].BindController(mGoCardAttrib.transform.Find("Go_UGCUpgradeAttributeItem"+i).gameObject);
        }
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();

        // A direct cast, so opening this window with another biz type throws here instead of
        // yielding null.
        biz = (UGCCardInfoBiz)windowBiz;

        InitWinInfo();

    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose() {
        btnClose.onClick.RemoveAllListeners();

        base.OnPreClose();
    }

    protected override void OnAfterClose() {
        base.OnAfterClose();
    }

    #endregion

    private void BtnClose_OnClick() {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    private void InitWinInfo() {
        DrawMonsterInfo(biz.monster);
    }

    private void DrawMonsterInfo(UGCMonster _monster) {
        // Card data is keyed by both id and level, so the same monster can show different values
        // at different levels.
        RefMosterCard _refData = RefMosterCard.GetRefData(_monster.id, _monster.level);
        RefIcon.SetSprite(imgIcon, _refData.cardIcon);
        txtName.text = GameMessage.GetLang(_refData.cardName);
        // Level text is the localized LvKey string followed by the number; e.g. level 3 gives that
        // prefix plus 3.
        txtLevel.text = GameMessage.GetLang("LvKey") + _monster.level;
        goCost.SetActive(true);
        txtCostNum.text = _refData.cardRound.ToString();
        txtDescription.text = GameMessage.GetLang(_refData.cardDes);
        txtType.text = GameMessage.GetLang(_refData.monTypeKey);

        RefActor _actorRef = RefActor.GetRefData(_refData.actorId);
        // Without an actor record the method stops here, leaving the resistance block and the
        // attribute rows as they were.
        if (_actorRef == null) {
            return;
        }

        goResistSet.SetActive(true);
        // Stored resistance values are scaled by 0.001 for display; e.g. a stored 2500 appears as
        // 2.5 %.
        txtResistSet[0].text = string.Format("{0} %", _actorRef.poisonReduce * 0.001f);
        txtResistSet[1].text = string.Format("{0} %", _actorRef.burnReduce * 0.001f);
        txtResistSet[2].text = string.Format("{0} %", _actorRef.bleedReduce * 0.001f);
        txtResistSet[3].text = string.Format("{0} %", _actorRef.plagueReduce * 0.001f);

        UGCCardAttribData[] _attriSet = new UGCCardAttribData[6];
        // Each base stat is multiplied by 1 plus the card's growFix and then cast to int, which
        // drops any fractional part.
        int _maxHP = (int)(_actorRef.MaxHP * (1 + _refData.growFix));
        int _physAtk = (int)(_actorRef.PhysAtk * (1 + _refData.growFix));
        int _magicAtk = (int)(_actorRef.MagicAtk * (1 + _refData.growFix));
        int _physDef = (int)(_actorRef.PhysDef * (1 + _refData.growFix));
        int _magicDef = (int)(_actorRef.MagicDef * (1 + _refData.growFix));
	    // Speed shows a localized label taken from the first speedKey entry, not a number.
	    string _speed = GameMessage.GetLang(_refData.speedKey[0]);

        RefProperties _nameRef = RefProperties.GetRefData(15);
        // Each row's label is the localized Name of a RefProperties entry looked up by a fixed id;
        // the speed row uses the MoveAttackSpeed key instead.
        _attriSet[0] = new UGCCardAttribData("UGC_MaxHp", _maxHP.ToString(), GameMessage.GetLang(_nameRef.Name));
        _nameRef = RefProperties.GetRefData(16);
        _attriSet[1] = new UGCCardAttribData("UGC_PhyAttackIcon", _physAtk.ToString(), GameMessage.GetLang(_nameRef.Name));
        _nameRef = RefProperties.GetRefData(17);
        _attriSet[2] = new UGCCardAttribData("UGC_MagAttackIcon", _magicAtk.ToString(), GameMessage.GetLang(_nameRef.Name));
        _nameRef = RefProperties.GetRefData(18);
        _attriSet[3] = new UGCCardAttribData("UGC_PhyDefendIcon", _physDef.ToString(), GameMessage.GetLang(_nameRef.Name));
        _nameRef = RefProperties.GetRefData(19);
        _attriSet[4] = new UGCCardAttribData("UGC_MagDefendIcon", _magicDef.ToString(), GameMessage.GetLang(_nameRef.Name));
        _attriSet[5] = new UGCCardAttribData("UGC_SpeedIcon", _speed, GameMessage.GetLang("MoveAttackSpeed"));

        for (int i = 0; i < ATTRIB_NUM; i++) {
            // Panels are filled by index, so row i on screen shows _attriSet[i].
            attributePanelSet[i].DrawAttributeInfo(_attriSet[i].icon, _attriSet[i].name, _attriSet[i].value);
        }
    }
}

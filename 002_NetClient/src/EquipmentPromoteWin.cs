/*
 * Shows the selected equipment's name, icon and base attributes, the values those attributes would
 * have after strengthening, and the gold cost, and sends the strengthen request. OnInitGUI
 * resolves the controls by path once. OnAfterOpen attaches the listeners; OnPreClose removes them
 * and drops the subscriptions, so reopening does not stack handlers. AddSubscribe ties the display
 * to ItemManager: the selection sets name and icon, the enchant level fills the base rows and
 * refEquip, and IsLimit recomputes the after-strengthen values. refEquip and _equipLeven are
 * shared by these handlers and the strengthen button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using System.Linq;

public class EquipmentPromoteWin : UIBaseWindow
{
    #region 变量

    /// <summary>
    /// Number of attribute rows; each row array has this length, and OnInitGUI looks up children
    /// with suffixes _01 and _02.
    /// </summary>
    private const int MAX_BASICPROPERTY_COUNT = 2;

    private Button btnIntensify;
    private Button btnStrongInterface;
    private Button btnUpStarInterface;
    private Button btnMarquetryInterface;
    private Text txtUsegoldNum;
    private Text txtEquipmentAddition;
    private Text txtEquipmentName;
    private Text txtIntensify;
    private GameObject goEquipmentInformation;
    private GameObject goEquipmentPicture;
    private Image imgEquipmentImage;
    private Toggle toggleIsHigh;

    private Text[] txtBasicPropertyNameArray = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] txtBasicPropertyArray = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] txtBasicPropertyAfterArray = new Text[MAX_BASICPROPERTY_COUNT];

    /// <summary>
    /// Table data of the current equipment, assigned in OnShowEquipmentLeven and read by
    /// OnShowEquipmentAdd.
    /// </summary>
    private RefEquip refEquip;

    //强化金币等级
    private int _equipLeven = 0;
    private int _CostGlod = 0;
    #endregion

    #region 方法
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goEquipmentInformation = transform.Find("Go_EquipmentInformation").gameObject;
        txtEquipmentName = UGUITool.GetChildControl<Text>(goEquipmentInformation, "Go_EquipmentName/Text_EquipmentName");
        btnIntensify = UGUITool.GetChildControl<Button>(goEquipmentInformation, "Button_Intensify");
        txtIntensify = UGUITool.GetChildControl<Text>(btnIntensify.gameObject, "Text_Intensify");
        txtUsegoldNum = UGUITool.GetChildControl<Text>(goEquipmentInformation, "Go_cost/Text_UsegoldNum");
        txtEquipmentAddition = UGUITool.GetChildControl<Text>(goEquipmentInformation, "Go_EquipmentName/Text_EquipmentAddition");
        toggleIsHigh= UGUITool.GetChildControl<Toggle>(goEquipmentInformation, "Toggle_IsHigh");

        goEquipmentPicture = transform.Find("Go_EquipmentPicture").gameObject;
        imgEquipmentImage = UGUITool.GetChildControl<Image>(goEquipmentPicture, "Image_EquipmentImageBg/Image_EquipmentImage");

        btnStrongInterface = UGUITool.GetChildControl<Button>(gameObject, "Button_StrongInterface");
        btnUpStarInterface = UGUITool.GetChildControl<Button>(gameObject, "Button_UpStarInterface");
        btnMarquetryInterface = UGUITool.GetChildControl<Button>(gameObject, "Button_MarquetryInterface");

        // The index follows a fixed "0", so i = 0 finds "..._01" and i = 1 finds "..._02"; a tenth
        // row would be looked up as "_010".
        for (int i = 0; i < txtBasicPropertyNameArray.Length; i++)
        {
            txtBasicPropertyNameArray[i] = UGUITool.GetChildControl<Text>(goEquipmentInformation, string.Format("Go_AfterInformation/Go_PropertyNames/Txt_BasicPropertyName_0{0}", (i + 1).ToString()));
        }

        for (int i = 0; i < txtBasicPropertyArray.Length; i++)
        {
            txtBasicPropertyArray[i] = UGUITool.GetChildControl<Text>(goEquipmentInformation, string.Format("Go_AfterInformation/Go_Properties/Txt_BasicProperty_0{0}", (i + 1).ToString()));
        }

        for (int i = 0; i < txtBasicPropertyAfterArray.Length; i++)
        {
            txtBasicPropertyAfterArray[i] = UGUITool.GetChildControl<Text>(goEquipmentInformation, string.Format("Go_AfterInformation/Go_AddProperties/Txt_AddBasicProperty_0{0}", (i + 1).ToString()));
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnIntensify.onClick.AddListener(OnStrengthen_OnClick);
        btnStrongInterface.onClick.AddListener(OnStrongInterface_OnClick);
        btnUpStarInterface.onClick.AddListener(OnUpStarInterface_OnClick);
        btnMarquetryInterface.onClick.AddListener(OnMarquetryInterface_OnClick);
        toggleIsHigh.onValueChanged.AddListener(OnToggleIsHigh_Onclick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Drops the subscriptions added in AddSubscribe, so ItemManager changes stop reaching this
        // window while it is closed.
        DisposeSubscribe();
        btnIntensify.onClick.RemoveAllListeners();
        btnStrongInterface.onClick.RemoveAllListeners();
        btnUpStarInterface.onClick.RemoveAllListeners();
        btnMarquetryInterface.onClick.RemoveAllListeners();
        toggleIsHigh.onValueChanged.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        // The enchant-level stream is taken from the equipment selected at subscription time, so
        // it follows that item's level. OnShowEquipmentAdd reads refEquip, which only the level
        // handler assigns, so the IsLimit handler depends on the level handler having run for the
        // current equipment.
        base.AddSubscribe();

        //选中装备切换
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x => { OnShowEquipment(x); }));

        //选中装备强化等级切换                                                     
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Subscribe(x => { OnShowEquipmentLeven(x); }));

        //是否强化超出等级限制
        subscribe.Add(Singleton<ItemManager>.Instance.IsLimit.Subscribe(x => { OnShowEquipmentAdd(x); }));
    }

    /// <summary>
    /// _equipLeven becomes the number of levels one strengthen adds, from CanStrngthenToHigh. The
    /// upgrade row is looked up by quality at current level plus that count, and each base value is
    /// scaled by 1 + UpgradeCoefficient / 10000. For example, base 120 with coefficient 2500 gives
    /// 150. Rows past the value count are hidden. The cost is read from ItemManager.
    /// </summary>
    private void OnShowEquipmentAdd(bool _isLimit)
    {
        _equipLeven = Singleton<ItemManager>.Instance.CanStrngthenToHigh(Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value);

        int quality = Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality;
        RefEquUp refEquUpData = RefEquUp.GetEquUpInfo(quality, _equipLeven + Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value, true);

        for (int i = 0; i < txtBasicPropertyAfterArray.Length; i++)
        {
            if (refEquip.BaseAttributeValue != null && i < refEquip.BaseAttributeValue.Count)
            {
                txtBasicPropertyAfterArray[i].gameObject.SetActive(true);
                txtBasicPropertyAfterArray[i].text = (refEquip.BaseAttributeValue[i] * (1f + (refEquUpData.UpgradeCoefficient / 10000f))).ToString();
            }
            else
            {
                txtBasicPropertyAfterArray[i].gameObject.SetActive(false);
            }
        }

        txtUsegoldNum.text = Singleton<ItemManager>.Instance._costGlod.ToString();
    }

    /// <summary>
    /// The parameter hides the field of the same name. Here it is the new enchant level, not the
    /// levels to add. Level 0 shows no suffix and 5 shows "+ 5".
    /// </summary>
    private void OnShowEquipmentLeven(int _equipLeven)
    {
        txtEquipmentAddition.text = _equipLeven != 0 ? string.Format("+ {0}", _equipLeven) : string.Empty;

        refEquip = Singleton<ItemManager>.Instance.CurShowEquip.Value.refEquipData;

        // With no base values this returns early, leaving the previous rows on screen and skipping
        // the after-strengthen refresh.
        if (refEquip.BaseAttributeValue == null || refEquip.BaseAttributeValue.Count == 0)
        {
            return;
        }

        for (int i = 0; i < txtBasicPropertyNameArray.Length; i++)
        {
            // Name rows follow the count of attribute types and value rows follow the count of
            // values, so each column is shown independently.
            if (i < refEquip.BaseAttributeType.Count)
            {
                txtBasicPropertyNameArray[i].gameObject.SetActive(true);
                txtBasicPropertyNameArray[i].text = refEquip.BaseAttributeType[i].ToString();
            }
            else
            {
                txtBasicPropertyNameArray[i].gameObject.SetActive(false);
            }            
        }


        for (int i = 0; i < txtBasicPropertyArray.Length; i++)
        {
            if (i < refEquip.BaseAttributeValue.Count)
            {
                txtBasicPropertyArray[i].gameObject.SetActive(true);
                txtBasicPropertyArray[i].text = refEquip.BaseAttributeValue[i].ToString();
            }
            else
            {
                txtBasicPropertyArray[i].gameObject.SetActive(false);
            }
        }

        OnShowEquipmentAdd(Singleton<ItemManager>.Instance.IsLimit.Value);
    }

    /// <summary>
    /// Null selections are ignored. Quality indexes Constant.QualityColor directly. Writing the
    /// toggle state into IsLimit hands it to IsLimit subscribers, OnShowEquipmentAdd among them.
    /// </summary>
    private void OnShowEquipment(HeroEquip _equip)
    {
        if (_equip == null) { return; }
        RefUniformItem refdata = _equip.Item.UniformRefdata;
        txtEquipmentName.text = refdata.Name;
        txtEquipmentName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        RefIcon.SetSprite(imgEquipmentImage, refdata.Icon);

        Singleton<ItemManager>.Instance.IsLimit.Value = toggleIsHigh.isOn;
    }

    private void OnStrengthen_OnClick()
    {

        if (Singleton<ItemManager>.Instance.CurShowEquip.Value == null)
        {
            return;
        }

        // The target level, current plus levels to add, may not exceed team level. For example,
        // level 12 plus 3 is 15, so a team level of 14 gives the limit tip.
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + _equipLeven > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EquipLvlLimit").Content, 200, 1);
            return;
        }

        if (Singleton<ItemManager>.Instance._costGlod > Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold))
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("GoldLack").Content, 200, 1);
            return;
        }

        // The level count is cast to byte, which keeps only values 0–255 intact.
        Singleton<ItemManager>.Instance.StrengthenEquipment(Singleton<ItemManager>.Instance.CurShowEquip.Value, (byte)_equipLeven);
    }

    private void OnStrongInterface_OnClick()
    {

    }

    private void OnUpStarInterface_OnClick()
    {

    }

    private void OnMarquetryInterface_OnClick()
    {

    }

    /// <summary>
    /// Pushing the toggle into IsLimit recomputes values and cost through the subscription. When
    /// the toggle is on and more than one level is added, "+N" is appended to the button label.
    /// When it is off, the label is cut to its first two characters.
    /// </summary>
    private void OnToggleIsHigh_Onclick(bool Ison)
    {

        Singleton<ItemManager>.Instance.IsLimit.Value = Ison;

        if (Ison)
        {
            if (_equipLeven > 1)
            {
                txtIntensify.text += "+" + _equipLeven;
            }
        }
        else
        {
            txtIntensify.text = txtIntensify.text.Substring(0, 2);
        }
        
    }

    #endregion
}

/*
 * Shows the result of a star soul upgrade: the soul's icon, its level before and after, and up to
 * six property rows comparing old and new values. AddSubscribe takes the shared StarSoulBiz and
 * looks up the upgraded soul in StarSoulModel by biz.needUpGradeStarSoulInstanceId. If the soul is
 * found, it fills the window through SetUiInfo. The old level and old property values come from
 * snapshots held on the biz, and the current values come from the soul itself. The lookup reads
 * the model that OnPreOpen assigns, and the sound effect started in SetUiInfo is stopped in
 * OnPreClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 星魂升级成功的界面
/// </summary>
public class StarsoulUpgradeSuccessWin : UIBaseWindow, IEscapeClickHandler
{
    #region 界面控件对象
    /// <summary>
    /// 升级前等级显示文本
    /// </summary>
    private Text Tex_LevelUp1;
    /// <summary>
    /// 升级后等级显示文本
    /// </summary>
    private Text Tex_LevelUp2;
    /// <summary>
    /// 装备属性描述对象
    /// </summary>
    private GameObject[] Go_AttributeArray = new GameObject[6];
    /// <summary>
    /// 属性描述文本数组
    /// </summary>
    private Text[] Txt_AttributeArray = new Text[6];
    /// <summary>
    /// 装备变化前属性值数组
    /// </summary>
    private Text[] Txt_ChangeBeforeArray = new Text[6];
    /// <summary>
    /// 装备变化后属性值数字
    /// </summary>
    private Text[] Txt_ChangeAfterArray = new Text[6];
    /// <summary>
    /// 新增加的属性的描述文本数组
    /// </summary>
    private Text[] Txt_NewArray = new Text[6];
    /// <summary>
    /// 装备基本信息展示组件
    /// </summary>
    private StarSoulBehavior StarSoulItem;
    #endregion
    #region 数据相关
    /// <summary>
    /// 星魂数据对象
    /// </summary>
    private StarSoul starSoul;
    /// <summary>
    /// 星魂Biz
    /// </summary>
    private StarSoulBiz biz;
    /// <summary>
    /// 屏幕点击处理对象
    /// </summary>
    private ScreenClickActionProcessor scap;
    /// <summary>
    /// 星魂数据
    /// </summary>
    private StarSoulModel model;
    #endregion
    #region 界面回调方法

    /// <summary>
    /// 界面加载
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Tex_LevelUp1 = UGUITool.GetChildControl<Text>(gameObject, "Go_StarsoulUpgradeSuccess/Go_LevelUp/Tex_LevelUp1");
        Tex_LevelUp2 = UGUITool.GetChildControl<Text>(gameObject, "Go_StarsoulUpgradeSuccess/Go_LevelUp/Tex_LevelUp2");
        StarSoulItem = transform.Find("Go_StarsoulUpgradeSuccess/Go_LevelUp/Go_Icon").gameObject.GetComponent<StarSoulBehavior>();
        // Row i comes from Go_Attribute{i}, and its four texts share index i across the arrays.
        // Six rows cap how many properties can be shown.
        for (int i = 0; i < Go_AttributeArray.Length; i++)
        {
            Go_AttributeArray[i] = transform.Find(string.Format("Go_StarsoulUpgradeSuccess/Go_ChangeValue/Go_Attribute{0}", i)).gameObject;
            Txt_AttributeArray[i] = UGUITool.GetChildControl<Text>(Go_AttributeArray[i], "Txt_Attribute");
            Txt_ChangeBeforeArray[i] = UGUITool.GetChildControl<Text>(Go_AttributeArray[i], "Txt_Change0");
            Txt_ChangeAfterArray[i] = UGUITool.GetChildControl<Text>(Go_AttributeArray[i], "Txt_Change1");
            Txt_NewArray[i] = UGUITool.GetChildControl<Text>(Go_AttributeArray[i], "Txt_New");
        }
    }

    /// <summary>
    /// 界面打开前
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // AddSubscribe's lookup depends on model being set here.
        model = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulToolTipWin", true);
    }

    /// <summary>
    /// 界面关闭前
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Stops the effect that SetUiInfo starts on this gameObject.
        Singleton<SFXPlay>.Instance.Stop(gameObject, "E_UI_BuildingItemDrop_1");
    }
    /// <summary>
    /// 事件监听添加
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as StarSoulBiz;
        // If windowBiz is not a StarSoulBiz or the soul is not found, SetUiInfo is skipped and the
        // rows keep whatever they last showed.
        if (biz != null)
        {
            model.TryGetStarSoul(biz.needUpGradeStarSoulInstanceId, out starSoul);
            if (starSoul != null)
            {
                SetUiInfo();
            }
        }
    }

    public bool OnEscapeClick()
    {
        // The window closes itself only while fully opened and reports the escape as handled. In
        // any other state it returns false.
        if (this.windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("StarsoulUpgradeSuccessWin", true);
            return true;
        }
        return false;
    }
    /// <summary>
    /// 更新界面
    /// </summary>
    private void SetUiInfo()
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BuildingItemDrop_1", 1f, true, winInfo.windowType);

        StarSoulItem.Init(starSoul.itemId);
        // Both level texts use the same format string. The old level comes from biz.beforeLevel
        // and the new one from the soul's current level.
        Tex_LevelUp1.text = string.Format(GameMessage.GetLang("EquipUpgradeLevel"), biz.beforeLevel);
        Tex_LevelUp2.text = string.Format(GameMessage.GetLang("EquipUpgradeLevel"), starSoul.level);
        Dictionary<ActorPropertyType, float> propDict = new Dictionary<ActorPropertyType, float>(starSoul.BasePropertyDict);
        // Base keys come first, then extra keys, so a row below the base count is a base row and
        // every later row is an extra row. For example, 2 base and 3 extra properties fill rows 0
        // to 4 and hide row 5.
        List<ActorPropertyType> proList = new List<ActorPropertyType>(starSoul.BasePropertyDict.Keys);
        proList.AddRange(starSoul.ExtraPropertyDict.Keys);
        for (int i = 0; i < Go_AttributeArray.Length; i++)
        {
            if (i < proList.Count)
            {
                Go_AttributeArray[i].SetActive(true);
                Txt_AttributeArray[i].text = GameMessage.GetLang(proList[i].ToString());

                if (i < starSoul.BasePropertyDict.Count)
                {

                    // The percent rule matches the hero window: types above 21 show the value
                    // times 0.01 with two decimals, so 250 becomes 2.50%.
                    if ((int)proList[i] > 21)
                    {
                        Txt_ChangeAfterArray[i].text = StringUtil.StringBuild( (starSoul.BasePropertyDict[proList[i]] * 0.01f).ToString("f2"), "%");
                        // The pre-upgrade base dictionary is indexed directly, so it must hold
                        // every current base key, or a KeyNotFoundException is thrown.
                        Txt_ChangeBeforeArray[i].text = StringUtil.StringBuild((biz.UpGradeBeforebasePropertyDict[proList[i]] * 0.01f).ToString("f2"), "%");
                    }
                    else
                    {
                        Txt_ChangeAfterArray[i].text = ( (int)starSoul.BasePropertyDict[proList[i]]).ToString();
                        Txt_ChangeBeforeArray[i].text = ((int)biz.UpGradeBeforebasePropertyDict[proList[i]]).ToString();
                    }
                    // Base rows get one text color and extra rows another. Base rows never show
                    // the New label.
                    Txt_ChangeAfterArray[i].color = new Color32(0xfd, 0xec, 0x01, 0xff);
                    Txt_ChangeBeforeArray[i].color = new Color32(0xfd, 0xec, 0x01, 0xff);
                    Txt_AttributeArray[i].color = new Color32(0xfd, 0xec, 0x01, 0xff);
                    Txt_NewArray[i].gameObject.SetActive(false);
                }
                else
                {
                    if ((int)proList[i] > 21)
                    {
                        Txt_ChangeAfterArray[i].text = StringUtil.StringBuild((starSoul.ExtraPropertyDict[proList[i]] * 0.01f).ToString("f2"), "%");
                        // An extra property missing from the pre-upgrade snapshot was gained in
                        // this upgrade. Its old value shows as 0% and the New label appears.
                        if (biz.UpGradeBeforeextraPropertyDict.ContainsKey(proList[i]))
                        {
                            Txt_ChangeBeforeArray[i].text = StringUtil.StringBuild((biz.UpGradeBeforeextraPropertyDict[proList[i]] * 0.01f).ToString("f2"), "%");
                            Txt_NewArray[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            Txt_ChangeBeforeArray[i].text =  "0%";
                            Txt_NewArray[i].gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        Txt_ChangeAfterArray[i].text = ((int)starSoul.ExtraPropertyDict[proList[i]]).ToString();
                        if (biz.UpGradeBeforeextraPropertyDict.ContainsKey(proList[i]))
                        {
                            Txt_ChangeBeforeArray[i].text = ((int)biz.UpGradeBeforeextraPropertyDict[proList[i]]).ToString();
                            Txt_NewArray[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            // Flat extra values follow the same rule: an old value of 0 and the
                            // New label.
                            Txt_ChangeBeforeArray[i].text = "0";
                            Txt_NewArray[i].gameObject.SetActive(true);
                        }
                    }
                    Txt_ChangeBeforeArray[i].color = new Color32(0xc3, 0xf0, 0xf0, 0xff);
                    Txt_ChangeAfterArray[i].color = new Color32(0xc3, 0xf0, 0xf0, 0xff);
                    Txt_AttributeArray[i].color = new Color32(0xc3, 0xf0, 0xf0, 0xff);
                }
            }
            else
            {
                // Unused rows are hidden, and their New label is cleared as well.
                Go_AttributeArray[i].SetActive(false);
                Txt_NewArray[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion
}

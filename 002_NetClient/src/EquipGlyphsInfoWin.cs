/*
 * Shows the details of one inlaid glyph and lets the player upgrade it or move it to temporary
 * storage. On subscribe the window takes ItemManager.CurGlyphs as its selection, and ShowProperty
 * looks up the glyph row plus the current and next upgrade rows. It then fills in the name, level,
 * icon, frame, before and after values and the shard cost. Button and EquGlyphsUpWin handlers are
 * added after open and removed before close, so they live only while the window is shown. An
 * upgrade click only sends GlyphsUp; the redraw and the shard text pop happen when EquGlyphsUpWin
 * later calls ShowEffect.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipGlyphsInfoWin : UIBaseWindow
{
    public Button Btn_TemporaryStorage;
    public Button Btn_Upgrade;
    public Image Img_EquipFrame;
    public Image Img_EquipIcon;
    public Text Txt_Level;
    public Text Txt_Name;
    public Text Txt_Tip;
    public Text Txt_AttributeName;
    public Text Txt_AttributeBefore;
    public Text Txt_AttributeAfter;
    public Text Txt_ShardTip;
    public Image Img_Arrow;

    /// <summary>
    /// Glyph item ID captured by the last ShowProperty; the storage request sends this value rather
    /// than rereading Select.
    /// </summary>
    private int ShowID;
    // 选择
    private EquipSlotGlyphs Select;
    // 雕文信息
    private RefGlyphs info;
    // 下一级升级信息
    private RefGlyphsUp upnextinfo;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_TemporaryStorage.onClick.AddListener(OnBtnTemporaryStorage);
        Btn_Upgrade.onClick.AddListener(OnBtnUpgrade);
        // Paired with the removals in OnPreClose, so reopening the window does not stack handlers
        // and upgrade events redraw it only while it is open.
        Singleton<ItemManager>.Instance.EquGlyphsUpWin += ShowEffect;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_TemporaryStorage.onClick.RemoveAllListeners();
        Btn_Upgrade.onClick.RemoveAllListeners();
        Singleton<ItemManager>.Instance.EquGlyphsUpWin -= ShowEffect;
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The window draws whatever CurGlyphs holds at this moment; the slot widgets in
        // EquipGlyphsItem set CurGlyphs before opening this window.
        InitInfo(Singleton<ItemManager>.Instance.CurGlyphs);
    }

    private void InitInfo(EquipSlotGlyphs _vale)
    {
        Select = _vale;
        ShowProperty();
    }

    /// <summary>
    /// 显示升级演出
    /// </summary>
    private void ShowEffect()
    {
        ShowProperty();
        ChipShow();
    }

    /// <summary>
    /// 显示选择的雕文属性
    /// </summary>
    private void ShowProperty()
    {
        // With no selection every widget keeps what it last showed.
        if (Select == null)
        {
            return;
        }
        ShowID = Select.SlotItemID;
        // Upgrade rows are keyed quality*100+level, so a quality 3 glyph at level 4 reads row 304.
        info = RefGlyphs.GetRefData(Select.SlotItemID);
        // 当前等级
        RefGlyphsUp refinfo = RefGlyphsUp.GetRefData(info.quality * 100 + Select.Level);
        //下一级
        int glynum = Mathf.Clamp(info.quality * 100 + Select.Level + 1, 1, (info.quality * 100) + Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[info.quality - 2]);
        // The next key is clamped to quality*100 plus that quality's max level (GlyphyMaxLevel is
        // indexed by quality-2, so quality 2 uses entry 0); with a max of 10, quality 3 at level
        // 10 gives 311, clamped to 310, so upnextinfo is then the current row.
        upnextinfo = RefGlyphsUp.GetRefData(glynum);
        //名称
        Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), Select.Level);
        Txt_Level.color = Constant.QualityColor[info.quality];
        // 属性名称
        Txt_Name.text = GameMessage.GetLang(info.GlyphsNameKey);
        Txt_Name.color = Constant.QualityColor[info.quality];
        //升级提示
        Txt_Tip.text = GameMessage.GetLang("$Win_EquipGlyphsInfo_02", Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[info.quality - 2]);

        RefIcon.SetSprite(Img_EquipIcon, info.icon);
        RefIcon.SetSprite(Img_EquipFrame, string.Format("Icon_Glyphs_{0}", info.quality));
        //属性
        Txt_AttributeName.text = GameMessage.GetLang(info.name);
        // Flat values are truncated to int, e.g. value 100 with growth 0.5 shows "+ 150"; percent
        // values are scaled by 100 and rounded to 2 places, e.g. 0.05 with growth 0.2 shows "+
        // 6%".
        Txt_AttributeBefore.text = info.ifPer == (int)IfPer.Val ? string.Format("+ {0}", (int)(info.value * (1 + refinfo.growth))) : string.Format("+ {0}%", System.Math.Round(info.value * (1 + refinfo.growth) * 100, 2));
        // At max level the after value, the upgrade button and the arrow are hidden; below max the
        // next-level value is filled in.
        Txt_AttributeAfter.gameObject.SetActive(Select.Level != Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[info.quality - 2]);
        if (Select.Level != Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[info.quality - 2])
        {
            Txt_AttributeAfter.text = info.ifPer == (int)IfPer.Val ? string.Format("+ {0}", (int)(info.value * (1 + upnextinfo.growth))) : string.Format("+ {0}%", System.Math.Round(info.value * (1 + upnextinfo.growth) * 100, 2));
        }

        // 碎片  
        Txt_ShardTip.text = upnextinfo.cost.ToString();
        // Green when the owned count of item 35 covers the next cost, red otherwise; at max level
        // the cost comes from the clamped current row.
        Txt_ShardTip.color = upnextinfo.cost <= Singleton<ItemManager>.Instance.GetItemNum(35) ? Constant.CatColorGreen : Constant.CatColorRed;
        Btn_Upgrade.gameObject.SetActive(Select.Level != Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[info.quality - 2]);
        Img_Arrow.gameObject.SetActive(Select.Level != Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[info.quality - 2]);
    }

    /// <summary>
    /// 暂存按钮
    /// </summary>
    private void OnBtnTemporaryStorage()
    {
        // When IsTemporaryStorageIdfull returns 3, the dialog offers to open the storage window
        // instead of storing the glyph.
        if (Singleton<ItemManager>.Instance.IsTemporaryStorageIdfull() == 3)
        {
            string contend = GameMessage.GetLang("GlyphsGotoStorageTip");
            GameMessage.ConfirmCancelBox(contend,
            RefLanguage.GetLanguage("Cancel").Content, RefLanguage.GetLanguage("Confirm").Content,
            () =>
            {
                return;
            }, () =>
            {
                Singleton<UIWindowController>.Instance.OpenWindow("EquipGlyphsTemporaryStorageWin");
            }, GameMessage.GetLang("GlyphsGotoStorageTitle"));
        }
        else
        {
            // The prompt quotes tempShard from the current-level row; its second callback sends
            // InlayTemporaryStorage with ShowID and the slot ID, then closes this window.
            RefGlyphsUp refinfo = RefGlyphsUp.GetRefData(info.quality * 100 + Select.Level);
            string contend = GameMessage.GetLang("GlyphsTemporaryStorageTip", Constant.ColorString[info.quality], Select.Level, info.name, refinfo.tempShard);
            GameMessage.ConfirmCancelBox(contend,
            RefLanguage.GetLanguage("Cancel").Content, RefLanguage.GetLanguage("Confirm").Content,
            () =>
            {
                return;
            }, () =>
            {
                Singleton<ItemManager>.Instance.InlayTemporaryStorage(ShowID, Select.SlotID);
                // 关闭雕文信息界面
                Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsInfoWin");
            }, GameMessage.GetLang("GlyphsTemporaryStorageTitle"));
        }
    }

    /// <summary>
    /// 强化按钮
    /// </summary>
    private void OnBtnUpgrade()
    {
        // Raycasts on the button are ignored for 0.5 before any check runs, which damps repeated
        // taps.
        UGUITool.IgnoreRaycast(Btn_Upgrade.gameObject, 0.5f);
        if (Select.Level == Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[info.quality - 2])
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GlyphsLvMaxTip"), 200f);
            return;
        }
        // Both guards repeat the visibility rules of ShowProperty; this window redraws only when
        // EquGlyphsUpWin fires ShowEffect, not on the click itself.
        if (upnextinfo.cost > Singleton<ItemManager>.Instance.GetItemNum(35))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GlyphsUpGradeLackTip"), 200f);
            return;
        }
        Singleton<ItemManager>.Instance.GlyphsUp();
    }

    /// <summary>
    /// 碎片数量演出
    /// </summary>
    private void ChipShow()
    {
        // Pops the cost text to 1.5 scale, then tweens it back to 1 over 0.3 seconds.
        Txt_ShardTip.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(Txt_ShardTip.gameObject, Vector3.one, 0.3f);
    }
}

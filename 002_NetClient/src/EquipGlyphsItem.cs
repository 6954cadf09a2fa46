/*
 * Drives one glyph slot on the equipment screen, deciding which of the inlay, change and upgrade
 * buttons show and what a click on the slot does. InitInfo stores the slot data and unlock ID,
 * sets the lock, empty and filled visuals, and then calls ShowProperty for the glyph's level, name
 * and bonus. ItemManager events redraw the buttons (HaveRandom), rebuild the slot (ChangeSoltItem)
 * or play a light effect (PlayReplaceOrTake). Clicks either open the unlock window or the glyph
 * info window, or they call Inlay or Replace on ItemManager after setting CurGlyphs. Init, run
 * from Awake, registers all handlers, and Unit, run from OnDestroy, removes them.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class EquipGlyphsItem : MonoBehaviour
{
    private Image Img_Null;
    private Image Img_Glyphs;
    private Image Img_Lock;
    private Image Img_Default;
    private GameObject Go_Attribute;
    private Text Txt_Level;
    private Text Txt_Name;
    private Text Txt_Max;
    private Text Txt_Effect;
    private GameObject Go_Button;
    private Button Btn_Upgrade;
    private Button Btn_Change;
    private Button Btn_Inlay;
    private GameObject Go_UnlockLimit;
    private Text Txt_UnlockLevel;
    private Text Txt_UnlockLimit;
    private Button SelectButton;

    [System.NonSerialized]
    public ReactiveProperty<int> SlotItem = new ReactiveProperty<int>(0);
    private EquipSlotGlyphs SlotData;
    // 按钮位置ID
    private int SlotID;
    /// <summary>
    /// Read by Init during Awake, so it must already be set on the serialized object; only Inlay
    /// slots react to clicks on the whole item and to upgrade refreshes.
    /// </summary>
    public GlyphsSlotType SlotType;
    // 解锁表ID
    private int Unlockid;

    private List<System.IDisposable> subscribe = new List<System.IDisposable>();

    private EffectCtrl CanUnlockEffect;
    private EffectCtrl LightEffect;

    private void Awake()
    {
        Img_Null = UGUITool.GetChildControl<Image>(gameObject, "Go_Icon/Img_Null");
        Img_Glyphs = UGUITool.GetChildControl<Image>(gameObject, "Go_Icon/Img_Glyphs");
        Img_Lock = UGUITool.GetChildControl<Image>(gameObject, "Go_Icon/Img_Lock");
        Img_Default = UGUITool.GetChildControl<Image>(gameObject, "Go_Icon/Img_Default");
        Go_Attribute = transform.Find("Go_Attribute").gameObject;
        Txt_Level = UGUITool.GetChildControl<Text>(Go_Attribute, "Go_GlyphsName/Txt_Level");
        Txt_Name = UGUITool.GetChildControl<Text>(Go_Attribute, "Go_GlyphsName/Txt_Name");
        Txt_Max = UGUITool.GetChildControl<Text>(Go_Attribute, "Go_GlyphsName/Txt_Max");
        Txt_Effect = UGUITool.GetChildControl<Text>(Go_Attribute, "Txt_Effect");
        Go_Button = transform.Find("Go_Button").gameObject;
        Btn_Upgrade = UGUITool.GetChildControl<Button>(Go_Button, "Btn_Upgrade");
        Btn_Change = UGUITool.GetChildControl<Button>(Go_Button, "Btn_Change");
        Btn_Inlay = UGUITool.GetChildControl<Button>(Go_Button, "Btn_Inlay");
        Go_UnlockLimit = transform.Find("Go_UnlockLimit").gameObject;
        Txt_UnlockLimit = UGUITool.GetChildControl<Text>(Go_UnlockLimit, "Txt_UnlockLimit");
        Txt_UnlockLevel = UGUITool.GetChildControl<Text>(Go_UnlockLimit, "Txt_UnlockLevel");
        SelectButton = transform.GetComponent<Button>();
        Init();
    }



    private void DisposeSubscribe()
    {
        // Disposes from last to first and then empties the list, so a second call does nothing.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    private void Init()
    {
        /// 强化按钮
        Btn_Upgrade.onClick.AddListener(OnBtnUpgrade);
        /// 替换按钮
        Btn_Change.onClick.AddListener(OnBtnChange);
        //镶嵌
        Btn_Inlay.onClick.AddListener(OnBtnInlay);

        /// 镶嵌
        if (SlotType == GlyphsSlotType.Inlay)
        {
            SelectButton.onClick.AddListener(OnSelectButton);
            // Upgrade notifications redraw only Inlay slots.
            Singleton<ItemManager>.Instance.EquGlyphsUpWin += ShowProperty;
        }

        //设置装备是否有雕文
        Singleton<ItemManager>.Instance.GetEquGlyphsRandomEvent += HaveRandom;
        // 设置是否扩展
        Singleton<ItemManager>.Instance.GetEquGlyphsSlotEvent += ChangeSoltItem;
        // 雕文取出或镶嵌光效
        Singleton<ItemManager>.Instance.EquTakeorInEffect += PlayReplaceOrTake;
    }

    /// <summary>
    /// Mirrors Init, including the SlotType check, so SlotType must not change between Awake and
    /// OnDestroy or handlers would be left on the singleton.
    /// </summary>
    private void Unit()
    {
        DisposeSubscribe();
        Btn_Upgrade.onClick.RemoveAllListeners();
        Btn_Change.onClick.RemoveAllListeners();
        Btn_Inlay.onClick.RemoveAllListeners();
        if (SlotType == GlyphsSlotType.Inlay)
        {
            SelectButton.onClick.RemoveAllListeners();
            Singleton<ItemManager>.Instance.EquGlyphsUpWin -= ShowProperty;
        }
        Singleton<ItemManager>.Instance.GetEquGlyphsRandomEvent -= HaveRandom;
        Singleton<ItemManager>.Instance.GetEquGlyphsSlotEvent -= ChangeSoltItem;
        Singleton<ItemManager>.Instance.EquTakeorInEffect -= PlayReplaceOrTake;
    }

    /// <summary>
    ///是否有随机雕文
    /// </summary>
    private void HaveRandom()
    {
        // Skips silently until both a shown equipment and slot data exist.
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value != null && SlotData != null)
        {
            int glyphsRandom = Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value;
            bool AllisSame = Singleton<ItemManager>.Instance.GetAllIsSame();
            bool isMax = Singleton<ItemManager>.Instance.IsGlyMax(SlotData.SlotItemID, SlotData.Level);
            // While a random glyph is pending (glyphsRandom != 0), an empty unlocked slot offers
            // Inlay and a filled one offers Change; with nothing pending, a filled unlocked slot
            // below max offers Upgrade.
            if (!AllisSame)
            {
                Btn_Inlay.gameObject.SetActive(SlotData.SlotItemID == 0 && SlotData.IsUnlock && glyphsRandom != 0);
                Btn_Change.gameObject.SetActive(SlotData.SlotItemID != 0 && SlotData.IsUnlock && glyphsRandom != 0);
                Btn_Upgrade.gameObject.SetActive(SlotData.SlotItemID != 0 && SlotData.IsUnlock && glyphsRandom == 0 && !isMax);
            }
            else
            {
                // When GetAllIsSame is true, only Change can show, and only on an unlocked slot
                // whose item passes GetItemSame.
                Btn_Inlay.gameObject.SetActive(false);
                bool same = Singleton<ItemManager>.Instance.GetItemSame(SlotData.SlotItemID);
                Btn_Change.gameObject.SetActive(same && SlotData.IsUnlock);
                Btn_Upgrade.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// 刷新属性
    /// </summary>
    private void ChangeSoltItem()
    {
        // Reuses the stored SlotData and Unlockid but rereads the shown equipment's quality for
        // the unlock table lookup.
        InitInfo(SlotData, Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality, Unlockid);
    }

    public void StopEffect()
    {
        Singleton<SFXPlay>.Instance.Stop(gameObject, "E_UI_SoulCraftStrength_4");
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_info">雕文数据</param>
    /// <param name="_quality">装备品质</param>
    /// <param name="_unlock">解锁ID</param>
    public void InitInfo(EquipSlotGlyphs _info, int _quality, int _unlock = 0)
    {
        Unlockid = _unlock;
        // A null argument keeps the previous SlotData and SlotID.
        if (_info != null)
        {
            SlotData = _info;
            SlotID = _info.SlotID;
        }
        // The unlock hint shows on a locked slot whose Unlockid is at most CurAlreadyunlock+1;
        // with 2 slots unlocked, slot 3 shows it and slot 4 does not.
        Go_UnlockLimit.SetActive(!_info.IsUnlock && (Singleton<ItemManager>.Instance.CurAlreadyunlock + 1 >= Unlockid));
        //解锁提示
        if (_unlock != 0 && !_info.IsUnlock)
        {
            //解锁提示
            RefGlyphsUnlock unlockdata = RefGlyphsUnlock.GetRefData(_quality, _unlock);
            // Both texts turn green once the team level reaches the table's teamLv, red below it.
            Txt_UnlockLevel.text = unlockdata.teamLv.ToString();
            Txt_UnlockLimit.color = unlockdata.teamLv <= Singleton<CharacterMgr>.Instance.TeamLevel.Value ? Constant.CatColorGreen : Constant.CatColorRed;
            Txt_UnlockLevel.color = unlockdata.teamLv <= Singleton<CharacterMgr>.Instance.TeamLevel.Value ? Constant.CatColorGreen : Constant.CatColorRed;
        }
        int glyph = Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value;
        Img_Glyphs.gameObject.SetActive(_info.SlotItemID != 0);
        Img_Lock.gameObject.SetActive(!_info.IsUnlock);
        Img_Default.gameObject.SetActive(_info.IsUnlock && _info.SlotItemID == 0);
        Go_Attribute.SetActive(_info.SlotItemID != 0);
        bool isMax = Singleton<ItemManager>.Instance.IsGlyMax(_info.SlotItemID, _info.Level);
        bool AllisSame = Singleton<ItemManager>.Instance.GetAllIsSame();
        // Same button rules as HaveRandom; the two copies have to be changed together.
        if (!AllisSame)
        {
            Btn_Inlay.gameObject.SetActive(_info.SlotItemID == 0 && _info.IsUnlock && glyph != 0);
            Btn_Upgrade.gameObject.SetActive(_info.SlotItemID != 0 && _info.IsUnlock && glyph == 0 && !isMax);
            Btn_Change.gameObject.SetActive(_info.SlotItemID != 0 && _info.IsUnlock && glyph != 0);
        }
        else
        {
            Btn_Inlay.gameObject.SetActive(false);
            bool same = Singleton<ItemManager>.Instance.GetItemSame(_info.SlotItemID);
            Btn_Change.gameObject.SetActive(same && _info.IsUnlock);
            Btn_Upgrade.gameObject.SetActive(false);
        }

        // Runs last because it can switch the upgrade button off again at max level.
        ShowProperty();
    }

    private void ShowProperty()
    {
        /// 雕文
        int glyphsid = SlotData.SlotItemID;
        ///雕文等级
        int level = SlotData.Level;
        if (glyphsid != 0)
        {
            RefGlyphs info = RefGlyphs.GetRefData(glyphsid);
            // 当前等级
            RefGlyphsUp refinfo = RefGlyphsUp.GetRefData(info.quality * 100 + level);
            // 图标
            RefIcon.SetSprite(Img_Glyphs, info.icon);
            // 框子
            RefIcon.SetSprite(Img_Null, string.Format("Icon_Glyphs_{0}", info.quality));
            //显示名称
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), level);
            Txt_Level.color = Constant.QualityColor[info.quality];

            Txt_Name.text = GameMessage.GetLang(info.GlyphsNameKey);
            Txt_Name.color = Constant.QualityColor[info.quality];
            //加成值
            Txt_Effect.text = info.ifPer == (int)IfPer.Val ? string.Format("{0} + {1}", GameMessage.GetLang(info.name), (int)(info.value * (1 + refinfo.growth))) : string.Format("{0} + {1} %", GameMessage.GetLang(info.name), System.Math.Round(info.value * (1 + refinfo.growth) * 100,2));
            // At max level the upgrade button is forced off and the max label is shown.
            if (SlotData.Level == Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[info.quality - 2])
            {
                Btn_Upgrade.gameObject.SetActive(false);
            }
            Txt_Max.gameObject.SetActive(SlotData.Level == Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[info.quality - 2]);
        }
        else
        {
            // An empty slot uses the quality 1 frame.
            RefIcon.SetSprite(Img_Null, string.Format("Icon_Glyphs_{0}", 1));
        }
    }

    private void OnDestroy()
    {
        Unit();
    }


    /// <summary>
    /// 解锁按钮点击回调
    /// </summary>
    private void OnBtnUnlock()
    {
        // Uses the quality of the equipment currently shown, not of the glyph.
        RefGlyphsUnlock info = RefGlyphsUnlock.GetRefData(Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality, Unlockid);
        if (info.teamLv > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GlyphsUnlockLvLessTip"), 200);
            return;
        }
        // CurUnlock has to be set before the unlock window opens.
        Singleton<ItemManager>.Instance.CurUnlock = Unlockid;
        Singleton<UIWindowController>.Instance.OpenWindow("EquipGlyphsUnlockWin");
    }

    /// <summary>
    /// 替换按钮
    /// </summary>
    private void OnBtnChange()
    {
        //是否有随机
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value == 0)
        {
            return;
        }
        // 当前雕文
        RefGlyphs newGlyphs = RefGlyphs.GetRefData(Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value);
        // If no slot matches, the old glyph is looked up as ID 0 and shown at level 1.
        int cur_glyid = 0;
        int cur_level = 1;
        // 当前镶嵌雕文ID
        for (int i = 0; i < Singleton<ItemManager>.Instance.CurAlreadyunlock; i++)
        {
            // Scans only the first CurAlreadyunlock entries; the last entry with this SlotID wins.
            if (Singleton<ItemManager>.Instance.CurShowEquip.Value.EquipGlyphs[i].SlotID == SlotID)
            {
                cur_glyid = Singleton<ItemManager>.Instance.CurShowEquip.Value.EquipGlyphs[i].SlotItemID;
                cur_level = Singleton<ItemManager>.Instance.CurShowEquip.Value.EquipGlyphs[i].Level;
            }
        }

        //被替换雕文
        RefGlyphs oldGlypus = RefGlyphs.GetRefData(cur_glyid);
        // The refund shown is sellShard from the level 1 row of the old glyph's quality (key
        // quality*100+1), whatever cur_level is; the new glyph is always shown at level 1.
        RefGlyphsUp getsoul = RefGlyphsUp.GetRefData(oldGlypus.quality * 100 + 1);

        string contend = GameMessage.GetLang("GlyphsReplaceTip", Constant.ColorString[newGlyphs.quality], 1, newGlyphs.name, Constant.ColorString[oldGlypus.quality], cur_level, oldGlypus.name, getsoul.sellShard);
        GameMessage.ConfirmCancelBox(contend,
        RefLanguage.GetLanguage("Cancel").Content, RefLanguage.GetLanguage("Confirm").Content,
        () =>
        {
            return;
        }, () =>
        {
            // CurGlyphs is set first so that PlayReplaceOrTake lights this slot when
            // EquTakeorInEffect fires.
            Singleton<ItemManager>.Instance.CurGlyphs = SlotData;
            Singleton<ItemManager>.Instance.Replace(SlotID, 200);
        }, GameMessage.GetLang("GlyphsReplaceTitle"));
    }


    /// <summary>
    /// 强化按钮
    /// </summary>
    private void OnBtnUpgrade()
    {
        // Upgrading goes through the info window, opened by OnSelectButton for an unlocked, filled
        // slot.
        OnSelectButton();
    }

    /// <summary>
    /// 镶嵌按钮
    /// </summary>
    private void OnBtnInlay()
    {
        if (SlotData != null)
        {
            Singleton<ItemManager>.Instance.CurGlyphs = SlotData;
            // CurGlyphs marks this slot for the light effect before Inlay is sent.
            Singleton<ItemManager>.Instance.Inlay(SlotData.SlotID);
        }
    }

    /// <summary>
    /// 打开雕文信息界面
    /// </summary>
    private void OnSelectButton()
    {
        // Locked slots lead to the unlock flow only if they are next in order or earlier; unlocked
        // filled slots open the info window; unlocked empty slots do nothing.
        if (SlotData != null)
        {
            // 没有解锁
            if (!SlotData.IsUnlock)
            {
                // 可解锁
                if (Singleton<ItemManager>.Instance.CurAlreadyunlock + 1 >= Unlockid)
                {
                    // 解锁界面
                    OnBtnUnlock();
                }
            }
            else
            {
                // 已解锁，有雕文
                if (SlotData.SlotItemID != 0)
                {
                    // 设置选择了雕文
                    Singleton<ItemManager>.Instance.CurGlyphs = SlotData;
                    // 打开雕文信息界面
                    Singleton<UIWindowController>.Instance.OpenWindow("EquipGlyphsInfoWin");
                }
            }
        }
    }

    // 解锁播放动态光效
    private void PlayUnlockEffect()
    {
        // Plays only on the exact next slot to unlock, unlike the >= tests used elsewhere.
        if (Singleton<ItemManager>.Instance.CurAlreadyunlock + 1 == Unlockid)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_4", 1f, true, WindowType.Flag);
        }
    }

    // 可解锁播放光效
    private void PlayCanUnlockEffect()
    {
        // The effect is created once and then only toggled, on when the slot can be unlocked now
        // and is within reach of CurAlreadyunlock+1.
        if (CanUnlockEffect == null)
        {
            CanUnlockEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_EquipGlyphs_1", 1f, true, WindowType.Flag);
        }
        CanUnlockEffect.gameObject.SetActive(IsCanUnlock(Unlockid) && (Singleton<ItemManager>.Instance.CurAlreadyunlock + 1 >= Unlockid));
    }
    //交换播放光效
    private void PlayReplaceOrTake()
    {
        // Only the slot whose SlotData matches CurGlyphs plays the effect.
        if (Singleton<ItemManager>.Instance.CurGlyphs == SlotData)
        {
            LightEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_4", 1f, true, WindowType.Flag);
        }
    }

    /// <summary>
    /// 是否可以解锁
    /// </summary>
    /// <param name="_vale"></param>
    /// <returns></returns>
    private bool IsCanUnlock(int _vale)
    {
        // 装备解锁表
        RefGlyphsUnlock unlock = RefGlyphsUnlock.GetRefData(Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality, _vale);
        // 等级不足
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < unlock.teamLv)
        {
            // A team level below teamLv fails before any cost is checked.
            return false;
        }
        // 消耗不足
        for (int i = 0; i < unlock.costid.Count; i++)
        {
            // costid and costNum are read as parallel lists: each costid maps to a RefUniformItem
            // whose ItemID count must reach costNum at the same index; an empty cost list passes.
            RefUniformItem item = RefUniformItem.GetRefdata(unlock.costid[i]);
            if (Singleton<ItemManager>.Instance.GetItemNum(item.ItemID) < unlock.costNum[i])
            {
                return false;
            }
        }
        return true;
    }

}

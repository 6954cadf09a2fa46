/*
 * Runs the glyph window for the equipment in ItemManager.CurShowEquip: its icon and name, unlock
 * progress with the bonus it grants, the glyph slots, and a pending random glyph with its roll
 * costs. Data flows through ItemManager's observable values. A new CurShowEquip runs InitInfo,
 * which copies that equipment's GlyphsRandom into WinGlyphsRandom. The WinGlyphsRandom
 * subscription runs RefreshRandomID, which swaps the button sets and fills the result panel;
 * diamond-count changes recolor the diamond cost. ItemManager events and button listeners are
 * attached in OnAfterOpen and removed in OnPreClose. A glyph value of 0 means no pending result
 * throughout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class EquipGlyphsWin : UIBaseWindow
{
    /// <summary>
    /// RefreshUnlock, PlayUnlockEffect and StopEffect index these arrays up to
    /// refEquip.BaseAttributeValue.Count, so they need at least that many entries.
    /// </summary>
    public Text[] DetailTxt_Attribute = new Text[2];
    public Text[] DetailTxt_Num = new Text[2];

    public Image Img_Equipquality;
    public Image Img_EquipIcon;
    public Image Img_EquipQualityFrame;
    public Text Txt_EquipName;
    public Text Txt_UnlockNum;
    public Button Btn_Entrance;
    public Text Txt_Entrance;
    public GameObject Go_UnlockReward;
    public GameObject Go_HaveInfo;
    public Image Img_RandomGlyIcon;
    public Image Img_RandomGlyIconFrame;
    public Text Txt_RandomGlyLevel;
    public Text Txt_RandomGlyName;
    public Text Txt_LevelTip;
    public Text Txt_RandomGlyAttribute;
    public Text Txt_RandomGlyTip;
    public Text Txt_RandomGlyShard;
    public Text Txt_ShardsTip;

    public GameObject Go_Null;
    public GameObject Go_FreeTimes;
    public GameObject Go_CostGlyphsStone;
    public GameObject Go_CostDialmond;

    public Text Txt_StoneNum;
    public Text Txt_DialmondNum;
    public Text Txt_HaveShardsNum;
    public Text Txt_HaveFreemTime;

    public Button Btn_TemporaryStorage;
    public Button Btn_Recycle;
    public Button Btn_Random;
    public Button Btn_Random10;

    /// <summary>
    /// Created on the first call to ContinueRandomEffect and afterwards only shown or hidden.
    /// </summary>
    EffectCtrl ContinueEffect;

    /// <summary>
    /// InitInfo gives every entry a 1-based slot number and passes null for entries beyond the
    /// equipment's glyph count.
    /// </summary>
    public List<EquipGlyphsItem> GlyphsItemList = new List<EquipGlyphsItem>(8);

    /// <summary>
    /// Set in InitInfo. RefreshUnlock and both effect loops read it, so they depend on InitInfo
    /// having accepted an equipment.
    /// </summary>
    private RefEquip refEquip;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
    }

    void RefreshUnlock()
    {
        // This call must come first: it updates CurAlreadyunlock, which every following line of
        // this method reads.
        Singleton<ItemManager>.Instance.GetAlreadyunlock();
        Go_UnlockReward.SetActive(Singleton<ItemManager>.Instance.CurAlreadyunlock > 0);
        // The bonus panel appears only once at least one slot is unlocked, and shows values for
        // the current unlock count.
        if (Singleton<ItemManager>.Instance.CurAlreadyunlock > 0)
        {
            for (int i = 0; i < refEquip.BaseAttributeValue.Count; i++)
            {
                DetailTxt_Attribute[i].text = Singleton<ItemManager>.Instance.CurShowEquip.Value.refEquipData.GetBasePropertyName(i);
                DetailTxt_Num[i].text = string.Format("+ {0}", (int)Singleton<ItemManager>.Instance.CurShowEquip.Value.refEquipData.GetUnlockGlyBasePropertyValue(i, Singleton<ItemManager>.Instance.CurAlreadyunlock));
            }
        }
        
        // The denominator is fixed at 8; for example, three unlocked slots show "3/8".
        Txt_UnlockNum.text = String.Format("{0}/8", Singleton<ItemManager>.Instance.CurAlreadyunlock);
    }
    void PlayUnlockEffect()
    {
        for (int i = 0; i < refEquip.BaseAttributeValue.Count; i++)
        {
            // Uses the same effect name that StopEffect stops on these texts; the method is run by
            // the EquGlyphsUnlock event after RefreshUnlock.
            Singleton<SFXPlay>.Instance.PlayUIEffect(DetailTxt_Num[i].gameObject, "E_UI_SoulCraftStrength_4",1, true, winInfo.windowType, 0);
        }
    }
    void StopEffect()
    {
        for (int i = 0; i < refEquip.BaseAttributeValue.Count; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(DetailTxt_Num[i].gameObject, "E_UI_SoulCraftStrength_4");
        }
    }
    void InitInfo(HeroEquip _equip)
    {
        if (_equip == null)
        {
            return;
        }
        // Equipment below quality 4 closes the window before any field is filled; for example,
        // quality 3 leaves refEquip unchanged.
        if (_equip.Item.UniformRefdata.Quality < 4)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", true);
            return;
        }
        RefUniformItem _data = RefUniformItem.GetRefdata(_equip.refEquipData.ItemID);
        Txt_EquipName.text = GameMessage.GetLang(_data.Name);
        Txt_EquipName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        RefIcon.SetSprite(Img_EquipIcon, _data.Icon);
        RefIcon.SetSprite(Img_Equipquality, string.Format("equipQualityBG_{0}", _data.Quality));
        RefIcon.SetSprite(Img_EquipQualityFrame, string.Format("equipQualityFrame_{0}", _data.Quality));
        refEquip = _equip.refEquipData;

        RefreshUnlock();

        for (int i = 0; i < GlyphsItemList.Count; i++)
        {
            if (i < _equip.EquipGlyphs.Count)
            {
                // Filled slots also get StopEffect so a leftover effect from the previously shown
                // equipment does not carry over.
                GlyphsItemList[i].InitInfo(_equip.EquipGlyphs[i], _equip.Item.UniformRefdata.Quality, i + 1);
                GlyphsItemList[i].StopEffect();
            }
            else
            {
                GlyphsItemList[i].InitInfo(null, _equip.Item.UniformRefdata.Quality, i + 1);
            }
        }

        // Assigning WinGlyphsRandom hands the equipment's pending glyph to its subscriber,
        // RefreshRandomID, which redraws the result panel.
        Singleton<ItemManager>.Instance.WinGlyphsRandom.Value = Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value;
        RefreshTempNum();
        StopEffect();

    }

    void ChangeChipShow()
    {
        // Enlarges the shard count to 1.5 times and lets iTween shrink it back to normal size over
        // 0.2 seconds, a short pulse.
        Txt_HaveShardsNum.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(Txt_HaveShardsNum.gameObject, Vector3.one, 0.2f);
    }

    void RefreshTempNum()
    {
        // The text shows the value of IsTemporaryStorageIdfull() over the temporary-store count;
        // it turns red only when the two are equal. For example, "2/3" is green and "3/3" is red.
        Txt_Entrance.text = string.Format("{0}/{1}", Singleton<ItemManager>.Instance.IsTemporaryStorageIdfull(), Singleton<ItemManager>.Instance.CurShowEquip.Value.EquipGlyphsTemp.Count);
        Txt_Entrance.color = Singleton<ItemManager>.Instance.IsTemporaryStorageIdfull() != Singleton<ItemManager>.Instance.CurShowEquip.Value.EquipGlyphsTemp.Count ? Constant.CatColorGreen : Constant.CatColorRed;
    }
    void GlyUpgrade()
    {
        // The placeholder is visible only while no random result is pending; the shard count is
        // the count of item 35.
        Go_Null.SetActive(Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value == 0);
        Txt_HaveShardsNum.text = Singleton<ItemManager>.Instance.GetItemNum(35).ToString();
    }

    void RefreshDialmond(int _vale)
    {
        // Green when the count of item 1 reaches the cost from GetRandomDiamond. The _vale
        // argument is ignored, so the DiamondCount subscription only triggers a recount.
        Txt_DialmondNum.color = Singleton<ItemManager>.Instance.GetItemNum(1) >= Singleton<ItemManager>.Instance.GetRandomDiamond(Singleton<CharacterMgr>.Instance.GlyphsDiamondRandom.Value) ? Constant.CatColorGreen : Constant.CatColorRed;
        Txt_DialmondNum.text = string.Format("{0}/{1}", Singleton<ItemManager>.Instance.GetItemNum(1), Singleton<ItemManager>.Instance.GetRandomDiamond(Singleton<CharacterMgr>.Instance.GlyphsDiamondRandom.Value));
    }
    void RefreshTime()
    {
        // Cost panels change only while no result is pending, and then exactly one is shown. Free
        // rolls left show as "n/10". With none left, owning item 43 shows the stone cost;
        // otherwise the diamond cost is shown. For example, 0 free rolls and 2 stones show "2/1".
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value == 0)
        {
            Go_FreeTimes.SetActive(Singleton<CharacterMgr>.Instance.GlyphsRandom.Value != 0);
            if (Singleton<CharacterMgr>.Instance.GlyphsRandom.Value != 0)
            {
                Txt_HaveFreemTime.text = string.Format("{0}/{1}", Singleton<CharacterMgr>.Instance.GlyphsRandom.Value, 10);
            }
            
            int _num = Singleton<ItemManager>.Instance.GetItemNum(43);
            Go_CostGlyphsStone.SetActive(Singleton<CharacterMgr>.Instance.GlyphsRandom.Value == 0 &&  _num != 0);
            if (Singleton<CharacterMgr>.Instance.GlyphsRandom.Value == 0 && _num != 0)
            {
                Txt_StoneNum.text = String.Format("{0}/{1}", _num, 1);
            }
            
            Go_CostDialmond.SetActive(Singleton<CharacterMgr>.Instance.GlyphsRandom.Value == 0 && _num == 0);
            if (Singleton<CharacterMgr>.Instance.GlyphsRandom.Value == 0 && _num == 0)
            {
                RefreshDialmond(0);
            }
        }
    }
    void RefreshRandomID(int _vale)
    {
        // A pending result shows the storage and recycle buttons; none shows the two roll buttons.
        // For 0 the method returns early and leaves the result texts as they were.
        Go_HaveInfo.SetActive(_vale != 0);
        GlyUpgrade();
        RefreshTime();
        Btn_Random.gameObject.SetActive(_vale == 0);
        Btn_Random10.gameObject.SetActive(_vale == 0);
        Btn_TemporaryStorage.gameObject.SetActive(_vale != 0);
        Btn_Recycle.gameObject.SetActive(_vale != 0);
        if (_vale == 0)
        {
            return;
        }
        //刷新属性
        RefGlyphs _glyphsInfo = RefGlyphs.GetRefData(_vale);
        // Growth data comes from key quality*100+2 and sell shards from key quality*100+1; for
        // example, quality 5 reads rows 502 and 501.
        RefGlyphsUp _randomUp = RefGlyphsUp.GetRefData(_glyphsInfo.quality * 100 + 2);
        RefGlyphsUp _shardUp = RefGlyphsUp.GetRefData(_glyphsInfo.quality * 100 + 1);
        RefIcon.SetSprite(Img_RandomGlyIcon, _glyphsInfo.icon);
        RefIcon.SetSprite(Img_RandomGlyIconFrame, string.Format("Icon_Glyphs_{0}", _glyphsInfo.quality));
        Txt_RandomGlyLevel.text = GameMessage.GetLang("LvKey") + "1";
        Txt_RandomGlyLevel.color = Constant.QualityColor[_glyphsInfo.quality];
        Txt_RandomGlyName.text = GameMessage.GetLang(_glyphsInfo.GlyphsNameKey);
        Txt_RandomGlyName.color = Constant.QualityColor[_glyphsInfo.quality];
        // GlyphyMaxLevel is indexed by quality - 2, so quality 2 reads its first entry; the glyph
        // quality must be at least 2.
        Txt_LevelTip.text = GameMessage.GetLang("$Win_EquipGlyphs_11", Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[_glyphsInfo.quality - 2]);
        Txt_LevelTip.color = Constant.QualityColor[_glyphsInfo.quality];
        // A flat glyph (ifPer 0) shows its value as an integer; a percent glyph shows value*100,
        // so 0.05 becomes "5 %". The tip uses growth*value for flat glyphs and growth*10 for
        // percent ones.
        Txt_RandomGlyAttribute.text = _glyphsInfo.ifPer == 0 ? string.Format("{0} + {1} ", GameMessage.GetLang(_glyphsInfo.name), (int)_glyphsInfo.value) : string.Format("{0} + {1} %", GameMessage.GetLang(_glyphsInfo.name), (_glyphsInfo.value * 100));
        Txt_RandomGlyTip.text = _glyphsInfo.ifPer == 0 ? GameMessage.GetLang("$Win_EquipGlyphs_12", _randomUp.growth * _glyphsInfo.value) : GameMessage.GetLang("$Win_EquipGlyphs_16", _randomUp.growth * 10);
        Txt_RandomGlyShard.text = GameMessage.GetLang("$Win_EquipGlyphs_14", _shardUp.sellShard);
        Txt_ShardsTip.text = GameMessage.GetLang("$Win_EquipGlyphs_13", Singleton<ItemManager>.Instance.GetItemNum(35));
        ContinueRandomEffect(_vale);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x =>
        {
            InitInfo(x);
        }));
        subscribe.Add(Singleton<ItemManager>.Instance.WinGlyphsRandom.Subscribe(x =>
        {
            RefreshRandomID(x);
        }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x =>
        {
            RefreshDialmond(x);
        }));
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // UGUI draws later siblings on top. If this window sits above an open HeroEquipWin, moving
        // it to that window's index pushes HeroEquipWin up by one, so HeroEquipWin draws over this
        // window.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin"))
        {
            if (this.gameObject.transform.GetSiblingIndex() > Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex())
            {
                this.gameObject.transform.SetSiblingIndex(Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex());
            }
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_TemporaryStorage.onClick.AddListener(OnBtnTemporaryStorage);
        Btn_Recycle.onClick.AddListener(OnBtnRecycle);
        Btn_Random.onClick.AddListener(OnBtnRandom);
        Btn_Random10.onClick.AddListener(OnBtnRandom10);
        Btn_Entrance.onClick.AddListener(OnBtnEntrance);
        // EquGlyphsUnlock gets two handlers, which run in the order added: RefreshUnlock updates
        // the texts, then PlayUnlockEffect plays on them.
        Singleton<ItemManager>.Instance.EquGlyphsUpWin += GlyUpgrade;
        Singleton<ItemManager>.Instance.EquChipShow += ChangeChipShow;
        Singleton<ItemManager>.Instance.EquGlyphsUnlock += RefreshUnlock;
        Singleton<ItemManager>.Instance.EquGlyphsUnlock += PlayUnlockEffect;
        Singleton<ItemManager>.Instance.EquGlyphsTakeout += RefreshTempNum;
        Singleton<ItemManager>.Instance.GetEquGlyphsRandomEvent += GetRandomEffect;
        // Both effects start hidden on open; the looping one comes back through
        // ContinueRandomEffect when a result is pending.
        if (ContinueEffect != null)
        {
            ContinueEffect.gameObject.SetActive(false);
        }
        Singleton<SFXPlay>.Instance.Stop(Go_HaveInfo, "E_UI_SoulCraftStrength_4");
    }

    void OpenEffect()
    {
        if (ContinueEffect != null)
        {
            // Shows the looping effect only while WinGlyphsRandom holds a result above 0.
            ContinueEffect.gameObject.SetActive(Singleton<ItemManager>.Instance.WinGlyphsRandom.Value > 0);
        }
    }

    void GetRandomEffect()
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_HaveInfo, "E_UI_SoulCraftStrength_4",1, true, winInfo.windowType, 0);
    }

    void ContinueRandomEffect(int _vale)
    {
        if (ContinueEffect == null)
        {
            // PlayUIEffect returns the EffectCtrl, which is kept so later calls only toggle it.
            ContinueEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(Go_HaveInfo, "E_EquipGlyphs_2", 1, true, winInfo.windowType, 0);
        }
        ContinueEffect.gameObject.SetActive(_vale > 0);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_TemporaryStorage.onClick.RemoveAllListeners();
        Btn_Recycle.onClick.RemoveAllListeners();
        Btn_Random.onClick.RemoveAllListeners();
        Btn_Random10.onClick.RemoveAllListeners();
        Btn_Entrance.onClick.RemoveAllListeners();
        Singleton<ItemManager>.Instance.EquGlyphsUpWin -= GlyUpgrade;
        Singleton<ItemManager>.Instance.EquChipShow -= ChangeChipShow;
        Singleton<ItemManager>.Instance.EquGlyphsUnlock -= RefreshUnlock;
        Singleton<ItemManager>.Instance.EquGlyphsUnlock -= PlayUnlockEffect;
        Singleton<ItemManager>.Instance.EquGlyphsTakeout -= RefreshTempNum;
        Singleton<ItemManager>.Instance.GetEquGlyphsRandomEvent -= GetRandomEffect;
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    void OnBtnEntrance()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("EquipGlyphsTemporaryStorageWin", null, null);
    }

    void OnBtnTemporaryStorage()
    {
        // A return value of 3 is treated as full. Confirming the prompt opens the storage window,
        // and cancel does nothing; otherwise the result goes to storage directly.
        if (Singleton<ItemManager>.Instance.IsTemporaryStorageIdfull() == 3)
        {
            string _conStr = GameMessage.GetLang("GlyphsGotoStorageTip");
            GameMessage.ConfirmCancelBox(_conStr, RefLanguage.GetLanguage("Cancel").Content, RefLanguage.GetLanguage("Confirm").Content, () => { }, () =>
            {
                Singleton<UIWindowController>.Instance.OpenWindow("EquipGlyphsTemporaryStorageWin", null, null);
            }, GameMessage.GetLang("GlyphsGotoStorageTitle"), true);
            return;
        }

        Singleton<ItemManager>.Instance.TemporaryStorage();
        
    }

    void OnBtnRecycle()
    {
        // Recycling needs at least one unlocked slot and a pending result. Quality 4 and above
        // asks for confirmation, naming the shards from key quality*100+1; lower qualities are
        // recycled at once.
        if (Singleton<ItemManager>.Instance.CurAlreadyunlock == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GlyphsUnlockFirstTip"), 200f, 1f);
            return;
        }
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value == 0)
        {
            return;
        }
        RefGlyphs _glyphsInfo = RefGlyphs.GetRefData(Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value);
        RefGlyphsUp _glyphsUp = RefGlyphsUp.GetRefData(_glyphsInfo.quality * 100 + 1);
        if (_glyphsInfo.quality >= 4)
        {
            string _conStr = GameMessage.GetLang("GlyphsRecycleTip", Constant.ColorString[_glyphsInfo.quality], 1, _glyphsInfo.name, _glyphsUp.sellShard);
            GameMessage.ConfirmCancelBox(_conStr, RefLanguage.GetLanguage("Cancel").Content, RefLanguage.GetLanguage("Confirm").Content, () => { }, () =>
            {
                Singleton<ItemManager>.Instance.Recycle();
            }, GameMessage.GetLang("GlyphsRecycleTitle"), true);
        }
        else
        {
            Singleton<ItemManager>.Instance.Recycle();
        }
    }

    void OnBtnRandom()
    {
        int _stcknum = Singleton<ItemManager>.Instance.GetItemNum(43);
        // A roll is refused for lack of cost only when there are no free rolls, no item 43, and
        // fewer of item 1 than the diamond cost. ProcessItemLack(1) then handles it. The cost
        // check runs before the unlock check, so lacking both reports the cost.
        if (Singleton<CharacterMgr>.Instance.GlyphsRandom.Value == 0 && _stcknum == 0 && Singleton<ItemManager>.Instance.GetItemNum(1) < Singleton<ItemManager>.Instance.GetRandomDiamond(Singleton<CharacterMgr>.Instance.GlyphsDiamondRandom.Value))
        {
            Singleton<ItemManager>.Instance.ProcessItemLack(1);
            return;
        }

        if (Singleton<ItemManager>.Instance.CurAlreadyunlock == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GlyphsUnlockFirstTip"), 200f, 1f);
            return;
        }

        Singleton<ItemManager>.Instance.RandomGlyphs();
    }

    void OnBtnRandom10()
    {
        // The ten-roll button calls ItemManager directly, without the cost or unlock checks that
        // OnBtnRandom makes.
        Singleton<ItemManager>.Instance.RandomGlyphstimes();
    }
}

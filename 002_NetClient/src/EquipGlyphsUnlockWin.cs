/*
 * Shows what unlocking the next glyph slot of the equipment in ItemManager.CurShowEquip costs and
 * how its two base attributes change. AddSubscribe fills the attribute texts once through
 * InitInfo, then ties GetInfo to every gold-count change; GetInfo reloads the unlock row,
 * refreshes the three cost icons, collects the item IDs the player lacks and grays the button. A
 * click reads that cached state: it redirects toward the first missing item when something is
 * short, and otherwise hands the row loaded by GetInfo to ItemManager.SlotUnlock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class EquipGlyphsUnlockWin : UIBaseWindow
{
    public Button Btn_Unlock;
    /// <summary>
    /// InitInfo loops over this array's length and uses the same index for the two arrays below, so
    /// they must be at least as long.
    /// </summary>
    public Text[] Txt_BeforeAttribute = new Text[2];
    public Text[] Txt_BeforeAttributeNum = new Text[2];
    public Text[] Txt_AfterAttribute = new Text[2];
    /// <summary>
    /// Rebuilt on every GetInfo call. A non-empty list grays the button and stops OnBtnUnlock
    /// before SlotUnlock; its first entry chooses the redirect target.
    /// </summary>
    private List<int> ShortRes = new List<int>();
    /// <summary>
    /// GetInfo always walks exactly three icons, so a cost list longer than three shows only its
    /// first three entries.
    /// </summary>
    public Go_UnlockItem[] GoIconlist = new Go_UnlockItem[3];
    ImageEffect BtnImageEffect;
    /// <summary>
    /// Loaded by GetInfo and later passed to SlotUnlock, so a click is handled with the costs that
    /// were last shown.
    /// </summary>
    private RefGlyphsUnlock _unlock;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        BtnImageEffect = Btn_Unlock.GetComponent<ImageEffect>();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        InitInfo();
        // The gold value is passed on as _gold, but GetInfo never reads it; the subscription only
        // serves to recompute the costs.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x =>
        {
            GetInfo(x);
        }));
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Unlock.onClick.AddListener(OnBtnUnlock);
    }
    
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Unlock.onClick.RemoveAllListeners();
    }
    void Refresh(ItemStack _itemStack)
    {
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value != null)
        {
            GetInfo(0);
        }
    }

    private void GetInfo(int _gold)
    {
        // The row is keyed by the equipment's quality and the current unlock index. This requires
        // CurShowEquip to hold a value.
        _unlock = RefGlyphsUnlock.GetRefData(Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality, Singleton<ItemManager>.Instance.CurUnlock);
        ShortRes.Clear();

        for (int i = 0; i < 3; i++)
        {
            // costid and costNum are read with the same index, so they are parallel lists; icons
            // past their length are hidden.
            if(i < _unlock.costid.Count)
            {
                GoIconlist[i].gameObject.SetActive(true);
                RefUniformItem _data = RefUniformItem.GetRefdata(_unlock.costid[i]);
                GoIconlist[i].InitInfo(_unlock.costid[i], _unlock.costNum[i]);
                // For example, a cost of 5 with 3 owned adds that ItemID to ShortRes, and the
                // button goes gray.
                if (_unlock.costNum[i] > Singleton<ItemManager>.Instance.GetItemNum(_data.ItemID))
                {
                    ShortRes.Add(_data.ItemID);
                }
            }
            else
            {
                GoIconlist[i].gameObject.SetActive(false);
            }
        }

        ChangeBtnState(ShortRes.Count > 0);
    }

    void InitInfo()
    {

        HeroEquip _equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        // "Before" values use one unlock level below CurUnlock and "after" values use CurUnlock.
        // For example, CurUnlock 3 compares level 2 with level 3; the int cast drops fractions.
        int j = Singleton<ItemManager>.Instance.CurUnlock - 1;
        for (int i = 0; i < Txt_BeforeAttribute.Length; i++)
        {
            Txt_BeforeAttribute[i].text = _equip.refEquipData.GetBasePropertyName(i);
            Txt_BeforeAttributeNum[i].text = string.Format("+ {0}", (int)_equip.refEquipData.GetUnlockGlyBasePropertyValue(i, j));
            Txt_AfterAttribute[i].text = string.Format(" + {0}", (int)_equip.refEquipData.GetUnlockGlyBasePropertyValue(i, Singleton<ItemManager>.Instance.CurUnlock));
        }
    }

    void OnBtnUnlock()
    {
        UGUITool.IgnoreRaycast(Btn_Unlock.gameObject, 0.5f);
        // Only the first short item decides the redirect. ID 2 opens the resource purchase window
        // with the shop entry 4004; any other ID closes this window and opens the acquiring-way
        // window for that ID.
        if (ShortRes.Count > 0)
        {
            if (ShortRes[0] == 2)
            {
                IShopData _shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                ItemPurchaseBiz purchaseBiz = new ItemPurchaseBiz(_shopData, 4004);
                Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz, null);
            }
            else
            {
                Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsUnlockWin", true);
                
                ItemAcquiringWayWin.ItemId = ShortRes[0];
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
            }
        }

        // Whenever anything is short, the tip is also shown and the method returns, so SlotUnlock
        // runs only with no shortage.
        if (ShortRes.Count > 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GlyphsUnlockLackTip"), 200f, 1f);
            return;
        }

        Singleton<ItemManager>.Instance.SlotUnlock(Singleton<ItemManager>.Instance.CurUnlock, _unlock);
    }

    /// <summary>
    /// Only the look changes through ImageEffect; the button still takes clicks, and OnBtnUnlock
    /// repeats the shortage check itself.
    /// </summary>
    private void ChangeBtnState(bool _isgray)
    {
        if (_isgray)
        {
            BtnImageEffect.BeginGray();
        }
        else
        {
            BtnImageEffect.EndGray();
        }
    }
}

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Popup that offers two ways to enhance equipment: fast enhancement of the equipment currently
/// shown, or balanced enhancement across the hero's equipped slots. Each path closes the window
/// once the enhancement request has been sent.
/// </summary>
public class EquipStrengthenChoiceWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnFastStrengthen;               //快速强化按钮
    private Button btnBalancedStrengthen;           //全部强化按钮
    private Button btnClose;                        //关闭按钮

    /// <summary>
    /// Set by GetLastLevelEquip and read right after it in DoBalancedEquipsStrenghen, so it must be
    /// refreshed before it is read.
    /// </summary>
    private bool haveSame;
    /// <summary>
    /// Rebuilt on every open from the four slots and cleared on close, so entries never pile up
    /// across openings.
    /// </summary>
    private List<HeroEquip> equipList = new List<HeroEquip>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        GameObject btns = transform.Find("Go_EquipStrengthenChoice").gameObject;

        btnFastStrengthen = UGUITool.GetChildControl<Button>(btns, "Btn_AutoUpgrade");
        btnBalancedStrengthen = UGUITool.GetChildControl<Button>(btns, "Btn_UpgradeInAverage");
        btnClose = UGUITool.GetChildControl<Button>(btns, "Btn_Close");
    }


    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Listeners are added on every open and removed in OnPreClose, which keeps a single
        // handler per button.
        btnFastStrengthen.onClick.AddListener(OnFastStrenghen_OnClick);
        btnBalancedStrengthen.onClick.AddListener(OnBalancedStrenghen_OnClick);
        btnClose.onClick.AddListener(OnClose_OnClick);

        // Empty slots are skipped, so the list can hold anywhere from zero to four pieces.
        AddHeroEquipSlotInList(Singleton<ItemManager>.Instance.WeaponSlot.Equip.Value);
        AddHeroEquipSlotInList(Singleton<ItemManager>.Instance.ArmorSlot.Equip.Value);
        AddHeroEquipSlotInList(Singleton<ItemManager>.Instance.LegSlot.Equip.Value);
        AddHeroEquipSlotInList(Singleton<ItemManager>.Instance.BeltSlot.Equip.Value);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    public bool OnEscapeClick()
    {
        // Returns true only while the window is fully open, so the escape press is consumed just
        // in that state.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenChoiceWin", true);
            return true;
        }
        return false;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnFastStrengthen.onClick.RemoveAllListeners();
        btnBalancedStrengthen.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();

        equipList.Clear();
    }

    private void AddHeroEquipSlotInList(HeroEquip he)
    {
        if (he != null)
        {
            equipList.Add(he);
        }
    }

    #region 按钮事件

    private void OnFastStrenghen_OnClick()           //快速强化
    {
        HeroEquip he = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        // The equipment shown is read without a null check here; DoStrenghenEquip checks it again
        // before use.
        int times = he.GetUpgardeNum();

        if (times < 1)
        {
            // Blocks clicks on the balanced button for half a second while the ceiling tip is
            // shown.
            UGUITool.IgnoreRaycast(btnBalancedStrengthen.gameObject, 0.5f);
            GameMessage.TipsMessage(GameMessage.GetLang("StrengthenCeiling"), 200, 1);
            return;
        }
        DoStrenghenEquip(times);
    }

    private void OnBalancedStrenghen_OnClick()       //全部强化
    {
        DoBalancedEquipsStrenghen();
    }

    private void OnClose_OnClick()                   //关闭
    {
        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenChoiceWin", true);
    }

    #endregion


    /// <summary>
    /// 当前装备强化
    /// </summary>
    /// <param name="times"></param>
    private void DoStrenghenEquip(int times)
    {
        if (times < 1)
        {
            return;
        }

        if (Singleton<ItemManager>.Instance.CurShowEquip.Value == null)
        {
            return;
        }

        // Code 0 means the enhancement can go ahead, 1 means the level ceiling is reached, and 2
        // means there is not enough gold.
        int code = CanStrenghenEquip(Singleton<ItemManager>.Instance.CurShowEquip.Value);

        if (code == 1)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StrengthenCeiling"), 200, 1);
            return;
        }
        else if (code == 2)
        {
            IShopData shop = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            // When gold is short, the player is sent to the resource purchase window instead of
            // enhancing.
            ItemPurchaseBiz data = new ItemPurchaseBiz(shop, 4004);

            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", data, null);
            return;
        }
        // The count is narrowed to a byte, so only counts from 1 to 255 pass through unchanged.
        Singleton<ItemManager>.Instance.StrengthenEquipment(Singleton<ItemManager>.Instance.CurShowEquip.Value, (byte)times);
        OnClose_OnClick();
    }

    /// <summary>
    /// 平均强化装备
    /// </summary>
    private void DoBalancedEquipsStrenghen()
    {
        // Picks the piece with the lowest enhancement level and also sets haveSame.
        HeroEquip he = GetLastLevelEquip();

        int code = CanStrenghenEquip(he);

        if (code == 1)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StrengthenCeiling"), 200, 1);
            return;
        }
        else if (code == 2)
        {
            // When another piece shares the lowest level, a gold shortfall on this piece alone
            // does not stop the request. The purchase window opens only if no other piece can be
            // enhanced and at least one of them is also short of gold. If the other pieces are
            // only at the ceiling, the code stays 0 and the request still goes ahead.
            if (haveSame)
            {
                code = GetEquipInList(he);
                if (code == 2)
                {
                    IShopData shop = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                    ItemPurchaseBiz data = new ItemPurchaseBiz(shop, 4004);

                    Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", data, null);
                    return;
                }
            }
            else
            {
                IShopData shop = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                ItemPurchaseBiz data = new ItemPurchaseBiz(shop, 4004);

                Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", data, null);
                return;
            }
        }

        Singleton<ItemManager>.Instance.BalancedStrengthenEquipment(he);
        OnClose_OnClick();
    }

    /// <summary>
    /// 是否可以强化
    /// 0、可以强化
    /// 1、等级上限
    /// 2、金钱不足
    /// </summary>
    /// <returns></returns>
    private int CanStrenghenEquip(HeroEquip equip)
    {
        // The ceiling comes from the team-level table. For example, with equipMax 40, a piece at
        // level 40 gives 41 > 40 and returns 1.
        RefPlayerExp refdata = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        if (equip.EnchantLvl.Value + 1 > refdata.equipMax)
        {
            return 1;
        }

        // Because the ceiling is checked first, a capped piece reports 1 even when gold is also
        // short.
        if (equip.GetUpgradeNextLevelCost() > Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold))
        {
            return 2;
        }

        return 0;
    }

    /// <summary>
    /// 得到当前装备等级最低的装备槽位
    /// </summary>
    /// <returns></returns>
    private HeroEquip GetLastLevelEquip()
    {
        int lastLevel = 0;
        haveSame = false;
        // The nested loops swap any later piece with a lower level into position i, which sorts
        // the list in ascending order of level. For example, levels 5,3,7 become 3,5,7, and
        // equipList[0] ends up as the lowest.
        for (int i = 0; i < equipList.Count; i++)
        {
            for (int j = i + 1; j < equipList.Count; j++)
            {
                if (equipList[j].EnchantLvl.Value < equipList[i].EnchantLvl.Value)
                {
                    HeroEquip he = equipList[j];
                    equipList[j] = equipList[i];
                    equipList[i] = he;
                }

                if (equipList[j].EnchantLvl.Value == equipList[i].EnchantLvl.Value)
                {
                    lastLevel = equipList[j].EnchantLvl.Value;
                }
            }
        }
        //装备中等级是否相同
        haveSame = equipList.Count > 1 && equipList[1].EnchantLvl.Value == equipList[0].EnchantLvl.Value;

        // Assumes at least one slot holds equipment, because index 0 is read unconditionally.
        return equipList[0];
    }


    /// <summary>
    /// 检查其他装备的强化状态
    /// code   0、可以强化
    ///        1、等级已满
    ///        2、金钱不足
    /// </summary>
    /// <param name="he"></param>
    /// <returns></returns>
    private int GetEquipInList(HeroEquip he)
    {
        int code = 0;
        // Checks every other piece, not only the ones tied at the lowest level, and skips the
        // given piece by its InstanceId.
        for (int i = 0; i < equipList.Count; i++)
        {
            HeroEquip otherEquip = equipList[i];
            if (otherEquip.InstanceId != he.InstanceId)
            {
                int otherCode = CanStrenghenEquip(otherEquip);

                if (otherCode == 0)
                {
                    // The first other piece that can be enhanced ends the scan with 0, even if an
                    // earlier piece was short of gold.
                    return code;
                }
                else if (otherCode == 2)
                {
                    code = otherCode;
                }
            }
        }


        return code;
    }
}

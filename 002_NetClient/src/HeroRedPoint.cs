/*
 * Tracks whether one hero has anything the player can act on, as a set of reactive flags: one per
 * hero panel (rune, equipment, info, skill, unique weapon, train, break, star soul) plus an
 * overall flag that is true when any of them is. The constructor loads the hero, runs every check
 * once, then subscribes to hero, currency, team level, backpack, equipment, star soul and message
 * events so that each change reruns only the checks it can affect. Each panel flag is itself
 * observed, so any change to one recomputes the overall flag. Destroy must be called to detach the
 * handlers that were added to singleton managers and to the message sender.
 */
using System;
using System.Collections.Generic;
using static HeroModule;
using UniRx;
using UnityEngine;

public class HeroRedPoint
{
    /// <summary>
    /// Hero record loaded once in the constructor; every check reads its id, level, star level and
    /// shard count from here.
    /// </summary>
    BoHeroInList Hero;
    public int heroID;
    /// <summary>
    /// Set to true only at the end of the constructor. Subscribing to a ReactiveProperty pushes its
    /// current value at once, so without this flag every data handler would rerun its checks during
    /// construction, even though the constructor has already run them all.
    /// </summary>
    private bool isStructured;  //第一次创建的时候不刷新

    /// <summary>
    /// Aggregate flag, kept equal to the OR of the eight panel flags below by OnAnyRedPointChanged.
    /// </summary>
    public ReactiveProperty<bool> HeroRedPointState { get; private set; }  //hero rp state

    public ReactiveProperty<bool> RuneRedPointState { get; private set; }  //符文 rp state

    public ReactiveProperty<bool> EquipRedPointState { get; private set; }  //装备 rp state

    public ReactiveProperty<bool> InfoRedPointState { get; private set; }  //属性 rp state

    public ReactiveProperty<bool> SkillRedPointState { get; private set; }  //技能 rp state

    public ReactiveProperty<bool> UniqueWeaponsRedPointState { get; private set; }  //专属武器 rp state

    public ReactiveProperty<bool> HeroTrainRedPointState { get; private set; }  //训练 rp state

    public ReactiveProperty<bool> HeroBreakRedPointState { get; private set; }  //突破 rp state

    public ReactiveProperty<bool> StarSoulRedPointState { get; private set; }  //星核 rp state

    /// <summary>
    /// Every subscription made in the constructor, released together in Destroy.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    /// <summary>
    /// Scratch slots, one per equipment type, that CheckHeroEquipRedPoint refills on every run;
    /// they are never handed out.
    /// </summary>
    HeroEquipSlot WeaponSlot = new HeroEquipSlot(EquipmentType.Weapon);
    HeroEquipSlot ArmorSlot = new HeroEquipSlot(EquipmentType.Armor);
    HeroEquipSlot LegSlot = new HeroEquipSlot(EquipmentType.Leg);
    HeroEquipSlot BeltSlot = new HeroEquipSlot(EquipmentType.Belt);
    HeroEquipSlot Pyx01Slot = new HeroEquipSlot(EquipmentType.Pyx01);
    HeroEquipSlot Pyx02Slot = new HeroEquipSlot(EquipmentType.Pyx02);

    /// <summary>
    /// Builds all flags, computes them once, then wires listeners. The panel checks run before the
    /// panel flags are subscribed, so when each of those subscriptions fires immediately the
    /// aggregate is computed from real initial values, and after the last one it reflects all
    /// eight.
    /// </summary>
    public HeroRedPoint(int _heroID)
    {
        heroID = _heroID;

        HeroRedPointState = new ReactiveProperty<bool>();
        RuneRedPointState = new ReactiveProperty<bool>();
        EquipRedPointState = new ReactiveProperty<bool>();
        InfoRedPointState = new ReactiveProperty<bool>();
        SkillRedPointState = new ReactiveProperty<bool>();
        UniqueWeaponsRedPointState = new ReactiveProperty<bool>();
        HeroTrainRedPointState = new ReactiveProperty<bool>();
        HeroBreakRedPointState = new ReactiveProperty<bool>();
        StarSoulRedPointState = new ReactiveProperty<bool>();
        // Loaded before the checks below because every check dereferences Hero.
        Hero = BizHero.GetBoHeroInList(_heroID, true);

        //hero init
        CheckHeroInfoRedPoint();
        CheckHeroEquipRedPoint();
        CheckHeroRuneRedPoint();
        CheckHeroSkillRedPoint();
        CheckUniqueWeaponsRedPoint();
        CheckHeroTrainRedPoint();
        CheckHeroBreakRedPoint();
        CheckHeroStarSoulRedPoint();

        //数据监听
        subscribe.Add(Hero.shardCount.Subscribe(x => OnHeroShardCountChanged(x)));
        subscribe.Add(Hero.starLevel.Subscribe(x => OnHeroStarLevelChanged()));
        subscribe.Add(Hero.phase.Subscribe(x => OnHeroPhaseChanged()));
        subscribe.Add(Hero.level.Subscribe(x => OnHeroLevelChange(x)));
        // Gold, team level and diamonds are shared across all heroes, so every HeroRedPoint
        // instance rechecks when they change.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => OnGoldCountChanged()));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => OnTeamLevelChanged()));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondCountChange()));
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnBackPackItemChanged;
        Singleton<ItemManager>.Instance.AddHeroEquipEvent += OnEquipEvent;
        Singleton<ItemManager>.Instance.DelHeroEquipEvent += OnEquipEvent;
        Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>().UpdateRedPointEvent += OnStarSoulEvent;
        Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>().AddStarSoulEvent += OnStarSoulEvent;
        Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>().RemoveStarSoulEvent += OnStarSoulEvent;

        //小红点状态变化刷新大红点
        subscribe.Add(RuneRedPointState.Subscribe(x => OnAnyRedPointChanged()));
        subscribe.Add(EquipRedPointState.Subscribe(x => OnAnyRedPointChanged()));
        subscribe.Add(InfoRedPointState.Subscribe(x => OnAnyRedPointChanged()));
        subscribe.Add(SkillRedPointState.Subscribe(x => OnAnyRedPointChanged()));
        subscribe.Add(UniqueWeaponsRedPointState.Subscribe(x => OnAnyRedPointChanged()));
        subscribe.Add(HeroTrainRedPointState.Subscribe(x => OnAnyRedPointChanged()));
        subscribe.Add(HeroBreakRedPointState.Subscribe(x => OnAnyRedPointChanged()));
        subscribe.Add(StarSoulRedPointState.Subscribe(x => OnAnyRedPointChanged()));

        //急速召唤石
        subscribe.Add(Singleton<CurrencyMgr>.Instance.RefStone.Subscribe(x => OnRefStoneCountChanged()));

        // Message handlers filter on the hero id carried in the first argument, so messages for
        // other heroes are ignored.
        MsgSender.RegisterMsg(SendType.HeroRankLevelUpSuccess, OnHeroRankLevelUpSuccess);
        MsgSender.RegisterMsg(SendType.HeroTrainSuccess, OnHeroTrainSuccess);
        MsgSender.RegisterMsg(SendType.HeroTrainSaveSuccess, OnHeroTrainSuccess);

        // From here on the data handlers are live; every one of them except the two message
        // handlers returns early before this point.
        isStructured = true;
    }

    /// <summary>
    /// Undoes each += and RegisterMsg from the constructor and disposes the subscription list.
    /// Without it the singleton managers keep referencing this instance and keep calling its
    /// handlers.
    /// </summary>
    public void Destroy()
    {
        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnBackPackItemChanged;
        Singleton<ItemManager>.Instance.AddHeroEquipEvent -= OnEquipEvent;
        Singleton<ItemManager>.Instance.DelHeroEquipEvent -= OnEquipEvent;
        Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>().UpdateRedPointEvent -= OnStarSoulEvent;
        Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>().AddStarSoulEvent -= OnStarSoulEvent;
        Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>().RemoveStarSoulEvent -= OnStarSoulEvent;
        MsgSender.UnregisterMsg(SendType.HeroRankLevelUpSuccess, OnHeroRankLevelUpSuccess);
        MsgSender.UnregisterMsg(SendType.HeroTrainSuccess, OnHeroTrainSuccess);
        MsgSender.UnregisterMsg(SendType.HeroTrainSaveSuccess, OnHeroTrainSuccess);

        if (Hero != null)
            Hero.DisposeAll();

        UGUITool.DisposeSubscribeList(subscribe);
    }

    #region 入口

    /// <summary>
    /// Reruns the info, equipment, rune and skill checks only; unique weapon, train, break and star
    /// soul keep their last values. Always returns true.
    /// </summary>
    public bool AsyncCheckAllRedPoint()
    {
        CheckHeroInfoRedPoint();
        CheckHeroEquipRedPoint();
        CheckHeroRuneRedPoint();
        CheckHeroSkillRedPoint();
        return true;
    }

    void OnAsyncCheckEnd(UniRx.Unit _unit)
    {

    }

    /// <summary>
    /// 任意一个节点发生变化
    /// </summary>
    void OnAnyRedPointChanged()
    {
        // ReactiveProperty skips assignments of an equal value, so this runs only when some panel
        // flag actually flips, and the aggregate itself only notifies its own subscribers when its
        // result changes.
        if (InfoRedPointState.Value || EquipRedPointState.Value
            || RuneRedPointState.Value || SkillRedPointState.Value || UniqueWeaponsRedPointState.Value || HeroTrainRedPointState.Value || HeroBreakRedPointState.Value || StarSoulRedPointState.Value)
        {
            HeroRedPointState.Value = true; //任意一个为true则为true
        }
        else
        {
            HeroRedPointState.Value = false;
        }
    }

    /// <summary>
    /// 英雄碎片发生变化
    /// </summary>
    /// <param name="_count"></param>
    void OnHeroShardCountChanged(int _count)
    {
        // Shards feed both the break check and the star upgrade check inside the info check.
        if (!isStructured) return;
        CheckHeroBreakRedPoint();
        CheckHeroInfoRedPoint();
    }

    /// <summary>
    /// 英雄星级发生变化
    /// </summary>
    void OnHeroStarLevelChanged()
    {
        if (!isStructured) return;
        CheckHeroInfoRedPoint();
        CheckHeroStarSoulRedPoint();
    }

    /// <summary>
    /// 英雄阶级发生变化
    /// </summary>
    void OnHeroPhaseChanged()
    {
        if (!isStructured) return;
        CheckHeroInfoRedPoint();
    }

    /// <summary>
    /// 英雄等级发生变化
    /// </summary>
    /// <param name="_level"></param>
    void OnHeroLevelChange(int _level)
    {
        // Level gates rune inlay, break, skill and unique weapon checks, so all four rerun.
        if (!isStructured) return;
        CheckHeroBreakRedPoint();
        CheckHeroRuneRedPoint();
        CheckHeroSkillRedPoint();
        CheckUniqueWeaponsRedPoint();
    }


    /// <summary>
    /// 金币变化
    /// </summary>
    void OnGoldCountChanged()
    {
        if (!isStructured) return;
        CheckHeroBreakRedPoint();
        CheckHeroInfoRedPoint();
        CheckHeroEquipRedPoint();
        CheckHeroSkillRedPoint();
        CheckUniqueWeaponsRedPoint();
    }

    /// <summary>
    /// 队伍等级变化
    /// </summary>
    void OnTeamLevelChanged()
    {
        if (!isStructured) return;
        CheckHeroInfoRedPoint();
        CheckHeroEquipRedPoint();
    }

    void OnDiamondCountChange()
    {
        if (!isStructured) return;
        CheckHeroInfoRedPoint();
        CheckHeroTrainRedPoint();
    }

    void OnRefStoneCountChanged()
    {
        if (!isStructured) return;
        CheckHeroEquipRedPoint();
    }

    /// <summary>
    /// 穿戴装备、卸下装备
    /// </summary>
    void OnEquipEvent()
    {
        if (!isStructured) return;
        CheckHeroEquipRedPoint();
        CheckHeroBreakRedPoint();
    }

    void OnStarSoulEvent()
    {
        if (!isStructured) return;
        CheckHeroStarSoulRedPoint();
    }

    void OnHeroTrainSuccess(params object[] _objs)
    {
        // Only the hero id in the first argument matters; an empty or null argument list is
        // ignored.
        if (_objs != null && _objs.Length > 0 && (int)_objs[0] == heroID)
        {
            CheckHeroTrainRedPoint();
        }
    }

    void OnHeroRankLevelUpSuccess(params object[] _objs)
    {
        // A rank change alters which runes the hero needs, so only the rune check reruns, and only
        // for this hero.
        if (_objs != null && _objs.Length > 0 && (int)_objs[0] == heroID)
        {
            CheckHeroRuneRedPoint();
        }
    }

    //物品发生变化
    void OnBackPackItemChanged(ItemStack _itemStack)
    {
        if (!isStructured) return;

        // Maps the changed item's type to the one check that consumes it; any type not listed
        // triggers no check.
        switch (_itemStack.Item.UniformRefdata.ItemType)
        {
            case ItemType.RefinedStone:
            case ItemType.GlyphsStone://雕文石
            case ItemType.StarStone://星辉石
            case ItemType.PyxExp: //聚魂石
            case ItemType.PyxBreakStone: //聚魂石
                CheckHeroEquipRedPoint();
                break;
            case ItemType.SkillBook://技能之书
            case ItemType.SkillBead://技能魂珠
            case ItemType.SkillElite: //技能精华
                CheckHeroSkillRedPoint();
                break;
            case ItemType.RuneShard: //符文碎片
            case ItemType.Rune: //符文
                CheckHeroRuneRedPoint();
                break;
            case ItemType.RefStone: //急速环
                CheckHeroEquipRedPoint();
                break;
            case ItemType.ExpBook: //学识之书
                CheckHeroInfoRedPoint();
                break;
            case ItemType.BreakStone: //突破石
            case ItemType.CardShard: //卡牌碎片
                CheckHeroBreakRedPoint();
                break;
            case ItemType.PhysicStone://物理璇晶
            case ItemType.MagicStone://刚毅璇晶
            case ItemType.TankStone://回天璇晶
            case ItemType.AssistStone://怜悯璇晶
            case ItemType.CurseStone://诅咒璇晶
            case ItemType.OnlyScroll://战略羊皮纸
            case ItemType.WeaponMaterial://神器矿石
                CheckUniqueWeaponsRedPoint();
                break;
            case ItemType.TrainStone: //训练灵根石
                CheckHeroTrainRedPoint();
                break;
        }
    }

    #endregion

    #region Check RedPoint

    /// <summary>
    /// 检测符文节点状态
    /// </summary>
    public void CheckHeroRuneRedPoint()
    {
        // Below the team level required by function-open record 3 the rune flag is forced off
        // regardless of inventory.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(3).TeamLevelNeed)
        {
            RuneRedPointState.Value = false;
            return;
        }
        // Rune requirements come from the hero's current rank. Slot index i in the hero's rune
        // slots corresponds to entry i of rankInfo.RuneID.
        RefRankInfo rankInfo = RefRankInfo.GetRefData(this.Hero.id, this.Hero.rankLevel.Value);
        for (int i = 0; i < rankInfo.RuneID.Count; i++)
        {
            int iRuneId = rankInfo.RuneID[i];
            // A value of 0 means slot i has nothing inlaid; filled slots are skipped. Example: the
            // rank needs three runes and slot 1 is empty; if that rune is owned or composable and
            // its NeedLevel is 30 while the hero is level 35, the flag becomes true and the loop
            // stops.
            if (HeroModule.BizHero.GetDataHeroRunsSlotInList(this.Hero.id, i) == 0)
            {
                if (HeroModule.BizRune.HasRune(iRuneId, 1) || HeroModule.BizRune.IsRuneCanCompose(iRuneId)) //背包有符文或者碎片满足合成则显示红点
                {
                    if (IsRuneCanInlay(iRuneId, Hero))
                    {

                        RuneRedPointState.Value = true;
                        return;
                    }
                }
            }
        }
        // Reached when no empty slot can be filled; the flag can still be set if the hero is able
        // to move up a rank.
        if (HeroModule.BizHero.IsCanUpgradeRank(heroID))
        {
            RuneRedPointState.Value = true;
            return;
        }
        RuneRedPointState.Value = false;
    }

    /// <summary>
    /// 符文等级满足英雄等级
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    bool IsRuneCanInlay(int _id, BoHeroInList _hero)
    {
        // Returns false for a null hero; otherwise true when the rune's NeedLevel is at most the
        // hero's level, so need 20 at level 20 passes.
        bool IsCanInlay = false;
        if (_hero == null)
            return IsCanInlay;
        RefRune refRuneData = RefRune.GetRefData(_id);

        if (refRuneData.NeedLevel <= _hero.level.Value)
            IsCanInlay = true;
        return IsCanInlay;
    }

    /// <summary>
    /// 装备红点
    /// </summary>
    public void CheckHeroEquipRedPoint()
    {

        // Cleared first so a slot that has been emptied since the last run does not keep its old
        // item; any type absent from the hero's slot list stays null.
        WeaponSlot.Equip.Value = null;
        ArmorSlot.Equip.Value = null;
        LegSlot.Equip.Value = null;
        BeltSlot.Equip.Value = null;
        Pyx01Slot.Equip.Value = null;
        Pyx02Slot.Equip.Value = null;
        // Copies each of the hero's equipped items into the matching scratch slot by type; if two
        // entries share a type, the later one wins.
        List<HeroEquipSlot> lstHeroEquipSlot = HeroModule.BizHero.GetDataHeroEquipSlotInList(this.Hero.id);
        for (int i = 0; i < lstHeroEquipSlot.Count; i++)
        {
            if (lstHeroEquipSlot[i].type == EquipmentType.Weapon)
            {
                WeaponSlot.Equip.Value = lstHeroEquipSlot[i].Equip.Value;
            }
            if (lstHeroEquipSlot[i].type == EquipmentType.Armor)
            {
                ArmorSlot.Equip.Value = lstHeroEquipSlot[i].Equip.Value;
            }
            if (lstHeroEquipSlot[i].type == EquipmentType.Leg)
            {
                LegSlot.Equip.Value = lstHeroEquipSlot[i].Equip.Value;
            }
            if (lstHeroEquipSlot[i].type == EquipmentType.Belt)
            {
                BeltSlot.Equip.Value = lstHeroEquipSlot[i].Equip.Value;
            }
            if (lstHeroEquipSlot[i].type == EquipmentType.Pyx01)
            {
                Pyx01Slot.Equip.Value = lstHeroEquipSlot[i].Equip.Value;
            }
            if (lstHeroEquipSlot[i].type == EquipmentType.Pyx02)
            {
                Pyx02Slot.Equip.Value = lstHeroEquipSlot[i].Equip.Value;
            }
        }

        // Short-circuits, so slots are checked in this order and checking stops at the first one
        // that wants attention.
        if (CheckEquipRedPoint(WeaponSlot) || CheckEquipRedPoint(ArmorSlot) || CheckEquipRedPoint(LegSlot) ||
            CheckEquipRedPoint(BeltSlot) || CheckEquipRedPoint(Pyx01Slot) || CheckEquipRedPoint(Pyx02Slot))
        {
            EquipRedPointState.Value = true;
        }
        else
        {
            EquipRedPointState.Value = false;
        }
    }

    bool CheckEquipRedPoint(HeroEquipSlot _slot)
    {
        // An empty slot is flagged as soon as the backpack holds any equipment of that slot's
        // type.
        if (_slot.Equip.Value == null) //玩家身上没有则直接显示红点
        {
            if (Singleton<ItemManager>.Instance.BackIsHasThisTypeEquip(_slot.type))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        // With an item equipped, the manager's recommendation for this slot and hero decides; a
        // null recommendation means nothing to suggest and clears the slot.
        HeroEquip recommendEquip = Singleton<ItemManager>.Instance.GetRecommendEquip(_slot.type, _slot.Equip.Value, Hero.id);
        if (recommendEquip == null) //没有推荐则为false 比如玩家没有达到该等级
        {
            return false;
        }
        if (_slot.Equip.Value != null)//有装备显示推荐的最优装备 如果不为该装备则显示红点
        {
            // Comparison is by InstanceId, so a different copy of the same equipment still counts
            // as a better recommendation.
            if (recommendEquip.InstanceId != _slot.Equip.Value.InstanceId)
            {
                return true;
            }
            else
            {
                //是器魂功能逻辑
                if (_slot.Equip.Value.refEquipData.Slot == 4 || _slot.Equip.Value.refEquipData.Slot == 5)
                {
                    if (_slot.Equip.Value.CheckPyxCanUpgrade() || _slot.Equip.Value.CheckPyxCanBreak())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                if (_slot.Equip.Value.CheckCanUpgrade() || _slot.Equip.Value.CheckCanRefine() || _slot.Equip.Value.CheckequipGly() || _slot.Equip.Value.CheckequipUpStar())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        else//装备位为空 这时候推荐的一定可以装备 则显示红点
        {
            return true;
        }
    }

    /// <summary>
    /// 属性界面小红点状态
    /// </summary>
    public void CheckHeroInfoRedPoint()
    {
         //英雄星数升级

        RefHeroStar heroStar = RefHeroStar.GetRefData(heroID);
        // Integer division of the star record's starLv picks which shard item is added. For
        // example, starLv 25 gives 2, so the count of item 122 is added to the hero's own shards.
        int curShardCount = GetCurrentShardCount(heroStar.starLv/10);
        // Flag when the combined shards cover the cost of the next star and the hero is below the
        // configured maximum star level; otherwise fall through to the experience book check.
        if (curShardCount >= BizHero.GetUpgradeStarCost(Hero.id) && Hero.starLevel.Value < RefGeneral.GetIntValue("MaxHeroStarLevel", 0))
        {
            InfoRedPointState.Value = true;
            return;
        }
        if (HeroModule.BizHero.CheckDataHeroCanUseExpBook(Hero.id))
        {
            InfoRedPointState.Value = true;
            return;
        }
        InfoRedPointState.Value = false;
    }

    /// <summary>
    /// 已经吃的碎片+背包碎片的类型
    /// </summary>
    private int GetCurrentShardCount(int starLv)
    {
        // Any tier other than 1, 2 or 3 counts only the shards the hero already holds.
        int shardCount = Hero.shardCount.Value;
        if (starLv == 1)
        {
            shardCount += Singleton<ItemManager>.Instance.GetItemNum(121);
        }
        else if (starLv == 2)
        {
            shardCount += Singleton<ItemManager>.Instance.GetItemNum(122);
        }
        else if (starLv == 3)
        {
            shardCount += Singleton<ItemManager>.Instance.GetItemNum(123);
        }
        return shardCount;
    }


    public void CheckHeroBreakRedPoint()
    {
        // Break readiness is computed entirely by HeroBreakBiz for this hero id.
        HeroBreakRedPointState.Value = HeroBreakBiz.CanHeroBreak(Hero.id);
    }

    /// <summary>
    /// 训练小红点
    /// </summary>
    public void CheckHeroTrainRedPoint()
    {
        // Training availability is computed entirely by HeroTrainBiz for this hero id.
        HeroTrainRedPointState.Value = HeroTrainBiz.IsHeroTrainable(Hero.id);
    }

    /// <summary>
    /// 技能小红点检测
    /// </summary>
    public void CheckHeroSkillRedPoint()
    {
        // True when at least one of the hero's skills can be raised, as decided by
        // HeroSkillTrainBiz.
        if (HeroSkillTrainBiz.IsHeroHasSomeSkillUpable(Hero.id))
        {
            SkillRedPointState.Value = true;
            return;
        }
        SkillRedPointState.Value = false;
    }

    public void CheckUniqueWeaponsRedPoint()
    {
        // True when the unique weapon has an available action, as decided by
        // BizHero.CheckUniqueWeapon.
        if (HeroModule.BizHero.CheckUniqueWeapon(Hero.id))
        {
           UniqueWeaponsRedPointState.Value = true;
            return;
        }
        UniqueWeaponsRedPointState.Value = false;
    }

    public void CheckHeroStarSoulRedPoint()
    {
        // Same team level gate as the rune check, but against function-open record 57.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(57).TeamLevelNeed)
        {
            StarSoulRedPointState.Value = false;
            return;
        }
        StarSoulModel starSoulModel = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
        // With no star souls in the backpack there is nothing to equip, so the slot scan is
        // skipped.
        if (starSoulModel.GetBackpackSoulList().Count == 0)
        {
            StarSoulRedPointState.Value = false;
            return;
        }
        // Six star slots; a soul's Situation value, numbered from 1, is its slot, so Situation 1
        // is stored at index 0.
        StarSoul[] arrayHeroLinkSoul = new StarSoul[6];
        Dictionary<int, int> dictSlotType = new Dictionary<int, int>();

        //存放该武将的星核
        for (int i = 0; i < starSoulModel.GetStarSoulListByHero(Hero.id).Count; i++)
        {
            StarSoul linkSoul = null;
            // Looks up each soul id linked to the hero; ids that return no soul leave their slot
            // empty.
            starSoulModel.TryGetStarSoul(starSoulModel.GetStarSoulListByHero(Hero.id)[i], out linkSoul);
            if (linkSoul != null)
                arrayHeroLinkSoul[linkSoul.refStarSoulData.Situation - 1] = linkSoul;
        }

        //遍历所有星槽
        for (int i = 0; i < arrayHeroLinkSoul.Length; i++)
        {
            //如果该星槽上没有星核并且已开启
            if (arrayHeroLinkSoul[i] == null && Hero.starLevel.Value > i)
            {

                for (int j = 0; j < starSoulModel.GetBackpackSoulList().Count; j++)
                {
                    StarSoul starSoul = null;
                    starSoulModel.TryGetStarSoul(starSoulModel.GetBackpackSoulList()[j], out starSoul);
                    // A backpack soul fits slot i when its Situation equals i + 1; the first fit
                    // sets the flag and ends the check.
                    if (starSoul.refStarSoulData.Situation == i + 1)
                    {
                        StarSoulRedPointState.Value = true;
                        return;
                    }
                }
            }
        }
        // Reached when every open slot is filled or no backpack soul fits any empty open slot.
        StarSoulRedPointState.Value = false;

    }

    #endregion
}

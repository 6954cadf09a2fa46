/*
 * Holds one piece of hero equipment as a single-count ItemStack and decides what can currently be
 * done with it. The constructor copies server values into reactive upgrade state (star, enchant,
 * refine, fragment exp and break), glyph slot lists, a summed gem level and random attributes. The
 * Check methods compare that state with team level, gold and item counts read from singleton
 * managers, and GetEquipCombatPower turns base, random, refine and break attributes into a combat
 * power total. HeroInfoWinBiz keeps the chosen hero-info tab both per instance and in one static
 * field that every instance overwrites. SkillTrainData holds six skill levels.
 */
using NetClient;
using System.Collections.Generic;
/// <summary>
/// 英雄装备
/// </summary>
public class HeroEquip : ItemStack
{
    /// <summary>
    /// 实例ID
    /// </summary>
    public int InstanceId;
    /// <summary>
    /// 装备信息
    /// </summary>
    public RefEquip refEquipData;
    /// <summary>
    /// 英雄ID
    /// </summary>
    public int ActorID;
    /// <summary>
    /// 强化星级
    /// </summary>
    public UniRx.ReactiveProperty<int> StarLv;
    /// <summary>
    /// 升星阶
    /// </summary>
    public UniRx.ReactiveProperty<int> StarPhase;
    /// <summary>
    /// 镶嵌的宝石
    /// </summary>
    public List<int> InlayGemList;
    /// <summary>
    /// 强化等级
    /// </summary>
    public UniRx.ReactiveProperty<int> EnchantLvl;
    /// <summary>
    /// 是否已穿戴
    /// </summary>
    public bool  IsEquiped;
    public int EquipOldLvl;
    /// <summary>
    /// 解锁符文槽的数量
    /// </summary>
    public int UnlockSlotLevel;
    /// <summary>
    /// 装备宝石等级
    /// </summary>
    public int GemTotalLevel;
    /// <summary>
    /// 精炼等级
    /// </summary>
    public UniRx.ReactiveProperty<int> RefineLv;
    /// <summary>
    /// 精炼经验
    /// </summary>
    public UniRx.ReactiveProperty<int> RefineExp;
    /// <summary>
    /// 装备的纹章
    /// </summary>
    public List<EquipSlotGlyphs> EquipGlyphs;
    /// <summary>
    /// 镶嵌的临时纹章
    /// </summary>
    public List<EquipSlotGlyphs> EquipGlyphsTemp;
    /// <summary>
    /// 附加属性的纹章
    /// </summary>
    public UniRx.ReactiveProperty<int> GlyphsRandom;
    /// <summary>
    /// 碎片当前的经验
    /// </summary>
    public UniRx.ReactiveProperty<int> PyxExp;
    /// <summary>
    /// 碎片突破等级
    /// </summary>
    public UniRx.ReactiveProperty<int> PyxBreakLv;
    /// <summary>
    /// 随机属性
    /// </summary>
    public List<EquipRandAttr> equipRandAttrList;
    /// <summary>
    /// 英雄装备实例
    /// </summary>
    /// <param name="_equip">基础装备</param>
    /// <param name="_instanceID">实例ID</param>
    /// <param name="_gemList">宝石</param>
    /// <param name="_isEquiped">是否已装备</param>
    public HeroEquip(int _instanceID, Item _equip, int _actorId, int _star_phase, int _starLv, int _enchantLvl, 
        int _refinelv, int _refineExp, int _pyxExp, int _pyxBreakLv,List<int> _gemList = null, bool _isEquiped = false,
        List<GlyphsInfo> _EquipGlyphs = null, List<EquipRandAttr> _EquipRandArrt = null) : base(1, _equip)
    {
        // InstanceId is set before the early return, so it is kept even when UniformRefdata is
        // null; in that case every reactive property and list below stays null.
        InstanceId = _instanceID;
        if(Item.UniformRefdata == null)
        {
            return;
        }
        // The equipment table row is keyed by the base item's ItemID. The Slot value from this row
        // drives refine eligibility and the combat power branch.
        refEquipData = RefEquip.GetRefData(Item.UniformRefdata.ItemID);
        this.ActorID = _actorId;
        StarLv = new UniRx.ReactiveProperty<int>();
        StarLv.Value = _starLv;
        StarPhase = new UniRx.ReactiveProperty<int>();
        StarPhase.Value = _star_phase;
        this.EnchantLvl = new UniRx.ReactiveProperty<int>();
        this.EnchantLvl.Value = _enchantLvl;
        // The caller's gem list is stored by reference and may be null.
        this.InlayGemList = _gemList;
        IsEquiped = _isEquiped;
        RefineLv = new UniRx.ReactiveProperty<int>();
        RefineExp = new UniRx.ReactiveProperty<int>();
        this.RefineLv.Value = _refinelv;
        RefineExp.Value = _refineExp;
        EquipGlyphs = new List<EquipSlotGlyphs>();
        GlyphsRandom = new UniRx.ReactiveProperty<int>();
        EquipGlyphsTemp = new List<EquipSlotGlyphs>();
        // Regular glyph slots get SlotIDs starting at 1. For example, GlyphyMaxCount 3 creates
        // slots 1, 2 and 3, which later match server entries and unlock-table lookups by slot
        // number.
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.GlyphyMaxCount; i++)
        {
            EquipSlotGlyphs glyphe = new EquipSlotGlyphs(i + 1);
            EquipGlyphs.Add(glyphe);
        }
        // Temporary slots start at SlotID 100 and stop below GlyTempMaxCount, so that setting is
        // compared as an absolute slot id. A value of 103 gives slots 100, 101 and 102, and any
        // value of 100 or less gives an empty list.
        for (int i = 100; i < Singleton<GeneralDefine>.Instance.GlyTempMaxCount; i++)
        {
            EquipSlotGlyphs glyphe = new EquipSlotGlyphs(i);
            EquipGlyphsTemp.Add(glyphe);
        }
        // Each server entry is routed by its slot. Slot 200 only sets GlyphsRandom. Slots of 100
        // or more fill the matching temporary slot's item id. Every non-200 entry is then also
        // matched against the regular slots by SlotID.
        if (_EquipGlyphs != null)
        {
            for (int j = 0; j < _EquipGlyphs.Count; j++)
            {
                if (_EquipGlyphs[j]._slot == 200)
                {
                    GlyphsRandom.Value = _EquipGlyphs[j]._glyphs_id;
                }
                else
                {
                    if (_EquipGlyphs[j]._slot >= 100)
                    {
                        for (int h = 0; h < EquipGlyphsTemp.Count; h++)
                        {
                            if (_EquipGlyphs[j]._slot == EquipGlyphsTemp[h].SlotID)
                            {
                                EquipGlyphsTemp[h].SlotItemID = _EquipGlyphs[j]._glyphs_id;
                            }
                        }
                    }
                    for (int l = 0; l < EquipGlyphs.Count; l++)
                    {
                        if (EquipGlyphs[l].SlotID == _EquipGlyphs[j]._slot)
                        {
                            EquipGlyphs[l].Level = _EquipGlyphs[j]._glyphs_level;
                            EquipGlyphs[l].SlotID = _EquipGlyphs[j]._slot;
                            EquipGlyphs[l].SlotItemID = _EquipGlyphs[j]._glyphs_id;
                            EquipGlyphs[l].IsUnlock = _EquipGlyphs[j]._unlock;
                            // UnlockSlotLevel starts at the int default of 0 and counts each
                            // matched entry that is unlocked. Two entries with the same slot are
                            // counted twice. The total later feeds the base attribute calculation.
                            if (EquipGlyphs[l].IsUnlock)
                            {
                                UnlockSlotLevel += 1;
                            }
                        }
                    }
                }

            }
        }
        // Adds the Rank of each gem id from the RefGem table. For example, gems of rank 2 and 3
        // give 5, and a repeated id is counted each time.
        GemTotalLevel = 0;
        RefGem refGem = null;
        if (_gemList != null)
        {
            for (int k = 0; k < _gemList.Count; k++)
            {
                refGem = RefGem.GetRefData(_gemList[k]);
                GemTotalLevel += refGem.Rank;
            }
        }
        PyxExp = new UniRx.ReactiveProperty<int>();
        this.PyxBreakLv = new UniRx.ReactiveProperty<int>();
        this.PyxExp.Value = _pyxExp;
        this.PyxBreakLv.Value = _pyxBreakLv;
        // The random attributes are copied into a new list, so later changes to the caller's list
        // do not affect this one. The elements themselves are not copied.
        this.equipRandAttrList = new List<EquipRandAttr>();
        if (_EquipRandArrt != null)
        {
            foreach(var attr in _EquipRandArrt)
            {
                this.equipRandAttrList.Add(attr);
            }
        }
    }
    /// <summary>
    /// 空构造
    /// </summary>
    public HeroEquip()
    {
        // Sets refEquipData only when Item is non-null. All reactive properties and lists stay
        // null on an instance built this way.
        if(Item!=null)
        refEquipData = RefEquip.GetRefData(Item.UniformRefdata.ItemID);
    }

    /// <summary>
    /// 检测强化等级上线
    /// </summary>
    /// <returns></returns>
    public bool CheckUpgradeLevelLimit()
    {
        // The enchant cap is the smaller of the team level's equipMax and the table's maximum
        // level. For example, equipMax 40 with a table max of 60 gives 40: EnchantLvl 39 returns
        // true and 40 returns false.
        RefPlayerExp refPlayer = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        int curMaxLvl = UnityEngine.Mathf.Min(refPlayer.equipMax, RefEquUp.GetMaxUpLevel());
        return curMaxLvl > EnchantLvl.Value;
    }

    /// <summary>
    /// 检测强化金币数量
    /// </summary>
    /// <returns></returns>
    public bool CheckUpgradeCost()
    {
        // Compares gold held with the gold needed for the next enchant level only.
        return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) >= GetUpgradeNextLevelCost();
    }

    /// <summary>
    /// Returns how many enchant levels remain below the same cap as CheckUpgradeLevelLimit, never
    /// negative. For example, cap 40 with EnchantLvl 35 gives 5, and any enchant level above the
    /// cap gives 0.
    /// </summary>
    public int GetUpgardeNum()
    {
        RefPlayerExp refPlayer = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        int curMaxLvl = UnityEngine.Mathf.Min(refPlayer.equipMax, RefEquUp.GetMaxUpLevel());
        return UnityEngine.Mathf.Max(curMaxLvl - EnchantLvl.Value, 0);
    }

    /// <summary>
    /// 强化金币数量
    /// </summary>
    /// <returns></returns>
    public int GetUpgradeNextLevelCost()
    {
        int cost = 0;
        // Uses the row for this item's quality and the level after the current one, EnchantLvl +
        // 1.
        cost += RefEquUp.GetEquUpInfo(Item.UniformRefdata.Quality, EnchantLvl.Value + 1, true).UpgradeCostGold;

        return cost;
    }

    /// <summary>
    /// 检测是否可以强化
    /// </summary>
    /// <returns></returns>
    public bool CheckCanUpgrade()
    {
        // Because && short-circuits, the cost lookup is skipped once the level cap is reached, so
        // no row past the cap is requested.
        return CheckUpgradeLevelLimit() && CheckUpgradeCost();
    }

    public bool CheckCanRefine()
    {
        // Checks run in this order: refine is unlocked for the team, the slot is not a fragment
        // slot (4 or 5), enough material exists, and the next level is within the team-level cap.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData((int)FucntionID.Refine).TeamLevelNeed)
        {
            return false;
        }
        if (refEquipData.Slot == 4 || refEquipData.Slot == 5)
        {
            return false;
        }
        RefEqurefine refrefineData = RefEqurefine.GetRefData(this.Item.UniformRefdata.Quality, this.refEquipData.Slot, this.RefineLv.Value);
        // The exp still missing for the current refine level is compared with the exp the first
        // cost item can give. Integer division counts whole batches: owning 7 with costNum 3 and
        // getRefineExp 50 gives 2 × 50 = 100, so a need of 120 returns false. Only the first entry
        // of costId and costNum is considered.
        int needMaterialExp = refrefineData.refineExp - RefineExp.Value;
        if (needMaterialExp > Singleton<ItemManager>.Instance.GetItemNum(refrefineData.costId[0]) / refrefineData.costNum[0] * refrefineData.getRefineExp)
        {
            return false;
        }
        // The refine cap is half the team level rounded down. Team level 25 allows refine level
        // 12, so RefineLv 11 can still advance but RefineLv 12 cannot.
        int maxRefineLv = UnityEngine.Mathf.FloorToInt(Singleton<CharacterMgr>.Instance.TeamLevel.Value / 2.0f);
        if (maxRefineLv < (RefineLv.Value + 1))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 碎片强化
    /// </summary>
    /// <returns></returns>
    public bool CheckPyxCanUpgrade()
    {
        // The same half-team-level cap is applied to EnchantLvl. At or above the cap, the method
        // returns false before any items are checked.
        int maxRefineLv = UnityEngine.Mathf.FloorToInt(Singleton<CharacterMgr>.Instance.TeamLevel.Value / 2.0f);
        if (maxRefineLv <= EnchantLvl.Value)
        {
            return false;
        }
        int[] upgradeItemList = new int[]{36, 37, 38, 39};
        bool canUpgrade = false;
        // Returns true as soon as any of the four listed item ids is in stock. Scanning backwards
        // does not change the result.
        for (int i = upgradeItemList.Length - 1; i >= 0; i--)
        {
            if (Singleton<ItemManager>.Instance.GetItemNum(upgradeItemList[i])>0)
            {
                canUpgrade = true;
                return canUpgrade;
            }
        }
        // If none of those items is held, the method still returns true when the backpack query
        // finds fragments of this item's quality.
        List<HeroEquip> Pyx1AndPyx12List = Singleton<ItemManager>.Instance.GetPyx1AndPyx2ListFromBackpack(Item.UniformRefdata.Quality);
        if (Pyx1AndPyx12List.Count > 0)
        {
            canUpgrade = true;
            return canUpgrade;
        }
        return canUpgrade;
    }

    /// <summary>
    /// 装备升星
    /// </summary>
    /// <returns></returns>
    public bool CheckequipUpStar()
    {
        // Star-up needs the function unlocked, StarLv different from MaxEquStar, and IsHaveGen to
        // report true.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData((int)FucntionID.equipUpStar).TeamLevelNeed)
        {
            return false;
        }
        if (StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar)
        {
            return false;
        }
        if (!Singleton<ItemManager>.Instance.IsHaveGen())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 装备纹章
    /// </summary>
    /// <returns></returns>
    public bool CheckequipGly()
    {
        // After the function-open and minimum-quality checks, only the first locked slot among the
        // first GlySlotMax entries decides the result. Returns false when all of those slots are
        // unlocked. EquipGlyphs must hold at least GlySlotMax entries for the indexing to work.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData((int)FucntionID.EquipGlyph).TeamLevelNeed)
        {
            return false;
        }
        if (Item.UniformRefdata.Quality < (int)ItemColorType.Gold)
        {
            return false;
        }
        for (int j = 0; j < RefGeneral.GetIntValue("GlySlotMax", 0); j++)
        {
            if (!EquipGlyphs[j].IsUnlock)
            {
                // The unlock row is keyed by quality and the 1-based slot number j + 1, the same
                // numbering the constructor gives regular slots.
                RefGlyphsUnlock refglyp = RefGlyphsUnlock.GetRefData(Item.UniformRefdata.Quality, j + 1);
                if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refglyp.teamLv)
                {
                    return false;
                }
                for (int i = 0; i < refglyp.costid.Count; i++)
                {

                    // Each cost id is resolved through RefUniformItem to the ItemID that
                    // ItemManager counts.
                    RefUniformItem refItem = RefUniformItem.GetRefdata(refglyp.costid[i]);
                    if (Singleton<ItemManager>.Instance.GetItemNum(refItem.ItemID) < refglyp.costNum[i])
                    {
                        return false;
                    }

                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 碎片突破
    /// </summary>
    /// <returns></returns>
    public bool CheckPyxCanBreak()
    {
        // Breaking requires quality above 3, break level below 7, the function unlocked, and the
        // team level required by the break-table row for the current break level.
        if (Item.UniformRefdata.Quality <= 3)
        {
            return false;
        }
        if (PyxBreakLv.Value >= 7)
        {
            return false;
        }
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData((int)FucntionID.PyxBreak).TeamLevelNeed)
        {
            return false;
        }
        RefPyxBreak refData = RefPyxBreak.GetRefData(Item.UniformRefdata.Quality, PyxBreakLv.Value);
        if (refData.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            return false;
        }
        // Collects up to samePyxCost backpack entries with the same ItemID and break level 0. Here
        // the list is only counted; nothing is removed.
        List<uint> deletList = new List<uint>();//相同消耗的碎片
        if (refData.samePyxCost > 0)
        {
            foreach (var item in Singleton<ItemManager>.Instance.EquipBackpackDict)
            {
                if (item.Value.Item.UniformRefdata.ItemID == Item.UniformRefdata.ItemID && item.Value.PyxBreakLv.Value == 0)
                {
                    deletList.Add((uint)item.Value.InstanceId);
                    if (deletList.Count >= refData.samePyxCost)
                    {
                        break;
                    }
                }
            }
        }
        // Both the material count and the duplicate count must be met. For example, samePyxCost 2
        // with only one matching entry returns false.
        if (refData.costNum > Singleton<ItemManager>.Instance.GetItemNum(refData.costId))
        {
            return false;
        }

        if (refData.samePyxCost > deletList.Count)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获取装备战力
    /// </summary>
    /// <param name="_heroID"></param>
    /// <returns></returns>
    public float GetEquipCombatPower(int _heroID)
    {
        float combatPower = 0f;
        // Power depends on the equipment slot. Any slot outside 0–5 contributes nothing and
        // returns 0.
        switch (refEquipData.Slot)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                for (int i = 0; i < refEquipData.BaseAttributeType.Count; i++)
                {
                    // Base attributes scale with enchant, refine, star level, star phase and the
                    // number of unlocked glyph slots counted in the constructor.
                    combatPower += this.GetPropertiesCombatPowerFix(refEquipData.BaseAttributeType[i], refEquipData.GetBasePropertyValue(i, EnchantLvl.Value, RefineLv.Value, StarLv.Value, StarPhase.Value, UnlockSlotLevel));
                }
                for(int i = 0; i < equipRandAttrList.Count; ++i)
                {
                    // Each random attribute id is mapped to a property type before conversion.
                    combatPower += this.GetPropertiesCombatPowerFix(refEquipData.GetRandomPropertyName(equipRandAttrList[i]._id), equipRandAttrList[i]._value);
                }
                // The refine bonus comes from the table row for the current refine level, so
                // refine level 0 adds nothing.
                if (RefineLv.Value > 0)
                {
                    RefEqurefine curlevel = RefEqurefine.GetRefData(Item.UniformRefdata.Quality, refEquipData.Slot, RefineLv.Value);
                    combatPower += GetPropertiesCombatPowerFix(curlevel.specialAttributeType, curlevel.specialAttributeValue);
                }
                break;
            //碎片类按照对应处理
            case 4:
            case 5:
                for (int i = 0; i < refEquipData.BaseAttributeType.Count; i++)
                {
                    // Fragment base attributes depend only on enchant level and break level.
                    combatPower += this.GetPropertiesCombatPowerFix(refEquipData.BaseAttributeType[i], refEquipData.GetPyxBasePropertyValue(i, EnchantLvl.Value, PyxBreakLv.Value));
                }
                //碎片突破>0，品质大于等于4的碎片才有特殊属性
                if (PyxBreakLv.Value > 0 && Item.UniformRefdata.Quality>=4)
                {
                    RefPyxBreak refbreak = RefPyxBreak.GetRefData(Item.UniformRefdata.Quality, PyxBreakLv.Value);
                    for (int i = 0; i < refEquipData.SpecialAttributeType.Count; i++)
                    {
                        if (refbreak.id != 0)
                        {
                            //碎片特殊属性=碎片突破表 特殊属性加成的攻击力（refbreak.coefficient*英雄物理或魔法攻击力）
                            float v;
                            // The coefficient is scaled by 0.0001. A coefficient of 1500 against a
                            // hero basic value of 2000 gives 0.15 × 2000 = 300. Break rows with id
                            // 0 add nothing.
                            v = 0.0001f * refbreak.coefficient * HeroModule.BizHero.GetBasicProperty(_heroID, refEquipData.SpecialAttributeType[i]);
                            combatPower += GetPropertiesCombatPowerFix(refEquipData.SpecialAttributeType[i], v);
                        }
                    }
                }
                break;
        }
        return combatPower;
    }



    /// <summary>
    /// 转换属性战斗力
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_propertiesValue"></param>
    /// <returns></returns>
    private float GetPropertiesCombatPowerFix(ActorPropertyType _type, float _propertiesValue)
    {
        // Returns 0 for a property type missing from the table. Percent types and all other flat
        // types are multiplied with their fraction kept. The five listed flat types are truncated
        // to int first: 123.9 with valueFix 2 gives 246, not 247.8.
        float combatPower = 0.0f;
        RefProperties refPro = RefProperties.GetRefData((int)_type);
        if (refPro != null)
        {
            if (refPro.ifPer)//百分比属性直接加
            {
                combatPower = _propertiesValue * refPro.valueFix;
            }
            else
            {
                if (_type == ActorPropertyType.PhysAtk || _type == ActorPropertyType.MagicAtk || _type == ActorPropertyType.MaxHp
                || _type == ActorPropertyType.MagicDef || _type == ActorPropertyType.PhysDef) //物理、魔法、生命、魔抗、物防
                {
                    combatPower = (int)_propertiesValue * refPro.valueFix;
                }
                else
                {
                    combatPower = _propertiesValue * refPro.valueFix;
                }
            }
        }
        return combatPower;
    }

    /// <summary>
    /// Adds CostExp for each level from EnchantLvl up to _level - 1, subtracting the exp already
    /// held from the first level only. For example, EnchantLvl 3, PyxExp 40, costs 100 and 150, and
    /// _level 5 give 60 + 150 = 210. If _level is at or below EnchantLvl, the result is 0.
    /// </summary>
    public int GetPyxUpNeedExp(int _level)
    {
        int needExp = 0;
        for (int i = EnchantLvl.Value; i <= _level - 1; i++)
        {
            if (i == EnchantLvl.Value)
            {
                needExp += RefPyxUp.GetRefData(Item.UniformRefdata.Quality, i).CostExp - PyxExp.Value;
            }
            else
            {
                needExp += RefPyxUp.GetRefData(Item.UniformRefdata.Quality, i).CostExp;
            }
        }
        return needExp;
    }
}


/// <summary>
/// Carries which hero-info function tab a window was opened with, plus a tab record shared by every
/// instance.
/// </summary>
public class HeroInfoWinBiz : CatBizBase
{
    public enum FunctionType
    {
        None = 0,
        HeroDetail,
        HeroEquip,
        HeroSkill,
        HeroRune,
        UniqueEquip,
        HeroBreak,
        HeroTrain,
        StarSoul,
    }
    /// <summary>
    /// Static, so one value is shared by every instance. The most recent constructor call or
    /// RecordFunctionType call wins.
    /// </summary>
    private static FunctionType functionTypeRecord;
    private HeroInfoWinBiz.FunctionType type;

    /// <summary>
    /// Sets both the instance tab and the shared record. Creating another instance replaces the
    /// record seen by all others.
    /// </summary>
    public HeroInfoWinBiz(FunctionType _type = FunctionType.None)
    {
        Type = _type;
        typeRecord = Type;
    }

    public static FunctionType typeRecord
    {
        get
        {
            return functionTypeRecord;
        }
        private set
        {
            functionTypeRecord = value;
        }
    }

    public FunctionType Type
    {
        get
        {
            return type;
        }
        private set
        {
            type = value;
        }
    }

    /// <summary>
    /// Updates only the shared static record; this instance's Type stays unchanged.
    /// </summary>
    public void RecordFunctionType(FunctionType _type)
    {
        typeRecord = _type;
    }
}
 /// <summary>
 /// As a struct with default values, all six levels start at 0 until Reset sets them to 1. Calling
 /// Reset on a copy leaves the original unchanged.
 /// </summary>
 public struct SkillTrainData
    {
        public int specialLevel;
        public int mobaLevel01;
        public int mobaLevel02;
        public int rageLevel01;
        public int rageLevel02;
        public int rageLevel03;

        public void Reset()
        {
            specialLevel = 1;
            mobaLevel01 = 1;
            mobaLevel02 = 1;
            rageLevel01 = 1;
            rageLevel02 = 1;
            rageLevel03 = 1;
        }
    }

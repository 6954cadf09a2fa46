/*
 * Computes one hero's stats, identified by hero_id, and writes them into shared dictionaries on
 * DataHero: basicProperties and _properties, the formation tables heroArrayProperties and
 * heroArrayLinkProperties, and the internalProperties, runeProperties and ugcProperties
 * accumulators. Formation bonuses come from the HeroArrayModel that the PersistentMgr singleton
 * supplies. UGC card and card-group bonuses come from UGCCultivateModel counts and reference
 * tables, and all of them go through CalculateUGCCardProperties. Star-soul percentages, the
 * inactive-hero defaults and combat power all read values already held in basicProperties or
 * _properties. They therefore depend on those dictionaries having been filled before the call.
 * Combat power turns _properties into one integer through RefProperties weights and writes it to
 * __fight_power.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 英雄数据结构
/// </summary>
public partial class HeroModule
{
    private partial class DataHero
    {
        #region 英雄相关

        /// <summary>
        /// 友方阵型属性改变,如果后期属性变多,需要开辟一个专门处理属性改变的单例
        /// 属性改变的时候在这里就不用计算一遍了
        /// </summary>
        /// <param name="_objs"></param>
        private void OnArrayViceArrayAttributeChange(params object[] _objs)
        {
            // The first argument is the id of the hero whose stats changed. It must be a boxed
            // int, or the cast throws InvalidCastException.
            var ownerHeroId = (int) _objs[0];
            // A change to this hero's own stats is not treated as a change to a formation member,
            // so this handler reacts only to other heroes.
            if (hero_id == ownerHeroId)
            {
                return;
            }
            // Only a hero that is main in some formation receives vice-slot bonuses, so every
            // other hero has nothing to recompute.
            var _model = Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>();
            if (!_model.IsMainHero(hero_id))
            {
                return;
            }
            // GetAllArray returns the keys that TryGetHeroArray resolves. Keys that fail to
            // resolve are skipped.
            var heroArrays = _model.GetAllArray();
            for (int i = 0; i < heroArrays.Count; i++)
            {
                HeroArray heroArray;
                if (_model.TryGetHeroArray(heroArrays[i], out heroArray))
                {
                    int _pos;
                    // When the changed hero sits in a vice slot of a formation, a full
                    // recalculation runs. It runs once for each formation where this is true, so a
                    // hero in two formations triggers two recalculations.
                    if (heroArray.TryGetViceSlotByHero(ownerHeroId, out _pos))
                    {
                        CalculateProperties(false);
                    }
                }
            }
        }

        /// <summary>
        /// 计算英雄阵型加成
        /// </summary>
        public void CalculateHeroArrayAttribute()
        {
            // The keys are copied into a reused list before any value is zeroed. Assigning through
            // the indexer while enumerating Keys would invalidate that enumerator.
            heroArrayProertyKeys.Clear();
            heroArrayProertyKeys.AddRange(heroArrayProperties.Keys);
            // Entries are reset to 0 instead of removed, so every key added earlier stays present
            // with a zero value.
            for (int i = 0; i < heroArrayProertyKeys.Count; i++)
            {
                var _propertyKey = heroArrayProertyKeys[i];
                heroArrayProperties[_propertyKey] = 0;
            }
            var _model = Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>();
            var _heroArrays = _model.GetAllArray();
            // This instance is replaced by the out argument of TryGetHeroArray on each pass.
            var _heroArray = new HeroArray();
            for (int i = 0; i < _heroArrays.Count; i++)
            {
                _model.TryGetHeroArray(_heroArrays[i], out _heroArray);
                // Only formations whose main hero is this hero add anything to it.
                if (_heroArray.main == hero_id)
                {
                    var _slots = _heroArray.GetSlots();
                    for (int j = 0; j < _slots.Count; j++)
                    {
                        var _slot = _slots[j];
                        int _slotLevel;
                        // The scale stays 0 when the slot has no level, so a vice hero in an
                        // unlevelled slot contributes nothing.
                        var _additionScale = 0f;
                        var _refHeroArray = new RefHeroArray();
                        if (_heroArray.TryGetSlotLevel(_slot, out _slotLevel))
                        {
                            // The bonus row is looked up by the formation's slot field, the slot
                            // id and the slot level.
                            _refHeroArray = RefHeroArray.GetRefData(_heroArray.slot, _slot, _slotLevel);
                            // attTransform is a percentage. For example, 15 gives a scale of 0.15,
                            // so a vice hero with 2000 MaxHp contributes 300.
                            _additionScale = _refHeroArray.attTransform*0.01f;
                        }

                        int _viceHeroId;
                        var _addValue = 0;
                        // A vice id of 0 or less counts as an empty slot and is skipped.
                        if (_heroArray.TryGetVice(_slot, out _viceHeroId) && _viceHeroId > 0)
                        {
                            // The cast to int truncates. For example, 1999 × 0.15 = 299.85 becomes
                            // 299.
                            _addValue = (int) (HeroModule.BizHero.GetProperty(_viceHeroId, ActorPropertyType.MaxHp) *
                                               _additionScale);
                            // The same five stats (MaxHp, PhysAtk, PhysDef, MagicAtk, MagicDef)
                            // are read from the vice hero and passed on for every occupied slot.
                            AddHeroArrayProperties(ActorPropertyType.MaxHp, _addValue);

                            _addValue = (int) (HeroModule.BizHero.GetProperty(_viceHeroId, ActorPropertyType.PhysAtk) *
                                               _additionScale);
                            AddHeroArrayProperties(ActorPropertyType.PhysAtk, _addValue);

                            _addValue = (int) (HeroModule.BizHero.GetProperty(_viceHeroId, ActorPropertyType.PhysDef) *
                                               _additionScale);
                            AddHeroArrayProperties(ActorPropertyType.PhysDef, _addValue);

                            _addValue = (int) (HeroModule.BizHero.GetProperty(_viceHeroId, ActorPropertyType.MagicAtk) *
                                               _additionScale);
                            AddHeroArrayProperties(ActorPropertyType.MagicAtk, _addValue);

                            _addValue = (int) (HeroModule.BizHero.GetProperty(_viceHeroId, ActorPropertyType.MagicDef) *
                                               _additionScale);
                            AddHeroArrayProperties(ActorPropertyType.MagicDef, _addValue);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 计算英雄阵型升阶联动加成
        /// </summary>
        public void CalculateHeroArrayLinkAttribute()
        {
            // Unlike the formation bonus, link bonuses are cleared outright. A hero that fails the
            // check below ends with no entries at all.
            heroArrayLinkProperties.Clear();
            var _model = Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>();
            if (!_model.IsMainHero(hero_id))
            {
                return;
            }
            // The list of reached condition ids is not filtered by hero_id. Each id selects a
            // RefHeroArrayResTrain row, and that row's attType/attValue pair is added.
            var attlist = _model.CountReachedSlotLevelCondition();
            for (int i = 0; i < attlist.Count; i++)
            {
                int _id = attlist[i];
                RefHeroArrayResTrain _refArrayRes = RefHeroArrayResTrain.GetRefData(_id);
                AddHeroArrayLinkProperties(_refArrayRes.attType, _refArrayRes.attValue);
            }
        }


        /// <summary>
        /// 计算未激活英雄属性
        /// </summary>
        public void CalculateHeroInactiveAttribute()
        {
            // Only a hero that is not yet activated gets its stats rebuilt from reference data
            // here.
            if (Actived.Value)
            {
                return;
            }
            var dataActor = RefActor.GetRefData(hero_id); 
            // The star-level row is chosen by hero_id, by the hero's starLv divided by 10, and by
            // 0.
            var refStarLevel = RefStarLevel.GetRefData(hero_id, RefHeroStar.GetRefData(hero_id).starLv / 10, 0);
            // The four primary stats are scaled by MainGrowthFix and rounded up. For example, 101
            // × 1.05 = 106.05 becomes 107.
            float strength = Mathf.CeilToInt(dataActor.Strength*(refStarLevel.MainGrowthFix));
            // Each stat is written with the same value to both basicProperties and _properties,
            // overwriting any earlier value.
            basicProperties[ActorPropertyType.Strength] = strength;
            _properties[ActorPropertyType.Strength] = strength;
            float dexterity = Mathf.CeilToInt(dataActor.Dexterity*(refStarLevel.MainGrowthFix));
            basicProperties[ActorPropertyType.Dexterity] = dexterity;
            _properties[ActorPropertyType.Dexterity] = dexterity;
            float intelligence = Mathf.CeilToInt(dataActor.Intelligence*(refStarLevel.MainGrowthFix));
            basicProperties[ActorPropertyType.Intelligence] = intelligence;
            _properties[ActorPropertyType.Intelligence] = intelligence;
            float constitution = Mathf.CeilToInt(dataActor.Constitution*(refStarLevel.MainGrowthFix));
            basicProperties[ActorPropertyType.Constitution] = constitution;
            _properties[ActorPropertyType.Constitution] = constitution;

            // MaxHp, the attacks and the defences each use their own phase multiplier from the
            // star-level row and are also rounded up.
            float maxHp =Mathf.CeilToInt(dataActor.MaxHP*(refStarLevel.PhaseToHpFix));
            basicProperties[ActorPropertyType.MaxHp] = maxHp;
            _properties[ActorPropertyType.MaxHp] = maxHp;
            float physAtk = Mathf.CeilToInt(dataActor.PhysAtk* (refStarLevel.PhaseToPaFix));
            basicProperties[ActorPropertyType.PhysAtk] = physAtk;
            _properties[ActorPropertyType.PhysAtk] = physAtk;

            float magicAtk = Mathf.CeilToInt(dataActor.MagicAtk* (refStarLevel.PhaseToMaFix));
            basicProperties[ActorPropertyType.MagicAtk] = magicAtk;
            _properties[ActorPropertyType.MagicAtk] = magicAtk;

            float physDef = Mathf.CeilToInt(dataActor.PhysDef * (refStarLevel.PhaseToDfFix));
            basicProperties[ActorPropertyType.PhysDef] = physDef;
            _properties[ActorPropertyType.PhysDef] = physDef;

            float magicDef = Mathf.CeilToInt(dataActor.MagicDef*(refStarLevel.PhaseToMfFix));
            basicProperties[ActorPropertyType.MagicDef] = magicDef;
            _properties[ActorPropertyType.MagicDef] = magicDef;

            // The raw run speed is scaled down by 10000, so 50000 becomes 5.
            float movementSpeed = dataActor.RunSpeed_f/10000;
            basicProperties[ActorPropertyType.MovementSpeed] = movementSpeed;
            _properties[ActorPropertyType.MovementSpeed] = movementSpeed;

            // MaxSuperArmor takes its value from the same SuperArmor field that SuperArmor itself
            // uses further down.
            float maxSuperArmor = dataActor.SuperArmor;
            basicProperties[ActorPropertyType.MaxSuperArmor] = maxSuperArmor;
            _properties[ActorPropertyType.MaxSuperArmor] = maxSuperArmor;


            // This stat and the rest that follow are copied from the actor row with no star
            // scaling or rounding.
            float crit = dataActor.Crit;
            basicProperties[ActorPropertyType.Crit] = crit;
            _properties[ActorPropertyType.Crit] = crit;


            float critDmg = dataActor.CritDmg;
            basicProperties[ActorPropertyType.CritDmg] = critDmg;
            _properties[ActorPropertyType.CritDmg] = critDmg;

            float physDefIgnore = dataActor.PhysDefIgnore;
            basicProperties[ActorPropertyType.PhysDefIgnore] = physDefIgnore;
            _properties[ActorPropertyType.PhysDefIgnore] = physDefIgnore;

            float magicDefIgnore = dataActor.MagicDefIgnore;
            basicProperties[ActorPropertyType.MagicDefIgnore] = magicDefIgnore;
            _properties[ActorPropertyType.MagicDefIgnore] = magicDefIgnore;

            float atkSpeedBounus = dataActor.AtkSpeedBounus;
            basicProperties[ActorPropertyType.AtkSpeedBounus] = atkSpeedBounus;
            _properties[ActorPropertyType.AtkSpeedBounus] = atkSpeedBounus;

            float movementSpeedBounus = dataActor.MovementSpeedBounus;
            basicProperties[ActorPropertyType.MovementSpeedBounus] = movementSpeedBounus;
            _properties[ActorPropertyType.MovementSpeedBounus] = movementSpeedBounus;

            float coolDown = dataActor.CoolDown;
            basicProperties[ActorPropertyType.CoolDown] = coolDown;
            _properties[ActorPropertyType.CoolDown] = coolDown;

            float normalAtkDmgBounus = dataActor.NormalAtkDmgBounus;
            basicProperties[ActorPropertyType.NormalAtkDmgBounus] = normalAtkDmgBounus;
            _properties[ActorPropertyType.NormalAtkDmgBounus] = normalAtkDmgBounus;

            float skillDmgBounus = dataActor.SkillDmgBounus;
            basicProperties[ActorPropertyType.SkillDmgBounus] = skillDmgBounus;
            _properties[ActorPropertyType.SkillDmgBounus] = skillDmgBounus;

            float physDmgBounus = dataActor.PhysDmgBounus;
            basicProperties[ActorPropertyType.PhysDmgBounus] = physDmgBounus;
            _properties[ActorPropertyType.PhysDmgBounus] = physDmgBounus;

            float magicDmgBounus = dataActor.MagicDmgBounus;
            basicProperties[ActorPropertyType.MagicDmgBounus] = magicDmgBounus;
            _properties[ActorPropertyType.MagicDmgBounus] = magicDmgBounus;

            float superArmorDmgBounus = dataActor.SuperArmorDmgBounus;
            basicProperties[ActorPropertyType.SuperArmorDmgBounus] = superArmorDmgBounus;
            _properties[ActorPropertyType.SuperArmorDmgBounus] = superArmorDmgBounus;

            float teamSkillEnergeBounus = dataActor.TeamSkillEnergeBounus;
            basicProperties[ActorPropertyType.TeamSkillEnergeBounus] = teamSkillEnergeBounus;
            _properties[ActorPropertyType.TeamSkillEnergeBounus] = teamSkillEnergeBounus;

            float normalAtkLeech = dataActor.NormalAtkLeech;
            basicProperties[ActorPropertyType.NormalAtkLeech] = normalAtkLeech;
            _properties[ActorPropertyType.NormalAtkLeech] = normalAtkLeech;

            float skillLeech = dataActor.SkillLeech;
            basicProperties[ActorPropertyType.SkillLeech] = skillLeech;
            _properties[ActorPropertyType.SkillLeech] = skillLeech;


            float critResist = dataActor.CritResist;
            basicProperties[ActorPropertyType.CritResist] = critResist;
            _properties[ActorPropertyType.CritResist] = critResist;

            float critDmgResist = dataActor.CritDmgResist;
            basicProperties[ActorPropertyType.CritDmgResist] = critDmgResist;
            _properties[ActorPropertyType.CritDmgResist] = critDmgResist;

            float hpRegen = dataActor.HPRegen;
            basicProperties[ActorPropertyType.HPRegen] = hpRegen;
            _properties[ActorPropertyType.HPRegen] = hpRegen;

            float cureBounus = dataActor.CureBounus;
            basicProperties[ActorPropertyType.CureBounus] = cureBounus;
            _properties[ActorPropertyType.CureBounus] = cureBounus;
            float cureFix = dataActor.CureFix;
            basicProperties[ActorPropertyType.CureFix] = cureFix;
            _properties[ActorPropertyType.CureFix] = cureFix;


            float dmgRefelect = dataActor.DmgRefelect;
            basicProperties[ActorPropertyType.DmgRefelect] = dmgRefelect;
            _properties[ActorPropertyType.DmgRefelect] = dmgRefelect;

            float normalAtkDmgReduction = dataActor.NormalAtkDmgReduction;
            basicProperties[ActorPropertyType.NormalAtkDmgReduction] = normalAtkDmgReduction;
            _properties[ActorPropertyType.NormalAtkDmgReduction] = normalAtkDmgReduction;

            float skillDmgReduction = dataActor.SkillDmgReduction;
            basicProperties[ActorPropertyType.SkillDmgReduction] = skillDmgReduction;
            _properties[ActorPropertyType.SkillDmgReduction] = skillDmgReduction;

            float physDmgReduction = dataActor.PhysDmgReduction;
            basicProperties[ActorPropertyType.PhysDmgReduction] = physDmgReduction;
            _properties[ActorPropertyType.PhysDmgReduction] = physDmgReduction;

            float magicDmgReduction = dataActor.MagicDmgReduction;
            basicProperties[ActorPropertyType.MagicDmgReduction] = magicDmgReduction;
            _properties[ActorPropertyType.MagicDmgReduction] = magicDmgReduction;

            float superArmorDmgReduction = dataActor.SuperArmorDmgReduction;
            basicProperties[ActorPropertyType.SuperArmorDmgReduction] = superArmorDmgReduction;
            _properties[ActorPropertyType.SuperArmorDmgReduction] = superArmorDmgReduction;

            float superArmor = dataActor.SuperArmor;
            basicProperties[ActorPropertyType.SuperArmor] = superArmor;
            _properties[ActorPropertyType.SuperArmor] = superArmor;

            float angerBounus = dataActor.AngerBounus;
            basicProperties[ActorPropertyType.AngerBounus] = angerBounus;
            _properties[ActorPropertyType.AngerBounus] = angerBounus;

            float poisonReduce = dataActor.poisonReduce;
            basicProperties[ActorPropertyType.PoisonReduce] = poisonReduce;
            _properties[ActorPropertyType.PoisonReduce] = poisonReduce;

            float burnReduce = dataActor.burnReduce;
            basicProperties[ActorPropertyType.BurnReduce] = burnReduce;
            _properties[ActorPropertyType.BurnReduce] = burnReduce;

            float bleedReduce = dataActor.bleedReduce;
            basicProperties[ActorPropertyType.BleedReduce] = bleedReduce;
            _properties[ActorPropertyType.BleedReduce] = bleedReduce;

            float plagueReduce = dataActor.plagueReduce;
            basicProperties[ActorPropertyType.PlagueReduce] = plagueReduce;
            _properties[ActorPropertyType.PlagueReduce] = plagueReduce;

            // Hp starts equal to MaxHp, so an inactive hero shows full health. This line must stay
            // after MaxHp is assigned.
            _properties[ActorPropertyType.Hp] = _properties[ActorPropertyType.MaxHp];
        }

        /// <summary>
        /// 计算UGC卡牌属性加成
        /// </summary>
        /// <param name="_monster"></param>
        public void CalculateUGCCardAttribute(UGCMonster _monster)
        {
            var _model = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            // The card row is looked up by the monster's id and level. Its five flat additions go
            // through the UGC card accumulator.
            var _refUgcCard = RefMosterCard.GetRefData(_monster.id, _monster.level);
            CalculateUGCCardProperties(ActorPropertyType.MaxHp, _refUgcCard.MaxHPAdd);
            CalculateUGCCardProperties(ActorPropertyType.PhysAtk, _refUgcCard.PhysAtkAdd);
            CalculateUGCCardProperties(ActorPropertyType.PhysDef, _refUgcCard.PhysDefAdd);
            CalculateUGCCardProperties(ActorPropertyType.MagicAtk, _refUgcCard.MagicAtkAdd);
            CalculateUGCCardProperties(ActorPropertyType.MagicDef, _refUgcCard.MagicDefAdd);
        }

        /// <summary>
        /// 计算UGC卡牌属性加成
        /// </summary>
        /// <param name="_tile"></param>
        public void CalculateUGCCardAttribute(UGCTile _tile)
        {
            var _model = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            // The tile variant reads the same five additions from RefUGCTrap, looked up by the
            // tile's id and level.
            var _refUgcCard = RefUGCTrap.GetRefData(_tile.id, _tile.level);
            CalculateUGCCardProperties(ActorPropertyType.MaxHp, _refUgcCard.MaxHPAdd);
            CalculateUGCCardProperties(ActorPropertyType.PhysAtk, _refUgcCard.PhysAtkAdd);
            CalculateUGCCardProperties(ActorPropertyType.PhysDef, _refUgcCard.PhysDefAdd);
            CalculateUGCCardProperties(ActorPropertyType.MagicAtk, _refUgcCard.MagicAtkAdd);
            CalculateUGCCardProperties(ActorPropertyType.MagicDef, _refUgcCard.MagicDefAdd);
        }

        /// <summary>
        /// 计算UGC卡组属性加成
        /// </summary>
        public void CalculateUGCCardCollectionAttribute()
        {
            var _model = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            int _conditionCnt = 0;

            // For each of the seven card-group types, the collected count selects the highest
            // reached tier. A null result means no tier is reached and nothing is added.
            _conditionCnt = _model.GetCardCollectCondition(UGCCardGroupType.Card_Collect);
            var refAttribute = RefUgcCardGroupAttribute.GetReachedCondition(UGCCardGroupType.Card_Collect,
                _conditionCnt);
            if (refAttribute != null)
            {
                // AttrList and ValueList are paired by index, so ValueList must hold at least as
                // many entries as AttrList.
                for (int j = 0; j < refAttribute.AttrList.Count; j++)
                {
                    CalculateUGCCardProperties(refAttribute.AttrList[j], refAttribute.ValueList[j]);
                }
            }

            _conditionCnt = _model.GetCardCollectCondition(UGCCardGroupType.Card_Fly);
            // This repeats the same lookup-and-add step for the flying group. The blocks below
            // repeat it for the other group types.
            refAttribute = RefUgcCardGroupAttribute.GetReachedCondition(UGCCardGroupType.Card_Fly, _conditionCnt);
            if (refAttribute != null)
            {
                for (int j = 0; j < refAttribute.AttrList.Count; j++)
                {
                    CalculateUGCCardProperties(refAttribute.AttrList[j], refAttribute.ValueList[j]);
                }
            }

            _conditionCnt = _model.GetCardCollectCondition(UGCCardGroupType.Card_Melee);
            refAttribute = RefUgcCardGroupAttribute.GetReachedCondition(UGCCardGroupType.Card_Melee, _conditionCnt);
            if (refAttribute != null)
            {
                for (int j = 0; j < refAttribute.AttrList.Count; j++)
                {
                    CalculateUGCCardProperties(refAttribute.AttrList[j], refAttribute.ValueList[j]);
                }
            }

            _conditionCnt = _model.GetCardCollectCondition(UGCCardGroupType.Card_Ranged);
            refAttribute = RefUgcCardGroupAttribute.GetReachedCondition(UGCCardGroupType.Card_Ranged, _conditionCnt);
            if (refAttribute != null)
            {
                for (int j = 0; j < refAttribute.AttrList.Count; j++)
                {
                    CalculateUGCCardProperties(refAttribute.AttrList[j], refAttribute.ValueList[j]);
                }
            }

            _conditionCnt = _model.GetCardCollectCondition(UGCCardGroupType.Card_Siege);
            refAttribute = RefUgcCardGroupAttribute.GetReachedCondition(UGCCardGroupType.Card_Siege, _conditionCnt);
            if (refAttribute != null)
            {
                for (int j = 0; j < refAttribute.AttrList.Count; j++)
                {
                    CalculateUGCCardProperties(refAttribute.AttrList[j], refAttribute.ValueList[j]);
                }
            }

            _conditionCnt = _model.GetCardCollectCondition(UGCCardGroupType.Card_Trap);
            refAttribute = RefUgcCardGroupAttribute.GetReachedCondition(UGCCardGroupType.Card_Trap, _conditionCnt);
            if (refAttribute != null)
            {
                for (int j = 0; j < refAttribute.AttrList.Count; j++)
                {
                    CalculateUGCCardProperties(refAttribute.AttrList[j], refAttribute.ValueList[j]);
                }
            }

            _conditionCnt = _model.GetCardCollectCondition(UGCCardGroupType.Card_Turret);
            refAttribute = RefUgcCardGroupAttribute.GetReachedCondition(UGCCardGroupType.Card_Turret, _conditionCnt);
            if (refAttribute != null)
            {
                for (int j = 0; j < refAttribute.AttrList.Count; j++)
                {
                    CalculateUGCCardProperties(refAttribute.AttrList[j], refAttribute.ValueList[j]);
                }
            }
        }

        /// <summary>
        /// 计算星魂两件套属性
        /// 1.基础值计算
        /// 2.基础值计算后的万分比加成
        /// </summary>
        /// <param name="_suitId"></param>
        private void CalculateStarSoulTwoSuitProperties(int _suitId)
        {
            // A row with Id 0 is treated as a missing suit and adds nothing.
            var _dataSuit = RefStarSoulSkill.GetRefData(_suitId);
            if (_dataSuit.Id == 0)
            {
                return;
            }
            // TwoSuitsType and TwoSuitsValue are paired by index.
            for (var i = 0; i < _dataSuit.TwoSuitsType.Count; i++)
            {
                var _type = _dataSuit.TwoSuitsType[i];
                var _value = _dataSuit.TwoSuitsValue[i];
                // Types that come after MovementSpeed in the enum are applied as their own
                // entries. Types at or before it are read as ten-thousandths of the base value.
                if ((int) _type > (int) ActorPropertyType.MovementSpeed)
                {
                    // The five percentage types are stored under their own type and also converted
                    // into a flat bonus on the matching base stat.
                    if (_type == ActorPropertyType.HpMaxPer || _type == ActorPropertyType.PhyAtkPer ||
                        _type == ActorPropertyType.MagAtkPer || _type == ActorPropertyType.PhyDefPer ||
                        _type == ActorPropertyType.MagDefPer)
                    {
                        CalculateStarSoulProperties(_type, _value, true);
                        switch (_type)
                        {
                            case ActorPropertyType.HpMaxPer:
                                // For example, HpMaxPer 1000 with a base MaxHp of 8000 adds 1000 ×
                                // 0.0001 × 8000 = 800 MaxHp. basicProperties must already contain
                                // MaxHp, or the indexer throws.
                                CalculateStarSoulProperties(ActorPropertyType.MaxHp,
                                    _value*0.0001f*basicProperties[ActorPropertyType.MaxHp], true);
                                break;
                            case ActorPropertyType.PhyAtkPer:
                                CalculateStarSoulProperties(ActorPropertyType.PhysAtk,
                                    _value*0.0001f*basicProperties[ActorPropertyType.PhysAtk], true);
                                break;
                            case ActorPropertyType.MagAtkPer:
                                CalculateStarSoulProperties(ActorPropertyType.MagicAtk,
                                    _value*0.0001f*basicProperties[ActorPropertyType.MagicAtk], true);
                                break;
                            case ActorPropertyType.PhyDefPer:
                                CalculateStarSoulProperties(ActorPropertyType.PhysDef,
                                    _value*0.0001f*basicProperties[ActorPropertyType.PhysDef], true);
                                break;
                            case ActorPropertyType.MagDefPer:
                                CalculateStarSoulProperties(ActorPropertyType.MagicDef,
                                    _value*0.0001f*basicProperties[ActorPropertyType.MagicDef], true);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Any other type above MovementSpeed is added with its raw value.
                        CalculateStarSoulProperties(_type, _value, true);
                    }
                }
                else
                {
                    // A base type missing from basicProperties is skipped, because its bonus would
                    // scale a value that does not exist.
                    if (basicProperties.ContainsKey(_type))
                    {
                        // For example, a value of 500 on PhysAtk with a base of 2000 adds 100.
                        CalculateStarSoulProperties(_type, _value*0.0001f*basicProperties[_type], true);
                    }
                }
            }
        }

        #endregion

        #region Power/Nuclear

        /// <summary>
        /// 计算战力
        /// </summary>
        private void CalculateHeroCombatPower()
        {
            // The actor row supplies only the StaggerResist flag used below.
            var refActor = RefActor.GetRefData(hero_id);
            float _physAtkPower = 0;
            float _defPower = 0;
            int _hpPower = 0;
            // All six flags come from the same StaggerResist field. Reference rows 48 to 53 are
            // therefore added together or not at all.
            var _strResitPer = refActor.StaggerResist ? 1 : 0;
            var _dexResitPer = refActor.StaggerResist ? 1 : 0;
            var _intResitPer = refActor.StaggerResist ? 1 : 0;
            var _conResitPer = refActor.StaggerResist ? 1 : 0;
            var _staResitPer = refActor.StaggerResist ? 1 : 0;
            var _movResitPer = refActor.StaggerResist ? 1 : 0;
            // Each skill's level above 1 is multiplied by its powPer, from RefHeroSkillPower rows
            // 1 to 6, with row 6 used for specialLevel. Level 1 adds nothing. For example,
            // mobaLevel01 = 3 with powPer 0.02 gives 0.04.
            var _skillLevelCal = (skillTrainData.mobaLevel01 - 1)*RefHeroSkillPower.GetRefData(1).powPer +
                                 (skillTrainData.mobaLevel02 - 1)*RefHeroSkillPower.GetRefData(2).powPer +
                                 (skillTrainData.specialLevel - 1)*RefHeroSkillPower.GetRefData(6).powPer +
                                 (skillTrainData.rageLevel01 - 1)*RefHeroSkillPower.GetRefData(3).powPer +
                                 (skillTrainData.rageLevel02 - 1)*RefHeroSkillPower.GetRefData(4).powPer +
                                 (skillTrainData.rageLevel03 - 1)*RefHeroSkillPower.GetRefData(5).powPer;
            // This uses the same level-above-1 weighting with the flat powAbs values. The result
            // is added as-is, not used as a multiplier.
            var _skillLevelAdd = (skillTrainData.mobaLevel01 - 1)*RefHeroSkillPower.GetRefData(1).powAbs +
                                 (skillTrainData.mobaLevel02 - 1)*RefHeroSkillPower.GetRefData(2).powAbs +
                                 (skillTrainData.specialLevel - 1)*RefHeroSkillPower.GetRefData(6).powAbs +
                                 (skillTrainData.rageLevel01 - 1)*RefHeroSkillPower.GetRefData(3).powAbs +
                                 (skillTrainData.rageLevel02 - 1)*RefHeroSkillPower.GetRefData(4).powAbs +
                                 (skillTrainData.rageLevel03 - 1)*RefHeroSkillPower.GetRefData(5).powAbs;
            // The offence sum weights each stat through RefProperties. For Crit, CritDmg and
            // AtkSpeedBounus, the given offset is subtracted from the stat before weighting.
            _physAtkPower = GetPropertiesCombatPowerFix(ActorPropertyType.PhysAtk) //单位
                            + GetPropertiesCombatPowerFix(ActorPropertyType.MagicAtk) //单位
                            + GetPropertiesCombatPowerFix(ActorPropertyType.Crit, 1000) //基础属性
                            + GetPropertiesCombatPowerFix(ActorPropertyType.CritDmg, 20000) //基础属性
                            + GetPropertiesCombatPowerFix(ActorPropertyType.PhysDmgBounus)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.MagicDmgBounus)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.NormalAtkDmgBounus)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.SkillDmgBounus)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.SuperArmorDmgBounus)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.PhysDefIgnore)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.MagicDefIgnore)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.CoolDown)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.AtkSpeedBounus, 3000)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.TeamSkillEnergeBounus)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.AngerBounus)
                            + GetPropertiesCombatPowerFix(ActorPropertyType.DmgRefelect)
                ;
            // The defence sum covers survivability stats, the six StaggerResist-gated rows, the
            // four damage-over-time reductions and MovementSpeedBounus.
            _defPower = GetPropertiesCombatPowerFix(ActorPropertyType.PhysDef) //单位
                        + GetPropertiesCombatPowerFix(ActorPropertyType.MagicDef) //单位
                        + GetPropertiesCombatPowerFix(ActorPropertyType.MaxHp) //单位
                        + GetPropertiesCombatPowerFix(ActorPropertyType.CureBounus)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.CureFix)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.NormalAtkLeech)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.SkillLeech)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.MaxSuperArmor)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.SuperArmorDmgReduction)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.CritDmgResist)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.CritResist)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.PhysDmgReduction)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.MagicDmgReduction)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.NormalAtkDmgReduction)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.SkillDmgReduction)
                        + _strResitPer*RefProperties.GetRefData(48).valueFix
                        + _dexResitPer*RefProperties.GetRefData(49).valueFix
                        + _intResitPer*RefProperties.GetRefData(50).valueFix
                        + _conResitPer*RefProperties.GetRefData(51).valueFix
                        + _staResitPer*RefProperties.GetRefData(52).valueFix
                        + _movResitPer*RefProperties.GetRefData(53).valueFix

                        + GetPropertiesCombatPowerFix(ActorPropertyType.PoisonReduce)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.BurnReduce)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.BleedReduce)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.PlagueReduce)
                        + GetPropertiesCombatPowerFix(ActorPropertyType.MovementSpeedBounus)
                ;
            // Only offence is scaled by the skill percentage; defence and the flat skill bonus are
            // added after. For example, 1000 × 1.04 + 800 + 50 = 1890. The sum is truncated to
            // int.
            _hpPower = (int) (_physAtkPower*(1 + _skillLevelCal) + _defPower + _skillLevelAdd);
            // Writing Value publishes the new combat power through __fight_power.
            __fight_power.Value = _hpPower;
        }

        /// <summary>
        /// 计算战力系数
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_propertiesValueFix"></param>
        /// <returns></returns>
        private float GetPropertiesCombatPowerFix(ActorPropertyType _type, float _propertiesValueFix = 0)
        {
            float _result = 0;
            // 对应属性减去系数等于属性真实值
            var _values = _properties[_type] - _propertiesValueFix;
            var _refProperty = RefProperties.GetRefData((int) _type);
            // A type with no RefProperties row contributes 0 to combat power.
            if (_refProperty != null)
            {
                // Ratio-style stats are weighted directly, keeping their fractional part.
                if (_refProperty.ifPer) //如果是多少比的那种,直接乘以百分比
                {
                    _result = _values*_refProperty.valueFix;
                }
                else //如果是绝对数值,攻防血属性取整计算
                {
                    // For the five flat base stats, the value is truncated toward zero before
                    // weighting. For example, 1234.9 is counted as 1234.
                    if (_type == ActorPropertyType.PhysAtk || _type == ActorPropertyType.MagicAtk ||
                        _type == ActorPropertyType.MaxHp ||
                        _type == ActorPropertyType.MagicDef || _type == ActorPropertyType.PhysDef)
                    {
                        _result = ((int) _values)*_refProperty.valueFix;
                    }
                    else
                    {
                        _result = _values*_refProperty.valueFix;
                    }
                }
            }
            return _result;
        }

        #endregion

        #region properties

        /// <summary>
        /// This only accumulates into ugcProperties, creating a missing type at 0 first. Repeated
        /// calls keep adding.
        /// </summary>
        private void CalculateUGCProperties(ActorPropertyType _type, float _value)
        {
            if (!ugcProperties.ContainsKey(_type))
            {
                ugcProperties.Add(_type, 0f);
            }
            ugcProperties[_type] += _value;
        }

        /// <summary>
        /// 根据type添加属性,不要乱用
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_value"></param>
        private void CalculateInternalProperties(ActorPropertyType _type, float _value)
        {
            // The same amount is added to the internal, base and current dictionaries, so base and
            // current stay in step for these stats. Missing types start at 0.
            if (!internalProperties.ContainsKey(_type))
            {
                internalProperties.Add(_type, 0f);
            }
            internalProperties[_type] += _value;
            if (!basicProperties.ContainsKey(_type))
            {
                basicProperties.Add(_type, 0f);
            }
            basicProperties[_type] += _value;
            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0f);
            }
            _properties[_type] += _value;
        }

        /// <summary>
        /// 符文属性专用计算
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_value"></param>
        private void CalculateRuneProperties(ActorPropertyType _type, float _value)
        {
            // Rune values are added to the rune, base and current dictionaries. They are also
            // added to ugcProperties through the call below.
            if (!runeProperties.ContainsKey(_type))
            {
                runeProperties.Add(_type, 0f);
            }
            runeProperties[_type] += _value;
            if (!basicProperties.ContainsKey(_type))
            {
                basicProperties.Add(_type, 0f);
            }
            basicProperties[_type] += _value;
            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0f);
            }
            _properties[_type] += _value;
            // This is why ugcProperties ends up holding rune contributions as well as UGC-only
            // ones.
            CalculateUGCProperties(_type, _value);
        }

        #endregion
    }
}

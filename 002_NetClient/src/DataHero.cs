/*
 * Rebuilds a hero's whole attribute set from reference tables and the hero's current progress. It
 * first sets every value in each per-source bucket dictionary to zero, working through a snapshot
 * list of keys. It then writes the table base values into both basicProperties and the total
 * _properties. Later sources turn table rows into (property type, value) pairs and pass them to
 * the matching Calculate*Properties helper, and a few of them add straight into _properties. Many
 * percentage steps read basicProperties, so the base block must run before them; the method ends
 * by copying MaxHp into Hp and sending HeroAttributeChange with the hero id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

public partial class HeroModule
{
    private partial class DataHero
    {
    
        /// <summary>
        /// 计算所有属性
        /// </summary>
        public void CalculateProperties(bool forceCalculate = false)
        {
            // 未激活的英雄不需要计算属性
            if (!this.Actived.Value && !forceCalculate)
            {
                // This return comes before the reset, so an inactive hero keeps whatever values
                // the buckets held after the last full run. Passing forceCalculate as true
                // computes an inactive hero anyway.
                return;
            }

			// rA is the hero's base stat row. Its raw values seed the base and UGC blocks, and its
			// StrConvert/DexConvert/IntConvert/ConConvert lists drive the conversion of primary
			// stats into other stats.
			RefActor rA = RefActor.GetRefData (hero_id);
            // Supplies the growth multipliers for the hero's current star level and phase.
            // MainGrowthFix scales the four primary stats, and the PhaseTo*Fix fields scale HP,
            // attack and defense.
            RefStarLevel starLevelData = RefStarLevel.GetRefData(hero_id, _starLevel.Value, _phase.Value);

            // Only its RuneID count is used below. It caps how many entries of _runeIds count
            // toward rune properties.
            RefRankInfo currRankData = RefRankInfo.GetRefData(hero_id, RankLevel.Value);

            // 清空所有属性值
            //
            // 基础属性
            basicKeys.Clear();
            // The keys are copied into a list before the zeroing loop because assigning through a
            // Dictionary indexer while enumerating its own Keys throws InvalidOperationException
            // in .NET. Values are zeroed rather than removed, so each key stays present and later
            // ContainsKey checks still see it.
            List<ActorPropertyType> BaseProcedKeys = basicProperties.Keys.ToList<ActorPropertyType>();
            basicKeys.AddRange (BaseProcedKeys);
            // Declared once and reused by both the rank loop and the equipped-rune loop further
            // down.
            RefRune rRune;
            for(int i = 0; i < basicKeys.Count; i++) {
                // Only values present from earlier runs are zeroed here. A property type first
                // seen during this run is added by whichever helper or assignment first writes it.
                basicProperties[basicKeys[i]] = 0f;
            }

            // ugc卡牌
            ugcKeys.Clear();
            List<ActorPropertyType> ugcProperesList = ugcProperties.Keys.ToList<ActorPropertyType>();
            ugcKeys.AddRange (ugcProperesList);
            for(int i = 0; i < ugcKeys.Count; i++) {
                ugcProperties[ugcKeys[i]] = 0f;
            }

            // 内部属性
            internalKeys.Clear();
            List<ActorPropertyType> internalProertyesList = internalProperties.Keys.ToList<ActorPropertyType>();
            internalKeys.AddRange (internalProertyesList);
            for(int i = 0; i < internalKeys.Count; i++) {
                internalProperties[internalKeys[i]] = 0f;
            }
            

            // 培养属性
            heroTrainKeys.Clear();
            List<ActorPropertyType> trainProertyesList = trainProperties.Keys.ToList<ActorPropertyType>();
            heroTrainKeys.AddRange (trainProertyesList);
            for (int i = 0; i < heroTrainKeys.Count; i++)
            {
                trainProperties[heroTrainKeys[i]] = 0f;
            }


            // 装备属性
            //
            keys_equip.Clear ();
			List<ActorPropertyType> keysEquipList =  _equip_properties.Keys.ToList<ActorPropertyType>();
			keys_equip.AddRange (keysEquipList);
            for (int i = 0; i < keys_equip.Count; i++) {
                _equip_properties [keys_equip [i]] = 0.0f;
            }

            // 情缘属性
            //
            keys_affinity.Clear ();
            List<ActorPropertyType> keysAffinityList = affinityProperties.Keys.ToList<ActorPropertyType>();
            keys_affinity.AddRange (keysAffinityList);
            for (int i = 0; i < keys_affinity.Count; i++) {
                affinityProperties [keys_affinity [i]] = 0.0f;
            }

            // 符文属性
            //
            keys_rune.Clear ();
            List<ActorPropertyType> keysRuneList = runeProperties.Keys.ToList<ActorPropertyType>();
            keys_rune.AddRange (keysRuneList);
            for (int i = 0; i < keys_rune.Count; i++) {
                runeProperties [keys_rune [i]] = 0.0f;
            }
            //符文升星属性
            keys_runeRank.Clear();
            List<ActorPropertyType> keysRuneRankList = runeRankProperties.Keys.ToList<ActorPropertyType>();
            keys_runeRank.AddRange (keysRuneRankList);
            for (int i = 0; i < keys_runeRank.Count; i++)
            {
                runeRankProperties[keys_runeRank[i]] = 0.0f;
            }
            //主城上阵卡牌
            buildingPropertyKeys.Clear();
            // Same zero-in-place pattern as the buckets above. The loop bound reads the
            // dictionary's Count, which equals the snapshot list length because no entries are
            // added in between.
            List<ActorPropertyType> buildingKeyList = building_properties.Keys.ToList<ActorPropertyType>();
            buildingPropertyKeys.AddRange(buildingKeyList);
            for (int i = 0; i < building_properties.Count; i++)
            {
                building_properties[buildingPropertyKeys[i]] = 0.0f;
            }
            //英雄突破属性
            heroBreakProertyKeys.Clear();
            List<ActorPropertyType> heroBreakKeyList = breakProperties.Keys.ToList<ActorPropertyType>();
            heroBreakProertyKeys.AddRange(heroBreakKeyList);
            for (int i = 0; i < heroBreakProertyKeys.Count; i++)
            {
                breakProperties[heroBreakProertyKeys[i]] = 0.0f;
            }
            //星魂属性
            starSoulProertyKeys.Clear();
            List<ActorPropertyType> starSoulKeyList = starSoulProperties.Keys.ToList<ActorPropertyType>();
            starSoulProertyKeys.AddRange(starSoulKeyList);
            for (int i = 0; i < starSoulProertyKeys.Count; i++)
            {
                starSoulProperties[starSoulProertyKeys[i]] = 0.0f;
            }

            // 正式开始计算属性
            //
            // 基础属性与最总属性
            _properties[ActorPropertyType.Strength] = basicProperties[ActorPropertyType.Strength] = (Mathf.CeilToInt(rA.Strength * starLevelData.MainGrowthFix));
            _properties[ActorPropertyType.Dexterity] = basicProperties[ActorPropertyType.Dexterity] = (Mathf.CeilToInt(rA.Dexterity * starLevelData.MainGrowthFix));
			_properties[ActorPropertyType.Intelligence] = basicProperties[ActorPropertyType.Intelligence] = (Mathf.CeilToInt(rA.Intelligence * starLevelData.MainGrowthFix));
			_properties[ActorPropertyType.Constitution] = basicProperties[ActorPropertyType.Constitution] = (Mathf.CeilToInt(rA.Constitution * starLevelData.MainGrowthFix));
			// HP and the four attack and defense values each use their own phase multiplier
			// instead of MainGrowthFix. For example, MaxHP 8000 with PhaseToHpFix 1.1 gives 8800.
			_properties[ActorPropertyType.MaxHp] = basicProperties[ActorPropertyType.MaxHp] = (Mathf.CeilToInt(rA.MaxHP * starLevelData.PhaseToHpFix));
			_properties[ActorPropertyType.PhysAtk] = basicProperties[ActorPropertyType.PhysAtk] = (Mathf.CeilToInt(rA.PhysAtk * starLevelData.PhaseToPaFix));
			_properties[ActorPropertyType.MagicAtk] = basicProperties[ActorPropertyType.MagicAtk] = (Mathf.CeilToInt(rA.MagicAtk * starLevelData.PhaseToMaFix));
			_properties[ActorPropertyType.PhysDef] = basicProperties[ActorPropertyType.PhysDef] = (Mathf.CeilToInt(rA.PhysDef * starLevelData.PhaseToDfFix));
			_properties[ActorPropertyType.MagicDef] = basicProperties[ActorPropertyType.MagicDef] = (Mathf.CeilToInt(rA.MagicDef * starLevelData.PhaseToMfFix));
			// The table stores run speed scaled by 10000, so a stored 30000 becomes 3 here.
			_properties[ActorPropertyType.MovementSpeed] = basicProperties[ActorPropertyType.MovementSpeed] = (rA.RunSpeed_f / 10000);
			// MaxSuperArmor and SuperArmor, set a few entries below, both start from the same
			// rA.SuperArmor value.
			_properties[ActorPropertyType.MaxSuperArmor] = basicProperties[ActorPropertyType.MaxSuperArmor] = (rA.SuperArmor);
			// From here on, the secondary stats are copied from the table unchanged, with no star
			// or phase scaling.
			_properties[ActorPropertyType.Crit] = basicProperties[ActorPropertyType.Crit] = (rA.Crit);
			_properties[ActorPropertyType.CritDmg] = basicProperties[ActorPropertyType.CritDmg] = (rA.CritDmg);
			_properties[ActorPropertyType.PhysDefIgnore] = basicProperties[ActorPropertyType.PhysDefIgnore] = (rA.PhysDefIgnore);
			_properties[ActorPropertyType.MagicDefIgnore] = basicProperties[ActorPropertyType.MagicDefIgnore] = (rA.MagicDefIgnore);
			_properties[ActorPropertyType.AtkSpeedBounus] = basicProperties[ActorPropertyType.AtkSpeedBounus] = (rA.AtkSpeedBounus);
			_properties[ActorPropertyType.MovementSpeedBounus] = basicProperties[ActorPropertyType.MovementSpeedBounus] = (rA.MovementSpeedBounus);
			_properties[ActorPropertyType.CoolDown] = basicProperties[ActorPropertyType.CoolDown] = (rA.CoolDown);
			_properties[ActorPropertyType.NormalAtkDmgBounus] = basicProperties[ActorPropertyType.NormalAtkDmgBounus] = (rA.NormalAtkDmgBounus);
			_properties[ActorPropertyType.SkillDmgBounus] = basicProperties[ActorPropertyType.SkillDmgBounus] = (rA.SkillDmgBounus);
			_properties[ActorPropertyType.PhysDmgBounus] = basicProperties[ActorPropertyType.PhysDmgBounus] = (rA.PhysDmgBounus);
			_properties[ActorPropertyType.MagicDmgBounus] = basicProperties[ActorPropertyType.MagicDmgBounus] = (rA.MagicDmgBounus);
			_properties[ActorPropertyType.SuperArmorDmgBounus] = basicProperties[ActorPropertyType.SuperArmorDmgBounus] = (rA.SuperArmorDmgBounus);
			_properties[ActorPropertyType.TeamSkillEnergeBounus] = basicProperties[ActorPropertyType.TeamSkillEnergeBounus] = (rA.TeamSkillEnergeBounus);
			_properties[ActorPropertyType.NormalAtkLeech] = basicProperties[ActorPropertyType.NormalAtkLeech] = (rA.NormalAtkLeech);
			_properties[ActorPropertyType.SkillLeech] = basicProperties[ActorPropertyType.SkillLeech] = (rA.SkillLeech);
			_properties[ActorPropertyType.CritResist] = basicProperties[ActorPropertyType.CritResist] = (rA.CritResist);
			_properties[ActorPropertyType.CritDmgResist] = basicProperties[ActorPropertyType.CritDmgResist] = (rA.CritDmgResist);
			_properties[ActorPropertyType.HPRegen] = basicProperties[ActorPropertyType.HPRegen] = (rA.HPRegen);
			_properties[ActorPropertyType.CureBounus] = basicProperties[ActorPropertyType.CureBounus] = (rA.CureBounus);
			_properties[ActorPropertyType.CureFix] = basicProperties[ActorPropertyType.CureFix] = (rA.CureFix);
			_properties[ActorPropertyType.DmgRefelect] = basicProperties[ActorPropertyType.DmgRefelect] = (rA.DmgRefelect);
			_properties[ActorPropertyType.NormalAtkDmgReduction] = basicProperties[ActorPropertyType.NormalAtkDmgReduction] = (rA.NormalAtkDmgReduction);
			_properties[ActorPropertyType.SkillDmgReduction] = basicProperties[ActorPropertyType.SkillDmgReduction] = (rA.SkillDmgReduction);
			_properties[ActorPropertyType.PhysDmgReduction] = basicProperties[ActorPropertyType.PhysDmgReduction] = (rA.PhysDmgReduction);
			_properties[ActorPropertyType.MagicDmgReduction] = basicProperties[ActorPropertyType.MagicDmgReduction] = (rA.MagicDmgReduction);
			_properties[ActorPropertyType.SuperArmorDmgReduction] = basicProperties[ActorPropertyType.SuperArmorDmgReduction] = (rA.SuperArmorDmgReduction);
			_properties[ActorPropertyType.SuperArmor] = basicProperties[ActorPropertyType.SuperArmor] = (rA.SuperArmor);
			_properties[ActorPropertyType.AngerBounus] = basicProperties[ActorPropertyType.AngerBounus] = (rA.AngerBounus);
            _properties[ActorPropertyType.PoisonReduce] = basicProperties[ActorPropertyType.PoisonReduce] = (rA.poisonReduce);
            _properties[ActorPropertyType.BurnReduce] = basicProperties[ActorPropertyType.BurnReduce] = (rA.burnReduce);
            _properties[ActorPropertyType.BleedReduce] = basicProperties[ActorPropertyType.BleedReduce] = (rA.bleedReduce);
            _properties[ActorPropertyType.PlagueReduce] = basicProperties[ActorPropertyType.PlagueReduce] = (rA.plagueReduce);

			//
			// ugc卡牌属性
			ugcProperties[ActorPropertyType.Strength] = Mathf.CeilToInt(rA.Strength * starLevelData.MainGrowthFix);
			ugcProperties[ActorPropertyType.Dexterity] = Mathf.CeilToInt(rA.Dexterity * starLevelData.MainGrowthFix);
			ugcProperties[ActorPropertyType.Intelligence] = Mathf.CeilToInt(rA.Intelligence * starLevelData.MainGrowthFix);
			ugcProperties[ActorPropertyType.Constitution] = Mathf.CeilToInt(rA.Constitution * starLevelData.MainGrowthFix);
			ugcProperties[ActorPropertyType.MaxHp] = Mathf.CeilToInt(rA.MaxHP * starLevelData.PhaseToHpFix);
			ugcProperties[ActorPropertyType.PhysAtk] = Mathf.CeilToInt(rA.PhysAtk * starLevelData.PhaseToPaFix);
			ugcProperties[ActorPropertyType.MagicAtk] = Mathf.CeilToInt(rA.MagicAtk * starLevelData.PhaseToMaFix);
			ugcProperties[ActorPropertyType.PhysDef] = Mathf.CeilToInt(rA.PhysDef * starLevelData.PhaseToDfFix);
			ugcProperties[ActorPropertyType.MagicDef] = Mathf.CeilToInt(rA.MagicDef * starLevelData.PhaseToMfFix);
			ugcProperties[ActorPropertyType.MovementSpeed] = rA.RunSpeed_f / 10000;
			ugcProperties[ActorPropertyType.MaxSuperArmor] = rA.SuperArmor;
			ugcProperties[ActorPropertyType.Crit] = rA.Crit;
			ugcProperties[ActorPropertyType.CritDmg] = rA.CritDmg;
			ugcProperties[ActorPropertyType.PhysDefIgnore] = rA.PhysDefIgnore;
			ugcProperties[ActorPropertyType.MagicDefIgnore] = rA.MagicDefIgnore;
			ugcProperties[ActorPropertyType.AtkSpeedBounus] = rA.AtkSpeedBounus;
			ugcProperties[ActorPropertyType.MovementSpeedBounus] = rA.MovementSpeedBounus;
			ugcProperties[ActorPropertyType.CoolDown] = rA.CoolDown;
			ugcProperties[ActorPropertyType.NormalAtkDmgBounus] = rA.NormalAtkDmgBounus;
			ugcProperties[ActorPropertyType.SkillDmgBounus] = rA.SkillDmgBounus;
			ugcProperties[ActorPropertyType.PhysDmgBounus] = rA.PhysDmgBounus;
			ugcProperties[ActorPropertyType.MagicDmgBounus] = rA.MagicDmgBounus;
			ugcProperties[ActorPropertyType.SuperArmorDmgBounus] = rA.SuperArmorDmgBounus;
			ugcProperties[ActorPropertyType.TeamSkillEnergeBounus] = rA.TeamSkillEnergeBounus;
			ugcProperties[ActorPropertyType.NormalAtkLeech] = rA.NormalAtkLeech;
			ugcProperties[ActorPropertyType.SkillLeech] = rA.SkillLeech;
			ugcProperties[ActorPropertyType.CritResist] = rA.CritResist;
			ugcProperties[ActorPropertyType.CritDmgResist] = rA.CritDmgResist;
			ugcProperties[ActorPropertyType.HPRegen] = rA.HPRegen;
			ugcProperties[ActorPropertyType.CureBounus] = rA.CureBounus;
			ugcProperties[ActorPropertyType.CureFix] = rA.CureFix;
			ugcProperties[ActorPropertyType.DmgRefelect] = rA.DmgRefelect;
			ugcProperties[ActorPropertyType.NormalAtkDmgReduction] = rA.NormalAtkDmgReduction;
			ugcProperties[ActorPropertyType.SkillDmgReduction] = rA.SkillDmgReduction;
			ugcProperties[ActorPropertyType.PhysDmgReduction] = rA.PhysDmgReduction;
			ugcProperties[ActorPropertyType.MagicDmgReduction] = rA.MagicDmgReduction;
			ugcProperties[ActorPropertyType.SuperArmorDmgReduction] = rA.SuperArmorDmgReduction;
			ugcProperties[ActorPropertyType.SuperArmor] = rA.SuperArmor;
			ugcProperties[ActorPropertyType.AngerBounus] = rA.AngerBounus;
            ugcProperties[ActorPropertyType.PoisonReduce] = rA.poisonReduce;
            ugcProperties[ActorPropertyType.BurnReduce] = rA.burnReduce;
            ugcProperties[ActorPropertyType.BleedReduce] = rA.bleedReduce;
            ugcProperties[ActorPropertyType.PlagueReduce] = rA.plagueReduce;

            testFunction();

            //星魂属性
            var starSoulModel = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
            if (starSoulModel != null)
            {
                // Each entry is a star-soul id. TryGetStarSoul resolves it, and a null result
                // skips that id.
                var starSoulList = starSoulModel.GetStarSoulListByHero(hero_id);
                for (int i = 0; i < starSoulList.Count; i++)
                {
                    StarSoul starSoul = null;
                    starSoulModel.TryGetStarSoul(starSoulList[i], out starSoul);
                    if (starSoul != null)
                    {
                        foreach (var item in starSoul.BasePropertyDict.Keys)
                        {
                            // Base and extra dictionaries are scanned separately, so a primary
                            // stat present in both is passed to CalculateStarSoulProperties twice,
                            // once per dictionary.
                            if (item == ActorPropertyType.Dexterity
                              || item == ActorPropertyType.Strength
                              || item == ActorPropertyType.Intelligence
                              || item == ActorPropertyType.Constitution)
                            {
                                CalculateStarSoulProperties(item, starSoul.BasePropertyDict[item], true);
                            }
                        }
                        foreach (var item in starSoul.ExtraPropertyDict.Keys)
                        {
                            if (item == ActorPropertyType.Dexterity
                              || item == ActorPropertyType.Strength
                              || item == ActorPropertyType.Intelligence
                              || item == ActorPropertyType.Constitution)
                            {
                                CalculateStarSoulProperties(item, starSoul.ExtraPropertyDict[item], true);
                            }
                        }
                    }
                }
            }


            //主属性加攻击防御
            for (int i = 0; i < rA.StrConvertType.Count; ++i)
            {
                // Each primary stat feeds every target type in the hero's convert list, scaled by
                // levels above 1. For example, at level 10 with Strength 125 and a convert value
                // of 0.5, the result is 9 * 62.5 = 562.5; at level 1 the result is always 0. The
                // star-soul share of a primary stat gets its own conversion near the end from
                // starSoulProperties.
                var effectValue = (_level.Value - 1) * (_properties[ActorPropertyType.Strength] * rA.StrConvertValue[i]);
                CalculateInternalProperties(rA.StrConvertType[i], effectValue);
                CalculateUGCProperties(rA.StrConvertType[i], effectValue);
            }
            for (int i = 0; i < rA.DexConvertType.Count; ++i)
            {
                var effectValue = (_level.Value - 1) * (_properties[ActorPropertyType.Dexterity] * rA.DexConvertValue[i]);
                CalculateInternalProperties(rA.DexConvertType[i], effectValue);
                CalculateUGCProperties(rA.DexConvertType[i], effectValue);
            }
            for (int i = 0; i < rA.IntConvertType.Count; ++i)
            {
                var effectValue = (_level.Value - 1) * (_properties[ActorPropertyType.Intelligence] * rA.IntConvertValue[i]);
                CalculateInternalProperties(rA.IntConvertType[i], effectValue);
                CalculateUGCProperties(rA.IntConvertType[i], effectValue);
            }
            for (int i = 0; i < rA.ConConvertType.Count; ++i)
            {
                var effectValue = (_level.Value - 1) * (_properties[ActorPropertyType.Constitution] * rA.ConConvertValue[i]);
                CalculateInternalProperties(rA.ConConvertType[i], effectValue);
                CalculateUGCProperties(rA.ConConvertType[i], effectValue);
            }

            testFunction();
            //军阶属性
            for (int i = 0; i < _rankLevel.Value;i++ )
            {
                // Rank rows 0 up to, but not including, the current rank level are summed. Rank 3
                // therefore applies rows 0, 1 and 2, and rank 0 applies none.
                var rankData = RefRankInfo.GetRefData(this.hero_id, i);
                for (int j = 0; j < rankData.RuneID.Count;j++)
                {
                    // A rune id of 0 marks an empty slot in the rank row and contributes nothing.
                    if (rankData.RuneID[j] == 0)
                    {
                        continue;
                    }
                    rRune = RefRune.GetRefData(rankData.RuneID[j]);
                    for (int k = 0; k < rRune.AttributeType.Count; ++k)
                    {
                        CalculateInternalProperties(rRune.AttributeType[k], rRune.AttributeValue[k]);
                        CalculateUGCProperties(rRune.AttributeType[k], rRune.AttributeValue[k]);
                    }
                }
                for (int j = 0; j < rankData.UnCommonAttributeType.Count; j++)
                {
                    // Every type in UnCommonAttributeType receives the same single
                    // UnCommonAttributeValue.
                    CalculateInternalProperties(rankData.UnCommonAttributeType[j], rankData.UnCommonAttributeValue);
                    CalculateUGCProperties(rankData.UnCommonAttributeType[j], rankData.UnCommonAttributeValue);
                }
            }

            testFunction();
            //符文属性
            for (int i = 0; i < _runeIds.Count; i++)
            {
                // Only the first currRankData.RuneID.Count entries of _runeIds count. With 4 rune
                // slots at the current rank and 6 stored ids, ids 5 and 6 are ignored, and zero
                // ids are skipped as empty.
                if (i < currRankData.RuneID.Count)
                {
                    if (_runeIds[i] == 0)
                    {
                        continue;
                    }
                    rRune = RefRune.GetRefData(_runeIds[i]);
                    for (int j = 0; j < rRune.AttributeType.Count; ++j)
                    {
                        CalculateRuneProperties(rRune.AttributeType[j], rRune.AttributeValue[j]);
                    }
                }
            }

            //培养属性
            CalculateTrainProperties(ActorPropertyType.MaxHp, MaxHpTrainData.Value);
            // These five calls pass the trained amounts for MaxHp, PhysAtk, PhysDef, MagicAtk and
            // MagicDef, read from their reactive train values, to CalculateTrainProperties.
            CalculateTrainProperties(ActorPropertyType.PhysAtk, PhyAttTrainData.Value);
            CalculateTrainProperties(ActorPropertyType.PhysDef, PhyDefTrainData.Value);
            CalculateTrainProperties(ActorPropertyType.MagicAtk, MagicAttTrainData.Value);
            CalculateTrainProperties(ActorPropertyType.MagicDef, MagicDefTrainData.Value);
            
            testFunction();

            //符文升星属性
            for (int i = 0; i < _rankLevel.Value; i++)
            {
                // Like the rank loop, this walks every rank row below the current rank, but here
                // each row adds a percentage of a base value instead of a flat amount.
                var rankData = RefRankInfo.GetRefData(hero_id, i);
                for (int j = 0; j < rankData.AdvanceAttributeType.Count; j++)
                {
                    // The percentage is stored in ten-thousandths of the base value. For example,
                    // base PhysAtk 2000 with AdvanceAttributePercentage 500 gives 2000 * 500 /
                    // 10000 = 100.
                    float value = basicProperties[rankData.AdvanceAttributeType[j]] * rankData.AdvanceAttributePercentage / 10000f;
                    CalculateRuneRankProperties(rankData.AdvanceAttributeType[j], value);
                }
            }


            
            testFunction();
            //突破属性
            if (BreakLevel.Value > 0)
            {
                // Only the row for the current break level is used; lower break levels are not
                // added up.
                var breakData = RefHeroBreachSet.GetRefData(hero_id, BreakLevel.Value);
                float breakValue = 0;
                // Each break stat is a share of the base value in ten-thousandths plus a flat
                // amount. For example, base MaxHp 10000 with maxHpPer 1500 and maxHpBase 200 gives
                // 1500 + 200 = 1700.
                breakValue = basicProperties[ActorPropertyType.MaxHp] * breakData.maxHpPer * 0.0001f + breakData.maxHpBase;
                CalculateBreakProperties(ActorPropertyType.MaxHp, breakValue);
                breakValue = basicProperties[ActorPropertyType.PhysAtk] * breakData.physAtkPer * 0.0001f + breakData.physAtkBase;
                CalculateBreakProperties(ActorPropertyType.PhysAtk, breakValue);
                breakValue = basicProperties[ActorPropertyType.MagicAtk] * breakData.magicAtkPer * 0.0001f + breakData.magicAtkBase;
                CalculateBreakProperties(ActorPropertyType.MagicAtk, breakValue);
                breakValue = basicProperties[ActorPropertyType.PhysDef] * breakData.physDefPer * 0.0001f + breakData.physDefBase;
                CalculateBreakProperties(ActorPropertyType.PhysDef, breakValue);
                breakValue = basicProperties[ActorPropertyType.MagicDef] * breakData.magicDefPer * 0.0001f + breakData.magicDefBase;
                CalculateBreakProperties(ActorPropertyType.MagicDef, breakValue);
            }

            //属性天赋
            for (int i = 1; i <= BreakLevel.Value; i++ )
            {
                float RefValue = 0;
                // Talent rows for break levels 1 through the current level are all added, so break
                // level 3 applies rows 1, 2 and 3, and level 0 applies none.
                var TalentData = RefHeroTalentSet.GetRefData(hero_id, i);
                for(int j = 0; j < TalentData.varValue.Count; j++)
                {
                    // varValue holds flat amounts, paired by index with the property types in
                    // varValueList.
                    RefValue = TalentData.varValue[j];
                    this.CalculateTalentProperties(TalentData.varValueList[j], RefValue);
                    this.CalculateUGCProperties(TalentData.varValueList[j], RefValue);
                }
                for (int j = 0; j < TalentData.varPer.Count; j++)
                {
                    // varPer holds ten-thousandths of the base value, paired with types in
                    // varPerList. For example, base MagicDef 3000 with varPer 500 gives 150.
                    RefValue =  this.basicProperties[TalentData.varPerList[j]] * TalentData.varPer[j] * 0.0001f;
                    this.CalculateTalentProperties(TalentData.varPerList[j], RefValue);
                    this.CalculateUGCProperties(TalentData.varPerList[j], RefValue);
                }
            }

            //建造加成
            var cityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
            // City buildings are shared by every hero, so each hero picks up the same building
            // bonus when it recalculates.
            var dataList = cityModel.GetAllBuildingData();
            for (int i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                var RefBuildData = RefBuildingInfo.GetRefData(data.buildingId);
                // A building counts only when its table row allows stationing and both its level
                // and pointLevel are above 0.
                if (RefBuildData.CanBeStationed && data.level.Value > 0 && data.pointLevel > 0)
                {
                    // The attribute row is chosen by building id and pointLevel. Its flat pair and
                    // its percent pair are both passed to CalculateBuildingProperties, which
                    // receives type and number together.
                    var RefBData = RefBuildingAttribute.GetRefdata(data.buildingId, data.pointLevel);
                    this.CalculateBuildingProperties(RefBData.AttributeType, RefBData.AttributeNum);
                    this.CalculateBuildingProperties(RefBData.AttributePercentType, RefBData.AttributePercentNum);

                }
            }

            //ugc卡牌属性加成
            var ugcModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            // Every UGC monster and tile the player owns is passed to CalculateUGCCardAttribute.
            // Ids that TryGetMonster or TryGetTile cannot resolve are skipped.
            var monstersList = ugcModel.GetMonsterList();
            for (int i = 0; i < monstersList.Count; i++)
            {
                UGCMonster card;
                if (ugcModel.TryGetMonster(monstersList[i], out card))
                {
                    CalculateUGCCardAttribute(card);
                }
            }

            var tileList = ugcModel.GetTileList();
            for (int i = 0; i < tileList.Count; i++)
            {
                UGCTile card;
                if (ugcModel.TryGetTile(tileList[i], out card))
                {
                    CalculateUGCCardAttribute (card);
                }
            }
            // Runs after all individual cards, so the collection step comes after every per-card
            // call.
            CalculateUGCCardCollectionAttribute();

            testFunction();
            //神器属性
            //
            for (int i = 1; i <= this.uniqueWeaponLevel.Value; i++)
            {
                // Weapon levels 1 through the current level are all added, each resolved by hero
                // id and level to its config row. For example, if levels 1, 2 and 3 each give 10,
                // 20 and 30 to PhysAtk, a level-3 weapon adds 60.
                RefUniqueWeaponConf CurrenceBorn = RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(this.hero_id, i));
                float value = CurrenceBorn.attrValue;
                for (int j = 0; j < CurrenceBorn.attributeList.Count; ++j)
                {
                    // The unique weapon can name property types that _properties does not yet
                    // hold. Such a key is created at 0 so the += below does not throw
                    // KeyNotFoundException.
                    if (!this._properties.ContainsKey(CurrenceBorn.attributeList[j]))
                    {
                        this._properties.Add(CurrenceBorn.attributeList[j], 0);
                    }
                    this._properties[CurrenceBorn.attributeList[j]] += value;
                }
            }
            
            //装备属性
            //
            List<HeroEquip> equips = new List<HeroEquip>();
            // These locals hold the item in each named slot, for the forge-master checks. equips
            // holds every equipped item for the per-item stats.
            HeroEquip weapon = null;
            HeroEquip head = null;
            HeroEquip clothes = null;
            HeroEquip necklace = null;
            HeroEquip pocket = null;
            HeroEquip xiro = null;
            
            // Empty slots, where Equip.Value is null, are skipped. If two slots hold items with
            // the same Slot value, the later one in HeroEquipSlotList replaces the earlier in its
            // local.
            for (int i = 0; i < HeroEquipSlotList.Count; ++i)
            {
                if (HeroEquipSlotList[i].Equip.Value != null)
                {
                    equips.Add(HeroEquipSlotList[i].Equip.Value);

                    // The item's own table Slot decides which local it fills, not its position in
                    // the slot list. Slot values outside the six named cases are still in equips
                    // but in no local.
                    switch (HeroEquipSlotList[i].Equip.Value.refEquipData.Slot)
                    {
                        case (int)EquipPosType.Weapon:
                            weapon = HeroEquipSlotList[i].Equip.Value;
                            break;
                        case (int)EquipPosType.Head:
                            head = HeroEquipSlotList[i].Equip.Value;
                            break;
                        case (int)EquipPosType.Body:
                            clothes = HeroEquipSlotList[i].Equip.Value;
                            break;
                        case (int)EquipPosType.Necklace:
                            necklace = HeroEquipSlotList[i].Equip.Value;
                            break;
                        case (int)EquipPosType.Pocket:
                            pocket = HeroEquipSlotList[i].Equip.Value;
                            break;
                        case (int)EquipPosType.Xiro:
                            xiro = HeroEquipSlotList[i].Equip.Value;
                            break;
                        default:
                            break;
                    }
                }
            }


            // The first forge-master group needs weapon, head, body and necklace all equipped. If
            // any one is missing, none of its master bonuses apply.
            if (weapon != null && head != null && clothes != null && necklace != null)
            {
                // Walks every integer from Upgrade through Starup. The loop relies on the numeric
                // order of EquipMasterType, and any value between those with no case here leaves
                // minLevel at 0.
                for (int i = (int)EquipMasterType.Upgrade; i <= (int)EquipMasterType.Starup; i++)
                {
                    int minLevel = 0;
                    switch (i)
                    {
                        case (int)EquipMasterType.Upgrade:
                            minLevel = weapon.EnchantLvl.Value;
                            // Each comparison keeps the smaller value, so minLevel ends as the
                            // lowest enchant level among the four items. For example, levels 12,
                            // 9, 15 and 10 give 9.
                            minLevel = minLevel >= head.EnchantLvl.Value ? head.EnchantLvl.Value : minLevel;
                            minLevel = minLevel >= clothes.EnchantLvl.Value ? clothes.EnchantLvl.Value : minLevel;
                            minLevel = minLevel >= necklace.EnchantLvl.Value ? necklace.EnchantLvl.Value : minLevel;
                            break;
                        case (int)EquipMasterType.Reline:
                            minLevel = weapon.RefineLv.Value;
                            minLevel = minLevel >= head.RefineLv.Value ? head.RefineLv.Value : minLevel;
                            minLevel = minLevel >= clothes.RefineLv.Value ? clothes.RefineLv.Value : minLevel;
                            minLevel = minLevel >= necklace.RefineLv.Value ? necklace.RefineLv.Value : minLevel;
                            break;
                        case (int)EquipMasterType.Starup:
                            minLevel = weapon.StarLv.Value;
                            minLevel = minLevel >= head.StarLv.Value ? head.StarLv.Value : minLevel;
                            minLevel = minLevel >= clothes.StarLv.Value ? clothes.StarLv.Value : minLevel;
                            minLevel = minLevel >= necklace.StarLv.Value ? necklace.StarLv.Value : minLevel;
                            break;
                    }
                    // Master rows are keyed as type value * 100 + tier, with tiers counting up
                    // from 1.
                    var masterDataList = RefequipForgeMaster.GetRefequipForgeMasterDataByType((EquipMasterType)i);
                    // The loop climbs tiers until one is above minLevel or missing, and each path
                    // then breaks out. The tier applied is the last one reached, that is, j - 1.
                    for (int j = 1; j >= 0; j++)
                    {
                        // For example, if the type value is 1, the keys are 101, 102, 103 and so
                        // on. With minLevel 25 and tiers needing 10, 20 and 30, the scan stops at
                        // 103 and applies 102.
                        if (masterDataList.ContainsKey(i * 100 + j))
                        {
                            var masterData = masterDataList[i * 100 + j];
                            if (masterData.RequireLevel > minLevel)
                            {                                
                                // If tier 1 already needs more than minLevel, j is still 1 and no
                                // master bonus is added.
                                if (j != 1)
                                {
                                    masterData = RefequipForgeMaster.GetRefData(i * 100 + j - 1);
                                    for (int k = 0; k < masterData.AttrList.Count; k++)
                                    {
                                        CalculateEquipProperties(masterData.AttrList[k], masterData.ValueList[k]);
                                    }
                                }
                                break;
                            }
                        }
                        else
                        {
                            // Running out of tiers means every existing tier is reached, so the
                            // highest one, j - 1, is applied. A type with no rows at all stops at
                            // j = 1 and adds nothing.
                            if (j != 1)
                            {
                                var masterData = masterDataList[i * 100 + j - 1];
                                for (int k = 0; k < masterData.AttrList.Count; k++)
                                {
                                    CalculateEquipProperties(masterData.AttrList[k], masterData.ValueList[k]);
                                }
                            }
                            break;
                        }
                    }
                }
            }
            // The second forge-master group needs both the pocket and the Xiro item equipped, and
            // it uses the same tier scan as the first group.
            if (pocket != null && xiro != null)
            {
                // Covers every integer from Magicup through Pyxup. Magicup takes the lower of the
                // two enchant levels, and Pyxup takes the lower PyxBreakLv.
                for (int i = (int)EquipMasterType.Magicup; i <= (int)EquipMasterType.Pyxup; i++)
                {
                    int minLevel = 0;
                    switch (i)
                    {
                        case (int)EquipMasterType.Magicup:
                            minLevel = pocket.EnchantLvl.Value;
                            minLevel = minLevel >= xiro.EnchantLvl.Value ? xiro.EnchantLvl.Value : minLevel;
                            break;
                        case (int)EquipMasterType.Pyxup:
                            minLevel = pocket.PyxBreakLv.Value;
                            minLevel = minLevel >= xiro.PyxBreakLv.Value ? xiro.PyxBreakLv.Value : minLevel;
                            break;
                    }
                    var masterDataList = RefequipForgeMaster.GetRefequipForgeMasterDataByType((EquipMasterType)i);
                    for (int j = 1; j >= 0; j++)
                    {
                        if (masterDataList.ContainsKey(i * 100 + j))
                        {
                            var masterData = masterDataList[i * 100 + j];
                            if (masterData.RequireLevel > minLevel)
                            {                                
                                if (j != 1)
                                {
                                    masterData = RefequipForgeMaster.GetRefData(i * 100 + j - 1);
                                    for (int k = 0; k < masterData.AttrList.Count; k++)
                                    {
                                        CalculateEquipProperties(masterData.AttrList[k], masterData.ValueList[k]);
                                    }
                                }
                                break;
                            }
                        }
                        else
                        {
                            if (j != 1)
                            {
                                var masterData = masterDataList[i * 100 + j - 1];
                                for (int k = 0; k < masterData.AttrList.Count; k++)
                                {
                                    CalculateEquipProperties(masterData.AttrList[k], masterData.ValueList[k]);
                                }
                            }
                            break;
                        }
                    }
                }
            }

            // Per-item stats are added after the master bonuses. Each item takes one of two
            // branches depending on whether it sits in the pocket or Xiro slot.
            for (int i = 0; i < equips.Count; i++)
            {
                
                // Pocket and Xiro items scale their base stats from enchant and PyxBreakLv through
                // GetPyxBasePropertyValue. They have no random, refine or glyph stats.
                if (equips[i].refEquipData.Slot == (int)EquipPosType.Pocket || equips[i].refEquipData.Slot == (int)EquipPosType.Xiro)
                {
                    for (int j = 0; j < equips[i].refEquipData.BaseAttributeType.Count; j++)
                    {
                        CalculateEquipProperties(equips[i].refEquipData.BaseAttributeType[j],
                            equips[i].refEquipData.GetPyxBasePropertyValue(j,equips[i].EnchantLvl.Value,equips[i].PyxBreakLv.Value));
                    }

                    // Special attributes need at least one break level and item quality 4 or
                    // higher.
                    if (equips[i].PyxBreakLv.Value > 0 && equips[i].Item.UniformRefdata.Quality >= 4)
                    {
                        for(int j = 0;j < equips[i].refEquipData.SpecialAttributeType.Count;j++)
                        {
                            var refPyxData = RefPyxBreak.GetRefData(equips[i].Item.UniformRefdata.Quality,equips[i].PyxBreakLv.Value);
                            // The bonus is a share of the hero's base value in ten-thousandths.
                            // For example, coefficient 2000 with base PhysAtk 5000 gives 0.0001 *
                            // 2000 * 5000 = 1000. The RefPyxBreak row depends only on quality and
                            // break level, so every iteration fetches the same row.
                            float value = 0.0001f * refPyxData.coefficient * basicProperties[equips[i].refEquipData.SpecialAttributeType[j]];
                            CalculateEquipProperties(equips[i].refEquipData.SpecialAttributeType[j], value);
                        }
                    }
                }
                else
                {
                    // Other slots scale base stats from enchant, refine, star level, star phase
                    // and UnlockSlotLevel through GetBasePropertyValue.
                    for (int j = 0; j < equips[i].refEquipData.BaseAttributeType.Count; j++)
                    {
                        CalculateEquipProperties(equips[i].refEquipData.BaseAttributeType[j],
                            equips[i].refEquipData.GetBasePropertyValue(j, equips[i].EnchantLvl.Value,
                            equips[i].RefineLv.Value, equips[i].StarLv.Value, equips[i].StarPhase.Value, equips[i].UnlockSlotLevel));
                    }
                    for (int j = 0; j < equips[i].equipRandAttrList.Count; j++)
                    {
                        // Each rolled attribute stores an id, which the item's table maps to a
                        // property type, and an integer value that is added as is.
                        ActorPropertyType type = equips[i].refEquipData.GetRandomPropertyName(equips[i].equipRandAttrList[j]._id);
                        int value = equips[i].equipRandAttrList[j]._value;
                        CalculateEquipProperties(type, value);
                    }

                    if (equips[i].RefineLv.Value > 0)
                    {
                        // The refine bonus row is looked up by quality, slot and refine level, and
                        // it adds one special attribute.
                        var refineData = RefEqurefine.GetRefData(equips[i].Item.UniformRefdata.Quality, equips[i].refEquipData.Slot, equips[i].RefineLv.Value);
                        CalculateEquipProperties(refineData.specialAttributeType, refineData.specialAttributeValue);
                    }

                    // Glyphs only count on items of quality 4 or higher. Glyph slots whose
                    // SlotItemID is 0 are empty and skipped.
                    if (equips[i].Item.UniformRefdata.Quality >= 4)
                    {
                        for (int j = 0; j < equips[i].EquipGlyphs.Count; j++)
                        {
                            if (equips[i].EquipGlyphs[j].SlotItemID != 0)
                            {
                                RefGlyphs refGlyphsData = RefGlyphs.GetRefData(equips[i].EquipGlyphs[j].SlotItemID);
                                RefGlyphsUp refGlyphsUpdata = RefGlyphsUp.GetRefData(refGlyphsData.quality * 100 + equips[i].EquipGlyphs[j].Level);
                                // The growth row key is glyph quality * 100 + glyph level.
                                // Percentage glyphs, where ifPer is nonzero, round value to two
                                // decimals and express it in ten-thousandths: 0.05 with growth 0.2
                                // gives 0.05 * 1.2 * 10000 = 600. Flat glyphs scale directly: 50
                                // with growth 0.2 gives 60.
                                float attrNum = refGlyphsData.ifPer != 0 ? (float)(System.Math.Round(refGlyphsData.value,2) * (1 + refGlyphsUpdata.growth) * 10000) : (float)(refGlyphsData.value * (1 + refGlyphsUpdata.growth));

                                CalculateEquipProperties(refGlyphsData.attr, attrNum);
                            }
                        }
                    }
                }
            }

            //装备套装属性
            Dictionary<int, int> equipSuit = new Dictionary<int, int>();
            // Counts equipped items per suit. The count is keyed by the suitId of the looked-up
            // RefEquipSuit row, and items with SuitID 0 or no suit row are left out.
            for (int i = 0; i < HeroEquipSlotList.Count; i++)
            {
                if (HeroEquipSlotList[i].Equip.Value != null && HeroEquipSlotList[i].Equip.Value.refEquipData.SuitID != 0)
                {
                    RefEquipSuit refEquipsuitdata = RefEquipSuit.GetRefData(HeroEquipSlotList[i].Equip.Value.refEquipData.SuitID);
                    if (refEquipsuitdata != null)
                    {
                        if (equipSuit.ContainsKey(refEquipsuitdata.suitId))
                        {
                            equipSuit[refEquipsuitdata.suitId] += 1;
                        }
                        else
                        {
                            equipSuit.Add(refEquipsuitdata.suitId, 1);
                        }
                    }
                }
            }
            // The keys are copied to a list so the loop can index them while reading counts from
            // the dictionary.
            var equipSuitkeyarray = new List<int>(equipSuit.Keys);
            for (int i = 0; i < equipSuitkeyarray.Count; i++)
            {
                var refsuitdata = RefEquipSuit.GetRefData(equipSuitkeyarray[i]);
                if (refsuitdata != null)
                {
                    // Bonuses are cumulative. Two pieces give the two-piece set, three pieces give
                    // the two- and three-piece sets, and four give all three. A count of 1, or any
                    // count above 4, adds nothing from this chain.
                    if (equipSuit[equipSuitkeyarray[i]] == 2)
                    {
                        for (int j = 0; j < refsuitdata.twoSuitKey.Count; j++)
                        {
                            CalculateEquipProperties(refsuitdata.twoSuitKey[j], refsuitdata.twoSuitItem[j]);
                        }
                    }
                    else
                    {
                        if (equipSuit[equipSuitkeyarray[i]] == 3)
                        {
                            for (int j = 0; j < refsuitdata.twoSuitKey.Count; j++)
                            {
                                CalculateEquipProperties(refsuitdata.twoSuitKey[j], refsuitdata.twoSuitItem[j]);
                            }

                            for (int j = 0; j < refsuitdata.threeSuitKey.Count; j++)
                            {
                                CalculateEquipProperties(refsuitdata.threeSuitKey[j], refsuitdata.threeSuitItem[j]);
                            }
                        }
                        else
                        {
                            if (equipSuit[equipSuitkeyarray[i]] == 4)
                            {
                                for (int j = 0; j < refsuitdata.twoSuitKey.Count; j++)
                                {
                                    CalculateEquipProperties(refsuitdata.twoSuitKey[j], refsuitdata.twoSuitItem[j]);
                                }

                                for (int j = 0; j < refsuitdata.threeSuitKey.Count; j++)
                                {
                                    CalculateEquipProperties(refsuitdata.threeSuitKey[j], refsuitdata.threeSuitItem[j]);
                                }

                                for (int j = 0; j < refsuitdata.fourSuitKey.Count; j++)
                                {
                                    CalculateEquipProperties(refsuitdata.fourSuitKey[j], refsuitdata.fourSuitItem[j]);
                                }
                            }
                        }
                    }
                }
            }



            //情缘属性
            for (int i = 1; i <= 5; i++)
            {
                // Each hero has five affinity rows, keyed hero_id * 100 + 1 through hero_id * 100
                // + 5. Index i - 1 of heroAffinityLevelArray holds each row's level. Row types
                // other than hero and pyx leave their array entry untouched.
                var refAffinity = RefHeroAffinity.GetRefData(hero_id * 100 + i);
                // Hero affinities are capped by the lowest star level among this hero and every
                // listed partner.
                int minStarLevel = _starLevel.Value;
                if (refAffinity.type == HeroAffinityType.hero)
                {
                    for (int j = 0; j < refAffinity.toId.Count; j++)
                    {
                        HeroModule.DataHero hero = null;
                        // A partner missing from HeroDict, or not activated, sets minStarLevel to
                        // 0, which marks the affinity as inactive.
                        if (!HeroModule.HeroPersistent.HeroDict.TryGetValue(refAffinity.toId[j], out hero))
                        {
                            minStarLevel = 0;
                        }
                        else
                        {
                            if (!hero._actived.Value)
                            {
                                minStarLevel = 0;
                            }
                            else
                            {
                                if (minStarLevel > hero._starLevel.Value)
                                {
                                    minStarLevel = hero._starLevel.Value;
                                }
                            }
                        }
                    }
                    //激活
                    if (minStarLevel != 0)
                    {
                        // Level factor is (min star - 1) * LvFix + Base, applied to the base value
                        // of the affinity's attribute. For example, min star 4 with LvFix 0.02 and
                        // Base 0.1 gives 0.16, and base PhysAtk 2000 then gives 320.
                        float currenceLv = (minStarLevel - 1) * refAffinity.LvFix + refAffinity.Base;
                        float attrValue = currenceLv * basicProperties[refAffinity.attributeType];
                        CalculateAffinityProperties(refAffinity.attributeType, attrValue);

                        // The array records the min star level reached, or 0 when the hero
                        // affinity is inactive.
                        heroAffinityLevelArray[i - 1] = minStarLevel;
                    }
                    else
                    {
                        heroAffinityLevelArray[i - 1] = 0;
                    }
                }
                else if (refAffinity.type == HeroAffinityType.pyx)
                {
                    // 99 acts as a "nothing found yet" marker. An empty toId list leaves it at 99,
                    // which the check below treats as inactive.
                    minStarLevel = 99;
                    for (int j = 0; j < refAffinity.toId.Count; j++)
                    {
                        bool bFound = false;
                        for (int k = 0; k < HeroEquipSlotList.Count; k++)
                        {
                            if (HeroEquipSlotList[k].Equip.Value != null && HeroEquipSlotList[k].Equip.Value.Item.UniformRefdata.ItemID == refAffinity.toId[j])
                            {
                                bFound = true;
                                // Each required item counts as PyxBreakLv + 1, so an item at break
                                // level 0 is level 1. The lowest of these among the matched items
                                // becomes the affinity level.
                                if (minStarLevel > HeroEquipSlotList[k].Equip.Value.PyxBreakLv.Value + 1)
                                {
                                    minStarLevel = HeroEquipSlotList[k].Equip.Value.PyxBreakLv.Value + 1;
                                }
                            }
                        }
                        if (!bFound)
                        {
                            // A required item that is not equipped sets -1, the inactive marker
                            // for equipment affinities.
                            minStarLevel = -1;
                        }
                    }
                    //激活
                    if (minStarLevel != -1 && minStarLevel != 99)
                    {
                        // Same level formula as hero affinities, using the lowest item level in
                        // place of the star level.
                        float currenceLv = (minStarLevel - 1) * refAffinity.LvFix + refAffinity.Base;
                        float attrValue = currenceLv * basicProperties[refAffinity.attributeType];
                        CalculateAffinityProperties(refAffinity.attributeType, attrValue);

                        heroAffinityLevelArray[i - 1] = minStarLevel;
                    }
                    else
                    {
                        // Pyx affinities record -1 when inactive, while hero affinities record 0.
                        heroAffinityLevelArray[i - 1] = -1;
                    }
                }
            }

            //星魂属性
            if (starSoulModel != null)
            {
                // The second star-soul pass handles every property except the four primary stats,
                // which the first pass already covered. It runs after equipment and affinity and
                // reads basicProperties for percentage conversions.
                var starSoulList = starSoulModel.GetStarSoulListByHero(hero_id);
                // Maps a suit type to how many of this hero's star souls share it, for the
                // two-piece check below.
                Dictionary<int, int> suitTypeDict = new Dictionary<int, int>();
                for (int i = 0; i < starSoulList.Count; i++)
                {
                    StarSoul starSoul = null;
                    starSoulModel.TryGetStarSoul(starSoulList[i], out starSoul);
                    if (starSoul != null)
                    {
                        foreach (var item in starSoul.BasePropertyDict.Keys)
                        {
                            if (item != ActorPropertyType.Dexterity
                                && item != ActorPropertyType.Strength
                                && item != ActorPropertyType.Intelligence
                                && item != ActorPropertyType.Constitution)
                            {
                                // The five percentage types are passed to
                                // CalculateStarSoulProperties under their own key. They are then
                                // also turned into a flat amount on the matching stat.
                                if (item == ActorPropertyType.HpMaxPer
                                    || item == ActorPropertyType.PhyAtkPer
                                    || item == ActorPropertyType.MagAtkPer
                                    || item == ActorPropertyType.PhyDefPer
                                    || item == ActorPropertyType.MagDefPer) {

                                    CalculateStarSoulProperties(item, starSoul.BasePropertyDict[item], true);
                                    //百分比
                                    switch (item)
                                    {
                                        case ActorPropertyType.HpMaxPer:
                                            // The percentage is in ten-thousandths of the base
                                            // value. For example, HpMaxPer 1000 with base MaxHp
                                            // 10000 adds 1000 MaxHp.
                                            CalculateStarSoulProperties(ActorPropertyType.MaxHp, 
                                                starSoul.BasePropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.MaxHp], true);
                                            break;
                                        case ActorPropertyType.PhyAtkPer:
                                            CalculateStarSoulProperties(ActorPropertyType.PhysAtk,
                                                 starSoul.BasePropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.PhysAtk], true);
                                            break;
                                        case ActorPropertyType.MagAtkPer:
                                            CalculateStarSoulProperties(ActorPropertyType.MagicAtk,
                                                 starSoul.BasePropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.MagicAtk], true);
                                            break;
                                        case ActorPropertyType.PhyDefPer:
                                            CalculateStarSoulProperties(ActorPropertyType.PhysDef,
                                                 starSoul.BasePropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.PhysDef], true);
                                            break;
                                        case ActorPropertyType.MagDefPer:
                                            CalculateStarSoulProperties(ActorPropertyType.MagicDef,
                                                 starSoul.BasePropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.MagicDef], true);
                                            break;
                                    }
                                } else {
                                    // Any other non-primary property is passed through unchanged.
                                    CalculateStarSoulProperties(item, starSoul.BasePropertyDict[item], true);
                                }
                            }
                        }
                        foreach (var item in starSoul.ExtraPropertyDict.Keys)
                        {
                            if (item != ActorPropertyType.Dexterity
                                && item != ActorPropertyType.Strength
                                && item != ActorPropertyType.Intelligence
                                && item != ActorPropertyType.Constitution)
                            {
                                if (item == ActorPropertyType.HpMaxPer
                                   || item == ActorPropertyType.PhyAtkPer
                                   || item == ActorPropertyType.MagAtkPer
                                   || item == ActorPropertyType.PhyDefPer
                                   || item == ActorPropertyType.MagDefPer){

                                    CalculateStarSoulProperties(item, starSoul.ExtraPropertyDict[item], true);
                                    //百分比
                                    switch (item)
                                    {
                                        case ActorPropertyType.HpMaxPer:
                                            CalculateStarSoulProperties(ActorPropertyType.MaxHp,
                                                starSoul.ExtraPropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.MaxHp], true);
                                            break;
                                        case ActorPropertyType.PhyAtkPer:
                                            CalculateStarSoulProperties(ActorPropertyType.PhysAtk,
                                                 starSoul.ExtraPropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.PhysAtk], true);
                                            break;
                                        case ActorPropertyType.MagAtkPer:
                                            CalculateStarSoulProperties(ActorPropertyType.MagicAtk,
                                                 starSoul.ExtraPropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.MagicAtk], true);
                                            break;
                                        case ActorPropertyType.PhyDefPer:
                                            CalculateStarSoulProperties(ActorPropertyType.PhysDef,
                                                 starSoul.ExtraPropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.PhysDef], true);
                                            break;
                                        case ActorPropertyType.MagDefPer:
                                            CalculateStarSoulProperties(ActorPropertyType.MagicDef,
                                                 starSoul.ExtraPropertyDict[item] * 0.0001f * basicProperties[ActorPropertyType.MagicDef], true);
                                            break;
                                    }
                                } else {
                                    CalculateStarSoulProperties(item, starSoul.ExtraPropertyDict[item], true);
                                }
                            }
                        }

                        // Every resolved star soul counts toward its SuitType, even one with no
                        // qualifying properties.
                        if (!suitTypeDict.ContainsKey(starSoul.refStarSoulData.SuitType))
                        {
                            suitTypeDict.Add(starSoul.refStarSoulData.SuitType, 1);
                        }
                        else
                        {
                            suitTypeDict[starSoul.refStarSoulData.SuitType]++;
                        }
                    }
                }
                foreach(var suitType in suitTypeDict.Keys)
                {
                    // Any suit type held by two or more star souls triggers
                    // CalculateStarSoulTwoSuitProperties once, no matter how many more souls share
                    // it.
                    if (suitTypeDict[suitType] >= 2)
                    {
                        CalculateStarSoulTwoSuitProperties(suitType);
                    }
                }
            }
            
            //有主属性加的属性重新计算
            if(starSoulProperties.ContainsKey(ActorPropertyType.Strength))
            {
                // Repeats the primary-stat conversion using only the star-soul share of each
                // primary stat, so that share also feeds converted stats. Because the reset keeps
                // keys and only zeroes values, a key can be present with value 0, and then every
                // effect value here is 0. These calls pass false as the third argument, while the
                // other star-soul calls pass true.
                for (int i = 0; i < rA.StrConvertType.Count; ++i)
                {
                    var effectValue = (_level.Value - 1) * (starSoulProperties[ActorPropertyType.Strength] * rA.StrConvertValue[i]);
                    CalculateStarSoulProperties(rA.StrConvertType[i], effectValue,false);
                }
            }
            if (starSoulProperties.ContainsKey(ActorPropertyType.Dexterity))
            {
                for (int i = 0; i < rA.DexConvertType.Count; ++i)
                {
                    var effectValue = (_level.Value - 1) * (starSoulProperties[ActorPropertyType.Dexterity] * rA.DexConvertValue[i]);
                    CalculateStarSoulProperties(rA.DexConvertType[i], effectValue,false);
                }
            }
            if (starSoulProperties.ContainsKey(ActorPropertyType.Intelligence))
            {
                for (int i = 0; i < rA.IntConvertType.Count; ++i)
                {
                    var effectValue = (_level.Value - 1) * (starSoulProperties[ActorPropertyType.Intelligence] * rA.IntConvertValue[i]);
                    CalculateStarSoulProperties(rA.IntConvertType[i], effectValue,false);
                }
            }
            if (starSoulProperties.ContainsKey(ActorPropertyType.Constitution))
            {
                for (int i = 0; i < rA.ConConvertType.Count; ++i)
                {
                    var effectValue = (_level.Value - 1) * (starSoulProperties[ActorPropertyType.Constitution] * rA.ConConvertValue[i]);
                    CalculateStarSoulProperties(rA.ConConvertType[i], effectValue,false);
                }
            }

            testFunction();

            //卡牌集合属性
            foreach(var key in this.ugcCardRate.Keys)
            {
                // Each key in ugcCardRate must already be in _properties, because += through the
                // indexer throws KeyNotFoundException on a missing key.
                this._properties[key] += this.ugcCardRate[key];
            }

            testFunction();

            //氏族技能
            if (Singleton<CharacterMgr>.Instance.GuildId.Value != 0)
            {
                // Guild skills apply only while the character belongs to a guild, that is, when
                // GuildId is not 0.
                GuildCultivateModel GuildInterface = Singleton<PersistentMgr>.Instance.GetInterface<GuildCultivateModel>();
                var GuildSkillInfo = GuildInterface.GetSkillInfo();
                // Reads skill slots 1 through 10. A stored level of 0 means the skill is not
                // learned and is skipped.
                for (int i = 1; i < 11; i++)
                {
                    if (GuildSkillInfo[i] != 0)
                    {
                        int skillID = RefGuildSkill.GetSkillID(i, GuildSkillInfo[i]);
                        RefGuildSkill CurrentLVSkill = RefGuildSkill.GetRefData(skillID);
                        // A skill whose type is NULL adds no attribute. Other skill types are
                        // created at 0 in _properties if absent, then have their value added.
                        if (CurrentLVSkill.type != ActorPropertyType.NULL)
                        {
                            if (!this._properties.ContainsKey(CurrentLVSkill.type))
                            {
                                this._properties.Add(CurrentLVSkill.type, 0);
                            }
                            this._properties[CurrentLVSkill.type] += CurrentLVSkill.value;
                            
                        }
                    }
                }
            }

            testFunction();

            // The two hero-array steps run after every other source has contributed.
            CalculateHeroArrayLinkAttribute();
            CalculateHeroArrayAttribute();

            // Current HP is set equal to the final MaxHp, so each recalculation leaves the hero at
            // full health.
            _properties[ActorPropertyType.Hp] = _properties[ActorPropertyType.MaxHp];
            // Sends HeroAttributeChange with this hero's id only after all properties are final.
            MsgSender.SendMsg(SendType.HeroAttributeChange, hero_id);
        }
    }
}

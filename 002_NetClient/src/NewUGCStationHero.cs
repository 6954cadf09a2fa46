/*
 * Sets up and runs a defending hero stationed on a UGC dungeon tile. The constructor creates the
 * actor, registers it with the stage's battle manager, and picks the hero's level, packed star
 * value, rank and break level from the mode and the attacked island. It passes these to
 * InitBattleProperties, which rebuilds the hero's properties from reference tables and adds the
 * hero's global passives to shared dictionaries on the battle manager. Update advances a timer by
 * Time.deltaTime. After a hit it lets the AI fight; otherwise it keeps the hero at its post and
 * picks an opponent whose tile is near the post in the walkable list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewUGCStationHero
{
    /// <summary>
    /// The scene actor, copied from __actor_info_cache.Actor after the AI component is added;
    /// Update and SetHurtState drive it.
    /// </summary>
    Actor __actor_cache;
    ActorInfo __actor_info_cache;
    /// <summary>
    /// Opponent currently chased. It is cleared when the opponent dies, leaves the walkable-list
    /// window around the post, or Destroy runs.
    /// </summary>
    private Actor __attack_target;
    UGCModuleDungeon __stage_cache;
    UGCModuleBattleManager __batter_mgr_cache;
    /// <summary>
    /// Born position, kept as the post the hero walks back to and snaps onto when idle.
    /// </summary>
    Vector3 __station_pos;
    /// <summary>
    /// Read from the UGCStationHeroScanRange setting and squared in place in the constructor.
    /// </summary>
    float __check_range_square;
    /// <summary>
    /// Passive-skill tier, 1 or higher, derived from break level in InitBattleProperties and used
    /// to look up RefUgcPassivitySkill rows.
    /// </summary>
    public int ugcSkillLevel;
    

    int __inst_id;
    /// <summary>
    /// Index of the station's tile in mapInfo.walkableList, or -1 if absent. An opponent counts as
    /// near when its own tile index is within 3 of this.
    /// </summary>
    int __station_index;
    /// <summary>
    /// Expects the current stage to be a UGCModuleDungeon with a UGCModuleBattleManager; both are
    /// cast with as and used at once. The actor is created and assigned before InitBattleProperties
    /// runs, because that method reads everything through ActorData, which returns
    /// __actor_info_cache.
    /// </summary>
    public NewUGCStationHero(int _actor_id, Vector3 _born_pos)
    {
        __stage_cache = Singleton<StageMgr>.Instance.Stage as UGCModuleDungeon;
        __batter_mgr_cache = __stage_cache.BattleMgr as UGCModuleBattleManager;
        __inst_id = __stage_cache.GenerateActorInstId();
        HeroModule.BizHero.CalculateProperties(_actor_id,true);
        // In UGC test mode the hero gets fixed values: level 1, packed star 10 (star 1, phase 0),
        // rank 1, break 1.
        if (CatGame.isUGCTest)
        {
            __actor_info_cache = ActorInfo.CreateActor(__inst_id, _actor_id, true, false, 1f, null, ActorMatType.InGame);
            // Registered as a defender, with 2 passed through to the battle manager as given.
            __batter_mgr_cache.AddActor(__actor_info_cache, 2, EFighterType.Defencer);
            // The actor's own setup runs first with -1 for each argument; the InitBattleProperties
            // of this class then overwrites the values it sets.
            __actor_info_cache.InitBattleProperties(-1, -1, -1, -1);
            InitBattleProperties(1, 10, 1, 1);
        }
        else
        {
            __actor_info_cache = ActorInfo.CreateActor(__inst_id, _actor_id, true, false, 1f, null, ActorMatType.InGame);
            __batter_mgr_cache.AddActor(__actor_info_cache, 2, EFighterType.Defencer);
            __actor_info_cache.InitBattleProperties(-1, -1, -1, -1);
            // In PVE the values come from the island being attacked. If the island lookup fails or
            // no branch matches, this class's InitBattleProperties is not called.
            if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.PVE)
            {
                var ugcModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
                var modelWorldMap = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
                WorldMapModel.UGCIsland island;
                if (modelWorldMap.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out island))
                {
                    // Base islands: prefabId 0 takes hero stats from the opponent's defend form;
                    // any other id reads them from its RefUGCBaseIslandPrefab row.
                    if (island.islandType == WorldMapModel.IslandType.UgcBaseIsland)
                    {
                        //矿点岛
                        if (island.prefabId == 0) //动态生成岛屿
                        {
                            CatDebugger.Log("攻击对手岛 （敌人岛） => 创建驻扎英雄 .");
                            UGCDefendForm tempForm;
                            if (ugcModel.TryGetOpponentDefendForm(UGCModuleDungeon.currentAttackBaseId, out tempForm))
                            {
                                var hero = tempForm.hero;
                                // Star and phase are packed into one value. For example, starLevel
                                // 3 and starPhase 2 give 32, which InitBattleProperties splits
                                // back with /10 and %10.
                                InitBattleProperties(hero.level, hero.starLevel * 10 + hero.starPhase, hero.rankLevel, hero.breakLevel);
                            }
                            else
                            {
                                CatDebugger.LogError("攻击对手岛 => 创建驻扎英雄 => 发现对手的DefnedForm不存在 .");
                            }
                        }
                        else
                        {
                            CatDebugger.Log("攻击对手岛 （Prefab岛） => 创建驻扎英雄 .");
                            var uGCBaseIslandPrefab = RefUGCBaseIslandPrefab.GetRefData(island.prefabId);
                            // The prefab row's heroStar is passed as the packed star value as it
                            // is.
                            InitBattleProperties(uGCBaseIslandPrefab.heroLevel, uGCBaseIslandPrefab.heroStar, uGCBaseIslandPrefab.heroRuneLevel, uGCBaseIslandPrefab.heroBreachLevel);
                        }
                    }
                    else if (island.islandType == WorldMapModel.IslandType.UgcResIsland)
                    {
                        if (island.prefabId == 0)
                        {
                            var info = island as WorldMapModel.UgcResIslandInfo;
                            if (island.belongType == WorldMapModel.IslandBelongType.Npc)
                            {
                                CatDebugger.Log("攻击资源岛 （NPC岛） => 创建驻扎英雄 .");
                                // The reference key combines the two values: resourceType 2 with
                                // islandLevel 5 gives 205.
                                var type = (int)info.resourceType * 100 + island.islandLevel;
                                RefUGCResIslands resIslandRef = RefUGCResIslands.GetRefData(type);
                                var battleTeampBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
                                // Hero level matches the first hero in the attacking team's list,
                                // while star, rune and breach levels come from the island's
                                // reference row.
                                var playerHero = HeroModule.BizHero.GetHeroLevel(battleTeampBiz.HeroList[0]);
                                InitBattleProperties(playerHero, resIslandRef.heroStar, resIslandRef.heroRuneLevel, resIslandRef.heroBreachLevel);
                            }
                            else if (island.belongType == WorldMapModel.IslandBelongType.Enemy)
                            {
                                CatDebugger.Log("攻击资源岛 （敌人岛） => 创建驻扎英雄 .");
                                info = island as WorldMapModel.UgcResIslandInfo;
                                // Enemy-owned resource island: every value comes from the island
                                // info, with star packed as heroStar*10+starPhase.
                                InitBattleProperties(info.heroLevel, info.heroStar * 10 + info.starPhase, info.heroRankLevel, info.heroBreakLevel);
                            }
                        }
                        else //预置岛屿
                        {
                            CatDebugger.Log("| -- 是预置,取本地的formId和level .");
                            var uGCBaseIslandPrefab = RefUGCResIslandPrefab.GetRefData(island.prefabId);
                            InitBattleProperties(uGCBaseIslandPrefab.heroLevel, uGCBaseIslandPrefab.heroStar, uGCBaseIslandPrefab.heroRuneLevel, uGCBaseIslandPrefab.heroBreachLevel);
                        }
                    }
                }
            }
            else if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.Test)
            {
                // Reads the stored hero data for this actor's reference id; ActorData works here
                // because __actor_info_cache is already set.
                var starLevelData = HeroModule.BizHero.GetBoHeroData(ActorData.Refdata.Id);
                InitBattleProperties(starLevelData.level, starLevelData.starLevel * 10 + starLevelData.phase, starLevelData.rankLevel, starLevelData.breakLevel);
            }
            else if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.L_1_1)
            {
                var starLevelData = HeroModule.BizHero.GetBoHeroData(109);
                // Fixed values: level 10, star 1 phase 0, rank 1, break 1.
                InitBattleProperties(10, 10, 1, 1);
            }
        }

        // Placement happens after properties are set. The actor faces Vector3.back, the same
        // direction Update turns it to when idle at its post.
        __actor_info_cache.Actor.Position = _born_pos;
        __actor_info_cache.Actor.Direction = Vector3.back;
        __actor_info_cache.Actor.gameObject.SetActive(true);
        
        // Every hurt callback puts the hero in the hurt state for 30 seconds through OnHurt, which
        // is what makes Update hand control to the AI.
        __actor_info_cache.ActionCallBack_OnHurt.Add(_damge =>
        {
            OnHurt(_damge);
        });

        // The AI component is added and initialised here, then switched off below until the hero
        // is hurt or has a target.
        __actor_info_cache.Actor.AddMissingComponent<ControledActorAI>().InitAICtrl();
        __actor_info_cache.Actor.AI.IsNonecaptain = true;
        __actor_cache = __actor_info_cache.Actor;

        __check_range_square = RefGeneral.GetFloatValue("UGCStationHeroScanRange");        
        __check_range_square *= __check_range_square;

        __actor_cache.EnableAIControl(false);

        __station_pos = _born_pos;
        // Tile coordinates divide z and x by TILE_SIZE and truncate toward zero, z first. For
        // example, TILE_SIZE 2 and position (5,0,7) give tile (3,2).
        int pos_v = (int)(__station_pos.z / UGCModuleDungeon.TILE_SIZE);
        int pos_h = (int)(__station_pos.x / UGCModuleDungeon.TILE_SIZE);        
        Vector2 pos = new Vector2(pos_v, pos_h);
        // IndexOf compares Vector2 values and returns -1 if the tile is not in the list.
        __station_index = __stage_cache.mapInfo.walkableList.IndexOf(pos);
    }

    /// <summary>
    /// Exposes the actor data; null after Destroy.
    /// </summary>
    public ActorInfo ActorData
    {
        get
        {
            return __actor_info_cache;
        }
    }

    public int InstId
    {
        get { return __inst_id; }
    }

    /// <summary>
    /// Rebuilds the hero's properties in a fixed order. Base stats are scaled by star level, then
    /// come level conversions, rune ranks, rank percentage boosts, breach and talent bonuses, UGC
    /// growth scaling, global passives, and a final guide or difficulty adjustment. Order matters,
    /// because each percentage step reads values already raised by earlier steps. starlevel is
    /// packed as star*10+phase.
    /// </summary>
    public void InitBattleProperties(int level, int starlevel, int ranklevel, int breaklevel)
    {
        CatDebugger.Log(string.Format("| -- 英雄等级: {0} , 星级: {1} , 符文: {2}, 突破: {3}", level, starlevel, ranklevel, breaklevel));
        RefActor actorRef = RefActor.GetRefData(ActorData.Refdata.Id);
        // A packed value of 32 looks up star 3, phase 2.
        RefStarLevel starLevel = RefStarLevel.GetRefData(ActorData.Refdata.Id, starlevel / 10, starlevel % 10);
        RefRankInfo rankInfo = RefRankInfo.GetRefData(ActorData.Refdata.Id, ranklevel);

        // Main attributes are scaled by MainGrowthFix and rounded up. For example, Strength 55
        // with fix 1.1 gives 60.5, which is set as 61.
        ActorData.Properties.Set(ActorPropertyType.Strength, Mathf.CeilToInt(actorRef.Strength * starLevel.MainGrowthFix));
        ActorData.Properties.Set(ActorPropertyType.Dexterity, Mathf.CeilToInt(actorRef.Dexterity * starLevel.MainGrowthFix));
        ActorData.Properties.Set(ActorPropertyType.Intelligence, Mathf.CeilToInt(actorRef.Intelligence * starLevel.MainGrowthFix));
        ActorData.Properties.Set(ActorPropertyType.Constitution, Mathf.CeilToInt(actorRef.Constitution * starLevel.MainGrowthFix));

        ActorData.Properties.Set(ActorPropertyType.MonstetLevel, level);
        // Run speed is stored scaled by 10000 and divided back here.
        ActorData.Properties.Set(ActorPropertyType.MovementSpeed, actorRef.RunSpeed_f / 10000);

        ActorData.Properties.Set(ActorPropertyType.MaxSuperArmor, actorRef.SuperArmor);
        ActorData.Properties.Set(ActorPropertyType.Crit, actorRef.Crit);
        ActorData.Properties.Set(ActorPropertyType.CritDmg, actorRef.CritDmg);
        ActorData.Properties.Set(ActorPropertyType.PhysDefIgnore, actorRef.PhysDefIgnore);
        ActorData.Properties.Set(ActorPropertyType.MagicDefIgnore, actorRef.MagicDefIgnore);

        ActorData.Properties.Set(ActorPropertyType.AtkSpeedBounus, actorRef.AtkSpeedBounus);
        ActorData.Properties.Set(ActorPropertyType.MovementSpeedBounus, actorRef.MovementSpeedBounus);
        ActorData.Properties.Set(ActorPropertyType.CoolDown, actorRef.CoolDown);
        ActorData.Properties.Set(ActorPropertyType.NormalAtkDmgBounus, actorRef.NormalAtkDmgBounus);
        ActorData.Properties.Set(ActorPropertyType.SkillDmgBounus, actorRef.SkillDmgBounus);
        ActorData.Properties.Set(ActorPropertyType.PhysDmgBounus, actorRef.PhysDmgBounus);
        ActorData.Properties.Set(ActorPropertyType.MagicDmgBounus, actorRef.MagicDmgBounus);
        ActorData.Properties.Set(ActorPropertyType.SuperArmorDmgBounus, actorRef.SuperArmorDmgBounus);
        ActorData.Properties.Set(ActorPropertyType.TeamSkillEnergeBounus, actorRef.TeamSkillEnergeBounus);
        
        ActorData.Properties.Set(ActorPropertyType.NormalAtkLeech, actorRef.NormalAtkLeech);
        ActorData.Properties.Set(ActorPropertyType.SkillLeech, actorRef.SkillLeech);
        ActorData.Properties.Set(ActorPropertyType.CritResist, actorRef.CritResist);
        ActorData.Properties.Set(ActorPropertyType.CritDmgResist, actorRef.CritDmgResist);

        ActorData.Properties.Set(ActorPropertyType.HPRegen, actorRef.HPRegen);
        ActorData.Properties.Set(ActorPropertyType.CureBounus, actorRef.CureBounus);
        ActorData.Properties.Set(ActorPropertyType.CureFix, actorRef.CureFix);
        ActorData.Properties.Set(ActorPropertyType.DmgRefelect, actorRef.DmgRefelect);

        //添加减伤属性
        ActorData.Properties.Set(ActorPropertyType.NormalAtkDmgReduction, actorRef.NormalAtkDmgReduction);
        ActorData.Properties.Set(ActorPropertyType.SkillDmgReduction, actorRef.SkillDmgReduction);
        ActorData.Properties.Set(ActorPropertyType.PhysDmgReduction, actorRef.PhysDmgReduction);
        ActorData.Properties.Set(ActorPropertyType.MagicDmgReduction, actorRef.MagicDmgReduction);
        ActorData.Properties.Set(ActorPropertyType.SuperArmorDmgReduction, actorRef.SuperArmorDmgReduction);
        //增加怒气上限
        ActorData.Properties.Set(ActorPropertyType.SuperArmor, actorRef.SuperArmor);
        ActorData.Properties.Set(ActorPropertyType.AngerBounus, actorRef.AngerBounus);

        ActorData.Properties.Set(ActorPropertyType.PoisonReduce, actorRef.poisonReduce);
        ActorData.Properties.Set(ActorPropertyType.BurnReduce, actorRef.burnReduce);
        ActorData.Properties.Set(ActorPropertyType.BleedReduce, actorRef.bleedReduce);
        ActorData.Properties.Set(ActorPropertyType.PlagueReduce, actorRef.plagueReduce);

        ActorData.Properties.Set(ActorPropertyType.MaxHp, Mathf.CeilToInt(actorRef.MaxHP * starLevel.PhaseToHpFix));
        // Hp starts full at the new MaxHp.
        ActorData.Properties.Set(ActorPropertyType.Hp, ActorData.Properties.Get(ActorPropertyType.MaxHp).Value);
        ActorData.Properties.Set(ActorPropertyType.PhysAtk, Mathf.CeilToInt(actorRef.PhysAtk * starLevel.PhaseToPaFix));
        ActorData.Properties.Set(ActorPropertyType.MagicAtk, Mathf.CeilToInt(actorRef.MagicAtk * starLevel.PhaseToMaFix));
        ActorData.Properties.Set(ActorPropertyType.PhysDef, Mathf.CeilToInt(actorRef.PhysDef * starLevel.PhaseToDfFix));
        ActorData.Properties.Set(ActorPropertyType.MagicDef, Mathf.CeilToInt(actorRef.MagicDef * starLevel.PhaseToMfFix));

        // Each attribute converts into its listed properties at (level-1) times attribute times
        // rate, so level 1 adds nothing. For example, level 11, Strength 61 and rate 0.5 add 305.
        for (int i = 0; i < actorRef.StrConvertType.Count; i++)
        {
            float value = (level - 1) * (ActorData.Properties.Get(ActorPropertyType.Strength).Value * actorRef.StrConvertValue[i]);
            ActorData.Properties.Set(actorRef.StrConvertType[i], ActorData.Properties.Get(actorRef.StrConvertType[i]).Value + value);
        }

        for (int i = 0; i < actorRef.DexConvertType.Count; i++)
        {
            float value = (level - 1) * (ActorData.Properties.Get(ActorPropertyType.Dexterity).Value * actorRef.DexConvertValue[i]);
            ActorData.Properties.Set(actorRef.DexConvertType[i], ActorData.Properties.Get(actorRef.DexConvertType[i]).Value + value);
        }

        for (int i = 0; i < actorRef.IntConvertType.Count; i++)
        {
            float value = (level - 1) * (ActorData.Properties.Get(ActorPropertyType.Intelligence).Value * actorRef.IntConvertValue[i]);
            ActorData.Properties.Set(actorRef.IntConvertType[i], ActorData.Properties.Get(actorRef.IntConvertType[i]).Value + value);
        }

        for (int i = 0; i < actorRef.ConConvertType.Count; i++)
        {
            float value = (level - 1) * (ActorData.Properties.Get(ActorPropertyType.Constitution).Value * actorRef.ConConvertValue[i]);
            ActorData.Properties.Set(actorRef.ConConvertType[i], ActorData.Properties.Get(actorRef.ConConvertType[i]).Value + value);
        }

        //符文
        for (int i = 0; i < ranklevel; i++)
        {
            var data = RefRankInfo.GetRefData(ActorData.Refdata.Id, i);
            for (int j = 0; j < data.RuneID.Count; j++)
            {
                if (data.RuneID[j] == 0)
                {
                    continue;
                }
                var runeData = RefRune.GetRefData(data.RuneID[j]);
                for (int k = 0; k < runeData.AttributeType.Count; k++)
                {
                    ActorData.Properties.Set(runeData.AttributeType[k], ActorData.Properties.Get(runeData.AttributeType[k]).Value + runeData.AttributeValue[k]);
                }
            }
            for (int k = 0; k < data.UnCommonAttributeType.Count; k++)
            {
                ActorData.Properties.Set(data.UnCommonAttributeType[k], ActorData.Properties.Get(data.UnCommonAttributeType[k]).Value + data.UnCommonAttributeValue);
            }
        }

        //基础属性提升
        for (int j = 0; j < ranklevel; j++)
        {
            var data = RefRankInfo.GetRefData(ActorData.Refdata.Id, j);
            for (int i = 0; i < data.AdvanceAttributeType.Count; i++)
            {
                float _value = ActorData.Properties.Get(data.AdvanceAttributeType[i]).Value;
                _value = _value * data.AdvanceAttributePercentage * 0.0001f;
                ActorData.Properties.Set(data.AdvanceAttributeType[i], ActorData.Properties.Get(data.AdvanceAttributeType[i]).Value + _value);
            }
        }

        //突破
        if (breaklevel > 0)
        {
            var currentData = RefHeroBreachSet.GetRefData(ActorData.Refdata.Id, breaklevel);
            float value = ActorData.Properties.Get(ActorPropertyType.MaxHp).Value;
            // For example, MaxHp 2000, maxHpPer 1000 and maxHpBase 100 give 2000*0.1+100 = 300, so
            // MaxHp becomes 2300.
            value = value * currentData.maxHpPer * 0.0001f + currentData.maxHpBase;
            ActorData.Properties.Set(ActorPropertyType.MaxHp, ActorData.Properties.Get(ActorPropertyType.MaxHp).Value + value);

            value = ActorData.Properties.Get(ActorPropertyType.PhysAtk).Value;
            value = value * currentData.physAtkPer * 0.0001f + currentData.physAtkBase;
            ActorData.Properties.Set(ActorPropertyType.PhysAtk, ActorData.Properties.Get(ActorPropertyType.PhysAtk).Value + value);

            value = ActorData.Properties.Get(ActorPropertyType.MagicAtk).Value;
            value = value * currentData.magicAtkPer * 0.0001f + currentData.magicAtkBase;
            ActorData.Properties.Set(ActorPropertyType.MagicAtk, ActorData.Properties.Get(ActorPropertyType.MagicAtk).Value + value);

            value = ActorData.Properties.Get(ActorPropertyType.PhysDef).Value;
            value = value * currentData.physDefPer * 0.0001f + currentData.physDefBase;
            ActorData.Properties.Set(ActorPropertyType.PhysDef, ActorData.Properties.Get(ActorPropertyType.PhysDef).Value + value);

            value = ActorData.Properties.Get(ActorPropertyType.MagicDef).Value;
            value = value * currentData.magicDefPer * 0.0001f + currentData.magicDefBase;
            ActorData.Properties.Set(ActorPropertyType.MagicDef, ActorData.Properties.Get(ActorPropertyType.MagicDef).Value + value);

            //天赋效果
            for (int i = 1; i <= breaklevel; i++)
            {
                var data = RefHeroTalentSet.GetRefData(ActorData.Refdata.Id, i);
                for (int j = 0; j < data.varValue.Count; j++)
                {
                    ActorData.Properties.Set(data.varValueList[j], ActorData.Properties.Get(data.varValueList[j]).Value + data.varValue[j]);
                }

                for (int j = 0; j < data.varPer.Count; j++)
                {
                    float _value = ActorData.Properties.Get(data.varPerList[j]).Value;
                    _value = _value * data.varPer[j] * 0.0001f;
                    ActorData.Properties.Set(data.varPerList[j], ActorData.Properties.Get(data.varPerList[j]).Value + _value);
                }
            }
        }

        // Only the gain above the RefActor base is scaled by UgcGrowthFix and truncated to int.
        // For example, base MaxHP 1000, computed 1800 and fix 0.5 give an offset of 800 scaled to
        // 400, so MaxHp and Hp become 1400.
        float GrowthFix = RefGeneral.GetFloatValue("UgcGrowthFix");
        int offset =  ActorData.Properties.Get(ActorPropertyType.MaxHp).Value - actorRef.MaxHP;
        offset = (int)(offset * GrowthFix);
        ActorData.Properties.Set(ActorPropertyType.MaxHp, actorRef.MaxHP + offset);
        ActorData.Properties.Set(ActorPropertyType.Hp, actorRef.MaxHP + offset);

        offset = ActorData.Properties.Get(ActorPropertyType.PhysAtk).Value - actorRef.PhysAtk;
        offset = (int)(offset * GrowthFix);
        ActorData.Properties.Set(ActorPropertyType.PhysAtk, actorRef.PhysAtk + offset);

        offset = ActorData.Properties.Get(ActorPropertyType.PhysDef).Value - actorRef.PhysDef;
        offset = (int)(offset * GrowthFix);
        ActorData.Properties.Set(ActorPropertyType.PhysDef, actorRef.PhysDef + offset);

        offset = ActorData.Properties.Get(ActorPropertyType.MagicAtk).Value - actorRef.MagicAtk;
        offset = (int)(offset * GrowthFix);
        ActorData.Properties.Set(ActorPropertyType.MagicAtk, actorRef.MagicAtk + offset);

        offset = ActorData.Properties.Get(ActorPropertyType.MagicDef).Value - actorRef.MagicDef;
        offset = (int)(offset * GrowthFix);
        ActorData.Properties.Set(ActorPropertyType.MagicDef, actorRef.MagicDef + offset);

        // Property indices 22 through 47 get the same scaling, measured against
        // Refdata.propertiesCache instead of the RefActor row.
        for (int i = 22; i <= 47; ++i)
        {
            offset = ActorData.Properties.Get((ActorPropertyType)i).Value - ActorData.Refdata.propertiesCache[i];
            offset = (int)(offset * GrowthFix);
            ActorData.Properties.Set((ActorPropertyType)i, ActorData.Refdata.propertiesCache[i] + offset, int.MaxValue, int.MinValue);
        }

        //全局被动技能类型
        ugcSkillLevel = 1;
        for (int i = Singleton<GeneralDefine>.Instance.ugcPassivitySkillUp.Count - 1; i >= 0; i--)
        {
            if (breaklevel >= Singleton<GeneralDefine>.Instance.ugcPassivitySkillUp[i])
            {
                ugcSkillLevel = i + 1;
                break;
            }
        }
        // Passive rows 1 to 3 at this tier are read; rows that are missing or have no TypeList are
        // skipped.
        for (int i = 1; i < 4; ++i)
        {
            var cfg = RefUgcPassivitySkill.GetRefdata(ActorData.Refdata.Id, i, ugcSkillLevel);
            if (cfg == null)
            {
                continue;
            }

            if (cfg.TypeList == null)
            {
                continue;
            }

            // Values are summed into the battle manager's defender dictionaries, flat for IsPer 0
            // and percentage for IsPer 1. A type is added with 0 the first time it appears. The
            // dictionaries live on the shared battle manager, so each stationed hero built adds to
            // the same totals. Any other IsPer value is only logged.
            for (int j = 0; j < cfg.TypeList.Count; ++j)
            {
                if (cfg.IsPer[j] == 0)
                {
                    if (!__batter_mgr_cache.defPassvitySkillTypeNoPer.ContainsKey((int)cfg.TypeList[j]))
                    {
                        __batter_mgr_cache.defPassvitySkillTypeNoPer.Add((int)cfg.TypeList[j], 0);

                        CatDebugger.Log("防守方添加了被动技能类型 : "+ cfg.TypeList[j].ToString());
                    }

                    __batter_mgr_cache.defPassvitySkillTypeNoPer[(int)cfg.TypeList[j]] += cfg.Value[j];
                }
                else if (cfg.IsPer[j] == 1)
                {
                    if (!__batter_mgr_cache.defPassvitySkillTypePer.ContainsKey((int)cfg.TypeList[j]))
                    {
                        __batter_mgr_cache.defPassvitySkillTypePer.Add((int)cfg.TypeList[j], 0.0f);

                        CatDebugger.Log("防守方添加了被动技能类型 : "+ cfg.TypeList[j].ToString());
                    }
                    __batter_mgr_cache.defPassvitySkillTypePer[(int)cfg.TypeList[j]] += cfg.Value[j];
                }
                else
                {
                    CatDebugger.Log(string.Format("初始化全局被动技能的时候发现配置有问题 , 英雄 : {0}, 突破等级 : {1}", ActorData.Refdata.Id, breaklevel));
                }
            }
        }
        
        //需要计算物理魔法防御的技能被动
        __batter_mgr_cache.CalculatePassivity(ActorData, UGCPassvitySkillType.MagicDEF);
        __batter_mgr_cache.CalculatePassivity(ActorData, UGCPassvitySkillType.PhysicsDEF);

        //添加新手关斩杀
        if (UGCModuleBattleManager.GetUGCGuideMission() > 0)
        {
            offset = ActorData.Properties.Get(ActorPropertyType.PhysAtk).Value;
            offset /= 3;
            ActorData.Properties.Set(ActorPropertyType.PhysAtk, offset);

            offset = ActorData.Properties.Get(ActorPropertyType.MagicAtk).Value;
            offset /= 3;
            ActorData.Properties.Set(ActorPropertyType.MagicAtk, offset);


            if (UGCModuleBattleManager.GetUGCGuideMission() == 1)
            {
                ActorData.Properties.Set(ActorPropertyType.MaxHp, 1500f);
                ActorData.Properties.Set(ActorPropertyType.Hp, 1500f);
            }
        }
        else
        {
            if (__stage_cache.needToFixDifficulty)
            {
                // UgcDiffDegreeOfDifficulty multiplies attacks, defences and MaxHp, and Hp is
                // reset to the new MaxHp. For example, degree 0.8 turns MaxHp 1400 into 1120.
                float Degree = RefGeneral.GetFloatValue("UgcDiffDegreeOfDifficulty");
                float value = ActorData.Properties.Get(ActorPropertyType.PhysAtk).Value;

                value *= Degree;
                ActorData.Properties.Set(ActorPropertyType.PhysAtk, value);

                value = ActorData.Properties.Get(ActorPropertyType.MagicAtk).Value;
                value *= Degree;
                ActorData.Properties.Set(ActorPropertyType.MagicAtk, value);

                value = ActorData.Properties.Get(ActorPropertyType.PhysDef).Value;
                value *= Degree;
                ActorData.Properties.Set(ActorPropertyType.PhysDef, value);

                value = ActorData.Properties.Get(ActorPropertyType.MagicDef).Value;
                value *= Degree;
                ActorData.Properties.Set(ActorPropertyType.MagicDef, value);

                value = ActorData.Properties.Get(ActorPropertyType.MaxHp).Value;
                value *= Degree;
                ActorData.Properties.Set(ActorPropertyType.MaxHp, value);
                ActorData.Properties.Set(ActorPropertyType.Hp, value);
            }
        }
    }

    /// <summary>
    /// While this is true, Update leaves the actor to its AI and counts m_HurtDuration down in
    /// seconds.
    /// </summary>
    bool m_BeHurt = false;
    float m_HurtDuration = 1f;

    /// <summary>
    /// Enters the hurt state for the given time and sets caster as the actor's target. A later hurt
    /// callback resets the duration to 30 seconds.
    /// </summary>
    public void SetHurtState(Actor caster, float time)
    {
        m_BeHurt = true;
        //攻击英雄
        __actor_cache.TargetActor = caster;
        m_HurtDuration = time;
    }

    /// <summary>
    /// Runs the hero in three states. Hurt turns the AI on and runs the timer. Idle returns to the
    /// post, turns the AI off and scans for a target. Engaged keeps the AI on and drops the target
    /// when it leaves the window. Does nothing once the actor is dead or after Destroy.
    /// </summary>
    public void Update()
    {
        if (__actor_cache == null || __actor_info_cache == null || __actor_info_cache.IsDead())
        {
            return;
        }

        if (m_BeHurt)
        {
            // The AI is only switched on here and stays on after the timer ends, until the idle
            // branch turns it off.
            if (!__actor_cache.AI.enabled)
            {
                __actor_cache.EnableAIControl(true);
            }

            m_HurtDuration -= Time.deltaTime;
            // Clamped to 0 when the timer runs out. The return below skips targeting for this
            // frame even when the timer has just ended.
            if (m_HurtDuration <= 0)
            {
                m_HurtDuration = 0;
                m_BeHurt = false;
            }

            return;
        }

        // Idle state: there is no target, or its data is gone or dead.
        if (__attack_target == null || __attack_target.ActorData == null || __attack_target.ActorData.IsDead())
        {            
            float dist = Vector3.SqrMagnitude(__station_pos - __actor_cache.Position);
            // Squared distance is compared with squared radius. Beyond one radius the hero walks
            // back with path finding; within it the hero stands, faces back and is snapped exactly
            // onto the post.
            if (dist > __actor_cache.GetRadius() * __actor_cache.GetRadius())
            {
                __actor_cache.PushAct(ActionCmd.TrackingPosition(__station_pos));
                __actor_cache.UsePathFinding = true;
            }
            else
            {
                __actor_cache.PushAct(ActionCmd.Stand());
                __actor_cache.FaceDirection(Vector3.back);
                __actor_info_cache.Actor.Position = __station_pos;
                __actor_cache.UsePathFinding = false;
            }

            __attack_target = null;
            // Leaving combat switches the AI off and turns path finding back on, after the snap
            // branch above turned it off.
            if (__actor_cache.AI.enabled)
            {
                __actor_cache.EnableAIControl(false);
                __actor_cache.UsePathFinding = true;
            }

            // Opponents are scanned from the end of the list, and the first whose tile is in the
            // walkable list within 3 entries of the station's index is taken. Nearness is measured
            // in list positions, not world distance.
            List<ActorInfo> other_list = __batter_mgr_cache.GetOtherGroupActorList(__actor_info_cache.GroupID);
            for (int i = other_list.Count - 1; i >= 0; i--)
            {
                int pos_v = (int)(other_list[i].Position.z / UGCModuleDungeon.TILE_SIZE);
                int pos_h = (int)(other_list[i].Position.x / UGCModuleDungeon.TILE_SIZE);
                Vector2 pos = new Vector2(pos_v, pos_h);
                int index = __stage_cache.mapInfo.walkableList.IndexOf(pos);
                if (index < 0)
                {
                    continue;
                }
                if (Mathf.Abs(index - __station_index) <= 3)
                {
                    __attack_target = other_list[i].Actor;
                    break;
                }
            }
        }
        else
        {
            // Engaged state: the AI fights, and the target is kept only while its tile stays
            // within 3 list entries of the station's index.
            if (!__actor_cache.AI.enabled)
            {
                __actor_cache.EnableAIControl(true);
            }
            int pos_v = (int)(__attack_target.Position.z / UGCModuleDungeon.TILE_SIZE);
            int pos_h = (int)(__attack_target.Position.x / UGCModuleDungeon.TILE_SIZE);
            Vector2 pos = new Vector2(pos_v, pos_h);
            int index = __stage_cache.mapInfo.walkableList.IndexOf(pos);
            if (index < 0 || Mathf.Abs(index - __station_index) > 3)
            {
                __attack_target = null;
            }
        }
    }

    /// <summary>
    /// Also true after Destroy.
    /// </summary>
    public bool IsDead()
    {
        return __actor_info_cache == null || __actor_info_cache.IsDead();
    }

    /// <summary>
    /// The damage value is not used; any hit gives 30 seconds of AI control.
    /// </summary>
    void OnHurt(int _value)
    {
        m_BeHurt = true;
        m_HurtDuration = 30.0f;
    }

    /// <summary>
    /// Applies damage through HurtBySelf; ignored when the hero is dead or destroyed.
    /// </summary>
    public void Hurt(int _damge)
    {
        if (__actor_info_cache == null || __actor_info_cache.IsDead())
        {
            return;
        }
        __actor_info_cache.HurtBySelf(_damge);
    }

    /// <summary>
    /// Drops every reference, so Update and Hurt return early and IsDead reports true. Nothing here
    /// deactivates or removes the actor's scene object.
    /// </summary>
    public void Destroy()
    {
        __actor_info_cache = null;
        __actor_cache = null;
        __attack_target = null;
        __stage_cache = null;
        __batter_mgr_cache = null;
    }
}

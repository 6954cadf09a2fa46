/*
 * Holds one actor's combat stats and fills them from one of three sources. The stats are an array
 * of reactive integer properties indexed by ActorPropertyType, plus seven boolean resist flags.
 * The constructor allocates the array and, for player actors, loads a hero property dictionary.
 * InitProperties then copies either those hero values or monster reference data scaled by the
 * current dungeon's multipliers, while AsyncPvpActorInitProperties copies values from the arena
 * fight data. Both init methods reload the flags, resubscribe a super armor watcher that triggers
 * recovery on the parent and, unless the parent has no BuffMgr, snapshot every value into
 * OrigonProperties; Set, Add and the named accessors then read and write the shared array.
 */
using UnityEngine;
using System;
using UniRx;
using System.Collections.Generic;


public class ActorPropertiesInfo
{
    // 魔物的各种数据
    protected ActorInfo parent;

    // 初始属性
    private int[] origon_properties;

    /// <summary>
    /// One entry per ActorPropertyType value, all created in the constructor. Get indexes it by
    /// casting the enum to int, so an enum value of 67 or more would fall outside the array.
    /// </summary>
    protected ActorReactiveProperty[] properties;

    /// <summary>
    /// Slots 0 to 5 hold the stagger, knock back, knock down, knock fly, knock juggled and black
    /// hole resist flags, and slot 6 holds the all-under-control flag. Set and Add send those seven
    /// property types here instead of into the numeric array.
    /// </summary>
    protected bool[] propertiesBool = new bool[7];

    // 英雄属性数据
    private Dictionary<ActorPropertyType, float> heroProperties = null;

    // 护甲订阅
    private IDisposable superArmorSubscription = null;

    /// <summary>
    /// Every slot starts as a fresh ActorReactiveProperty(0, 0), so no entry is ever null.
    /// heroProperties stays null for any actor whose reference type is not Player, and that null is
    /// what later sends InitProperties down the monster branch.
    /// </summary>
    public ActorPropertiesInfo(ActorInfo _parent)
    {
        parent = _parent;
        properties = new ActorReactiveProperty[67];
        for (int i = 0; i < properties.Length; ++i)
        {
            properties[i] = new ActorReactiveProperty(0, 0);
        }

        if (_parent.Refdata.ActorType == EActorType.Player)
        {
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            {
                // UGC dungeons read a separate dictionary for the same hero id. Either way its
                // float values are later truncated to int by Set.
                heroProperties = HeroModule.BizHero.GetUGCPropertyDict(_parent.Refdata.Id);
            }
            else
            {
                heroProperties = HeroModule.BizHero.GetPropertyDict(_parent.Refdata.Id);
            }
        }
    }

    /// <summary>
    /// Null until an init method reaches its snapshot step, which is skipped when the parent's
    /// BuffMgr is null.
    /// </summary>
    public int[] OrigonProperties
    {
        get
        {
            return origon_properties;
        }
        private set
        {
            origon_properties = value;
        }
    }

    /// <summary>
    /// Returns the live array itself, so writes through it reach the same properties that Get and
    /// the named accessors return.
    /// </summary>
    public ActorReactiveProperty[] Properties
    {
        get
        {
            return properties;
        }
    }

    //竞技场
    public void AsyncPvpActorInitProperties(int _hp = -1, int _maxHp = -1, int _superArmor = -1, int _maxSuperArmor = -1)
    {
        // Searches the arena fight data for entries whose hero id equals this actor's reference
        // id; the four parameters are not read. The loop never breaks, so every matching entry
        // runs the block. Later matches overwrite earlier values, and each match adds its own star
        // soul effects.
        IAsyncBattleHeroData asyncBatttleHeroDatas = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
        List<ArenaHeroFightData> _ArenaHeroFightDatas = asyncBatttleHeroDatas.GetPVPFightDataList();

        for (int i = 0; i < _ArenaHeroFightDatas.Count; i++)
        {
            if (this.parent.Refdata.Id == _ArenaHeroFightDatas[i]._hero_id)
            {
                CatDebugger.Log("英雄ID" + _ArenaHeroFightDatas[i]._hero_id);

                // A non-positive max HP is only logged; the values are still applied below.
                if (_ArenaHeroFightDatas[i]._hp_max <= 0)
                {
                    CatDebugger.LogError("服务端下发血量小于等于0" + _ArenaHeroFightDatas[i]._hero_id);
                }
                #region 赋予属性
                Set(ActorPropertyType.MaxHp,_ArenaHeroFightDatas[i]._hp_max);
                // Hp starts full at the server's max, with that same number passed as its upper
                // bound.
                Set(ActorPropertyType.Hp,_ArenaHeroFightDatas[i]._hp_max, _ArenaHeroFightDatas[i]._hp_max);
                Set(ActorPropertyType.Crit,(int)_ArenaHeroFightDatas[i]._crit);
                Set(ActorPropertyType.CritResist,(int)_ArenaHeroFightDatas[i]._crit_res);
                Set(ActorPropertyType.CritDmg,  (int)_ArenaHeroFightDatas[i]._crit_dmG);
                // Super armor likewise starts full, bounded by the server's max.
                Set(ActorPropertyType.SuperArmor,_ArenaHeroFightDatas[i]._sarm_max,_ArenaHeroFightDatas[i]._sarm_max);
                Set(ActorPropertyType.MaxSuperArmor,_ArenaHeroFightDatas[i]._sarm_max);
                Set(ActorPropertyType.PhysAtk,_ArenaHeroFightDatas[i]._phy_atk);
                Set(ActorPropertyType.MagicAtk,_ArenaHeroFightDatas[i]._mag_atk);
                Set(ActorPropertyType.PhysDef,_ArenaHeroFightDatas[i]._phy_def);
                Set(ActorPropertyType.MagicDef,_ArenaHeroFightDatas[i]._mag_def);
                Set(ActorPropertyType.Intelligence,_ArenaHeroFightDatas[i]._int);
                Set(ActorPropertyType.Constitution,_ArenaHeroFightDatas[i]._con);
                Set(ActorPropertyType.Strength,_ArenaHeroFightDatas[i]._str);
                Set(ActorPropertyType.Dexterity,_ArenaHeroFightDatas[i]._dex);
                Set(ActorPropertyType.PhysDefIgnore,(int)_ArenaHeroFightDatas[i]._phy_def_ignore);
                Set(ActorPropertyType.MagicDefIgnore,(int)_ArenaHeroFightDatas[i]._mag_def_ignore);
                // The bonus and reduction stats are given the widest bounds, int.MaxValue and
                // int.MinValue. The casts truncate the server floats toward zero, e.g. 12.9
                // becomes 12.
                Set(ActorPropertyType.AtkSpeedBounus,(int)_ArenaHeroFightDatas[i]._atk_spd_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.MovementSpeedBounus,(int)_ArenaHeroFightDatas[i]._mv_spd_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.CoolDown,(int)_ArenaHeroFightDatas[i]._cool_down, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.NormalAtkDmgBounus,(int)_ArenaHeroFightDatas[i]._natk_dmg_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.SkillDmgBounus,(int)_ArenaHeroFightDatas[i]._sk_dmg_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.PhysDmgBounus,(int)_ArenaHeroFightDatas[i]._phy_dmg_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.MagicDmgBounus,(int)_ArenaHeroFightDatas[i]._mag_dmg_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.SuperArmorDmgBounus,(int)_ArenaHeroFightDatas[i]._sarm_dmg_bonuS, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.TeamSkillEnergeBounus,(int)_ArenaHeroFightDatas[i]._team_sk_eng_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.NormalAtkLeech,(int)_ArenaHeroFightDatas[i]._natk_leech, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.SkillLeech,(int)_ArenaHeroFightDatas[i]._sk_leech, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.CritDmgResist,(int)_ArenaHeroFightDatas[i]._crit_dmg_res, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.HPRegen,(int)_ArenaHeroFightDatas[i]._hp_regen, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.CureBounus,(int)_ArenaHeroFightDatas[i]._cure_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.DmgRefelect,(int)_ArenaHeroFightDatas[i]._dmg_rfl, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.NormalAtkDmgReduction,(int)_ArenaHeroFightDatas[i]._natk_dmg_rdu, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.SkillDmgReduction,(int)_ArenaHeroFightDatas[i]._sk_dmg_rdu, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.PhysDmgReduction,(int)_ArenaHeroFightDatas[i]._phy_dmg_rdu, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.MagicDmgReduction,(int)_ArenaHeroFightDatas[i]._mag_dmg_rdu, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.SuperArmorDmgReduction,(int)_ArenaHeroFightDatas[i]._sarm_dmg_rdu, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.MonstetLevel, _ArenaHeroFightDatas[i]._level);

                // The resist flags come from the actor's reference data rather than from the fight
                // data, and the all-under-control flag is cleared.
                propertiesBool[0] = this.parent.Refdata.StaggerResist;
                propertiesBool[1] = this.parent.Refdata.KnockBackResist;
                propertiesBool[2] = this.parent.Refdata.KnockDownResist;
                propertiesBool[3] = this.parent.Refdata.KnockFlyResist;
                propertiesBool[4] = this.parent.Refdata.KnockJuggledResist;
                propertiesBool[5] = this.parent.Refdata.BlackHoleResist;
                propertiesBool[6] = false;

                parent.StarSoulMgr.Add(_ArenaHeroFightDatas[i].star_soul_effects);
                #endregion
            }
        }

        // Disposing the previous watcher keeps repeated initialisation from stacking several
        // handlers on one property, each of which would call the recovery methods again.
        if (superArmorSubscription != null)
        {
            superArmorSubscription.Dispose();
        }
        SuperArmor = Get(ActorPropertyType.SuperArmor);
        // The handler clamps only its local copy into 0..MaxSuperArmor and does not write it back.
        // Below the max it calls RecoverSuperArmorStep. At exactly zero it first sends
        // ActorSuperArmorEmpty and calls RecoverSuperArmorImmediately, and in this arena version
        // the step call still follows. With max 100: 150 clamps to 100 and does nothing, 40 steps,
        // and -5 clamps to 0 and takes the empty path. A UniRx ReactiveProperty normally pushes
        // its current value to a new subscriber, so this can fire at once.
        superArmorSubscription = SuperArmor.Subscribe(x => {
            x = Mathf.Clamp(x, 0, MaxSuperArmor.Value);

            if (x < MaxSuperArmor.Value)
            {
                if (x == 0)
                {
                    MsgSender.SendMsg(SendType.ActorSuperArmorEmpty, this.parent);

                    this.parent.RecoverSuperArmorImmediately();
                }

                this.parent.RecoverSuperArmorStep();
            }
        });

        // check component
        if (parent == null)
        {
            CatDebugger.Log("parent == null");
            return;
        }
        // Returning here skips the snapshot. OrigonProperties then stays null on a first call, or
        // keeps the previous snapshot on later calls.
        if (parent.BuffMgr == null)
        {
            CatDebugger.Log("parent.BuffMgr == null");
            return;
        }

        if (origon_properties == null)
        {
            origon_properties = new int[properties.Length];
        }
        // Copies every value as it stands after the assignments above, reusing the array allocated
        // on the first call.
        for (int i = 0; i < properties.Length; ++i)
        {
            origon_properties[i] = properties[i].Value;
        }
    }

    /// <summary>
    /// Chooses hero or monster values by whether the constructor loaded heroProperties. A parameter
    /// left at -1 means "use the computed value", and any other number overrides it. Afterwards it
    /// resets the resist flags, rewires the super armor watcher and snapshots the values. In a
    /// Trial dungeon it then adds the trial's fixes on top.
    /// </summary>
    public void InitProperties(int _hp = -1, int _maxHp = -1, int _superArmor = -1, int _maxSuperArmor = -1)
    {
        int maxHp = parent.Refdata.MaxHP;

        if (heroProperties != null)
        {
            // The dictionary indexer throws KeyNotFoundException for a missing key, so the hero
            // dictionary must hold every type read on this branch. The float is truncated, e.g.
            // 1234.9 gives 1234.
            maxHp = (int)heroProperties[ActorPropertyType.MaxHp];
            Set(ActorPropertyType.MaxHp, _maxHp == -1 ? maxHp : _maxHp);
            // Hero HP always starts full at whatever MaxHp ended up as, including an override; _hp
            // is not read on this branch.
            Set(ActorPropertyType.Hp, Get(ActorPropertyType.MaxHp).Value, Get(ActorPropertyType.MaxHp).Value);
            Set(ActorPropertyType.MaxSuperArmor, _maxSuperArmor == -1 ? (int)heroProperties[ActorPropertyType.MaxSuperArmor] : _maxSuperArmor);
            Set(ActorPropertyType.SuperArmor, _superArmor == -1 ? (int)heroProperties[ActorPropertyType.MaxSuperArmor] : _superArmor, _maxSuperArmor);

            // In Online gameplay only HP and super armor are assigned here. The other hero stats
            // keep whatever values they already hold.
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            {
                //异步的竞技场已经提前赋完
                Set(ActorPropertyType.Crit, heroProperties[ActorPropertyType.Crit]);
                Set(ActorPropertyType.CritResist, heroProperties[ActorPropertyType.CritResist]);
                Set(ActorPropertyType.CritDmg, heroProperties[ActorPropertyType.CritDmg]);
                Set(ActorPropertyType.PhysAtk, heroProperties[ActorPropertyType.PhysAtk]);
                Set(ActorPropertyType.MagicAtk, heroProperties[ActorPropertyType.MagicAtk]);
                Set(ActorPropertyType.PhysDef, heroProperties[ActorPropertyType.PhysDef]);
                Set(ActorPropertyType.MagicDef, heroProperties[ActorPropertyType.MagicDef]);
                Set(ActorPropertyType.Strength, heroProperties[ActorPropertyType.Strength]);
                Set(ActorPropertyType.Dexterity, heroProperties[ActorPropertyType.Dexterity]);
                Set(ActorPropertyType.Intelligence, heroProperties[ActorPropertyType.Intelligence]);
                Set(ActorPropertyType.Constitution, heroProperties[ActorPropertyType.Constitution]);
                Set(ActorPropertyType.PhysDefIgnore, heroProperties[ActorPropertyType.PhysDefIgnore]);
                Set(ActorPropertyType.MagicDefIgnore, heroProperties[ActorPropertyType.MagicDefIgnore]);
                // On this branch the bonus stats get max 0 and min int.MinValue, whereas the arena
                // path passes int.MaxValue as max. How those bounds act depends on
                // ActorReactiveProperty.
                Set(ActorPropertyType.AtkSpeedBounus, heroProperties[ActorPropertyType.AtkSpeedBounus], 0, int.MinValue);
                Set(ActorPropertyType.MovementSpeedBounus, heroProperties[ActorPropertyType.MovementSpeedBounus], 0, int.MinValue);
                Set(ActorPropertyType.CoolDown, heroProperties[ActorPropertyType.CoolDown], 0, int.MinValue);
                Set(ActorPropertyType.NormalAtkDmgBounus, heroProperties[ActorPropertyType.NormalAtkDmgBounus], 0, int.MinValue);
                Set(ActorPropertyType.SkillDmgBounus, heroProperties[ActorPropertyType.SkillDmgBounus], 0, int.MinValue);
                Set(ActorPropertyType.PhysDmgBounus, heroProperties[ActorPropertyType.PhysDmgBounus], 0, int.MinValue);
                Set(ActorPropertyType.MagicDmgBounus, heroProperties[ActorPropertyType.MagicDmgBounus], 0, int.MinValue);
                Set(ActorPropertyType.SuperArmorDmgBounus, heroProperties[ActorPropertyType.SuperArmorDmgBounus], 0, int.MinValue);
                Set(ActorPropertyType.TeamSkillEnergeBounus, heroProperties[ActorPropertyType.TeamSkillEnergeBounus], 0, int.MinValue);
                Set(ActorPropertyType.NormalAtkLeech, heroProperties[ActorPropertyType.NormalAtkLeech], 0, int.MinValue);
                Set(ActorPropertyType.SkillLeech, heroProperties[ActorPropertyType.SkillLeech], 0, int.MinValue);
                Set(ActorPropertyType.CritDmgResist, heroProperties[ActorPropertyType.CritDmgResist], 0, int.MinValue);
                Set(ActorPropertyType.HPRegen, heroProperties[ActorPropertyType.HPRegen], 0, int.MinValue);
                Set(ActorPropertyType.CureBounus, heroProperties[ActorPropertyType.CureBounus], 0, int.MinValue);
                Set(ActorPropertyType.CureFix, heroProperties[ActorPropertyType.CureFix], 0, int.MinValue);
                Set(ActorPropertyType.DmgRefelect, heroProperties[ActorPropertyType.DmgRefelect], 0, int.MinValue);
                Set(ActorPropertyType.NormalAtkDmgReduction, heroProperties[ActorPropertyType.NormalAtkDmgReduction], 0, int.MinValue);
                Set(ActorPropertyType.SkillDmgReduction, heroProperties[ActorPropertyType.SkillDmgReduction], 0, int.MinValue);
                Set(ActorPropertyType.PhysDmgReduction, heroProperties[ActorPropertyType.PhysDmgReduction], 0, int.MinValue);
                Set(ActorPropertyType.MagicDmgReduction, heroProperties[ActorPropertyType.MagicDmgReduction], 0, int.MinValue);
                Set(ActorPropertyType.SuperArmorDmgReduction, heroProperties[ActorPropertyType.SuperArmorDmgReduction], 0, int.MinValue);
                // Level comes from the hero module by id rather than from the dictionary, and
                // BodyChage is reset to 0.
                Set(ActorPropertyType.MonstetLevel, HeroModule.BizHero.GetLevel(parent.Refdata.Id));
                Set(ActorPropertyType.BodyChage, 0);
                Set(ActorPropertyType.AngerBounus, heroProperties[ActorPropertyType.AngerBounus], 0, int.MinValue);
            }
        }
        else
        {
            #region 怪物属性
            // Each multiplier defaults to 1, so in unit tests and outside the three dungeon types
            // below, monsters keep their reference values.
            float atk_multi = 1;
            float mag_atk_multi = 1;
            float def_multi = 1;
            float mag_def_multi = 1;
            float hp_multi = 1;
            float super_amour_multi = 1;

            RefTower towerRefData = null;

            // Unit tests skip the dungeon lookups entirely.
            if (!CatGame.IsUnitTest())
            {
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
                {
                    // Within each dungeon type, the actor's own ActorType picks the boss, elite or
                    // ordinary set of six multipliers. Any type other than Boss or Elite uses the
                    // ordinary set.
                    RefChallenge challenge = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().Challenge;

                    if (parent.ActorType == EActorType.Boss)
                    {
                        atk_multi = challenge.bossPhyAtkFix;
                        mag_atk_multi = challenge.bossMagAtkFix;
                        def_multi = challenge.bossPhyDefFix;
                        mag_def_multi = challenge.bossMagDefFix;
                        hp_multi = challenge.bossHpFix;
                        super_amour_multi = challenge.bossSuperArmorFix;
                    }
                    else if (parent.ActorType == EActorType.Elite)
                    {
                        atk_multi = challenge.elitePhyAtkFix;
                        mag_atk_multi = challenge.eliteMagAtkFix;
                        def_multi = challenge.elitePhyDefFix;
                        mag_def_multi = challenge.eliteMagDefFix;
                        hp_multi = challenge.eliteHpFix;
                        super_amour_multi = challenge.eliteSuperArmorFix;
                    }
                    else
                    {
                        atk_multi = challenge.phyAtkFix;
                        mag_atk_multi = challenge.magAtkFix;
                        def_multi = challenge.phyDefFix;
                        mag_def_multi = challenge.magDefFix;
                        hp_multi = challenge.hpFix;
                        super_amour_multi = challenge.superArmorFix;
                    }
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
                {
                    // Tower multipliers come from the reference row of the tower currently being
                    // fought, found through the persistent tower model.
                    ITowerModel iTowerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
                    towerRefData = RefTower.GetRefdata(iTowerModel.GetCurrentFightTowerId());
                    if (parent.ActorType == EActorType.Boss)
                    {
                        atk_multi = towerRefData.bossPhyAtkFix;
                        mag_atk_multi = towerRefData.bossMagAtkFix;
                        def_multi = towerRefData.bossPhyDefFix;
                        mag_def_multi = towerRefData.bossMagDefFix;
                        hp_multi = towerRefData.bossHpFix;
                        super_amour_multi = towerRefData.bossSuperArmorFix;
                    }
                    else if (parent.ActorType == EActorType.Elite)
                    {
                        atk_multi = towerRefData.elitePhyAtkFix;
                        mag_atk_multi = towerRefData.eliteMagAtkFix;
                        def_multi = towerRefData.elitePhyDefFix;
                        mag_def_multi = towerRefData.eliteMagDefFix;
                        hp_multi = towerRefData.eliteHpFix;
                        super_amour_multi = towerRefData.eliteSuperArmorFix;
                    }
                    else
                    {
                        atk_multi = towerRefData.phyAtkFix;
                        mag_atk_multi = towerRefData.magAtkFix;
                        def_multi = towerRefData.phyDefFix;
                        mag_def_multi = towerRefData.magDefFix;
                        hp_multi = towerRefData.hpFix;
                        super_amour_multi = towerRefData.superArmorFix;
                    }
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
                {
                    // Trial multipliers come from the reference row of the current trial id.
                    ITrialModel iTrialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
                    RefTrial trialRefdata = RefTrial.GetRefdata(iTrialModel.GetCurTrialId());
                    if (parent.ActorType == EActorType.Boss)
                    {
                        atk_multi = trialRefdata.bossPhyAtkFix;
                        mag_atk_multi = trialRefdata.bossMagAtkFix;
                        def_multi = trialRefdata.bossPhyDefFix;
                        mag_def_multi = trialRefdata.bossMagDefFix;
                        hp_multi = trialRefdata.bossHpFix;
                        super_amour_multi = trialRefdata.bossSuperArmorFix;
                    }
                    else if (parent.ActorType == EActorType.Elite)
                    {
                        atk_multi = trialRefdata.elitePhyAtkFix;
                        mag_atk_multi = trialRefdata.eliteMagAtkFix;
                        def_multi = trialRefdata.elitePhyDefFix;
                        mag_def_multi = trialRefdata.eliteMagDefFix;
                        hp_multi = trialRefdata.eliteHpFix;
                        super_amour_multi = trialRefdata.eliteSuperArmorFix;
                    }
                    else
                    {
                        atk_multi = trialRefdata.phyAtkFix;
                        mag_atk_multi = trialRefdata.magAtkFix;
                        def_multi = trialRefdata.phyDefFix;
                        mag_def_multi = trialRefdata.magDefFix;
                        hp_multi = trialRefdata.hpFix;
                        super_amour_multi = trialRefdata.superArmorFix;
                    }
                }
            }
            
			// Base attributes are copied unscaled; only HP, attack, defence and super armor get
			// multipliers.
			Set(ActorPropertyType.Strength,parent.Refdata.Strength);
			Set(ActorPropertyType.Dexterity,parent.Refdata.Dexterity);
			Set(ActorPropertyType.Intelligence,parent.Refdata.Intelligence);
			Set(ActorPropertyType.Constitution,parent.Refdata.Constitution);
			
			// HP rounds up: reference 1001 with hp_multi 1.5 gives 1501.5, stored as 1502.
			maxHp = Mathf.CeilToInt(parent.Refdata.MaxHP* hp_multi);
			Set(ActorPropertyType.MaxHp,_maxHp == -1 ? maxHp : _maxHp);
			// If _hp is not given, Hp starts at the computed maxHp rather than at the _maxHp
			// override. Its bound is the stored MaxHp, which does include the override.
			Set(ActorPropertyType.Hp,_hp == -1 ? maxHp : _hp , Get(ActorPropertyType.MaxHp).Value);
			// Attack and defence are written raw first, then read back and rewritten scaled and
			// rounded up. For example, PhysAtk 100 with atk_multi 1.5 becomes 150.
			Set(ActorPropertyType.PhysAtk, parent.Refdata.PhysAtk);
			Set(ActorPropertyType.MagicAtk, parent.Refdata.MagicAtk);
			Set(ActorPropertyType.PhysDef, parent.Refdata.PhysDef);
			Set(ActorPropertyType.MagicDef, parent.Refdata.MagicDef);
			Set(ActorPropertyType.PhysAtk, Mathf.CeilToInt(Get(ActorPropertyType.PhysAtk).Value * atk_multi));
			Set(ActorPropertyType.MagicAtk, Mathf.CeilToInt(Get(ActorPropertyType.MagicAtk).Value * mag_atk_multi));
			Set(ActorPropertyType.PhysDef, Mathf.CeilToInt(Get(ActorPropertyType.PhysDef).Value * def_multi));
			Set(ActorPropertyType.MagicDef, Mathf.CeilToInt(Get(ActorPropertyType.MagicDef).Value * mag_def_multi));
			Set(ActorPropertyType.Crit, parent.Refdata.Crit);
			Set(ActorPropertyType.CritResist, parent.Refdata.CritResist);
			Set(ActorPropertyType.CritDmg, parent.Refdata.CritDmg);
			// Super armor scaling truncates instead of rounding up: 25 with multiplier 1.5 gives
			// 37.5, stored as 37. Current and max use the same scaled reference value unless each
			// is overridden.
			Set(ActorPropertyType.SuperArmor,_superArmor == -1 ? (int)(parent.Refdata.SuperArmor * super_amour_multi) : _superArmor);
			Set(ActorPropertyType.MaxSuperArmor,_maxSuperArmor == -1 ? (int)(parent.Refdata.SuperArmor * super_amour_multi) : _maxSuperArmor);
			Set(ActorPropertyType.PhysDefIgnore, parent.Refdata.PhysDefIgnore);
			Set(ActorPropertyType.MagicDefIgnore, parent.Refdata.MagicDefIgnore);
			Set(ActorPropertyType.AtkSpeedBounus, parent.Refdata.AtkSpeedBounus, 0, int.MinValue);
			Set(ActorPropertyType.MovementSpeedBounus, parent.Refdata.MovementSpeedBounus, 0, int.MinValue);
			// CoolDown keeps the default 0 and 0 bounds here, unlike the bonus stats around it.
			Set(ActorPropertyType.CoolDown, parent.Refdata.CoolDown);
			Set(ActorPropertyType.NormalAtkDmgBounus, parent.Refdata.NormalAtkDmgBounus, 0, int.MinValue);
			Set(ActorPropertyType.SkillDmgBounus, parent.Refdata.SkillDmgBounus, 0, int.MinValue);
			Set(ActorPropertyType.PhysDmgBounus, parent.Refdata.PhysDmgBounus, 0, int.MinValue);
			Set(ActorPropertyType.MagicDmgBounus, parent.Refdata.MagicDmgBounus, 0, int.MinValue);
			Set(ActorPropertyType.SuperArmorDmgBounus, parent.Refdata.SuperArmorDmgBounus, 0, int.MinValue);
			Set(ActorPropertyType.TeamSkillEnergeBounus, parent.Refdata.TeamSkillEnergeBounus, 0, int.MinValue);
			Set(ActorPropertyType.NormalAtkLeech, parent.Refdata.NormalAtkLeech, 0, int.MinValue);
			Set(ActorPropertyType.SkillLeech, parent.Refdata.SkillLeech, 0, int.MinValue);
			Set(ActorPropertyType.CritDmgResist, parent.Refdata.CritDmgResist, 0, int.MinValue);
			Set(ActorPropertyType.HPRegen, parent.Refdata.HPRegen, 0, int.MinValue);
			Set(ActorPropertyType.CureBounus, parent.Refdata.CureBounus, 0, int.MinValue);
			Set(ActorPropertyType.CureFix, parent.Refdata.CureFix, 0, int.MinValue);
			Set(ActorPropertyType.DmgRefelect, parent.Refdata.DmgRefelect, 0, int.MinValue);
			// The reduction, anger and status reduce stats get int.MaxValue as max on this branch,
			// while the bonuses above get 0.
			Set(ActorPropertyType.NormalAtkDmgReduction, parent.Refdata.NormalAtkDmgReduction, int.MaxValue, int.MinValue);
			Set(ActorPropertyType.SkillDmgReduction, parent.Refdata.SkillDmgReduction, int.MaxValue, int.MinValue);
			Set(ActorPropertyType.PhysDmgReduction, parent.Refdata.PhysDmgReduction, int.MaxValue, int.MinValue);
			Set(ActorPropertyType.MagicDmgReduction, parent.Refdata.MagicDmgReduction, int.MaxValue, int.MinValue);
			Set(ActorPropertyType.SuperArmorDmgReduction, parent.Refdata.SuperArmorDmgReduction, int.MaxValue, int.MinValue);
			Set(ActorPropertyType.MonstetLevel, parent.Refdata.MonstetLevel);
			Set(ActorPropertyType.BodyChage, 0);
			Set(ActorPropertyType.AngerBounus,parent.Refdata.AngerBounus,int.MaxValue,int.MinValue);
			Set(ActorPropertyType.PoisonReduce,parent.Refdata.poisonReduce,int.MaxValue,int.MinValue);
			Set(ActorPropertyType.BurnReduce,parent.Refdata.burnReduce,int.MaxValue,int.MinValue);
			Set(ActorPropertyType.BleedReduce,parent.Refdata.bleedReduce,int.MaxValue,int.MinValue);
			Set(ActorPropertyType.PlagueReduce,parent.Refdata.plagueReduce,int.MaxValue,int.MinValue);
            #endregion
        }

        // The flags are reloaded from reference data on every init, discarding anything written to
        // them through Set or Add before.
        propertiesBool[0] = parent.Refdata.StaggerResist;
        propertiesBool[1] = parent.Refdata.KnockBackResist;
        propertiesBool[2] = parent.Refdata.KnockDownResist;
        propertiesBool[3] = parent.Refdata.KnockFlyResist;
        propertiesBool[4] = parent.Refdata.KnockJuggledResist;
        propertiesBool[5] = parent.Refdata.BlackHoleResist;
        propertiesBool[6] = false;

        if (superArmorSubscription != null)
        {
            superArmorSubscription.Dispose();
        }
        SuperArmor = Get(ActorPropertyType.SuperArmor);
        // Same watcher as the arena path, with two differences. At zero, the main hero also sends
        // StarRatingPobatiTime. RecoverSuperArmorStep runs only for values above zero, never after
        // the immediate recovery.
        superArmorSubscription = SuperArmor.Subscribe(x => {
            x = Mathf.Clamp(x, 0, MaxSuperArmor.Value);

            if (x < MaxSuperArmor.Value)
            {
                if (x == 0)
                {
                    MsgSender.SendMsg(SendType.ActorSuperArmorEmpty, this.parent);
                    if (this.parent.Actor == Singleton<PlayerMgr>.Instance.GetMainHero())
                    {
                        MsgSender.SendMsg(SendType.StarRatingPobatiTime);
                    }
                    this.parent.RecoverSuperArmorImmediately();
                }
                else
                {
                    this.parent.RecoverSuperArmorStep();
                }
            }
        });

        // check component
        if (parent == null)
        {
            CatDebugger.Log("parent == null");
            return;
        }
        if (parent.BuffMgr == null)
        {
            CatDebugger.Log("parent.BuffMgr == null");
            return;
        }

        // The snapshot is taken before the trial fixes below, so OrigonProperties holds the values
        // without them.
        if (origon_properties == null)
        {
            origon_properties = new int[properties.Length];
        }
        for (int i = 0; i < properties.Length; ++i)
        {
            origon_properties[i] = properties[i].Value;
        }

        // typeFix and valueFix are read as parallel lists by index. Each fix goes through Add, so
        // it is added to the current value, or simply sets the flag for a resist type.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            ITrialModel iTrialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
            RefTrial trialRefdata = RefTrial.GetRefdata(iTrialModel.GetCurTrialId());
            for (int i = 0; i < trialRefdata.typeFix.Count; i++)
            {
                Add(trialRefdata.typeFix[i], trialRefdata.valueFix[i]);
            }
        }
    }

    /// <summary>
    /// Refills HP, MP and super armor to their max values. Setting SuperArmor to its max leaves the
    /// watcher idle, because it acts only below the max.
    /// </summary>
    public void Reset()
    {
        this.Hp.Value = this.MaxHp.Value;
        this.Mp.Value = this.MaxMp.Value;
        this.SuperArmor.Value = this.MaxSuperArmor.Value;
    }

    /// <summary>
    /// Zeroes HP and MP only; super armor and all max values stay as they are.
    /// </summary>
    public void Clear()
    {
        this.Hp.Value = 0;
        this.Mp.Value = 0;
    }

    /// <summary>
    /// Returns the shared instance, so subscribers and writers all see the same value.
    /// </summary>
    public ReactiveProperty<int> Get(ActorPropertyType _type)
    {
        return properties[(int)_type];
    }

    /// <summary>
    /// The seven flag types only switch a boolean: a positive value means true, zero or negative
    /// means false, and the bounds are ignored. Every other type gets its Max and Min replaced
    /// before Value, so the value is written after the new bounds are in place. The default
    /// arguments reset both bounds to 0. The float is truncated toward zero, e.g. -3.7 becomes -3.
    /// </summary>
    public void Set(ActorPropertyType _type, float _value, int _max = 0, int _min = 0)
    {
        switch (_type)
        {
            case ActorPropertyType.StaggerResist:
                StaggerResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.KnockBackResist:
                KnockBackResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.KnockDownResist:
                KnockDownResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.KnockFlyResist:
                KnockFlyResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.KnockJuggledResist:
                KnockJuggledResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.BlackHoleResist:
                BlackHoleResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.AllUnderControl:
                AllUnderControl = _value > 0 ? true : false;
                break;
            default:
                properties[(int)_type].Max = _max;
                properties[(int)_type].Min = _min;
                properties[(int)_type].Value = (int)_value;
                break;
        }
    }

    /// <summary>
    /// Flag types behave as in Set, overwriting the flag rather than adding to it. Numeric types
    /// add the truncated value to Value without touching Max or Min, e.g. adding 2.9 to 10 gives
    /// 12.
    /// </summary>
    public void Add(ActorPropertyType _type, float _value)
    {
        switch (_type)
        {
            case ActorPropertyType.StaggerResist:
                StaggerResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.KnockBackResist:
                KnockBackResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.KnockDownResist:
                KnockDownResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.KnockFlyResist:
                KnockFlyResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.KnockJuggledResist:
                KnockJuggledResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.BlackHoleResist:
                BlackHoleResist = _value > 0 ? true : false;
                break;
            case ActorPropertyType.AllUnderControl:
                AllUnderControl = _value > 0 ? true : false;
                break;
            default:
                properties[(int)_type].Value += (int)_value;
                break;
        }
    }

    /// <summary>
    /// The ReactiveProperty accessors return entries of the shared array. Their private setters
    /// have empty bodies, so assigning to them changes nothing.
    /// </summary>
    public ReactiveProperty<int> Atk
    {
        get
        {
            return Get(ActorPropertyType.PhysAtk);
        }
        private set { }
    }

    public ReactiveProperty<int> Def
    {
        get
        {
            return Get(ActorPropertyType.PhysDef);
        }
        private set { }
    }

    public ReactiveProperty<int> Crit
    {
        get
        {
            return Get(ActorPropertyType.Crit);
        }
        private set { }
    }

    public ReactiveProperty<int> CritResist
    {
        get
        {
            return Get(ActorPropertyType.CritResist);
        }
        private set { }
    }

    public ReactiveProperty<int> CritDamage
    {
        get
        {
            return Get(ActorPropertyType.CritDmg);
        }
        private set { }
    }

    public ReactiveProperty<int> MaxHp
    {
        get
        {
            return Get(ActorPropertyType.MaxHp);
        }
        private set { }
    }
    public ReactiveProperty<int> BodyChage
    {
        get
        {
            return Get(ActorPropertyType.BodyChage);
        }
        private set { }
    }
    public ReactiveProperty<int> Hp
    {
        get
        {
            return Get(ActorPropertyType.Hp);
        }
        private set { }
    }

    public ReactiveProperty<int> MaxMp
    {
        get
        {
            return Get(ActorPropertyType.MaxMp);
        }
        private set { }
    }

    public ReactiveProperty<int> Mp
    {
        get
        {
            return Get(ActorPropertyType.Mp);
        }
        private set { }
    }


    public ReactiveProperty<int> MaxSuperArmor
    {
        get
        {
            return Get(ActorPropertyType.MaxSuperArmor);
        }
        private set { }
    }

    public ReactiveProperty<int> SuperArmor
    {
        get
        {
            return Get(ActorPropertyType.SuperArmor);
        }
        private set { }
    }

    /// <summary>
    /// The int accessors from here on read Value at call time, so callers get a momentary number
    /// rather than a live property.
    /// </summary>
    public int PhysAtk
    {
        get
        {
            return Get(ActorPropertyType.PhysAtk).Value;
        }
    }

    public int MagicAtk
    {
        get
        {
            return Get(ActorPropertyType.MagicAtk).Value;
        }
    }

    public int PhysDef
    {
        get
        {
            return Get(ActorPropertyType.PhysDef).Value;
        }
    }

    public int MagicDef
    {
        get
        {
            return Get(ActorPropertyType.MagicDef).Value;
        }
    }
    public int Strength
    {
        get
        {
            return Get(ActorPropertyType.Strength).Value;
        }
    }

    public int Intelligence
    {
        get
        {
            return Get(ActorPropertyType.Intelligence).Value;
        }
    }

    public int Constitution
    {
        get
        {
            return Get(ActorPropertyType.Constitution).Value;
        }
    }

    public int Dexterity
    {
        get
        {
            return Get(ActorPropertyType.Dexterity).Value;
        }
    }

    public int PhyDefIgnore
    {
        get
        {
            return Get(ActorPropertyType.PhysDefIgnore).Value;
        }
    }

    public int MagicDefIgnore
    {
        get
        {
            return Get(ActorPropertyType.MagicDefIgnore).Value;
        }
    }

    public int AtkSpeedBounus
    {
        get
        {
            return Get(ActorPropertyType.AtkSpeedBounus).Value;
        }
    }

    public int MovementSpeedBounus
    {
        get
        {
            return Get(ActorPropertyType.MovementSpeedBounus).Value;
        }
    }

    /// <summary>
    /// The setter adds its argument to the current value and caps the sum at 10000. From 9500,
    /// adding 800 gives 10000 and adding -200 gives 9300. It calls Set with default arguments, so
    /// it also resets the bounds to 0 and 0.
    /// </summary>
    public int CoolDown
    {
        get
        {
            return Get(ActorPropertyType.CoolDown).Value;
        }
        set
        {
            Set(ActorPropertyType.CoolDown, value + Get(ActorPropertyType.CoolDown).Value <= 10000 ? value + Get(ActorPropertyType.CoolDown).Value : 10000);
        }
    }

    public int NormalAtkDmgBounus
    {
        get
        {
            return Get(ActorPropertyType.NormalAtkDmgBounus).Value;
        }
    }

    public int SkillDmgBounus
    {
        get
        {
            return Get(ActorPropertyType.SkillDmgBounus).Value;
        }
    }

    public int PhysDmgBounus
    {
        get
        {
            return Get(ActorPropertyType.PhysDmgBounus).Value;
        }
    }

    public int MagicDmgBounus
    {
        get
        {
            return Get(ActorPropertyType.MagicDmgBounus).Value;
        }
    }

    public int SuperArmorDmgBounus
    {
        get
        {
            return Get(ActorPropertyType.SuperArmorDmgBounus).Value;
        }
    }

    public int TeamSkillEnergeBounus
    {
        get
        {
            return Get(ActorPropertyType.TeamSkillEnergeBounus).Value;
        }
    }
    public int AngerBounus
    {
        get
        {
            return Get(ActorPropertyType.AngerBounus).Value;
        }
    }

    public int NormalAtkLeech
    {
        get
        {
            return Get(ActorPropertyType.NormalAtkLeech).Value;
        }
    }

    public int SkillLeech
    {
        get
        {
            return Get(ActorPropertyType.SkillLeech).Value;
        }
    }

    public int CritDmgResist
    {
        get
        {
            return Get(ActorPropertyType.CritDmgResist).Value;
        }
    }

    public int HPRegen
    {
        get
        {
            return Get(ActorPropertyType.HPRegen).Value;
        }
    }
    /// <summary>
    /// 治疗术加成
    /// </summary>
    public int CureBounus
    {
        get
        {
            return Get(ActorPropertyType.CureBounus).Value;
        }
    }
    /// <summary>
    /// 被治疗术加成
    /// </summary>
    public int CureFix
    {
        get
        {
            return Get(ActorPropertyType.CureFix).Value;
        }
    }

    public int DmgRefelect
    {
        get
        {
            return Get(ActorPropertyType.DmgRefelect).Value;
        }
    }

    public int NormalAtkDmgReduction
    {
        get
        {
            return Get(ActorPropertyType.NormalAtkDmgReduction).Value;
        }
    }


    public int SkillDmgReduction
    {
        get
        {
            return Get(ActorPropertyType.SkillDmgReduction).Value;
        }
    }


    public int PhysDmgReduction
    {
        get
        {
            return Get(ActorPropertyType.PhysDmgReduction).Value;
        }
    }

    public int MagicDmgReduction
    {
        get
        {
            return Get(ActorPropertyType.MagicDmgReduction).Value;
        }
    }

    public int SuperArmorDmgReduction
    {
        get
        {
            return Get(ActorPropertyType.SuperArmorDmgReduction).Value;
        }
    }

    /// <summary>
    /// The growth accessors widen the stored integer to float, so they never carry a fractional
    /// part.
    /// </summary>
    public float StrengthGrowth
    {
        get
        {
            return Get(ActorPropertyType.StrengthGrowth).Value;
        }
    }

    public float IntelligenceGrowth
    {
        get
        {
            return Get(ActorPropertyType.IntelligenceGrowth).Value;
        }
    }

    public float ConstitutionGrowth
    {
        get
        {
            return Get(ActorPropertyType.ConstitutionGrowth).Value;
        }
    }

    public int MonstetLevel
    {
        get
        {
            return Get(ActorPropertyType.MonstetLevel).Value;
        }
    }

    /// <summary>
    /// Scales the reference base run speed by the movement bonus, read as parts per 10000, then
    /// truncates. Base 500 gives 600 with bonus 2000, or 375 with bonus -2500. The base is read
    /// from reference data, not from the property array.
    /// </summary>
    public int RunSpeed_f
    {
        get
        {
            return (int)(parent.Refdata.RunSpeed_f * (1 + MovementSpeedBounus / 10000f));
        }
    }

    /// <summary>
    /// Exposes the live flag array that the flag properties below read and write.
    /// </summary>
    public bool[] PropertiesBool
    {
        get
        {
            return propertiesBool;
        }
    }

    /// <summary>
    /// Each flag property reads and writes one fixed slot of propertiesBool.
    /// </summary>
    public bool StaggerResist
    {
        get
        {
            return propertiesBool[0];
        }
        set
        {
            propertiesBool[0] = value;
        }
    }

    public bool KnockBackResist
    {
        get
        {
            return propertiesBool[1];
        }
        set
        {
            propertiesBool[1] = value;
        }
    }

    public bool KnockDownResist
    {
        get
        {
            return propertiesBool[2];
        }
        set
        {
            propertiesBool[2] = value;
        }
    }

    public bool KnockFlyResist
    {
        get
        {
            return propertiesBool[3];
        }
        set
        {
            propertiesBool[3] = value;
        }
    }

    public bool KnockJuggledResist
    {
        get
        {
            return propertiesBool[4];
        }
        set
        {
            propertiesBool[4] = value;
        }
    }

    public bool BlackHoleResist
    {
        get
        {
            return propertiesBool[5];
        }
        set
        {
            propertiesBool[5] = value;
        }
    }
    /// <summary>
    /// 控制技能免疫
    /// </summary>
    public bool AllUnderControl
    {
        get
        {
            return propertiesBool[6];
        }
        set
        {
            propertiesBool[6] = value;
        }
    }

    /// <summary>
    /// 属性转换函数
    /// </summary>
    /// <param name="FirstAttribute"></param>
    /// <param name="SecondAttribute"></param>
    /// <returns></returns>
    public float AttributeConvertValue(ActorPropertyType FirstAttribute, ActorPropertyType SecondAttribute)
    {
        // Stays 0 when nothing matches.
        float convertValue = 0;
        // Finds the rate at which one of the four base attributes converts into SecondAttribute.
        // It scans that attribute's type list and takes the entry at the same index in its paired
        // value list. The loop does not stop at a match, so the last match wins. With
        // DexConvertType [PhysAtk, Crit] and DexConvertValue [2, 0.5], Dexterity to Crit returns
        // 0.5. Any other first attribute returns 0.
        switch (FirstAttribute)
        {
            case ActorPropertyType.Dexterity: 
                for (int i = 0;i < parent.Refdata.DexConvertType.Count;i++)
                {
                    if(parent.Refdata.DexConvertType[i] == SecondAttribute)
                    convertValue = parent.Refdata.DexConvertValue[i];
                }
                break;
            case ActorPropertyType.Intelligence: 
                for (int i = 0; i < parent.Refdata.IntConvertType.Count; i++)
                { 
                    if (parent.Refdata.IntConvertType[i] == SecondAttribute)
                    convertValue = parent.Refdata.IntConvertValue[i];
                }
                break;
            case ActorPropertyType.Constitution: 
                for (int i = 0; i < parent.Refdata.ConConvertType.Count; i++)
                { 
                    if (parent.Refdata.ConConvertType[i] == SecondAttribute)
                    convertValue = parent.Refdata.ConConvertValue[i];
                }
                break;
            case ActorPropertyType.Strength: 
                for (int i = 0; i < parent.Refdata.StrConvertType.Count; i++)
                { 
                    if (parent.Refdata.StrConvertType[i] == SecondAttribute)
                    convertValue = parent.Refdata.StrConvertValue[i];
                }
                break;
        }

        return convertValue;
    }
}

using System.Collections.Generic;
using Tests.Config;
using Xunit;

namespace Tests.Hero
{
    // The hero job through the game's own hero module: the heroes are built from the hero list,
    // one is activated at a level and star, wears and takes off a weapon, and BizHero answers with
    // the properties DataHero.CalculateProperties computed from the config tables.
    [Collection("Engine")]
    public class HeroPropertiesTests : IClassFixture<ShippedConfigData>
    {
        // An actor id no shipped row has (9101 is the boss challenge's boss, which a fight test may have read first)
        const int HeroId = 9191;
        const int WeaponItemId = 9501;

        public HeroPropertiesTests(ShippedConfigData data)
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.DataRoot = data.Root;
            global::Config.GetConfig().releaseRegion = ShippedConfigData.Region;
            Singleton<CatConfigDataMgr>.Instance.Init();
            AddTables();
        }

        // The tables CatConfigDataMgr.Init reads whole are read again once rows are added, as they
        // would have been with the rows shipped.
        static void ReloadWholeTables()
        {
            CatConfigDataBase<RefHeroStar>.GetAll();
            CatConfigDataBase<RefEquip>.GetAll();
            CatConfigDataBase<RefRune>.GetAll();
        }

        static void AddTables()
        {
            // Star 3 phase 1 grows the main stats by 1.5, MaxHp by 1.25 and PhysAtk by 1.5; each level
            // above 1 turns half a Strength point into PhysAtk.
            HeroTableRows.Add("RefActor", ("Id", HeroId), ("Class", 1), ("Strength", 10), ("MaxHP", 1000), ("PhysAtk", 100),
                ("PhysDef", 50), ("RunSpeed_f", 30000), ("StrConvertType", "PhysAtk"), ("StrConvertValue", "0.5"));
            HeroTableRows.Add("RefStarLevel", ("id", HeroId * 100 + 31), ("StarLv", 3), ("Phase", 1), ("MainGrowthFix", 1.5),
                ("PhaseToHpFix", 1.25), ("PhaseToPaFix", 1.5), ("PhaseToMaFix", 1.0), ("PhaseToDfFix", 1.0), ("PhaseToMfFix", 1.0));
            HeroTableRows.Add("RefHeroStar", ("actorID", HeroId), ("starLv", 10), ("needShard", 10), ("quality", 2));
            for (int i = 1; i <= 6; i++)
            {
                HeroTableRows.Add("RefHeroSkillPower", ("skillIdx", i), ("powPer", 0.0), ("powAbs", 0.0));
            }
            // Combat power weighs PhysAtk twice and MaxHp by half; MagicAtk and the defences count nothing.
            HeroTableRows.Add("RefProperties", ("Property", 16), ("valueFix", 2.0));
            HeroTableRows.Add("RefProperties", ("Property", 15), ("valueFix", 0.5));
            for (int property = 17; property <= 19; property++)
            {
                HeroTableRows.Add("RefProperties", ("Property", property), ("valueFix", 0.0));
            }
            // A quality 2 weapon adds 40 PhysAtk, half again at enchant level 2.
            HeroTableRows.Add("RefUniformItem", ("ItemID", WeaponItemId), ("ItemType", "Equip"), ("Quality", 2));
            HeroTableRows.Add("RefEquip", ("ItemID", WeaponItemId), ("Slot", 0), ("BaseAttributeType", "PhysAtk"), ("BaseAttributeValue", "40"));
            HeroTableRows.Add("RefEquUp", ("id", 2002), ("Quality", 2), ("UpgradeLevel", 2), ("UpgradeCoefficient", 5000.0));
            // The magic array (whose red point the hero model keeps) opens at a team level far off.
            HeroTableRows.Add("RefFunctionOpen", ("Id", (int)FuncId.MagicArray), ("TeamLevelNeed", 99));
            ReloadWholeTables();
        }

        // Only the models the hero job reads are registered (after the player's data they follow):
        // PersistentMgr.Init would build every model, and some read general values that do not ship.
        static void RegisterHeroModels()
        {
            Singleton<CharacterMgr>.Instance.Init();
            IPersistent[] models = { new HeroArrayModel(), new MainCityModel(), new UGCCultivateModel() };
            foreach (IPersistent model in models)
            {
                typeof(PersistentMgr).GetMethod("Register", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(Singleton<PersistentMgr>.Instance, new object[] { model });
            }
            foreach (IPersistent model in models)
            {
                model.Init();
            }
        }

        [Fact]
        public void PropertiesFollowLevelStarAndEquipment()
        {
            GeneralDefine.HeroList = new List<int> { HeroId };
            RegisterHeroModels();
            HeroModule.BizHero.Initialize();
            Assert.False(HeroModule.BizHero.IsHeroActived(HeroId));

            // The server's star byte packs star 3 and phase 1.
            HeroModule.BizHero.ActiveHero(HeroId, 0, 5, 31);
            Dictionary<ActorPropertyType, float> properties = HeroModule.BizHero.GetPropertyDict(HeroId);
            Assert.Equal(15f, properties[ActorPropertyType.Strength]);
            Assert.Equal(1250f, properties[ActorPropertyType.MaxHp]);
            Assert.Equal(1250f, properties[ActorPropertyType.Hp]);
            // 100 * 1.5 = 150, and (5 - 1) * 15 * 0.5 = 30 from Strength.
            Assert.Equal(180f, properties[ActorPropertyType.PhysAtk]);
            Assert.Equal(2 * 180 + 1250 / 2, HeroModule.BizHero.GetFightPower(HeroId));

            HeroEquip weapon = new HeroEquip(77, new Item(WeaponItemId), HeroId, 0, 0, 2, 0, 0, 0, 0);
            HeroModule.BizHero.DataHeroWearEquip(weapon, HeroId);
            // 40 + 5000 / 10000 * 40; equipment counts in the total, not in the basic value.
            Assert.Equal(240, HeroModule.BizHero.GetProperty(HeroId, ActorPropertyType.PhysAtk));
            Assert.Equal(180, HeroModule.BizHero.GetBasicProperty(HeroId, ActorPropertyType.PhysAtk));
            Assert.Equal(2 * 240 + 1250 / 2, HeroModule.BizHero.GetFightPower(HeroId));

            HeroModule.BizHero.DataHeroUnfixEquip(EquipmentType.Weapon, HeroId);
            Assert.Equal(180, HeroModule.BizHero.GetProperty(HeroId, ActorPropertyType.PhysAtk));
        }

        // A hallow's level adds its RefPyxUp factor in ten-thousandths: the shipped Star Hallow (6301,
        // quality 4, MagicAtk 40) at level 3 (Coefficient 2000) gives 40 + 0.2 * 40.
        [Fact]
        public void AHallowsLevelRaisesItsStat()
        {
            GeneralDefine.HeroList = new List<int> { HeroId };
            RegisterHeroModels();
            HeroModule.BizHero.Initialize();
            HeroModule.BizHero.ActiveHero(HeroId, 0, 1, 31);
            HeroModule.BizHero.DataHeroWearEquip(new HeroEquip(78, new Item(6301), HeroId, 0, 0, 3, 0, 0, 0, 0), HeroId);
            Assert.Equal(48, HeroModule.BizHero.GetProperty(HeroId, ActorPropertyType.MagicAtk));
        }

        [Fact]
        public void TheStrongestOwnedHeroesLeadAndNeighboursWrap()
        {
            List<int> heroes = new List<int> { 9111, 9112, 9113, 9114, 9115, 9116, 9117, 9118 };
            foreach (int id in heroes)
            {
                HeroTableRows.Add("RefActor", ("Id", id), ("Class", 1));
                HeroTableRows.Add("RefHeroStar", ("actorID", id), ("starLv", 10), ("needShard", 10), ("quality", 2));
            }
            ReloadWholeTables();
            GeneralDefine.HeroList = heroes;
            RegisterHeroModels();
            HeroModule.BizHero.Initialize();
            // Seven owned heroes with powers 10..70; 9118 stays locked.
            for (int i = 0; i < 7; i++)
            {
                HeroModule.BizHero.ActiveHero(heroes[i], 0, 1, 10);
                HeroModule.BizHero.UpdateHeroCombatPower(heroes[i], (i + 1) * 10);
            }
            HeroModule.BizHero.UpdateHeroCombatPower(9112, 70);

            // Equal power keeps the lower id first; the weakest owned hero drops out.
            Assert.Equal(new List<int> { 9112, 9117, 9116, 9115, 9114, 9113 }, HeroModule.BizHero.GetTopSixHeroIdList());
            Assert.Equal(70 + 70 + 60 + 50 + 40 + 30, HeroModule.BizHero.GetTopSixHeroTotalCombatPower());
            Assert.Equal(7, HeroModule.BizHero.GetActivedHeroCount());

            // Stepping runs over the owned heroes only and wraps at both ends.
            Assert.Equal(9111, HeroModule.BizHero.GetNeighbor(9112, -1));
            Assert.Equal(9112, HeroModule.BizHero.GetNeighbor(9111, 1));
            Assert.Equal(9118, HeroModule.BizHero.GetNeighborInactive(9118, 1));
        }

        [Fact]
        public void AMissingRuneIsComposedFromTheBagThroughItsMaterials()
        {
            // Rune 9201 takes 3 of rune 9202 and 100 gold; rune 9202 takes 2 of shard 9203 and 10 gold.
            HeroTableRows.Add("RefUniformItem", ("ItemID", 9201), ("ItemType", "Rune"), ("Quality", 2));
            HeroTableRows.Add("RefUniformItem", ("ItemID", 9202), ("ItemType", "Rune"), ("Quality", 2));
            HeroTableRows.Add("RefUniformItem", ("ItemID", 9203), ("ItemType", "RuneShard"), ("Quality", 2));
            HeroTableRows.Add("RefRune", ("ItemID", 9201), ("CostGold", 100), ("CostMaterialList", "9202"), ("CostCountList", "3"));
            HeroTableRows.Add("RefRune", ("ItemID", 9202), ("CostGold", 10), ("CostMaterialList", "9203"), ("CostCountList", "2"));
            ReloadWholeTables();
            Singleton<ItemManager>.Instance.SetOneItem(9202, 1);
            Singleton<ItemManager>.Instance.SetOneItem(9203, 4);

            // One 9201 needs two more 9202, which the four shards make.
            Assert.True(HeroModule.BizRune.HasRune(9201, 1));
            Assert.Equal(100 + 2 * 10, HeroModule.BizRune.CalculateComposeMomey(9201, 1));
            // The bag's single 9202 is not enough to compose 9201 at once.
            Assert.False(HeroModule.BizRune.IsRuneCanCompose(9201));
            // Two 9201 would need ten shards.
            Assert.False(HeroModule.BizRune.HasRune(9201, 2));
        }
    }
}

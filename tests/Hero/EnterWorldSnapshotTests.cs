using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using Xunit;

namespace Tests.Hero
{
    // The EnterWorld snapshot as the game takes it in: the game's LogicSession logs in to the logic
    // server stand-in (in-process), creates the role, and on entering the world hands the server's
    // MyPlayerInfo2 to LoginMgr.OnPlayerInfo, which gives the heroes, equipment, items and head icon
    // to the hero module, ItemManager and CharacterMgr, over the shipped config data and text tables.
    [Collection("Engine")]
    public class EnterWorldSnapshotTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        const int WeaponItemId = 9501;
        readonly HeroSession session;

        public EnterWorldSnapshotTests(ShippedConfigData data)
        {
            session = new HeroSession(data);
            // A quality 2 weapon (none of the shipped ones): 40 PhysAtk, half again at strengthening level 2.
            HeroTableRows.Add("RefUniformItem", ("ItemID", WeaponItemId), ("ItemType", "Equip"), ("Quality", 2));
            HeroTableRows.Add("RefEquip", ("ItemID", WeaponItemId), ("Slot", 0), ("BaseAttributeType", "PhysAtk"), ("BaseAttributeValue", "40"));
            HeroTableRows.Add("RefEquUp", ("id", 2002), ("Quality", 2), ("UpgradeLevel", 2), ("UpgradeCoefficient", 5000.0));
            CatConfigDataBase<RefEquip>.GetAll();
            // RefEquUp keeps the rows it reads by key in a static cache, which would still give a
            // 2002 read before this row replaced it; the table is read again whole.
            CatConfigDataBase<RefEquUp>.GetAll();
            // The combat power weights the shipped data gives (other tests change them in the
            // database this run shares).
            (int property, double weight)[] weights = { (15, 0.2), (16, 1), (17, 1), (18, 0.5), (19, 0.5) };
            foreach (var w in weights)
            {
                HeroTableRows.Add("RefProperties", ("Property", w.property), ("valueFix", w.weight));
            }
        }

        public void Dispose()
        {
            session.Dispose();
        }

        // A new account creates its role with hero 111 at team level 10; its data then holds a
        // worn weapon and one in the bag (as the server keeps equipment). Entering the world, the
        // snapshot activates hero 111 (star 1 phase 0) with the power its shipped stats give plus the
        // worn weapon's, files both weapons, counts the starting items in the bag of 200 slots,
        // and sets the head icon to the role's hero. The other heroes of the list stay locked.
        [Fact]
        public void TheSnapshotReachesTheHeroesItemsAndHeadIcon()
        {
            session.StartServer();
            bool created = false;
            session.Login("hero-owner", true, roles =>
            {
                Assert.Empty(roles);
                LogicSession.Instance.Send_CreatePlayerRole(11, 1, "Keeper", 111, (s, r) => created = r.InCode == InCodes.PlayerRoleBriefInfo);
            });
            HeroSession.Pump(() => created);
            LogicSession.Instance.Destroy();
            GameServer.Host.Stop();

            GameServer.PlayerStore store = new GameServer.PlayerStore(session.Folder);
            GameServer.PlayerStore.Role role = store.FindAccount("hero-owner").Roles[0];
            role.Equips.Add(new GameServer.PlayerStore.Equip { InstId = 20, ItemId = WeaponItemId, Level = 2, HeroId = 111 });
            role.Equips.Add(new GameServer.PlayerStore.Equip { InstId = 21, ItemId = WeaponItemId });
            store.Save();
            session.StartServer();

            session.Login("hero-owner", false, null);
            session.PumpInWorld();

            Assert.True(HeroModule.BizHero.IsHeroActived(111));
            Assert.False(HeroModule.BizHero.IsHeroActived(120));
            HeroModule.BoHeroInfoStruct hero = HeroModule.BizHero.GetBoHeroData(111);
            Assert.Equal(1, hero.starLevel);
            Assert.Equal(0, hero.phase);
            Assert.Equal(1, hero.level);
            // PhysAtk 120 + 60 (the weapon) and MagicAtk 40 count whole; PhysDef 80 and MagicDef 50
            // by half, MaxHp 1500 by a fifth (RefProperties).
            Assert.Equal(180 + 40 + 40 + 25 + 300, HeroModule.BizHero.GetFightPower(111));

            ItemManager items = Singleton<ItemManager>.Instance;
            Assert.Equal(111, items.HeroEquipDict[20].ActorID);
            Assert.False(items.EquipBackpackDict[21].IsEquiped);
            Assert.Equal(5, items.GetItemNum(101));
            Assert.Equal(2, items.GetItemNum(102));
            // The starting items (three exp books, two heroes' shards, gold pouches, trinkets, refining
            // and training stones, three runes, star-up, glyph and hallow stones), the twelve starting
            // pieces of equipment and the weapon in the bag.
            Assert.Equal(29, items.GetItemStackCount());
            Assert.Equal(200, Singleton<GeneralDefine>.Instance.ItemStackLimit);
            Assert.Equal(111, Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value);
        }
    }
}

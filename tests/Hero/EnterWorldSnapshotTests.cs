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
        readonly string folder = Path.Combine(Path.GetTempPath(), "snapshot-test-" + Guid.NewGuid().ToString("N"));
        readonly string savedRoot;

        public EnterWorldSnapshotTests(ShippedConfigData data)
        {
            savedRoot = UnityEngine.Engine.DataRoot;
            PlayerData.OpenConfig(data);
            // The shipped text tables (RefGeneral's hero list and backpack size), as the start loads
            // them from the installed bundles.
            new UnityEngine.GameObject("GameBase").AddComponent<GameBase>();
            typeof(Singleton<LocalAssetMgr>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            DebugAsset.Use_InstalAssetBundle = true;
            bool versionsRead = false;
            CoDelegator.Coroutine(ReadVersions(() => versionsRead = true));
            Assert.True(UnityEngine.Engine.RunUntil(() => versionsRead, 1000));
            Singleton<RefDataMgr>.Instance.Init();
            Assert.True(UnityEngine.Engine.RunUntil(() => Singleton<RefDataMgr>.Instance.refdata_Loaded, 1000));
            // The player's data managers, as CatGame's start makes them (a fresh ItemManager: other
            // tests leave items in theirs).
            typeof(Singleton<ItemManager>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
            Singleton<ItemManager>.Instance.Initialize();
            Singleton<GameGuideManager>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();
            // A quality 2 weapon (no weapon ships): 40 PhysAtk, half again at strengthening level 2.
            HeroTableRows.Add("RefUniformItem", ("ItemID", WeaponItemId), ("ItemType", "Equip"), ("Quality", 2));
            HeroTableRows.Add("RefEquip", ("ItemID", WeaponItemId), ("Slot", 0), ("BaseAttributeType", "PhysAtk"), ("BaseAttributeValue", "40"));
            HeroTableRows.Add("RefEquUp", ("id", 2002), ("Quality", 2), ("UpgradeLevel", 2), ("UpgradeCoefficient", 5000.0));
            CatConfigDataBase<RefEquip>.GetAll();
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
            LogicSession.Instance.Destroy();
            GameServer.Host.Stop();
            PlayerData.Stop();
            Singleton<ItemManager>.Instance.UnInit();
            UnityEngine.Engine.DataRoot = savedRoot;
            Directory.Delete(folder, true);
        }

        static System.Collections.IEnumerator ReadVersions(Action done)
        {
            yield return CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
            done();
        }

        // Runs the session's message dispatch (CatGame.Update does it each frame) until _done.
        static void Pump(Func<bool> _done)
        {
            DateTime start = DateTime.Now;
            while (!_done() && (DateTime.Now - start).TotalSeconds < 20)
            {
                LogicSession.Instance.OnFrameUpdate();
                Thread.Sleep(5);
            }
            Assert.True(_done());
        }

        // Logs in with the game's session; _onRoles gets the account's roles (null: the session
        // enters the world with the role, as when the player did not start this login).
        static void Login(GameServer.Host.Ports _ports, bool _isNewLogin, Action<List<PlayerRoleBriefInfo>> _onRoles)
        {
            LogicSession.Instance.Destroy();
            LogicSession.Instance.Build("127.0.0.1", _ports.Logic.ToString(), () =>
            {
                LogicSession.Instance.AccLogin(_isNewLogin, 1, "hero-owner", "pw", string.Empty, LoginType.Tourist, _onRoles);
            });
        }

        // A new account creates its role with hero 111 at team level 10; its data then holds a
        // worn weapon and one in the bag (as the server keeps equipment). Entering the world, the
        // snapshot activates hero 111 (star 1 phase 0) with the power its shipped stats give plus the
        // worn weapon's, files both weapons, counts the starting exp books in the bag of 200 slots,
        // and sets the head icon to the role's hero. The other heroes of the list stay locked.
        [Fact]
        public void TheSnapshotReachesTheHeroesItemsAndHeadIcon()
        {
            GameServer.Settings settings = new GameServer.Settings { DataFolder = folder, StartLevel = 10 };
            GameServer.Host.Ports ports = GameServer.Host.Start(settings);
            bool created = false;
            Login(ports, true, roles =>
            {
                Assert.Empty(roles);
                LogicSession.Instance.Send_CreatePlayerRole(11, 1, "Keeper", 111, (s, r) => created = r.InCode == InCodes.PlayerRoleBriefInfo);
            });
            Pump(() => created);
            LogicSession.Instance.Destroy();
            GameServer.Host.Stop();

            GameServer.PlayerStore store = new GameServer.PlayerStore(folder);
            GameServer.PlayerStore.Role role = store.FindAccount("hero-owner").Roles[0];
            role.Equips.Add(new GameServer.PlayerStore.Equip { InstId = 7, ItemId = WeaponItemId, Level = 2, HeroId = 111 });
            role.Equips.Add(new GameServer.PlayerStore.Equip { InstId = 8, ItemId = WeaponItemId });
            store.Save();
            ports = GameServer.Host.Start(settings);

            Login(ports, false, null);
            Pump(() => LogicSession.Instance.IsInWorld);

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
            Assert.Equal(111, items.HeroEquipDict[7].ActorID);
            Assert.False(items.EquipBackpackDict[8].IsEquiped);
            Assert.Equal(5, items.GetItemNum(101));
            Assert.Equal(2, items.GetItemNum(102));
            // The two exp books and the weapon in the bag.
            Assert.Equal(3, items.GetItemStackCount());
            Assert.Equal(200, Singleton<GeneralDefine>.Instance.ItemStackLimit);
            Assert.Equal(111, Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value);
        }
    }
}

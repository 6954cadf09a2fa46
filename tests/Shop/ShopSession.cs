using System;
using System.IO;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using Xunit;

namespace Tests.Shop
{
    // The game logged in to the logic server stand-in (in-process, on loopback) as the start joins
    // it: the player's managers and models over the shipped config, LogicSession's AccLogin,
    // BindClient and EnterWorld, whose snapshot LoginMgr.OnPlayerInfo hands to the models. The role
    // is made in the server's player data first, with the values a test needs.
    public sealed class ShopSession : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "shop-test-" + Guid.NewGuid().ToString("N"));
        public readonly GameServer.Host.Ports Ports;

        public ShopSession(ShippedConfigData _data, Action<GameServer.PlayerStore.Role> _role)
        {
            // The day's reset set below (by the wall clock's day) holds for the whole test.
            DayCounts.StartClearOfMidnight();
            Directory.CreateDirectory(folder);
            GameServer.Settings settings = new GameServer.Settings { DataFolder = folder, StartGold = 1000, StartDiamond = 1000 };
            GameServer.PlayerStore store = new GameServer.PlayerStore(folder);
            GameServer.PlayerStore.Account account = store.CreateAccount("shopper", "pw");
            GameServer.PlayerStore.Role role = store.CreateRole(account, settings.ServerId, "Shopper", 11, 1, 111, settings);
            // The day's reset has been: the role's state is as the test sets it.
            role.ModesDay = DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay;
            _role(role);
            store.Save();
            Ports = GameServer.Host.Start(settings);

            PlayerData.OpenConfig(_data);
            Singleton<RefDataMgr>.Instance.general["BossRewardFixEventTime"] = new RefGeneral { Key = "BossRewardFixEventTime", Value = "[54,60]" };
            // The free diamond draw's cool-down in hours, as the shipped general table has it.
            Singleton<RefDataMgr>.Instance.general["SummonCd"] = new RefGeneral { Key = "SummonCd", Value = "24" };
            // The items the hero arrays' red point checks (read at each item change).
            Singleton<RefDataMgr>.Instance.general["ArrayCheckItem"] = new RefGeneral { Key = "ArrayCheckItem", Value = "0" };
            Singleton<GeneralDefine>.Instance.Init();
            // Windows a reply opens (AwardReceiveWin) come from the UI prefabs; their effects are
            // scaled by the game object's screen factor (CatGame, kept from starting the game).
            UnityEngine.GameObject game = new UnityEngine.GameObject("CatGame");
            game.AddComponent<CatGame>().enabled = false;
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            DebugAsset.Use_localUIAssets = true;
            Singleton<UIWindowController>.Instance.Init();
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
            Singleton<ItemManager>.Instance.Initialize();
            Singleton<GameGuideManager>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();

            Singleton<CharacterMgr>.Instance.TeamName.Value = string.Empty;
            LogicSession session = LogicSession.Instance;
            session.Destroy();
            session.Build("127.0.0.1", Ports.Logic.ToString(), () =>
            {
                session.AccLogin(false, 1, "shopper", "pw", string.Empty, LoginType.None, null);
            });
            Pump(() => Singleton<CharacterMgr>.Instance.TeamName.Value == "Shopper");
            // The login's ask of the convenient shop (LoginMgr.OnPlayerInfo) is answered before a
            // test asks a shop: ShopModel keeps the callback of one ask at a time.
            Pump(() => Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>().GetShopGood(ShopType.ConvenientBuyShop, 0, Constant.ConvenientBuyEnergyGoodId) != null);
        }

        // Runs the session and the engine loop until _done, as the game's frames do.
        public static void Pump(Func<bool> _done)
        {
            DateTime start = DateTime.Now;
            while (!_done() && (DateTime.Now - start).TotalSeconds < 15)
            {
                LogicSession.Instance.OnFrameUpdate();
                UnityEngine.Engine.Tick();
                Thread.Sleep(2);
            }
            Assert.True(_done(), "timed out");
        }

        public void Dispose()
        {
            LogicSession.Instance.Destroy();
            DebugAsset.Use_localUIAssets = false;
            Singleton<UIWindowController>.Instance.ClearAll();
            PlayerData.Stop();
            Singleton<ItemManager>.Instance.UnInit();
            Singleton<CurrencyMgr>.Instance.UnInit();
            GameServer.Host.Stop();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}

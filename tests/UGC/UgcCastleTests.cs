using System;
using System.Collections.Generic;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.UGC
{
    // The UGC castle and the world map's islands through the game's models (WorldMapModel,
    // UGCCultivateModel, UGCWarModel) and the castle editor's UGCTileEditBiz, the requests reaching
    // the logic server stand-in, which keeps each role's castle and lists the other roles' castles.
    [Collection("Engine")]
    public class UgcCastleTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        private readonly UgcCity city;

        public UgcCastleTests(ShippedConfigData _data)
        {
            city = new UgcCity(_data);
        }

        public void Dispose()
        {
            city.Dispose();
        }

        private void QueryCastle()
        {
            bool? ok = null;
            city.Model<UGCCultivateModel>().RequestQueryCultivateAndFormInfo(_ok => ok = _ok);
            UgcCity.Pump(() => ok != null);
            Assert.True(ok);
        }

        private void QueryIslands()
        {
            bool answered = false;
            WorldMapModel map = city.Model<WorldMapModel>();
            map.RequestUgcResIslandInfo((_send, _recv) =>
            {
                map.UgcResIslandInfoResponse(_send, _recv);
                answered = true;
            });
            UgcCity.Pump(() => answered);
        }

        // Entering the world, the castle's level and the islands' step come as the stand-in
        // keeps them (UpdateCastleNotify, UgcUpdatePrefabStepNotify); the world map lists the
        // other role's castle in the first island slot under its name.
        [Fact]
        public void TheWorldMapListsTheOtherCastlesAndTheCastleComesAtEnterWorld()
        {
            city.CreateRole("keeper", "Sami");
            city.CreateRole("raider", "Toriel");
            city.ChangeStored("raider", _role =>
            {
                _role.CastleLevel = 2;
                _role.BaseIslandStep = 3;
            });
            city.Enter("raider");
            Assert.Equal(2, city.Model<UGCCultivateModel>().castleData.level);
            Assert.Equal(3, city.Model<WorldMapModel>().Baseislandstep);

            QueryIslands();
            WorldMapModel.UGCIsland island;
            Assert.True(city.Model<WorldMapModel>().TryGetUGCIslandInfo(1, out island));
            WorldMapModel.UgcBaseIslandInfo castle = (WorldMapModel.UgcBaseIslandInfo)island;
            Assert.Equal("Sami", castle.playerName);
            Assert.Equal(WorldMapModel.IslandBelongType.Enemy, castle.belongType);
            Assert.Single(city.Model<WorldMapModel>().GetUGCIslandList().FindAll(i => i.islandType == WorldMapModel.IslandType.UgcBaseIsland));
        }

        // The castle's cards reach the card model, so the editor's pool holds the trap, barrier
        // and turret; a trap on the drawn path and a turret beside it are saved
        // (UgcSetDefendTrapForm) and come back from the stand-in in the next query.
        [Fact]
        public void TheEditedDefenceIsSavedAndReadBack()
        {
            city.CreateRole("keeper", "Sami");
            city.Enter("keeper");
            QueryCastle();

            UGCTileEditBiz biz = new UGCTileEditBiz();
            List<UGCTile> pool;
            Assert.True(biz.TryGetTileGroup(0, out pool));
            Assert.Equal(new List<int> { 1, 3, 2 }, pool.ConvertAll(t => t.id));
            int error;
            Assert.True(biz.TryAddPathNode(16, out error));
            Assert.True(biz.TryAddPathNode(27, out error));
            // Not on the path: refused by the client's rule.
            Assert.False(biz.TryTileTrapOrBarrier(pool[0], 4, out error));
            Assert.Equal(2, error);
            Assert.True(biz.TryTileTrapOrBarrier(pool[0], 16, out error));
            Assert.True(biz.TryTileTurret(pool[1], 4, out error));
            bool? saved = null;
            biz.RequestSaveDefendForm(_ok => saved = _ok);
            UgcCity.Pump(() => saved != null);
            Assert.True(saved);

            city.Enter("keeper");
            QueryCastle();
            UGCTileEditBiz reopened = new UGCTileEditBiz();
            Assert.Equal(3, reopened.nodeCount);
            Assert.Equal(27, reopened.startingPointPathNode);
            UGCTileGridData grid;
            Assert.True(reopened.TryGetTiledGrid(16, out grid));
            Assert.Equal(1, grid.tile.id);
            Assert.True(reopened.TryGetTiledGrid(4, out grid));
            Assert.Equal(3, grid.tile.id);
            Assert.Equal(1, reopened.CountTrap());
            Assert.Equal(1, reopened.CountTurret());
        }

        // A raid on the other castle: its defence comes from the stand-in
        // (UgcQueryBaseIslandDetail), the attack is let in (UgcAttackBaseIsland); at the raid's
        // end (UgcAttackBaseIslandWin, as the UGC battle sends it) the raided castle's owner finds
        // the lost castle in its record list. The raid takes the oil its window shows (a level-1
        // castle: 5 + 5), and with none left the next attack is refused.
        [Fact]
        public void ARaidEndsInTheRaidedCastlesRecordList()
        {
            city.Settings.StartPetroleum = 10;
            city.CreateRole("keeper", "Sami");
            city.CreateRole("raider", "Toriel");
            city.Enter("raider");
            QueryIslands();
            UGCWarModel war = city.Model<UGCWarModel>();
            bool? queried = null;
            war.RequestQueryOpponentDefendForm(1, _ok => queried = _ok);
            UgcCity.Pump(() => queried != null);
            Assert.True(queried);
            bool? attacked = null;
            war.RequestAttackBaseIsland(1, _ok => attacked = _ok);
            UgcCity.Pump(() => attacked != null);
            Assert.True(attacked);
            Assert.Equal(InCodes.UgcAttackBaseIslandWinOk, UgcCity.Ask(OutCodes.UgcAttackBaseIslandWin, new UgcAttackBaseIslandWin { _base_id = 1, _record = string.Empty }).InCode);
            UgcCity.Pump(() => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Petroleum) == 0);
            war.RequestAttackBaseIsland(1, _ok => attacked = _ok);
            UgcCity.Pump(() => attacked == false);

            city.Enter("keeper");
            bool? records = null;
            war.RequestQueryFightRecords(_ok => records = _ok);
            UgcCity.Pump(() => records != null);
            Assert.True(records);
            List<int> list = war.GetRecordList();
            Assert.Single(list);
            UGCRecord record;
            Assert.True(war.TryGetRecord(list[0], out record));
            Assert.IsType<UGCBaseIslandLoseRecord>(record);
        }

        // The castle cards' caps follow the tables (RefFloatIslandRank's castle levels 1-2, the cards'
        // rows up to level 2): at castle level 2 a level-2 card is at its top (1) and a level-1
        // card passes both caps to its shards (2); at castle level 1 a level-1 card waits for the
        // castle (4).
        [Fact]
        public void TheCastleCardsStopAtTheTablesTopLevel()
        {
            city.CreateRole("keeper", "Sami");
            city.ChangeStored("keeper", _role =>
            {
                _role.CastleLevel = 2;
                _role.UgcCards = new Dictionary<int, int> { { 11, 2 }, { 12, 1 } };
            });
            city.Enter("keeper");
            QueryCastle();
            UGCCardListBiz cards = new UGCCardListBiz(UGCCardListBiz.Category.Monster);
            UGCCardListBiz.CardInfo top, next;
            Assert.True(cards.TryGetCardInfo(UGCCardListBiz.CardType.Monster, 11, out top));
            Assert.True(cards.TryGetCardInfo(UGCCardListBiz.CardType.Monster, 12, out next));
            int error;
            Assert.False(UGCCardUpgradeBiz.CheckUpgradable(top, out error));
            Assert.Equal(1, error);
            Assert.False(UGCCardUpgradeBiz.CheckUpgradable(next, out error));
            Assert.Equal(2, error);

            city.ChangeStored("keeper", _role => _role.CastleLevel = 1);
            city.Enter("keeper");
            QueryCastle();
            Assert.True(cards.TryGetCardInfo(UGCCardListBiz.CardType.Monster, 12, out next));
            Assert.False(UGCCardUpgradeBiz.CheckUpgradable(next, out error));
            Assert.Equal(4, error);
        }

        // The card list's hand-book tab (Tog_Card4) shows one row a card group, titled with its
        // tier's ReachDes (RefUgcCardGroupAttribute) formatted with the group's card levels added
        // up: the start's cards (the spike trap 1; the barrier 2 and turret 3, the turret group; cards 11
        // and 12), all at level 1.
        [Fact]
        public void TheHandBookTitlesEachGroupWithItsTiersLine()
        {
            city.CreateRole("keeper", "Sami");
            city.Enter("keeper");
            QueryCastle();
            // The language text, as the start loads it.
            bool textRead = false;
            Singleton<RefDataMgr>.Instance.InitLanguage(true, false, () => textRead = true, null);
            Assert.True(UnityEngine.Engine.RunUntil(() => textRead, 1000));
            string repo = AppContext.BaseDirectory;
            while (!System.IO.File.Exists(System.IO.Path.Combine(repo, "Game.sln")))
            {
                repo = System.IO.Path.GetDirectoryName(repo);
            }
            UnityEngine.Engine.PrefabListFile = System.IO.Path.Combine(repo, "examples", "Player", "prefabs.txt");
            DebugAsset.Use_localUIAssets = true;
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            windows.Init();
            try
            {
                windows.OpenWindow("UGCCardListWin", new UGCCardListBiz(UGCCardListBiz.Category.All));
                UnityEngine.Transform list = windows.GetWindow<UGCCardListWin>("UGCCardListWin").transform.Find("Go_UGCCardList");
                list.Find("Go_Toggle/Tog_Card4").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                List<string> titles = new List<string>();
                foreach (UnityEngine.Transform row in list.Find("Go_Collect/Go_ScrollRect/content"))
                {
                    if (row.gameObject.activeSelf)
                    {
                        titles.Add(row.Find("Go_CardEffect/Go_PreCondition/Txt_Content").GetComponent<UnityEngine.UI.Text>().text);
                    }
                }
                titles.Sort();
                Assert.Equal(new List<string> { "Melee cards: total level 1", "Ranged cards: total level 1", "Trap cards: total level 1", "Turret cards: total level 2" }, titles);
            }
            finally
            {
                windows.ClearAll();
                UnityEngine.Engine.PrefabListFile = null;
                DebugAsset.Use_localUIAssets = false;
            }
        }

        // Each reached group tier (RefUgcCardGroupAttribute AttrList/ValueList) adds its attributes
        // to every hero once the castle query brings the cards (the model recalculates the heroes):
        // the start's cards reach Melee (5% physical damage taken off), Ranged (5% magic), Turret
        // (2% of both), Trap (3%) and Card_Collect (1%); Fly and Siege (the damage bonuses) are not
        // reached. Values in hundredths of a percent.
        [Fact]
        public void TheReachedGroupTiersRaiseTheHeroesByTheTablesValues()
        {
            city.CreateRole("keeper", "Sami");
            city.Enter("keeper");
            QueryCastle();
            Dictionary<ActorPropertyType, int> expected = new Dictionary<ActorPropertyType, int>
            {
                { ActorPropertyType.PhysDmgReduction, 1100 }, { ActorPropertyType.MagicDmgReduction, 1100 },
                { ActorPropertyType.PhysDmgBounus, 0 }, { ActorPropertyType.MagicDmgBounus, 0 },
            };
            foreach (KeyValuePair<ActorPropertyType, int> bonus in expected)
            {
                Assert.Equal(bonus.Value, HeroModule.BizHero.GetProperty(111, bonus.Key) - HeroModule.BizHero.GetBasicProperty(111, bonus.Key));
            }
        }

        // The path starts at cell 5 and runs along row 0 to its last cell (10); the next row's
        // first cell (11) is not a neighbour of it, so the path does not wrap across the board.
        [Fact]
        public void APathStepDoesNotWrapToTheNextRow()
        {
            city.CreateRole("keeper", "Sami");
            city.Enter("keeper");
            QueryCastle();

            UGCTileEditBiz biz = new UGCTileEditBiz();
            int error;
            for (int cell = 6; cell <= 10; cell++)
            {
                Assert.True(biz.TryAddPathNode(cell, out error));
            }
            Assert.False(biz.TryAddPathNode(11, out error));
            Assert.Equal(1, error);
            Assert.Equal(6, biz.nodeCount);
        }

        // Stepping the path back makes the trap's cell (27) the starting point, where no trap may
        // stand, so the trap is torn down.
        [Fact]
        public void ATrapOnTheNewStartingPointIsTornDown()
        {
            city.CreateRole("keeper", "Sami");
            city.Enter("keeper");
            QueryCastle();

            UGCTileEditBiz biz = new UGCTileEditBiz();
            List<UGCTile> pool;
            Assert.True(biz.TryGetTileGroup(0, out pool));
            int error;
            Assert.True(biz.TryAddPathNode(16, out error));
            Assert.True(biz.TryAddPathNode(27, out error));
            Assert.True(biz.TryAddPathNode(38, out error));
            Assert.True(biz.TryTileTrapOrBarrier(pool[0], 27, out error));
            Assert.True(biz.TryRemoveLastPathNode(27, out error));
            Assert.Equal(27, biz.startingPointPathNode);
            Assert.Equal(0, biz.CountTrap());
        }

        // Collecting the castle's cloud iron is answered with success.
        [Fact]
        public void CollectingTheCastlesCloudIronReportsSuccess()
        {
            city.CreateRole("keeper", "Sami");
            city.Enter("keeper");
            QueryCastle();

            bool? collected = null;
            city.Model<UGCCultivateModel>().RequestCollectCastleProduce((_ok, _iron) => collected = _ok);
            UgcCity.Pump(() => collected != null);
            Assert.True(collected);
        }

        // The upgrade window for a card at its top level (castle level 2, card 11 at level 2, the
        // tables' top) offers no upgrade: the button is hidden.
        [Fact]
        public void TheUpgradeWindowOffersNoUpgradeForACardAtItsTopLevel()
        {
            city.CreateRole("keeper", "Sami");
            city.ChangeStored("keeper", _role =>
            {
                _role.CastleLevel = 2;
                _role.UgcCards = new Dictionary<int, int> { { 11, 2 }, { 12, 1 } };
            });
            city.Enter("keeper");
            QueryCastle();
            UGCCardListBiz.CardInfo top;
            Assert.True(new UGCCardListBiz(UGCCardListBiz.Category.Monster).TryGetCardInfo(UGCCardListBiz.CardType.Monster, 11, out top));
            bool textRead = false;
            Singleton<RefDataMgr>.Instance.InitLanguage(true, false, () => textRead = true, null);
            Assert.True(UnityEngine.Engine.RunUntil(() => textRead, 1000));
            string repo = AppContext.BaseDirectory;
            while (!System.IO.File.Exists(System.IO.Path.Combine(repo, "Game.sln")))
            {
                repo = System.IO.Path.GetDirectoryName(repo);
            }
            UnityEngine.Engine.PrefabListFile = System.IO.Path.Combine(repo, "examples", "Player", "prefabs.txt");
            DebugAsset.Use_localUIAssets = true;
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            windows.Init();
            try
            {
                windows.OpenWindow("UGCCardUpgradeWin", new UGCCardUpgradeBiz(top, false));
                UnityEngine.Transform win = windows.GetWindow<UGCCardUpgradeWin>("UGCCardUpgradeWin").transform;
                Assert.False(win.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Btn_Upgrade").gameObject.activeSelf);
            }
            finally
            {
                windows.ClearAll();
                UnityEngine.Engine.PrefabListFile = null;
                DebugAsset.Use_localUIAssets = false;
            }
        }

        // The reply to opening a UGC chest (GuildTurnOnTBOk) with two exp books (101) and monster
        // card 11, handed to the chest's handler as the session hands a reply, with the windows
        // from the UI prefabs; _then runs while they are up.
        private static void OpenAChest(Action<UIWindowController> _then)
        {
            UnityEngine.Engine.PrefabListFile = System.IO.Path.Combine(AppContext.BaseDirectory, "prefabs.txt");
            DebugAsset.Use_localUIAssets = true;
            // The award window's effect is scaled by the game object's screen factor.
            new UnityEngine.GameObject("CatGame").AddComponent<CatGame>().enabled = false;
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            windows.Init();
            try
            {
                GuildTurnOnTBOk ok = new GuildTurnOnTBOk();
                ok._item_reward._item_set.Add(new OtherItem2 { _item_id = 101, _quantity = 2 });
                ok._ugc_card.Add(new UGCCard { _type = 1, _id = 11, _quility = 1 });
                ProtoBodyStream ps = new ProtoBodyStream(ok.Size);
                ok.Pack(ps);
                UGCChestControl chest = new UGCChestControl(new UGCTBSet());
                typeof(UGCChestControl).GetMethod("OnRecv_GuildTurnOnTB", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(chest, new object[] { null, new ProtoRecv((uint)InCodes.GuildTurnOnTBOk, 0, 0, MessageType.Response, 0, ps.GetBytes(), DateTime.Now) });
                _then(windows);
            }
            finally
            {
                windows.ClearAll();
                UnityEngine.Engine.PrefabListFile = null;
                DebugAsset.Use_localUIAssets = false;
            }
        }

        // A chest's reward is shown: the award window opens.
        [Fact]
        public void AChestsRewardOpensTheAwardWindow()
        {
            OpenAChest(_windows => Assert.True(_windows.IsWindowOpened("AwardReceiveWin")));
        }

        // The chest's cards follow in the card window once the award window closes: monster card 11.
        [Fact]
        public void AChestsCardsFollowInTheCardWindow()
        {
            OpenAChest(_windows =>
            {
                _windows.CloseWindow("AwardReceiveWin", false);
                Assert.True(_windows.IsWindowOpened("UGCCardReceiveWin"));
                Assert.Single(_windows.GetWindow<UGCCardReceiveWin>("UGCCardReceiveWin").transform.Find("Go_BuildingItemDrop/Go_Scroll/Go_Item"));
            });
        }
    }
}

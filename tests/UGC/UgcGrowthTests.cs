using System;
using System.Collections.Generic;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.UGC
{
    // The UGC castle's growth through the game's bizes and models: a won raid on another castle
    // (its exp, cloud iron and cups), the castle's upgrade (UGCHeadquartersInfoBiz), its cards'
    // activation and upgrade (UGCCardUpgradeBiz), the UGC rank board (GeneralRankModel) and a row's
    // defence (UGCWarModel), and a building's attribute (BuildingInfoBiz), the logic server
    // stand-in answering from the shipped rows.
    [Collection("Engine")]
    public class UgcGrowthTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        private readonly UgcCity city;

        public UgcGrowthTests(ShippedConfigData _data)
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

        private void RaidWon()
        {
            bool answered = false;
            WorldMapModel map = city.Model<WorldMapModel>();
            map.RequestUgcResIslandInfo((_send, _recv) =>
            {
                map.UgcResIslandInfoResponse(_send, _recv);
                answered = true;
            });
            UgcCity.Pump(() => answered);
            Assert.Equal(InCodes.UgcAttackBaseIslandWinOk, UgcCity.Ask(OutCodes.UgcAttackBaseIslandWin, new UgcAttackBaseIslandWin { _base_id = 1, _record = string.Empty }).InCode);
            UgcCity.Pump(() => city.Model<UGCCultivateModel>().castleData.experience > 0);
        }

        // A won raid on a level-1 castle (petroleum 5 + 5) gives 10 castle exp (CastleExp 1), 90
        // cloud iron (cloudIronBasic 30 + CloudIronProduce 60) and 16 cups (equal scores); short of
        // 100 exp the server refuses the upgrade, with it the castle is Lv.2 and the exp is taken.
        [Fact]
        public void AWonRaidGivesCastleExpAndTheCastleGoesUp()
        {
            city.CreateRole("keeper", "Sami");
            city.CreateRole("raider", "Toriel");
            city.Enter("raider");
            RaidWon();
            Assert.Equal(10, city.Model<UGCCultivateModel>().castleData.experience);
            Assert.Equal(90, Singleton<ItemManager>.Instance.GetItemNum(41));
            Assert.Equal(16, Singleton<CharacterMgr>.Instance.UgcScore.Value);
            Assert.Equal(InCodes.OpNg, UgcCity.Ask(OutCodes.UgcRequireCastleUpgrade, new UgcRequireCastleUpgrade()).InCode);

            city.ChangeStored("raider", _role => _role.CastleExp = 90);
            city.Enter("raider");
            RaidWon();
            UGCHeadquartersInfoBiz biz = new UGCHeadquartersInfoBiz();
            int error;
            Assert.True(biz.CheckUpgradable(out error));
            bool? upgraded = null;
            biz.RequestUprade(_ok => upgraded = _ok);
            UgcCity.Pump(() => upgraded != null);
            Assert.True(upgraded);
            Assert.Equal(2, biz.level);
            Assert.Equal(0, biz.experience);
        }

        // A card left out of the start cards (12) is activated for its level-0 shard (5112), an
        // owned one (11) upgraded at castle Lv.2 for its level-1 shard; with no shard left the
        // server refuses, as the client's own check does.
        [Fact]
        public void CardsAreActivatedAndUpgradedForTheirShards()
        {
            city.Settings.StartUgcCards = "1,1;2,1;3,1;11,1";
            city.CreateRole("keeper", "Sami");
            city.ChangeStored("keeper", _role =>
            {
                _role.CastleLevel = 2;
                _role.Items[5111] = 1;
                _role.Items[5112] = 1;
            });
            city.Enter("keeper");
            QueryCastle();
            UGCCardListBiz cards = new UGCCardListBiz(UGCCardListBiz.Category.Monster);
            foreach (int id in new[] { 12, 11 })
            {
                UGCCardListBiz.CardInfo info;
                Assert.True(cards.TryGetCardInfo(UGCCardListBiz.CardType.Monster, id, out info));
                UGCCardUpgradeBiz biz = new UGCCardUpgradeBiz(info, false);
                bool? ok = null;
                biz.RequestMonsterUpgrade(_ok => ok = _ok);
                UgcCity.Pump(() => ok != null);
                Assert.True(ok);
                Assert.Equal(info.level + 1, biz.cardInfo.level);
                Assert.Equal(0, biz.cardInfo.frag);
            }
            Assert.Equal(InCodes.OpNg, UgcCity.Ask(OutCodes.UgcRequireCardUpgrade, new UgcRequireCardUpgrade { _id = 12 }).InCode);
        }

        // The board lists both roles by score (the raider's 16 cups first); the keeper's row gives
        // its stored defence: the hero it placed, with its level and star.
        [Fact]
        public void TheUgcBoardRanksByScoreAndARowShowsItsDefence()
        {
            city.CreateRole("keeper", "Sami");
            city.CreateRole("raider", "Toriel");
            city.Enter("keeper");
            Assert.Equal(InCodes.OpOk, UgcCity.Ask(OutCodes.UgcSetDefendTrapForm, new UgcSetDefendTrapForm { _hero_id = 111, _hero_x = 2, _hero_z = 3 }).InCode);
            city.Enter("raider");
            RaidWon();

            GeneralRankModel ranks = city.Model<GeneralRankModel>();
            bool? listed = null;
            ranks.QueryUgcRank(_ok => listed = _ok);
            UgcCity.Pump(() => listed != null);
            List<GeneralRankInfo> rows = ranks.GetUgcRankList();
            Assert.Equal(new[] { "Toriel", "Sami" }, rows.ConvertAll(r => r.name));
            Assert.Equal(1, ranks.GetmyRank());
            Assert.Equal(16, ranks.GetmyScore());

            UGCDefendForm form = null;
            city.Model<UGCWarModel>().RequestRankDefendForm(rows[1].rank, (_ok, _form) => form = _form);
            UgcCity.Pump(() => form != null);
            Assert.Equal(111, form.hero.heroId);
            Assert.Equal(2 * 11 + 3, form.hero.index);
            Assert.Equal(1, form.hero.level);
            Assert.Equal(1, form.hero.starLevel);
        }

        // The Life Spring's info has its attribute (RefBuildingAttribute) and its values.
        [Fact]
        public void ABuildingsInfoNamesItsAttribute()
        {
            city.Settings.StartBuildings = "2,1;4,1";
            city.CreateRole("mason", "Mason");
            city.Enter("mason");
            BuildingInfoBiz biz = new BuildingInfoBiz(city.Model<MainCityModel>().GetBuildingData(BuildingType.LifeSpring));
            Assert.Equal(ActorPropertyType.MaxHp, biz.buildingAttribute.AttributeType);
            Assert.Equal(50, biz.buildingAttribute.AttributeNum);
            Assert.Equal(100, biz.buildingAttribute.AttributePercentNum);
        }
    }
}

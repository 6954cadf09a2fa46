using System;
using System.Collections.Generic;
using System.Linq;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Guild
{
    // The guild's jobs through the game's own models and bizes, each request going through
    // LogicSession to the logic server stand-in and the reply reaching the model; roles take turns
    // in the world as the players would.
    [Collection("Engine")]
    public class GuildJobTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        readonly GuildWorld world;
        readonly List<string> tips = new List<string>();

        public GuildJobTests(ShippedConfigData _data)
        {
            world = new GuildWorld(_data);
            GameMessage.GeneralTipEvent += OnTip;
        }

        public void Dispose()
        {
            GameMessage.GeneralTipEvent -= OnTip;
            world.Dispose();
        }

        void OnTip(string _content)
        {
            tips.Add(_content);
        }

        static GuildModel Guild { get { return GuildWorld.Model<GuildModel>(); } }

        // The founder's guild: founded in the create window's biz, the founder its leader.
        void Found(string _account, string _name)
        {
            world.Enter(_account);
            bool? ok = null;
            new GuildCreateWinBiz().ServerCheck(_name, 2, (_err, _ok) => ok = _ok);
            GuildWorld.Pump(() => ok.HasValue);
            Assert.True(ok.Value);
        }

        // A name too short gets the game's tip and no request; a good one founds the guild,
        // which costs 50 of the role's 100 diamonds and makes the founder its leader. The name is
        // the guild's own: a second role founding one of that name hears it is taken (1).
        [Fact]
        public void FoundingAGuildPaysItsDiamondsAndTheNameIsTheGuildsOwn()
        {
            world.Enter("founder");
            Assert.False(new GuildCreateWinBiz().LocalCheck("Ab"));
            Assert.Equal("The guild name is too short or too long.", tips.Last());

            int err = -1;
            bool? ok = null;
            new GuildCreateWinBiz().ServerCheck("Lions", 2, (_err, _ok) => { err = _err; ok = _ok; });
            GuildWorld.Pump(() => ok.HasValue && Singleton<CurrencyMgr>.Instance.DiamondCount.Value == 50);
            Assert.True(ok.Value);
            GuildBaseData guild = Guild.GetGuildBaseData();
            Assert.Equal("Lions", guild.Name);
            Assert.Equal(2, guild.Icon);
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            GuildMember founder = Guild.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);
            Assert.Equal(GuildJob.President, founder.Job);
            Assert.Equal("founder", founder.PlayerName);
            Assert.Equal(1, Guild.GetGuildMemberCount());

            world.Enter("rival");
            ok = null;
            new GuildCreateWinBiz().ServerCheck("LIONS", 1, (_err, _ok) => { err = _err; ok = _ok; });
            GuildWorld.Pump(() => ok.HasValue);
            Assert.False(ok.Value);
            Assert.Equal(1, err);
            Assert.False(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
        }

        // With a second role: it finds the guild among those to join and asks; the leader
        // sees the request and accepts; the new member's guild info then shows both, and the
        // guild's log tells who founded it and who joined.
        [Fact]
        public void AskingToJoinAndTheLeaderAcceptingMakesAMember()
        {
            Found("leader", "Wolves");
            int guildId = Guild.GetGuildBaseData().Id;

            world.Enter("newcomer");
            Assert.True(GuildWorld.Ask(Guild.GuildQueryMyJoinRequestList));
            Assert.True(GuildWorld.Ask(_cb => Guild.GuildQueryRecommendList(0, _cb)));
            Assert.Equal("Wolves", Assert.Single(Guild.ApplyInfoList).name);
            Assert.True(GuildWorld.Ask(_cb => Guild.QuerySpecificInfo(Guild.ApplyInfoList[0], _cb)));
            Assert.True(GuildWorld.Ask(_cb => Guild.RequestJoinGuild(guildId, _cb)));
            Assert.True(Guild.AlreadyApplyInfoList.Exists(x => x.id == guildId));

            world.Enter("leader");
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            Assert.True(GuildWorld.Ask(Guild.RequestJoinRequest));
            JoinRequestInfo request = Assert.Single(Guild.QueryJoinRequestList());
            Assert.Equal("newcomer", request.PlayerName);
            Assert.True(GuildWorld.Ask(_cb => Guild.AcceptJoin(request.PlayerInstId, _cb)));
            Assert.Empty(Guild.QueryJoinRequestList());

            world.Enter("newcomer");
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            Assert.Equal("Wolves", Guild.GetGuildBaseData().Name);
            Assert.Equal(GuildJob.Normal, Guild.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value).Job);
            Assert.Equal(2, Guild.GetGuildMemberCount());
            Assert.True(GuildWorld.Ask(Guild.RequestGuildLog));
            Assert.Equal(new[] { "leader", "newcomer" }, Guild.QueryGuildLogList().Select(x => x.PlayerName).ToArray());
            Assert.Equal(new[] { 1, 2 }, Guild.QueryGuildLogList().Select(x => x.LogType).ToArray());
        }

        // The leader writes the notice, makes the member an elite, then hands over the lead
        // (the old leader becomes a normal member) - as the next guild info shows them. A normal
        // member may not kick the new leader; leaving, the last member disbands the guild.
        [Fact]
        public void TheLeaderEditsAppointsAndHandsOverAndTheLastToLeaveDisbands()
        {
            Found("chief", "Bears");
            world.Enter("second");
            Assert.True(GuildWorld.Ask(Guild.GuildQueryMyJoinRequestList));
            Assert.True(GuildWorld.Ask(_cb => Guild.GuildQueryRecommendList(0, _cb)));
            Assert.True(GuildWorld.Ask(_cb => Guild.QuerySpecificInfo(Guild.ApplyInfoList[0], _cb)));
            Assert.True(GuildWorld.Ask(_cb => Guild.RequestJoinGuild(Guild.ApplyInfoList[0].id, _cb)));
            int secondId = Singleton<CharacterMgr>.Instance.PlayerId.Value;

            world.Enter("chief");
            int chiefId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            Assert.True(GuildWorld.Ask(Guild.RequestJoinRequest));
            Assert.True(GuildWorld.Ask(_cb => Guild.AcceptJoin(secondId, _cb)));
            Assert.True(GuildWorld.Ask(_cb => Guild.SetGuildNotice("Train on Sundays", _cb)));
            Assert.True(GuildWorld.Ask(_cb => Guild.RequestAppointJob(secondId, (int)GuildJob.Elite, _cb)));
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            Assert.Equal("Train on Sundays", Guild.GetGuildBaseData().Notice);
            Assert.Equal(GuildJob.Elite, Guild.GetGuildMemberData(secondId).Job);
            Assert.True(GuildWorld.Ask(_cb => Guild.RequestDemisePresident(secondId, _cb)));
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            Assert.Equal(GuildJob.President, Guild.GetGuildMemberData(secondId).Job);
            Assert.Equal(GuildJob.Normal, Guild.GetGuildMemberData(chiefId).Job);
            Assert.False(GuildWorld.Ask(_cb => Guild.RequestKickMember(secondId, _cb)));
            Assert.True(GuildWorld.Ask(Guild.RequestExitGuild));
            Assert.False(GuildWorld.Ask(Guild.RequestQueryGuildInfo));

            world.Enter("second");
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            Assert.Equal(1, Guild.GetGuildMemberCount());
            Assert.True(GuildWorld.Ask(Guild.RequestExitGuild));
            Assert.False(GuildWorld.Ask(_cb => Guild.GuildQueryRecommendList(0, _cb)));
            Assert.Equal(0, Singleton<CharacterMgr>.Instance.GuildId.Value);
        }

        // The goddess prayer costs 100 gold and counts for the day (the guild's prayers, the
        // member's own, the goddess's exp); the day's limit is one, so a second prayer is refused.
        // The guild's first prayer of the day opens the first prayer chest. A guild chat line is
        // kept in the guild channel; the guild's gift chest is at level 1 with the prayer chest's gift waiting;
        // the guild studies a skill with the prayer's guild money and the member learns it with
        // the prayer's guild medals.
        [Fact]
        public void PrayingChattingAndSkillsCountForTheGuildAndTheMember()
        {
            Found("priest", "Owls");
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            Assert.True(GuildWorld.Ask(Guild.GuildQueryBlessInfo));
            Assert.Equal(0, Guild.GuildBless.BlessTimes);
            Assert.True(GuildWorld.Ask(_cb => Guild.GuildToBless(1, _cb)));
            GuildWorld.Pump(() => Singleton<CurrencyMgr>.Instance.GoldCount.Value == 900 && Singleton<CurrencyMgr>.Instance.GuildMedal.Value == 10);
            Assert.Equal(1, Guild.GuildBless.BlessTimes);
            Assert.Equal(1, Guild.GuildBless.MyBlessTimes);
            Assert.Equal(10, Guild.GuildBless.GodExp);
            Assert.False(GuildWorld.Ask(_cb => Guild.GuildToBless(2, _cb)));
            Assert.True(GuildWorld.Ask(Guild.QueryGuildBlessAward));
            Assert.Equal(1, Guild.GuildBless.BlessAwardProgress);
            Assert.False(GuildWorld.Ask(Guild.QueryGuildBlessAward));

            ChatModel chat = GuildWorld.Model<ChatModel>();
            Assert.True(GuildWorld.Ask(_cb => chat.GuildAddChat(new ChatData("Hello guild", ChatType.GuildChat), _cb)));
            Assert.Equal("Hello guild", Assert.Single(chat.GetGuildChannel()).ChatContent);

            GuildCultivateModel skills = GuildWorld.Model<GuildCultivateModel>();
            Assert.True(GuildWorld.Ask(skills.RequestQueryChestInfo));
            Assert.Equal(1, skills.guildChest.level);
            Assert.True(skills.guildChestRedpoint);
            Assert.Equal(10, Guild.GetGuildBaseData().GuildFund);
            Assert.True(GuildWorld.Ask(_cb => skills.QueryGuildSkillStudy(1, _cb)));
            Assert.True(GuildWorld.Ask(_cb => skills.QueryGuildSkillStudyByPlayer(1, _cb)));
            Assert.Equal(1, skills.GetSkillInfo()[1]);
            GuildWorld.Pump(() => Singleton<CurrencyMgr>.Instance.GuildMedal.Value == 0);

            // The learned skill comes back with the next login's snapshot.
            world.Enter("priest");
            Assert.Equal(1, GuildWorld.Model<GuildCultivateModel>().GetSkillInfo()[1]);
        }

        // The guild war in its sign-up stage picks the war list; the leader signs the
        // guild up and the list of this week's guilds holds it.
        [Fact]
        public void TheWarIsInItsSignUpAndTheLeaderSignsTheGuildUp()
        {
            Found("warlord", "Hawks");
            GuildCompetitionModel war = GuildWorld.Model<GuildCompetitionModel>();
            Assert.True(GuildWorld.Ask(war.QueryGuildFightInfo));
            Assert.Equal(GuildStageType.ApplyInfo, war.StageType);
            Assert.Empty(war.GetCompetitionAgainstList());
            Assert.True(GuildWorld.Ask(war.QueryGuildFightEnrollJoin));
            Assert.True(GuildWorld.Ask(war.QueryGuildFightInfo));
            Assert.Equal("Hawks", Assert.Single(war.GetCompetitionAgainstList()).guildName);
        }

        // The first prayer chest gives the items the prayer window lists for it (RefGuildLevel 1:
        // two Hero Exp Potions and a Gold Pouch): in its reply's batch and in the backpack.
        [Fact]
        public void APrayerChestGivesItsItems()
        {
            Found("chester", "Doves");
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            Assert.True(GuildWorld.Ask(_cb => Guild.GuildToBless(1, _cb)));
            ItemManager items = Singleton<ItemManager>.Instance;
            int potions = items.GetItemNum(3003);
            int pouches = items.GetItemNum(3004);
            Assert.True(GuildWorld.Ask(Guild.QueryGuildBlessAward));
            GuildWorld.Pump(() => items.GetItemNum(3003) == potions + 2 && items.GetItemNum(3004) == pouches + 1);
            Assert.Equal(new[] { 3003, 3004 }, Guild.GuildBlessAwardItemBatch._item_set.Select(i => (int)i._item_id));
        }

        // The rank rename window: a rank name typed and then cleared shows the old name again, and
        // the old name is what a confirm would send, for each of the four ranks.
        [Fact]
        public void ARankNameTypedThenClearedIsTheOldNameAgain()
        {
            Found("namer", "Owls");
            Assert.True(GuildWorld.Ask(Guild.RequestQueryGuildInfo));
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            DebugAsset.Use_localUIAssets = true;
            Singleton<UIWindowController>.Instance.Init();
            try
            {
                GuildJobRenameBiz biz = new GuildJobRenameBiz();
                Singleton<UIWindowController>.Instance.OpenWindow("GuildJobRenameWin", biz);
                Assert.True(Singleton<UIWindowController>.Instance.IsWindowOpened("GuildJobRenameWin"));
                UnityEngine.GameObject win = Singleton<UIWindowController>.Instance.GetWindowGameObject("GuildJobRenameWin");
                for (int i = 1; i <= 4; i++)
                {
                    UnityEngine.UI.InputField field = win.transform.Find("Go_GuildJobRename/Go_JobRename/Go_Job_0" + i + "/Ipf_Account").GetComponent<UnityEngine.UI.InputField>();
                    field.onEndEdit.Invoke("Captain");
                    field.onEndEdit.Invoke(string.Empty);
                }
                Assert.Equal(biz.PresidentJobNameOld, biz.PresidentJobNameNew);
                Assert.Equal(biz.VicePresidentJobNameOld, biz.VicePresidentJobNameNew);
                Assert.Equal(biz.EliteJobNameOld, biz.EliteJobNameNew);
                Assert.Equal(biz.NormalJobNameOld, biz.NormalJobNameNew);
            }
            finally
            {
                DebugAsset.Use_localUIAssets = false;
                Singleton<UIWindowController>.Instance.ClearAll();
            }
        }
    }
}

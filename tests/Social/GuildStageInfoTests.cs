using LitJson;
using NetClient;
using Xunit;

namespace Tests.Social
{
    // The guild war stage as the server sends it (GuildFightInfoQueryOk's JSON) and as the
    // competition model reads it: JsonMapper.ToObject<GuildStageInfo>, then the rows by stage.
    public class GuildStageInfoTests
    {
        private static GuildStageInfo Receive(string _json)
        {
            GuildFightInfoQueryOk sent = new GuildFightInfoQueryOk();
            sent._data_json = _json;
            ProtoBodyStream ps = new ProtoBodyStream(sent.Size);
            sent.Pack(ps);
            byte[] bytes = ps.GetBytes();
            GuildFightInfoQueryOk read = new GuildFightInfoQueryOk();
            Assert.True(read.Unpack(new ProtoBodyStream(ref bytes)));
            return JsonMapper.ToObject<GuildStageInfo>(read._data_json);
        }

        // Sign-up stage (type 1): rows of columns, [0] order, [1] guild id, [2] name, [3] weekly
        // contribution.
        [Fact]
        public void SignUpStageGivesItsRows()
        {
            GuildStageInfo info = Receive("{\"type\":1,\"stage\":2,\"cd\":3600,\"data\":[[1,1001,\"Dragons\",5200],[2,1002,\"Wolves\",4100]]}");

            Assert.Equal(GuildStageType.ApplyInfo, info.type);
            Assert.Equal(2, info.stage);
            Assert.Equal(3600, info.cd);
            Assert.True(info.data.IsArray);
            Assert.Equal(2, info.data.Count);
            Assert.Equal("Dragons", info.data[0][2].ToString());
            Assert.Equal("4100", info.data[1][3].ToString());
        }

        // Fight stage (type 3): one object per guild, the player's own first, with the members of
        // each squad.
        [Fact]
        public void FightStageGivesTheGuildsAndTheirSquads()
        {
            GuildStageInfo info = Receive("{\"type\":3,\"stage\":4,\"cd\":600,\"data\":[{\"id\":1001,\"level\":5,\"icon\":2,\"name\":\"Dragons\",\"count\":[3,5,1]},{\"id\":0}]}");

            Assert.Equal(GuildStageType.FightInfo, info.type);
            Assert.Equal("Dragons", info.data[0]["name"].ToString());
            Assert.Equal(3, info.data[0]["count"].Count);
            Assert.Equal("0", info.data[1]["id"].ToString());
        }
    }
}

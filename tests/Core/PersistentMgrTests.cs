using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Core
{
    [Collection("Engine")]
    public class PersistentMgrTests : IClassFixture<ShippedConfigData>, System.IDisposable
    {
        private readonly ShippedConfigData data;

        public PersistentMgrTests(ShippedConfigData _data)
        {
            data = _data;
        }

        public void Dispose()
        {
            PlayerData.Stop();
        }

        private static void ServerNotice(string _text, ushort _type)
        {
            PlayerData.Push(InCodes.GmScrollerMessageNotify, new GmScrollerMessageNotify { _message_content = _text, _type = _type });
        }

        // A server notice reaches CharacterMgr, which hands it to the chat model it asks
        // PersistentMgr for by its data interface (IChatData); a marquee notice (type 1) stays out
        // of the list. A new login (Init again) brings a fresh model that the notices reach.
        [Fact]
        public void NoticesReachTheChatModelThroughItsInterface()
        {
            PlayerData.Start(data);
            PersistentMgr models = Singleton<PersistentMgr>.Instance;
            IChatData chat = models.GetInterface<IChatData>();
            Assert.Same(chat, models.GetInterface<ChatModel>());

            ServerNotice("Maintenance at noon", 2);
            ServerNotice("marquee", 1);
            Assert.Equal(new[] { "Maintenance at noon" }, chat.GetSysList().ConvertAll(x => x.ChatContent));

            models.Init();
            IChatData next = models.GetInterface<IChatData>();
            Assert.NotSame(chat, next);
            ServerNotice("Event starts", 2);
            Assert.Equal(new[] { "Event starts" }, next.GetSysList().ConvertAll(x => x.ChatContent));
            Assert.Single(chat.GetSysList());
        }
    }
}

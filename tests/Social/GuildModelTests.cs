using System;
using System.Collections.Generic;
using System.Reflection;
using NetClient;
using Xunit;

namespace Tests.Social
{
    // The guild model answering what the server pushes, built with the game's message classes and
    // handed to the handlers the model registered on the logic session.
    [Collection("Engine")]
    public class GuildModelTests
    {
        // Hands a notify to the logic session's handlers for its code, as the session does with a
        // message from the server.
        private static void Push(InCodes _code, IProtoBody _body)
        {
            ProtoBodyStream ps = new ProtoBodyStream(_body.Size);
            _body.Pack(ps);
            FieldInfo field = typeof(Session).GetField("d_notifyProtolHandler", BindingFlags.Instance | BindingFlags.NonPublic);
            Dictionary<InCodes, List<Action<ProtoRecv>>> handlers = (Dictionary<InCodes, List<Action<ProtoRecv>>>)field.GetValue(LogicSession.Instance);
            foreach (Action<ProtoRecv> handler in handlers[_code].ToArray())
            {
                handler(new ProtoRecv((uint)_code, 0, 0, MessageType.Notify, 0, ps.GetBytes(), DateTime.Now));
            }
        }

        // A guild log line the server pushes is kept with the others and shown by an open log
        // window (WinMsg GuildLogNotify).
        [Fact]
        public void PushedLogLineIsKeptAndReachesTheLogWindow()
        {
            GuildModel model = new GuildModel();
            model.Init();
            List<ClientGuildLog> shown = new List<ClientGuildLog>();
            BroadcastCallBack window = _objs => shown.Add((ClientGuildLog)_objs[0]);
            WinMsg.RegisterMsg(WinMsgType.GuildLogNotify, window);
            try
            {
                GuildAddLogNotify notify = new GuildAddLogNotify();
                notify._log_type = 3;
                notify._name = "Ann";
                notify._ts = 1500000000;
                Push(InCodes.GuildAddLogNotify, notify);

                List<ClientGuildLog> logs = model.QueryGuildLogList();
                Assert.Single(logs);
                Assert.Equal("Ann", logs[0].PlayerName);
                Assert.Equal(3, logs[0].LogType);
                Assert.Single(shown);
                Assert.Equal("Ann", shown[0].PlayerName);
            }
            finally
            {
                WinMsg.UnregisterMsg(WinMsgType.GuildLogNotify, window);
                model.Unit();
            }
        }
    }
}

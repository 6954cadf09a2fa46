/*
 * Lets Lua send protocols through the logic session. One overload wraps a raw body stream under a
 * numeric out code and sends it with SendForLua. The other wraps a JSON string in an activity
 * query, and its reply goes back to Lua as a NetMessage command carrying the incoming code and the
 * body stream.
 */
using System;
using UnityEngine; 
using LuaFramework; 

namespace LuaFramework
{
    public class NetManager : Manager
    {
        public NetManager()
        {

        }

        /// <summary>
        /// Lua发送协议
        /// </summary>
        public void SendPotocolToServer(int outCode, NetClient.ProtoBodyStream ps)
        {
            // Lua passes the code as a plain int, which is cast to OutCodes as is.
            NetClient.OutCodes outClode = (NetClient.OutCodes)outCode;

            byte[] data = ps.GetBytes();
            // A body with no bytes is sent as an empty array instead of null.
            if (data == null)
            {
                data = new byte[0];
            }

            NetClient.ProtoSend mPs = new NetClient.ProtoSend(outClode, NetClient.MessageType.Request, 122, data);
            NetClient.LogicSession.Instance.SendForLua(mPs);

            CatDebugger.Log("LuaFramework.NetManager.SendPotocolToServer Finish");
        }
        /// <summary>
        /// Lua发送活动查询协议
        /// </summary>
        public void SendPotocolToServer(string json)
        {
            NetClient.ActivityQuery mActivityQuery = new NetClient.ActivityQuery();
            mActivityQuery._jdata = json;

            Action<NetClient.ProtoSend, NetClient.ProtoRecv> onReceive = delegate(NetClient.ProtoSend send, NetClient.ProtoRecv recv)
            {
                // A reply that arrives while no AppFacade exists is dropped.
                if(AppFacade.Instance != null)
                {
                    CatDebugger.Log(string.Format("Session.DoProtoRecv : Lua handle 协议号:{0}", recv.InCode));
                    // The in code becomes the message type, which NetCommand passes to Lua's
                    // handler with the body.
                    AppFacade.Instance.SendMessageCommand("NetMessage", recv.InCode.ToString(), recv.GetProtoBodyStream());
                }
            };

            NetClient.ProtoSend mPs = new NetClient.ProtoSend(NetClient.OutCodes.ActivityQuery, NetClient.MessageType.Request, 122, mActivityQuery, true);
            NetClient.LogicSession.Instance.Send(mPs,onReceive,false);
        }
    }
}

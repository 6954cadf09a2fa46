using System;
using System.Collections.Generic;
using System.Reflection;
using NetClient;
using Tests.Config;
using UnityEngine;

namespace Tests.Core
{
    // The player's data as the start builds it, over the shipped config database: the config
    // tables, the game timer, the character manager, then every model (PersistentMgr.Init). Values
    // the models read at Init are added here: the boss event times (a general value) and the magic
    // array's function-open row (closed below team level 99, as the hero tests have it).
    public static class PlayerData
    {
        // An empty world over the shipped config database, with the game's frame timer.
        public static void OpenConfig(ShippedConfigData _data)
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.DataRoot = _data.Root;
            global::Config.GetConfig().releaseRegion = ShippedConfigData.Region;
            Singleton<CatConfigDataMgr>.Instance.Init();
            new GameObject("GameTimer").AddComponent<GameTimer>();
        }

        public static void Start(ShippedConfigData _data)
        {
            OpenConfig(_data);
            Singleton<RefDataMgr>.Instance.general["BossRewardFixEventTime"] = new RefGeneral { Key = "BossRewardFixEventTime", Value = "[54,60]" };
            Tests.Hero.HeroTableRows.Add("RefFunctionOpen", ("Id", (int)FuncId.MagicArray), ("TeamLevelNeed", 99));
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();
        }

        // Lets the models go again (what the next login's Init does first), so that they hear
        // nothing of the tests that follow.
        public static void Stop()
        {
            typeof(PersistentMgr).GetMethod("Unit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Singleton<PersistentMgr>.Instance, null);
        }

        // Hands a notify to the logic session's handlers for its code, as the session does with a
        // message from the server.
        public static void Push(InCodes _code, IProtoBody _body)
        {
            ProtoBodyStream ps = new ProtoBodyStream(_body.Size);
            _body.Pack(ps);
            FieldInfo field = typeof(Session).GetField("d_notifyProtolHandler", BindingFlags.Instance | BindingFlags.NonPublic);
            var handlers = (Dictionary<InCodes, List<Action<ProtoRecv>>>)field.GetValue(LogicSession.Instance);
            foreach (Action<ProtoRecv> handler in handlers[_code].ToArray())
            {
                handler(new ProtoRecv((uint)_code, 0, 0, MessageType.Notify, 0, ps.GetBytes(), DateTime.Now));
            }
        }
    }
}

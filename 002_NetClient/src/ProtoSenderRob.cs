/*
 * Static helpers, each building one shard-related request body, wrapping it in a ProtoSend with
 * its OutCodes value, MessageType.Request and dest 122, and passing it with a callback to
 * LogicSession.Instance.Send. The callback takes the sent ProtoSend and the received ProtoRecv. No
 * state is kept between calls, and int arguments are narrowed to the body field types by casts
 * that, in C#'s default unchecked context, keep only the low bits.
 */
using NetClient;
using UnityEngine;

public class ProtoSenderRob
{

    //获取可抢夺的玩家列表协议
    public static void SendShardOwnerList(System.Action<NetClient.ProtoSend, NetClient.ProtoRecv> _handler)
    {
        NetClient.ShardOwnerList protoBody = new NetClient.ShardOwnerList();
        NetClient.ProtoSend proto = new NetClient.ProtoSend(NetClient.OutCodes.ShardOwnerList,
                                              NetClient.MessageType.Request,
                                              122, protoBody);

        NetClient.LogicSession.Instance.Send(proto, _handler);
    }
    //获取可以抢夺玩家玩家可抢夺碎片的信息
    public static void SendShardOpponentList(int itemId, int fragmentIndex, int fragmentId, System.Action<NetClient.ProtoSend, NetClient.ProtoRecv> _handler)
    {
        NetClient.ShardOpponentList protoBody = new NetClient.ShardOpponentList();
        // Casts truncate: an itemId of 70000 becomes 70000 − 65536 = 4464 as a ushort, and a
        // fragmentIndex of 300 becomes 44 as a byte.
        protoBody._hallows_id = (ushort)itemId;
        protoBody._shard_idx = (byte)fragmentIndex;
        protoBody._shard_id = (ushort)fragmentId;
        NetClient.ProtoSend proto = new NetClient.ProtoSend(NetClient.OutCodes.ShardOpponentList,
                                              NetClient.MessageType.Request,
                                              122, protoBody);

        NetClient.LogicSession.Instance.Send(proto, _handler);
    }
    //碎片单次抢夺
    public static void SendShardRobQuick(int playerId, int itemId, int fragmentIndex, int fragmentId, System.Action<NetClient.ProtoSend, NetClient.ProtoRecv> _handler)
    {
        NetClient.ShardRobQuick protoBody = new NetClient.ShardRobQuick();
        // playerId is reinterpreted as uint, so a negative id turns into a large positive value;
        // for example, -1 becomes 4294967295.
        protoBody._id = (uint)playerId;
        protoBody._hallows_id = (ushort)itemId;
        protoBody._shard_idx = (byte)fragmentIndex;
        protoBody._shard_id = (ushort)fragmentId;
        NetClient.ProtoSend proto = new NetClient.ProtoSend(NetClient.OutCodes.ShardRobQuick,
                                              NetClient.MessageType.Request,
                                              122, protoBody);

        NetClient.LogicSession.Instance.Send(proto, _handler);
    }
    //碎片连发抢夺
    public static void SendShardRobRepeat(int playerId, int itemId, int fragmentIndex, int fragmentId, System.Action<NetClient.ProtoSend, NetClient.ProtoRecv> _handler)
    {
        NetClient.ShardRobRepeat protoBody = new NetClient.ShardRobRepeat();
        protoBody._id = (uint)playerId;
        protoBody._hallows_id = (ushort)itemId;
        protoBody._shard_idx = (byte)fragmentIndex;
        protoBody._shard_id = (ushort)fragmentId;
        // The repeat count is fixed at 5 here rather than taken from the caller.
        protoBody._times = 5;
        NetClient.ProtoSend proto = new NetClient.ProtoSend(NetClient.OutCodes.ShardRobRepeat,
                                              NetClient.MessageType.Request,
                                              122, protoBody);

        NetClient.LogicSession.Instance.Send(proto, _handler);
    }
    //发送查询别人抢夺我的碎片记录
    public static void SendShardQueryRobbedRecord(System.Action<NetClient.ProtoSend, NetClient.ProtoRecv> _handler)
    {
        NetClient.ShardQueryRobbedRecord protoBody = new NetClient.ShardQueryRobbedRecord();
        NetClient.ProtoSend proto = new NetClient.ProtoSend(NetClient.OutCodes.ShardQueryRobbedRecord,
                                              NetClient.MessageType.Request,
                                              122, protoBody);

        NetClient.LogicSession.Instance.Send(proto, _handler);
    }
    //发送碎片一键获取
    public static void SendShardRobOnekey(int itemID, bool isUseEneryItem, System.Action<NetClient.ProtoSend, NetClient.ProtoRecv> _handler)
    {
        NetClient.ShardRobOnekey protoBody = new NetClient.ShardRobOnekey();
        protoBody._hallows_id = (ushort)itemID;
        // The bool is passed through unchanged as _use_vigour_dan.
        protoBody._use_vigour_dan = isUseEneryItem;
        NetClient.ProtoSend proto = new NetClient.ProtoSend(NetClient.OutCodes.ShardRobOnekey,
                                              NetClient.MessageType.Request,
                                              122, protoBody);

        NetClient.LogicSession.Instance.Send(proto, _handler);
    }
    //发送碎片一键免战
    public static void SendShardFreeWar(int itemId, int quantity, System.Action<NetClient.ProtoSend, NetClient.ProtoRecv> _handler)
    {
        NetClient.ShardFreeWar protoBody = new NetClient.ShardFreeWar();
        // Both values are cast to byte, so only 0..255 survive intact; an item id of 256 becomes
        // 0.
        protoBody._item_id = (byte)itemId;
        protoBody._quantity = (byte)quantity;
        NetClient.ProtoSend proto = new NetClient.ProtoSend(NetClient.OutCodes.ShardFreeWar,
                                              NetClient.MessageType.Request,
                                              122, protoBody);

        NetClient.LogicSession.Instance.Send(proto, _handler);
    }
    //神器合成
    public static void SendShardCompose(int id, System.Action<NetClient.ProtoSend, NetClient.ProtoRecv> _handler)
    {
        NetClient.ShardCompose protoBody = new NetClient.ShardCompose();
        // The id goes to _item_id as a ushort.
        protoBody._item_id = (ushort)id;
        NetClient.ProtoSend proto = new NetClient.ProtoSend(NetClient.OutCodes.ShardCompose,
                                              NetClient.MessageType.Request,
                                              122, protoBody);

        NetClient.LogicSession.Instance.Send(proto, _handler);
    }
}

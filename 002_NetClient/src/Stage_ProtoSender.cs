/*
 * Static helpers for stage and chapter requests: each fills one body from its arguments, wraps it
 * in a ProtoSend with its OutCodes value, MessageType.Request, dest 122 and a true flag, and sends
 * it through LogicSession.Instance with the caller's callback. Send_CustomPassResult also writes
 * up to three battle entries into a text record and adds the ids from StageInfoMgr's
 * KilledPirateGoblin list. Numeric arguments are narrowed to ushort, byte or uint by casts.
 */
using UnityEngine;
using NetClient;
using System.Collections.Generic;

public class Stage_ProtoSender {

    #region 关卡相关

    public static void Send_CustomPassFight(bool _autoMatch, System.Action<ProtoSend, ProtoRecv> _handler, int _stageID, List<int> heroList)
    {
        CustomPassFight body = new CustomPassFight();
        // The stage id is cast to ushort, so values above 65535 wrap.
        body._custom_pass_id = (ushort)_stageID;

        ProtoSend proto = new ProtoSend(OutCodes.CustomPassFight,
                                              MessageType.Request,
                                              122, body, true);

        LogicSession.Instance.Send(proto, _handler);
    }

    public static void Send_CustomPassResult(bool _autoMatch, System.Action<ProtoSend, ProtoRecv> _handler, bool _win, int _star, List<PlayerBattleData> _battleData, List<FightDataCheatCheck> _checkList)
    {
        CustomPassResult4 body = new CustomPassResult4();
        body._win = _win;
        body._star = (byte)_star;
        body._fight_data_check = _checkList;

        // At most three entries are recorded, taken from the start of _battleData; an empty list
        // leaves _record untouched.
        int count = Mathf.Min(_battleData.Count, 3);
        for (int i = 1; i <= count; i++)
        {
            // Each entry is written as ActorId,Damage, with ';' between entries but not after the
            // last. Example: (101, 500) and (102, 300) give 101,500;102,300.
            body._record += _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
            if(i != count)
            {
                body._record += ";";
            }
        }

        // Every id in KilledPirateGoblin is cast to uint, added to the body and logged.
        for (int i = 0; i < Singleton<StageInfoMgr>.Instance.KilledPirateGoblin.Count; i++)
        {
            body._store_house_ids.Add((uint)Singleton<StageInfoMgr>.Instance.KilledPirateGoblin[i]);
            CatDebugger.Log("提交杀死的盗宝哥布林 : {0}", Singleton<StageInfoMgr>.Instance.KilledPirateGoblin[i]);
        }
        
        CatDebugger.LogWarning("战斗数据 : " + body._record);

        ProtoSend proto = new ProtoSend(OutCodes.CustomPassResult4,
                                              MessageType.Request,
                                              122, body, true);

        LogicSession.Instance.Send(proto, _handler);
    }

    public static void Send_CustomPassSweep(bool _autoMatch, System.Action<ProtoSend, ProtoRecv> _handler, int _stageID, int _times)
    {
        CustomPassSweep body = new CustomPassSweep();
        // _times goes out as a byte, so only 0..255 survive intact.
        body._custom_pass_id = (ushort)_stageID;
        body._times = (byte)_times;

        ProtoSend proto = new ProtoSend(OutCodes.CustomPassSweep,
                                              MessageType.Request,
                                              122, body, true);

        LogicSession.Instance.Send(proto, _handler);
    }

    public static void Send_CustomPassReward(bool _autoMatch, System.Action<ProtoSend, ProtoRecv> _handler, int _chapterID, int _nodeIndex)
    {
        CustomPassReward body = new CustomPassReward();

        body._chapter_id = (ushort)_chapterID;
        body._node_index = (byte)_nodeIndex;

        ProtoSend proto = new ProtoSend(OutCodes.CustomPassReward,
                                              MessageType.Request,
                                              122, body, true);

        LogicSession.Instance.Send(proto, _handler);
    }

    public static void Send_CustomPassExtraDrop(int _stageId, System.Action<ProtoSend, ProtoRecv> _handler)
    {
        CustomPassExtraDrop body = new CustomPassExtraDrop();
        body._custom_pass_id = (ushort)_stageId;

        ProtoSend proto = new ProtoSend(OutCodes.CustomPassExtraDrop,
                                              MessageType.Request,
                                              122, body, true);

        LogicSession.Instance.Send(proto, _handler);
    }

    public static void Send_CustomPassStarReward(int _starid, System.Action<ProtoSend, ProtoRecv> _handler)
    {
        CustomPassStarReward body = new CustomPassStarReward();
        // The star id is sent as a uint.
        body._star = (uint)_starid;

        ProtoSend proto = new ProtoSend(OutCodes.CustomPassStarReward,
                                              MessageType.Request,
                                              122, body, true);

        LogicSession.Instance.Send(proto, _handler);
    }

    public static void Send_ChapterStarReward(int _chapter_id, ChapterLevelType _type, System.Action<ProtoSend, ProtoRecv> _handler)
    {
        ChapterStarReward body = new ChapterStarReward();
        body._chapter_id = (byte)_chapter_id;
        // The enum is sent as its numeric value cast to byte.
        body._type = (byte)_type;

        ProtoSend proto = new ProtoSend(OutCodes.ChapterStarReward,
                                              MessageType.Request,
                                              122, body, true);

        LogicSession.Instance.Send(proto, _handler);
    }

    public static void Send_CustomPassBuyTimes(int challengeId, int times, System.Action<ProtoSend, ProtoRecv> _handler)
    {
        CustomPassBuyTimes body = new CustomPassBuyTimes();
        body._custom_pass_id = (ushort)challengeId;
        // The buy count is cast to byte.
        body._buy_times = (byte)times;

        ProtoSend proto = new ProtoSend(OutCodes.CustomPassBuyTimes,
                                              MessageType.Request,
                                              122, body, true);

        LogicSession.Instance.Send(proto, _handler);
    }

    #endregion
}

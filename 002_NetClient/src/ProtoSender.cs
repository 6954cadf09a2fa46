/*
 * Turns game-side calls into outbound network requests. Most public static methods build one
 * request message, copy their arguments into its fields (often narrowing int to byte, ushort or
 * uint), wrap it in a ProtoSend with an OutCodes value, MessageType.Request and an encoding tag,
 * and pass it with a reply callback to LogicSession.Instance or FightSession.Instance.
 * Fight-session requests carry EncType.Raw, most logic-session requests carry EncType.RSA, and one
 * carries EncType.None. The activity methods serialize a small dictionary to JSON with JsonFx and
 * send the text under the single ActivityQuery code. A few fight and dungeon methods wrap the
 * caller's handler in a closure that hands the call's own arguments back alongside the reply, and
 * the only state kept between calls is a static byte list used by the guide-data sender.
 */
using UnityEngine;
using System;
using NetClient;
using System.Collections.Generic;
using JsonFx.Json;
using JsonFx.Serialization;

/// <summary>
/// Holds only static members, so callers never create an instance. Every Send_ method returns void,
/// so reply data can reach the caller only through the callback it passes in.
/// </summary>
public class ProtoSender
{
    #region 活动


    /// <summary>
    /// Builds a JSON payload holding only the two routing keys _activity and _action, both strings.
    /// For example ("OpenService", "Query") becomes an object with those two string values, and
    /// that text becomes the ActivityQuery's _jdata. Every method in this region sends under
    /// OutCodes.ActivityQuery, so these two keys are what set one activity call apart from another.
    /// </summary>
    public static void Send_OpenServiceActivity(string _activity, string _action, Action<ProtoSend, ProtoRecv> _handler)
    {
        ActivityQuery _pb = new ActivityQuery();
        // A string-valued dictionary is enough here because both entries are strings. The sibling
        // methods switch to object values so that their int arguments can be stored directly and
        // written as JSON numbers.
        Dictionary<string, string> _pd = new Dictionary<string, string>();
        _pd["_activity"] = _activity;
        _pd["_action"] = _action;

        // The writer settings are rebuilt on every call. MaxDepth 256 bounds how deeply nested the
        // written object graph may be, and GraphCycles Ignore selects the JsonFx mode that does
        // not raise an error when it meets a reference cycle. A flat dictionary of strings and
        // ints reaches neither limit.
        DataWriterSettings settings = new DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = GraphCycles.GraphCycleType.Ignore;
        JsonWriter jw = new JsonWriter(settings);
        // Write returns the whole JSON document as one string, and the message carries that text
        // as it is in _jdata.
        _pb._jdata = jw.Write(_pd);
        // The payload travels under the shared ActivityQuery code with the RSA encoding tag, and
        // the session then owns the message and the reply callback.
        ProtoSend _ps = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Same as Send_OpenServiceActivity plus an "_a" entry carrying _activityId. For example
    /// ("OpenService", "Query", 7) yields the keys _activity, _action and _a, with _a written as
    /// the number 7 rather than as text.
    /// </summary>
    public static void Send_OpenServiceActivityQuery(string _activity, string _action, int _activityId, Action<ProtoSend, ProtoRecv> _handler)
    {
        ActivityQuery _pb = new ActivityQuery();
        Dictionary<string, object> _pd = new Dictionary<string, object>();
        _pd["_activity"] = _activity;
        _pd["_action"] = _action;
        // Stored boxed as object, so JsonFx writes the int as a JSON number.
        _pd["_a"] = _activityId;

        // This serialization block is repeated in every activity method. Changing the settings in
        // one method leaves the others on the old values.
        DataWriterSettings settings = new DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = GraphCycles.GraphCycleType.Ignore;
        JsonWriter jw = new JsonWriter(settings);
        _pb._jdata = jw.Write(_pd);
        ProtoSend _ps = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Fixes the routing pair to OpenService and Gain and sends the task id under the key "_e".
    /// Callers supply only the id and cannot pick a different activity or action through this
    /// method.
    /// </summary>
    public static void Send_OpenServiceActivityGain(int _taskId, Action<ProtoSend, ProtoRecv> _handler)
    {
        ActivityQuery _pb = new ActivityQuery();
        Dictionary<string, object> _pd = new Dictionary<string, object>();
        _pd["_activity"] = "OpenService";
        _pd["_action"] = "Gain";
        // The "_e" key name is what the receiving side sees. Renaming it here changes the JSON
        // text without any compile-time error.
        _pd["_e"] = _taskId;

        DataWriterSettings settings = new DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = GraphCycles.GraphCycleType.Ignore;
        JsonWriter jw = new JsonWriter(settings);
        _pb._jdata = jw.Write(_pd);
        ProtoSend _ps = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Fixes the pair to OpenService and QueryHalf and passes the day under "_d". For example _day
    /// 3 produces an object holding _activity "OpenService", _action "QueryHalf" and _d 3.
    /// </summary>
    public static void Send_OpenServiceActivityQueryHalf(int _day, Action<ProtoSend, ProtoRecv> _handler)
    {
        ActivityQuery _pb = new ActivityQuery();
        Dictionary<string, object> _pd = new Dictionary<string, object>();
        _pd["_activity"] = "OpenService";
        _pd["_action"] = "QueryHalf";
        _pd["_d"] = _day;

        DataWriterSettings settings = new DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = GraphCycles.GraphCycleType.Ignore;
        JsonWriter jw = new JsonWriter(settings);
        _pb._jdata = jw.Write(_pd);
        ProtoSend _ps = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Differs from Send_OpenServiceActivityQueryHalf only in the action string "Buy". Both put the
    /// day under "_d", so the action value is the only field that tells the two requests apart.
    /// </summary>
    public static void Send_OpenServiceActivityBuy(int _day, Action<ProtoSend, ProtoRecv> _handler)
    {
        ActivityQuery _pb = new ActivityQuery();
        Dictionary<string, object> _pd = new Dictionary<string, object>();
        _pd["_activity"] = "OpenService";
        _pd["_action"] = "Buy";
        _pd["_d"] = _day;

        DataWriterSettings settings = new DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = GraphCycles.GraphCycleType.Ignore;
        JsonWriter jw = new JsonWriter(settings);
        _pb._jdata = jw.Write(_pd);
        ProtoSend _ps = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion

    #region Arena

    /// <summary>
    /// No fields are set on the ArenaRankList payload. The request is sent under the ArenaRankList2
    /// code, so the payload class name and the code name are not the same.
    /// </summary>
    public static void Send_AsyPvpRank(Action<ProtoSend, ProtoRecv> _handler)
    {

        ArenaRankList _pb = new ArenaRankList();
        ProtoSend _ps = new ProtoSend(OutCodes.ArenaRankList2, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free like the rank request. The opponent list can come back only through _handler.
    /// </summary>
    public static void Send_AsyncPvpOpponentList(Action<ProtoSend, ProtoRecv> _handler)
    {
        ArenaMatchList _pb = new ArenaMatchList();
        ProtoSend _ps = new ProtoSend(OutCodes.ArenaMatchList2, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Copies the target id, target rank and group index into an ArenaFightMatch2. The byte
    /// parameter limits _group_idx to 0 through 255 at compile time.
    /// </summary>
    public static void Send_ArenaFightMatch(uint _rank, uint _id, byte _group_idx, Action<ProtoSend, ProtoRecv> _handler)
    {
        ArenaFightMatch2 _pb = new ArenaFightMatch2();
        _pb._target_id = _id;
        _pb._target_rank = _rank;
        _pb._group_idx = _group_idx;
        // Passes false as a fifth constructor argument, as the fight-starting requests further
        // down also do, while most requests in this class use the four-argument form.
        ProtoSend _ps = new ProtoSend(OutCodes.ArenaFightMatch2, MessageType.Request, EncType.RSA, _pb, false);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Reports an arena fight outcome. The cheat-check list is attached as given, and up to three
    /// battle entries are flattened into the _record string before the message is built.
    /// </summary>
    public static void Send_ArenaFightResult(uint _fight_id, bool _win, Action<ProtoSend, ProtoRecv> _handler, List<PlayerBattleData> _battleData, List<FightDataCheatCheck> _cheatList)
    {
        ArenaFightResult4 _pb = new ArenaFightResult4();
        _pb._fight_id = _fight_id;
        _pb._win = _win;
        _pb._fight_data_check = _cheatList;

        // Caps the report at the first three entries: with 5 entries _score is 3, with 2 it is 2,
        // and with none the loop body never runs, so nothing is appended to _record. A null
        // _battleData throws a NullReferenceException on Count here.
        int _score = Mathf.Min(_battleData.Count, 3);

        // The loop counts from 1 so that i == _score marks the last entry. Each entry adds
        // "ActorId,Damage", and entries are separated by ";". For actors 11, 12 and 13 with damage
        // 400, 250 and 90, the record grows to "11,400;12,250;13,90".
        for (int i = 1; i <= _score; i++)
        {
            _pb._record += _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();

            // Leaving out the separator on the last pass keeps a trailing semicolon out of the
            // record. With a single entry no separator is written at all.
            if (i != _score)
            {
                _pb._record += ";";
            }
        }

        // Logs the assembled record as a warning before the message is built, so the exact string
        // sent can be checked in the log.
        CatDebugger.LogWarning("战斗数据 : " + _pb._record);

        // Uses the ArenaFightResult4 payload and code with the four-argument constructor form.
        ProtoSend _ps = new ProtoSend(OutCodes.ArenaFightResult4, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends the rank and a sweep count on an ArenaSweepMatch under the ArenaSweepMatch2 code.
    /// times is a byte, so one request can ask for at most 255.
    /// </summary>
    public static void Send_ArenaSwipeRequest(uint rank, byte times, Action<ProtoSend, ProtoRecv> _handler)
    {
        ArenaSweepMatch _pb = new ArenaSweepMatch();
        _pb._rank = rank;
        _pb._times = times;
        ProtoSend _ps = new ProtoSend(OutCodes.ArenaSweepMatch2, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the ArenaQueryFightRecord2 code. Note that this method names its
    /// callback handler rather than _handler.
    /// </summary>
    public static void Send_RequestArenaRecord(Action<ProtoSend, ProtoRecv> handler)
    {
        ArenaQueryFightRecord _pb = new ArenaQueryFightRecord();
        ProtoSend _ps = new ProtoSend(OutCodes.ArenaQueryFightRecord2, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, handler);
    }

    /// <summary>
    /// _time fills _buy_times as a ushort, so counts from 0 to 65535 can be expressed.
    /// </summary>
    public static void Send_ArenaBuyFightTimes(ushort _time, Action<ProtoSend, ProtoRecv> handler)
    {
        ArenaBuyFightTimes _pb = new ArenaBuyFightTimes();
        _pb._buy_times = _time;
        ProtoSend _ps = new ProtoSend(OutCodes.ArenaBuyFightTimes, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, handler);
    }

    #endregion

    #region Guide

    /// <summary>
    /// Shared by every Send_SetGuideData call. It is cleared and refilled on each call and then
    /// assigned to the outgoing message, so its contents reflect the most recent call.
    /// </summary>
    private static List<byte> guideList = new List<byte>();

    /// <summary>
    /// Copies _steps into the shared list and sends it as guide data. With _isok true (the default)
    /// the message goes through LogicSession.Send, and with false through LogicSession.InteralSend.
    /// The payload is the same on both paths.
    /// </summary>
    public static void Send_SetGuideData(byte[] _steps, Action<ProtoSend, ProtoRecv> handler,bool _isok = true)
    {
        // Clearing first keeps steps from an earlier call out of this message. Without it the list
        // would grow by the length of _steps on every call.
        guideList.Clear();

        SetGuideData _pb = new SetGuideData();
        // AddRange copies the bytes in order. A null _steps array throws ArgumentNullException
        // here, before any message is sent.
        guideList.AddRange(_steps);
        _pb._guide = guideList;
        ProtoSend _ps = new ProtoSend(OutCodes.SetGuideData, MessageType.Request, EncType.RSA, _pb);

        if (_isok)
        {
            LogicSession.Instance.Send(_ps, handler);
        }
        else
        {
            LogicSession.Instance.InteralSend(_ps, handler);

        }
    }

    /// <summary>
    /// _id is narrowed to a byte, so ids above 255 wrap. For example 260 is sent as 4.
    /// </summary>
    public static void Send_RequireGuideRewards(int _id, Action<ProtoSend, ProtoRecv> handler)
    {
        RequireGuideRewards _pb = new RequireGuideRewards();
        _pb._guide_id = (byte)_id;
        ProtoSend _ps = new ProtoSend(OutCodes.RequireGuideRewards, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, handler);
    }

    #endregion

    #region BossTower

    /// <summary>
    /// Sits in the BossTower region but sends the field-free ArenaClearCD request.
    /// </summary>
    public static void Send_ArenaClearCD(Action<ProtoSend, ProtoRecv> handler)
    {
        ArenaClearCD _pb = new ArenaClearCD();
        ProtoSend _ps = new ProtoSend(OutCodes.ArenaClearCD, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, handler);
    }


    #endregion

    #region Boss
    /// <summary>
    /// Like most requests in the boss region, this payload has no fields, so apart from the message
    /// type and encoding tag, the out code is all the request carries.
    /// </summary>
    public static void Send_BossCreateTeam(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossCreateTeam _pb = new BossCreateTeam();
        ProtoSend _ps = new ProtoSend(OutCodes.BossCreateTeam, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The counterpart of Send_BossCreateTeam. It is also field-free and goes under its own code.
    /// </summary>
    public static void Send_BossDestroyTeam(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossDestroyTeam _pb = new BossDestroyTeam();
        ProtoSend _ps = new ProtoSend(OutCodes.BossDestroyTeam, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Uses the BossQueryInviteeList2 payload and code pair, with no fields set.
    /// </summary>
    public static void Send_BossQueryInviteeList(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossQueryInviteeList2 _pb = new BossQueryInviteeList2();
        ProtoSend _ps = new ProtoSend(OutCodes.BossQueryInviteeList2, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends a single player id. _playerId is already a uint, so no narrowing takes place.
    /// </summary>
    public static void Send_BossInviteJoin(uint _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossInviteJoin _pb = new BossInviteJoin();
        _pb._player_id = _playerId;
        ProtoSend _ps = new ProtoSend(OutCodes.BossInviteJoin, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free, unlike Send_BossInviteJoin, which names one player.
    /// </summary>
    public static void Send_BossGlobalInviteJoin(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossGlobalInviteJoin _pb = new BossGlobalInviteJoin();
        ProtoSend _ps = new ProtoSend(OutCodes.BossGlobalInviteJoin, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Names the teammate by player id, copied unchanged as a uint.
    /// </summary>
    public static void Send_BossKickTeammate(uint _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossKickTeammate _pb = new BossKickTeammate();
        _pb._player_id = _playerId;
        ProtoSend _ps = new ProtoSend(OutCodes.BossKickTeammate, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free. Any checks on the team's state happen outside this method.
    /// </summary>
    public static void Send_BossBeginFight(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossBeginFight _pb = new BossBeginFight();
        ProtoSend _ps = new ProtoSend(OutCodes.BossBeginFight, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Carries a player id and a token string, both copied into the message unchanged. A null token
    /// is passed through as null.
    /// </summary>
    public static void Send_BossAcceptJoin(uint _playerId, string _token, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossAcceptJoin _pb = new BossAcceptJoin();
        _pb._player_id = _playerId;
        _pb._token = _token;
        ProtoSend _ps = new ProtoSend(OutCodes.BossAcceptJoin, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// _reason is passed through as a raw byte. This method gives its values no meaning.
    /// </summary>
    public static void Send_BossRefuseJoin(uint _playerId, byte _reason, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossRefuseJoin _pb = new BossRefuseJoin();
        _pb._player_id = _playerId;
        _pb._reason = _reason;
        ProtoSend _ps = new ProtoSend(OutCodes.BossRefuseJoin, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the BossLeaveTeam code.
    /// </summary>
    public static void Send_BossLeaveTeam(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossLeaveTeam _pb = new BossLeaveTeam();
        ProtoSend _ps = new ProtoSend(OutCodes.BossLeaveTeam, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// BossSetReady and BossCancelReady below are both field-free, so the out code alone separates
    /// them.
    /// </summary>
    public static void Send_BossSetReady(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossSetReady _pb = new BossSetReady();
        ProtoSend _ps = new ProtoSend(OutCodes.BossSetReady, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free counterpart of Send_BossSetReady.
    /// </summary>
    public static void Send_BossCancelReady(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossCancelReady _pb = new BossCancelReady();
        ProtoSend _ps = new ProtoSend(OutCodes.BossCancelReady, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The hero id list is assigned to the message as given, and _comboIdx travels as a byte.
    /// </summary>
    public static void Send_BossSetForm(List<ushort> _heroIdSet, byte _comboIdx, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossSetForm _pb = new BossSetForm();
        _pb._hero_id_set = _heroIdSet;
        _pb._combo_idx = _comboIdx;
        ProtoSend _ps = new ProtoSend(OutCodes.BossSetForm, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request for the boss rank list. The detail request for one rank is
    /// Send_BossQueryRankDetail.
    /// </summary>
    public static void Send_BossQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossQueryRankList _pb = new BossQueryRankList();
        ProtoSend _ps = new ProtoSend(OutCodes.BossQueryRankList, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the BossQueryBossProgress code.
    /// </summary>
    public static void Send_BossQueryBossProgress(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossQueryBossProgress _pb = new BossQueryBossProgress();
        ProtoSend _ps = new ProtoSend(OutCodes.BossQueryBossProgress, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the BossDestroyAdvancingBoss code.
    /// </summary>
    public static void Send_BossDestroyAdvancingBoss(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossDestroyAdvancingBoss _pb = new BossDestroyAdvancingBoss();
        ProtoSend _ps = new ProtoSend(OutCodes.BossDestroyAdvancingBoss, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// _bossId is narrowed to ushort, so ids outside 0 through 65535 wrap. For example 65536 is
    /// sent as 0 and -1 as 65535.
    /// </summary>
    public static void Send_BossSummon(int _bossId, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossSummon _pb = new BossSummon();
        _pb._boss_id = (ushort)_bossId;
        ProtoSend _ps = new ProtoSend(OutCodes.BossSummon, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Asks the logic session for the server time with the RSA tag. Send_FSGetServerTime is the
    /// fight-session counterpart and uses the Raw tag.
    /// </summary>
    public static void Send_GetServerTime(Action<ProtoSend, ProtoRecv> _handler)
    {
        GetServerTime _pb = new GetServerTime();
        ProtoSend _ps = new ProtoSend(OutCodes.GetServerTime, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the BossBuyRewardTimes code.
    /// </summary>
    public static void Send_BossBuyRewardTimes(Action<ProtoSend, ProtoRecv> _handler)
    {
        BossBuyRewardTimes _pb = new BossBuyRewardTimes();
        ProtoSend _ps = new ProtoSend(OutCodes.BossBuyRewardTimes, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Narrows the boss id to ushort in the same way as Send_BossSummon, under the BossDowngrade
    /// code.
    /// </summary>
    public static void Send_BossDownGrade(int _bossId, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossDowngrade _pb = new BossDowngrade();
        _pb._boss_id = (ushort)_bossId;

        ProtoSend _ps = new ProtoSend(OutCodes.BossDowngrade, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region City


    /// <summary>
    /// Building requests take the building id as a ushort, so no narrowing happens here. This one
    /// sends a BldgActivate.
    /// </summary>
    public static void Send_BuildingUnLock(ushort _blgd_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgActivate _pb = new BldgActivate();
        _pb._bldg_id = _blgd_id;
        ProtoSend _ps = new ProtoSend(OutCodes.BldgActivate, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Same shape as Send_BuildingUnLock under the BldgUpgrade code.
    /// </summary>
    public static void Send_BuildUpgrade(ushort _blgd_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgUpgrade _pb = new BldgUpgrade();
        _pb._bldg_id = _blgd_id;
        ProtoSend _ps = new ProtoSend(OutCodes.BldgUpgrade, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Same shape again, under the BldgUpgradeQuicken code.
    /// </summary>
    public static void Send_BldgUpgradeQuicken(ushort _blgd_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgUpgradeQuicken _pb = new BldgUpgradeQuicken();
        _pb._bldg_id = _blgd_id;
        ProtoSend _ps = new ProtoSend(OutCodes.BldgUpgradeQuicken, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Packs four hero ids into one string, narrows the building id to ushort and narrows the mode
    /// to a byte. Callers must supply all four ids every time, because the method has no optional
    /// slots.
    /// </summary>
    public static void Send_BldgGarrison(int _buildingId, int _hero01, int _hero02, int _hero03, int _hero04, int _mode, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgGarrison _pb = new BldgGarrison();
        _pb._bldg_id = (ushort)_buildingId;
        // The arguments reach StringUtil.StringBuild in the order hero01, ",", hero02, ",",
        // hero03, ",", hero04. Swapping ids changes their order in the string.
        _pb._hero_ids = StringUtil.StringBuild( _hero01 , ",", _hero02, "," , _hero03, ",", _hero04);
        _pb._mode = (byte)_mode;
        ProtoSend _ps = new ProtoSend(OutCodes.BldgGarrison, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Building id narrowed to ushort. No other field is sent.
    /// </summary>
    public static void Send_BldgGarrisonReward(int _buildingId, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgGarrisonReward _pb = new BldgGarrisonReward();
        _pb._bldg_id = (ushort)_buildingId;
        ProtoSend _ps = new ProtoSend(OutCodes.BldgGarrisonReward, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Narrows the building id and hero id to ushort and the slot index to a byte. A slot index of
    /// 256 would wrap to 0.
    /// </summary>
    public static void Send_BldgGarrisonWithdraw(int _bldg_id, int _heroId, int _index, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgGarrisonWithdraw _pb = new BldgGarrisonWithdraw();
        _pb._bldg_id = (ushort)_bldg_id;
        _pb._hero_id = (ushort)_heroId;
        _pb._slot_idx = (byte)_index;
        ProtoSend _ps = new ProtoSend(OutCodes.BldgGarrisonWithdraw, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Takes the building id as ushort directly and sends a BldgCollect.
    /// </summary>
    public static void Send_BldgCollect(ushort _bldg_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgCollect _pb = new BldgCollect();
        _pb._bldg_id = _bldg_id;
        ProtoSend _ps = new ProtoSend(OutCodes.BldgCollect, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// Same shape as Send_BldgCollect under the BldgCollectQuicken code.
    /// </summary>
    public static void Send_BldgCollectQuicken(ushort _bldg_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgCollectQuicken _pb = new BldgCollectQuicken();
        _pb._bldg_id = _bldg_id;
        ProtoSend _ps = new ProtoSend(OutCodes.BldgCollectQuicken, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region Draw

    /// <summary>
    /// Copies the type byte, times byte and free flag straight into DrawHero. None of them are
    /// checked here.
    /// </summary>
    public static void Send_DrawHero(byte _etype, byte _times, bool _free, Action<ProtoSend, ProtoRecv> _handler)
    {
        DrawHero _pb = new DrawHero();
        _pb._etype = _etype;
        _pb._free = _free;
        _pb._times = _times;

        ProtoSend _ps = new ProtoSend(OutCodes.DrawHero, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region Character

    /// <summary>
    /// The name is copied as given. This method makes no length or content check.
    /// </summary>
    public static void Send_AlterName(string _name, Action<ProtoSend, ProtoRecv> _handler)
    {
        AlterName _pb = new AlterName();
        _pb._name = _name;
        ProtoSend _ps = new ProtoSend(OutCodes.AlterName, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The icon travels as a single byte.
    /// </summary>
    public static void Send_AlterIcon(byte _icon, Action<ProtoSend, ProtoRecv> _handler)
    {
        AlterIcon _pb = new AlterIcon();
        _pb._icon = _icon;
        ProtoSend _ps = new ProtoSend(OutCodes.AlterIcon, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The only request in this class tagged EncType.None rather than RSA or Raw. It carries just
    /// the sex byte.
    /// </summary>
    public static void Send_AllocplayerRoleName(byte _sex, Action<ProtoSend, ProtoRecv> _handler)
    {
        AllocPlayerRoleName _pb = new AllocPlayerRoleName();
        _pb._sex = _sex;
        ProtoSend _ps = new ProtoSend(OutCodes.AllocPlayerRoleName, MessageType.Request, EncType.None, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region HallOfFame


    /// <summary>
    /// Field-free request under the DuelistQueryScene code.
    /// </summary>
    public static void Send_DuelistQueryScene(Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistQueryScene _pb = new DuelistQueryScene();
        ProtoSend _ps = new ProtoSend(OutCodes.DuelistQueryScene, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Rank requests in this region come in pairs: the list request has no fields, and the matching
    /// detail request narrows an int rank to ushort.
    /// </summary>
    public static void Send_DuelistQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistQueryRankList _pb = new DuelistQueryRankList();
        ProtoSend _ps = new ProtoSend(OutCodes.DuelistQueryRankList, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the DuelistQueryOpen code.
    /// </summary>
    public static void Send_DuelistQueryOpen(Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistQueryOpen _pb = new DuelistQueryOpen();
        ProtoSend _ps = new ProtoSend(OutCodes.DuelistQueryOpen, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Listed among the Duelist queries but sends BossQueryRankDetail. A rank above 65535 would
    /// wrap.
    /// </summary>
    public static void Send_BossQueryRankDetail(int _rank, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossQueryRankDetail _pb = new BossQueryRankDetail();
        _pb._rank = (ushort)_rank;
        ProtoSend _ps = new ProtoSend(OutCodes.BossQueryRankDetail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Detail for one Duelist rank, narrowed to ushort.
    /// </summary>
    public static void Send_DuelistQueryRankDetail(int _rank, Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistQueryRankDetail _pb = new DuelistQueryRankDetail();
        _pb._rank = (ushort)_rank;
        ProtoSend _ps = new ProtoSend(OutCodes.DuelistQueryRankDetail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free list request under the TowerQueryRankList code.
    /// </summary>
    public static void Send_TowerQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        TowerQueryRankList _pb = new TowerQueryRankList();
        ProtoSend _ps = new ProtoSend(OutCodes.TowerQueryRankList, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Tower detail. Rank 70000 would wrap to 4464, so callers pass ranks within ushort range.
    /// </summary>
    public static void Send_TowerQueryRankDetail(int _rank, Action<ProtoSend, ProtoRecv> _handler)
    {
        TowerQueryRankDetail _pb = new TowerQueryRankDetail();
        _pb._rank = (ushort)_rank;
        ProtoSend _ps = new ProtoSend(OutCodes.TowerQueryRankDetail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free list request under the PowerQueryRankList code.
    /// </summary>
    public static void Send_PowerQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        PowerQueryRankList _pb = new PowerQueryRankList();
        ProtoSend _ps = new ProtoSend(OutCodes.PowerQueryRankList, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Power detail, with the same ushort narrowing of the rank.
    /// </summary>
    public static void Send_PowerQueryRankDetail(int _rank, Action<ProtoSend, ProtoRecv> _handler)
    {
        PowerQueryRankDetail _pb = new PowerQueryRankDetail();
        _pb._rank = (ushort)_rank;
        ProtoSend _ps = new ProtoSend(OutCodes.PowerQueryRankDetail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free list request under the CustomPassQueryRankList code.
    /// </summary>
    public static void Send_CustomPassQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        CustomPassQueryRankList _pb = new CustomPassQueryRankList();
        ProtoSend _ps = new ProtoSend(OutCodes.CustomPassQueryRankList, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// CustomPass detail, with the same ushort narrowing of the rank.
    /// </summary>
    public static void Send_CustomPassQueryRankDetail(int _rank, Action<ProtoSend, ProtoRecv> _handler)
    {
        CustomPassQueryRankDetail _pb = new CustomPassQueryRankDetail();
        _pb._rank = (ushort)_rank;
        ProtoSend _ps = new ProtoSend(OutCodes.CustomPassQueryRankDetail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free list request under the UgcQueryRankList code. Its detail counterpart,
    /// Send_UgcQueryRankDetail, sits in the Hero region.
    /// </summary>
    public static void Send_UgcQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcQueryRankList _pb = new UgcQueryRankList();
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryRankList, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region Hero

    /// <summary>
    /// Sends the local FreePvP rank list request with no fields, despite sitting in the Hero
    /// region.
    /// </summary>
    public static void Send_MeleeRankRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        FreePvPQueryLocalRankList _pb = new FreePvPQueryLocalRankList();
        ProtoSend _ps = new ProtoSend(OutCodes.FreePvPQueryLocalRankList, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends the page as uint and the page size as byte. A size of 300 wraps to 44, and a negative
    /// page becomes a very large uint, so callers keep _size within 0 through 255 and _page
    /// non-negative.
    /// </summary>
    public static void Send_CrossMeleeRankRankList(int _page, int _size, Action<ProtoSend, ProtoRecv> _handler)
    {
        FreePvPQueryWorldRankList _pb = new FreePvPQueryWorldRankList();
        _pb._page = (uint)_page;
        _pb._page_size = (byte)_size;
        ProtoSend _ps = new ProtoSend(OutCodes.FreePvPQueryWorldRankList, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Local FreePvP detail, with the rank narrowed to ushort.
    /// </summary>
    public static void Send_MeleeQueryRankDetail(int _rank, Action<ProtoSend, ProtoRecv> _handler)
    {
        FreePvPQueryLocalRankDetail _pb = new FreePvPQueryLocalRankDetail();
        _pb._rank = (ushort)_rank;
        ProtoSend _ps = new ProtoSend(OutCodes.FreePvPQueryLocalRankDetail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free list request under the LevelQueryRankList code.
    /// </summary>
    public static void Send_LevelQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        LevelQueryRankList _pb = new LevelQueryRankList();
        ProtoSend _ps = new ProtoSend(OutCodes.LevelQueryRankList, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Level detail, with the rank narrowed to ushort.
    /// </summary>
    public static void Send_LevelQueryRankDetail(int _rank, Action<ProtoSend, ProtoRecv> _handler)
    {
        LevelQueryRankDetail _pb = new LevelQueryRankDetail();
        _pb._rank = (ushort)_rank;
        ProtoSend _ps = new ProtoSend(OutCodes.LevelQueryRankDetail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Ugc detail, with the rank narrowed to ushort.
    /// </summary>
    public static void Send_UgcQueryRankDetail(int _rank, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcQueryRankDetail _pb = new UgcQueryRankDetail();
        _pb._rank = (ushort)_rank;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryRankDetail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }


    /// <summary>
    /// Three ushort fields are copied unchanged: the hero, the item and the quantity.
    /// </summary>
    public static void Send_HeroUpgrade(ushort _hero_id, ushort _item_id, ushort _quantity, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroUpgrade _pb = new HeroUpgrade();
        _pb._hero_id = _hero_id;
        _pb._item_id = _item_id;
        _pb._quantity = _quantity;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroUpgrade, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Only the hero id is sent, under the HeroAddRank code.
    /// </summary>
    public static void Send_HeroAddRank(ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroAddRank _pb = new HeroAddRank();
        _pb._hero_id = _hero_id;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroAddRank, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Hero and item ids stay ushort, and the slot is a byte, so slot values above 255 cannot be
    /// expressed.
    /// </summary>
    public static void Send_HeroAddRune(ushort _hero_id, ushort _item_id, byte _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroAddRune _pb = new HeroAddRune();
        _pb._hero_id = _hero_id;
        _pb._item_id = _item_id;
        _pb._slot = _slot;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroAddRune, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Only the hero id is sent, under the HeroAddStar code.
    /// </summary>
    public static void Send_HeroAddStar(ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroAddStar _pb = new HeroAddStar();
        _pb._hero_id = _hero_id;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroAddStar, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Identified by item id alone. No hero id is involved.
    /// </summary>
    public static void Send_HeroCompose(ushort _item_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroCompose _pb = new HeroCompose();
        _pb._item_id = _item_id;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroCompose, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Same shape as Send_HeroCompose under the HeroRuneCompose code.
    /// </summary>
    public static void Send_HeroRuneCompose(ushort _item_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroRuneCompose _pb = new HeroRuneCompose();
        _pb._item_id = _item_id;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroRuneCompose, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends the HeroAddRuneOnekey payload and code with only the hero id.
    /// </summary>
    public static void Send_HeroOnekeyInlay(ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroAddRuneOnekey _pb = new HeroAddRuneOnekey();
        _pb._hero_id = _hero_id;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroAddRuneOnekey, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The _type argument fills the message field named _mode, and _times travels as a byte.
    /// </summary>
    public static void Send_HeroTrainRefresh(ushort _hero_id, byte _times, byte _type, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroTrainRefresh _pb = new HeroTrainRefresh();
        _pb._hero_id = _hero_id;
        _pb._times = _times;
        _pb._mode = _type;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroTrainRefresh, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Only the hero id is sent, under the HeroTrainSave code.
    /// </summary>
    public static void Send_HeroTrainSave(ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroTrainSave _pb = new HeroTrainSave();
        _pb._hero_id = _hero_id;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroTrainSave, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The skill index goes into skill_idx, the one field in this class written without a leading
    /// underscore.
    /// </summary>
    public static void Send_HeroSkillLevelUp(ushort _hero_id, byte _skillIndex, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroSkillLevelUp _pb = new HeroSkillLevelUp();
        _pb._hero_id = _hero_id;
        _pb.skill_idx = _skillIndex;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroSkillLevelUp, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Adds the expected level as a ushort next to the hero id and skill index. Here the index
    /// field is named _skill_idx.
    /// </summary>
    public static void Send_HeroSkillLevelUpOneKey(ushort _hero_id, byte _skillIndex, ushort _expect_level, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroSkillLevelUpOnekey _pb = new HeroSkillLevelUpOnekey();
        _pb._hero_id = _hero_id;
        _pb._skill_idx = _skillIndex;
        _pb._expect_level = _expect_level;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroSkillLevelUpOnekey, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Named HeroBreak but sends the HeroBreach payload and code.
    /// </summary>
    public static void Send_HeroBreak(ushort _heroId, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroBreach _pb = new HeroBreach();
        _pb._hero_id = _heroId;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroBreach, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Both hero ids are narrowed to ushort. _isDiamond chooses _type_id: true sends 1 and false
    /// sends 2.
    /// </summary>
    public static void Send_HeroInherit(bool _isDiamond, int _fromHero, int _toHero, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroInherit2 _pb = new HeroInherit2();
        _pb._herit_from_id = (ushort)_fromHero;
        _pb._herit_to_id = (ushort)_toHero;
        _pb._type_id = (byte)(_isDiamond ? 1 : 2);
        ProtoSend _ps = new ProtoSend(OutCodes.HeroInherit2, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion

    #region Equip

    //! 佩戴空闲装备
    public static void Send_EquipWearFree(uint _inst_id, ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The equipment instance id is a uint, while the hero id is a ushort. Both are copied
        // unchanged.
        EquipWearFree _pb = new EquipWearFree();
        _pb._inst_id = _inst_id;
        _pb._hero_id = _hero_id;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipWearFree, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 更换装备
    public static void Send_EquipWearOccupied(ushort _old_hero_id, ushort _new_hero_id, byte _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Identifies the equipment by its previous owner and slot rather than by instance id.
        EquipWearOccupied _pb = new EquipWearOccupied();
        _pb._old_hero_id = _old_hero_id;
        _pb._new_hero_id = _new_hero_id;
        _pb._slot = _slot;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipWearOccupied, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 脱下英雄装备
    public static void Send_EquipUnfix(ushort _hero_id, byte _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Identified by hero and slot byte. No instance id is sent.
        EquipUnfix _pb = new EquipUnfix();
        _pb._hero_id = _hero_id;
        _pb._slot = _slot;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipUnfix, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 升级装备
    public static void Send_EquipUpgrade(uint _inst_id, byte _times, Action<ProtoSend, ProtoRecv> _handler)
    {
        // _times is a byte, so one request can ask for at most 255 upgrades.
        EquipUpgrade _pb = new EquipUpgrade();
        _pb._inst_id = _inst_id;
        _pb._times = _times;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipUpgrade, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 英雄装备均衡升级
    public static void Send_BalancedEquipUpgrade(ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Sends the HeroEquipUpOnekey payload and code with only the hero id.
        HeroEquipUpOnekey _pb = new HeroEquipUpOnekey();
        _pb._hero_id = _hero_id;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroEquipUpOnekey, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 升级星级
    public static void Send_EquipAddStar(uint _inst_id, List<ushort> _star_stone, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The star stone id list is assigned to the message as given.
        EquipAddStar _pb = new EquipAddStar();
        _pb._inst_id = _inst_id;
        _pb._star_stone = _star_stone;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipAddStar, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 提炼装备
    public static void Send_EquipRefine(uint _inst_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The refine request carries only the instance id.
        EquipRefine _pb = new EquipRefine();
        _pb._inst_id = (ushort)_inst_id;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipRefine, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 装备一键提炼
    public static void Send_EquipRefineOnekey(uint _inst_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Same payload shape as Send_EquipRefine under the EquipRefineOnekey code.
        EquipRefineOnekey _pb = new EquipRefineOnekey();
        _pb._inst_id = (ushort)_inst_id;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipRefineOnekey, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 解锁符文
    public static void Send_EquipGlyphsSlotUnlock(uint _inst_id, byte _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Pairs the instance id with a slot byte.
        EquipGlyphsSlotUnlock _pb = new EquipGlyphsSlotUnlock();
        _pb._inst_id = _inst_id;
        _pb._slot = _slot;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipGlyphsSlotUnlock, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 符文随机
    public static void Send_EquipGlyphsRandom(uint _inst_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Only the instance id is sent.
        EquipGlyphsRandom _pb = new EquipGlyphsRandom();
        _pb._inst_id = _inst_id;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipGlyphsRandom, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 符文快速随机
    public static void Send_EquipGlyphsQuickRandom(uint _inst_id, byte _times, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Adds a times byte to the instance id, so up to 255 at once.
        EquipGlyphsQuickRandom _pb = new EquipGlyphsQuickRandom();
        _pb._inst_id = _inst_id;
        _pb._times = _times;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipGlyphsQuickRandom, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 符文摧毁
    public static void Send_EquipGlyphsDelete(uint _inst_id, byte _slot, ushort _glyphs_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Sends slot and glyphs id together, so the two must refer to the same slot.
        EquipGlyphsDelete _pb = new EquipGlyphsDelete();
        _pb._inst_id = _inst_id;
        _pb._glyphs_id = _glyphs_id;
        _pb._slot = _slot;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipGlyphsDelete, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 符文镶嵌
    public static void Send_EquipGlyphsInlay(uint _inst_id, byte _on_slot, byte _off_slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The parameter order is on-slot then off-slot, while Send_EquipGlyphsReplace takes
        // off-slot then on-slot. Callers of the two must not assume the same order.
        EquipGlyphsInlay _pb = new EquipGlyphsInlay();
        _pb._inst_id = _inst_id;
        _pb._off_slot = _off_slot;
        _pb._on_slot = _on_slot;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipGlyphsInlay, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 符文替换为临时符文
    public static void Send_EquipGlyphsTemporary(uint _inst_id, byte _slot, ushort _glyphs_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Slot and glyphs id travel together, copied unchanged.
        EquipGlyphsTemporary _pb = new EquipGlyphsTemporary();
        _pb._inst_id = _inst_id;
        _pb._slot = _slot;
        _pb._glyphs_id = _glyphs_id;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipGlyphsTemporary, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 临时符文转正
    public static void Send_EquipGlyphsUp(uint _inst_id, byte _slot, ushort _glyphs_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Same fields as Send_EquipGlyphsTemporary under the EquipGlyphsUp code.
        EquipGlyphsUp _pb = new EquipGlyphsUp();
        _pb._inst_id = _inst_id;
        _pb._slot = _slot;
        _pb._glyphs_id = _glyphs_id;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipGlyphsUp, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }


    //! 符文替换
    public static void Send_EquipGlyphsReplace(uint _inst_id, byte _off_slot, byte _on_slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Here the off-slot comes first in the parameters. Both slots are copied unchanged.
        EquipGlyphsReplace _pb = new EquipGlyphsReplace();
        _pb._inst_id = _inst_id;
        _pb._off_slot = _off_slot;
        _pb._on_slot = _on_slot;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipGlyphsReplace, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 光环强化
    public static void Send_PyxStrengthening(uint _inst_id, List<uint> _cost_stone_ids, List<uint> _cost_inst_ids, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Sends EquipHallowsUp with two cost lists, stone ids and instance ids, each assigned as
        // given.
        EquipHallowsUp _pb = new EquipHallowsUp();
        _pb._inst_id = _inst_id;
        _pb._cost_stone_ids = _cost_stone_ids;
        _pb._cost_inst_ids = _cost_inst_ids;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipHallowsUp, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 光环突破
    public static void Send_PyxBreak(uint _inst_id, List<uint> _cost_inst_ids, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Sends EquipHallowsBreak with only the instance cost list.
        EquipHallowsBreak _pb = new EquipHallowsBreak();
        _pb._inst_id = _inst_id;
        _pb._cost_inst_ids = _cost_inst_ids;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipHallowsBreak, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 符文取下
    public static void Send_EquipGlyphsTakeout(uint _inst_id, byte _off_slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The _off_slot argument fills the message's single _slot field.
        EquipGlyphsTakeout _pb = new EquipGlyphsTakeout();
        _pb._inst_id = _inst_id;
        _pb._slot = _off_slot;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipGlyphsTakeout, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    # region Weapon

    /// <summary>
    /// The target level is sent as a ushort next to the hero id.
    /// </summary>
    public static void Send_HeroWeaponUp(ushort _hero_id, ushort _level, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroWeaponUp _pb = new HeroWeaponUp();
        _pb._hero_id = _hero_id;
        _pb._level = _level;
        ProtoSend _ps = new ProtoSend(OutCodes.HeroWeaponUp, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region Pack

    /// <summary>
    /// Item id and count are both narrowed to ushort.
    /// </summary>
    public static void Send_BuyExpBook(int _itemId, int _count, Action<ProtoSend, ProtoRecv> _handler)
    {
        BuyExpBook _pb = new BuyExpBook();
        _pb._item_id = (ushort)_itemId;
        _pb._count = (ushort)_count;
        ProtoSend _ps = new ProtoSend(OutCodes.BuyExpBook, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region  EquipSmelting

    //! 装备熔炼
    public static void Send_EquipSmelt(List<int> _equipsList, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Each int equipment id is cast to uint and appended to the message's own _equips list, so
        // negative ids wrap to large values. An empty input sends a request with no equipment.
        EquipSmelt _pb = new EquipSmelt();
        for (int i = 0; i < _equipsList.Count; i++)
        {
            _pb._equips.Add((uint)_equipsList[i]);
        }
        ProtoSend _ps = new ProtoSend(OutCodes.EquipSmelt, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    //! 材料熔炼
    public static void Send_EquipMaterialSmelt(List<ItemStack> _materialList, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Walks the material stacks, skips null entries, and turns each remaining stack into an
        // OtherItem with ushort item id and quantity.
        EquipMaterialSmelt _pb = new EquipMaterialSmelt();
        for (int i = 0; i < _materialList.Count; i++)
        {
            // Null entries are allowed, so a list such as [stackA, null, stackB] yields two
            // OtherItem entries in the same order.
            if (_materialList[i] != null)
            {
                OtherItem otherItem = new OtherItem();
                // The item id comes from the stack's UniformRefdata and the quantity from
                // Count.Value. Both are narrowed to ushort.
                otherItem._item_id = (ushort)_materialList[i].Item.UniformRefdata.ItemID;
                otherItem._quantity = (ushort)_materialList[i].Count.Value;

                _pb._material_set.Add(otherItem);
            }
        }
        ProtoSend _ps = new ProtoSend(OutCodes.EquipMaterialSmelt, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region Vip

    /// <summary>
    /// The VIP level is narrowed to ushort and is the only field sent.
    /// </summary>
    public static void Send_VipBuyGift(int _level, Action<ProtoSend, ProtoRecv> _handler)
    {
        VipBuyGift _pb = new VipBuyGift();
        _pb._vip_level = (ushort)_level;
        ProtoSend _ps = new ProtoSend(OutCodes.VipBuyGift, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region ExchangeShop

    /// <summary>
    /// The item id is sent as the exchange id, narrowed to ushort.
    /// </summary>
    public static void Send_OrangeEquipPurchase(int _itemId, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipOrangeExchange _pb = new EquipOrangeExchange();
        _pb._exchange_id = (ushort)_itemId;
        ProtoSend _ps = new ProtoSend(OutCodes.EquipOrangeExchange, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region FusionCommon

    /// <summary>
    /// Exchange id and quantity are both narrowed to ushort, so a quantity of 65536 would be sent
    /// as 0.
    /// </summary>
    public static void Send_ItemExchange(int _itemId, int _num, Action<ProtoSend, ProtoRecv> _handler)
    {
        ItemExchange _pb = new ItemExchange();
        _pb._exchange_id = (ushort)_itemId;
        _pb._quantity = (ushort)_num;
        ProtoSend _ps = new ProtoSend(OutCodes.ItemExchange, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }



    #endregion

    #region MainScene
    /// <summary>
    /// The reward id is narrowed to ushort.
    /// </summary>
    public static void Send_GetOnlineRewards(int _id, Action<ProtoSend, ProtoRecv> _handler)
    {
        OnlineObtainReward _pb = new OnlineObtainReward();
        _pb._id = (ushort)_id;
        ProtoSend _ps = new ProtoSend(OutCodes.OnlineObtainReward, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion

    #region Mail

    /// <summary>
    /// Field-free request under the QueryMailBox code.
    /// </summary>
    public static void Send_QueryMailBox(Action<ProtoSend, ProtoRecv> _handler)
    {
        QueryMailBox _pb = new QueryMailBox();
        ProtoSend _ps = new ProtoSend(OutCodes.QueryMailBox, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The mail id is a string and is copied unchanged.
    /// </summary>
    public static void Send_ObtainMailItemAndDelete(string _mail_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        ObtainMailItemAndDelete _pb = new ObtainMailItemAndDelete();
        _pb._mail_id = _mail_id;
        ProtoSend _ps = new ProtoSend(OutCodes.ObtainMailItemAndDelete, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The whole id list is assigned to the message as given.
    /// </summary>
    public static void Send_ObtainMailItemAndDeleteBatch(List<string> _mailIDstr, Action<ProtoSend, ProtoRecv> _handler)
    {
        ObtainMailItemAndDeleteBatch _pb = new ObtainMailItemAndDeleteBatch();
        _pb._mail_ids = _mailIDstr;
        ProtoSend _ps = new ProtoSend(OutCodes.ObtainMailItemAndDeleteBatch, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Marks a single mail by its string id.
    /// </summary>
    public static void Send_ReadMail(string _mail_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        ReadMail _pb = new ReadMail();
        _pb._mail_id = _mail_id;
        ProtoSend _ps = new ProtoSend(OutCodes.ReadMail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion

    #region Fight

    /// <summary>
    /// Most requests in this region go through FightSession with the Raw tag rather than through
    /// LogicSession with RSA. The progress value is a single byte.
    /// </summary>
    public static void Send_FSSetLoadingProgress(byte _progress, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSetLoadingProgress _pb = new FSSetLoadingProgress();
        _pb._progress = _progress;
        ProtoSend _ps = new ProtoSend(OutCodes.FSSetLoadingProgress, MessageType.Request, EncType.Raw, _pb);

        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Fight-session counterpart of Send_GetServerTime, sent with the Raw tag.
    /// </summary>
    public static void Send_FSGetServerTime(Action<ProtoSend, ProtoRecv> _handler)
    {
        FSGetServerTime _pb = new FSGetServerTime();
        ProtoSend _ps = new ProtoSend(OutCodes.FSGetServerTime, MessageType.Request, EncType.Raw, _pb);

        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the FSSetReady4 code.
    /// </summary>
    public static void Send_FSSetReady4(Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSetReady4 _pb = new FSSetReady4();
        ProtoSend _ps = new ProtoSend(OutCodes.FSSetReady4, MessageType.Request, EncType.Raw, _pb);

        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends a hero instance id and a client timestamp, both unchanged.
    /// </summary>
    public static void Send_FSSetMoveIntention(ushort _heroInstId, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSetMoveIntention _pb = new FSSetMoveIntention();
        _pb._hero_inst_id = _heroInstId;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSSetMoveIntention, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Same two fields as Send_FSSetMoveIntention under the stop code.
    /// </summary>
    public static void Send_FSSetStopIntention(ushort _heroInstId, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSetStopIntention _pb = new FSSetStopIntention();
        _pb._hero_inst_id = _heroInstId;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSSetStopIntention, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends a full movement snapshot: x and z position, rotation, direction, speed, the drag-back
    /// sequence byte and the timestamp, each copied unchanged.
    /// </summary>
    public static void Send_FSMove(ushort _heroInstId, float _x, float _z, float _rot, float _dir, float _speed, byte _dragBackSn, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSMove _pb = new FSMove();
        _pb._hero_inst_id = _heroInstId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._rot = _rot;
        _pb._dir = _dir;
        _pb._speed = _speed;
        _pb._drag_back_sn = _dragBackSn;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSMove, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// A stop carries position, the drag-back byte and the timestamp, but no rotation, direction or
    /// speed.
    /// </summary>
    public static void Send_FSStop(ushort _heroInstId, float _x, float _z, byte _dragBackSn, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSStop _pb = new FSStop();
        _pb._hero_inst_id = _heroInstId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._drag_back_sn = _dragBackSn;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSStop, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Takes a handler with extra parameters. The values needed to apply the cast are captured so
    /// that, when the reply arrives, the handler gets the position, rotation, skill id, target id
    /// and target flag from this call alongside the reply.
    /// </summary>
    public static void Send_FSCastSkill(ushort _heroInstId, bool _withTarget, ushort _targetInstId, float _x, float _z, float _rot, uint _skillId, uint _timestamp, Action<ProtoSend, ProtoRecv, float, float, float, uint, ushort, bool> _handler)
    {
        FSCastSkill _pb = new FSCastSkill();
        _pb._hero_inst_id = _heroInstId;
        _pb._with_target_hero = _withTarget;
        _pb._target_hero_inst_id = _targetInstId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._rot = _rot;
        _pb._skill_id = _skillId;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSCastSkill, MessageType.Request, EncType.Raw, _pb);
        // The wrapper adapts the eight-parameter handler to the two-parameter form
        // FightSession.Send takes. The captured values are this call's arguments, so several casts
        // in flight each see their own values.
        Action<ProtoSend, ProtoRecv> _handle = (ProtoSend _sent, ProtoRecv _pr) => { _handler(_sent, _pr, _x, _z, _rot, _skillId, _targetInstId, _withTarget); };
        FightSession.Instance.Send(_ps, _handle);

    }

    /// <summary>
    /// The skill id and hit-data index are not separate fields. They are appended to _client_data
    /// in that order, so position 0 holds the skill id and position 1 the index.
    /// </summary>
    public static void Send_FSSkillHit(ushort _heroInstId, float _x, float _z, float _rot, uint _skillId, byte _hitId, byte _hitDataIdx, 		    List<FSSkillHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillHit _pb = new FSSkillHit();
        _pb._hero_inst_id = _heroInstId;
        _pb._hit_id = _hitId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._rot = _rot;

        // Reordering these two Add calls swaps the meaning of the two positions for whoever reads
        // _client_data.
        _pb._client_data.Add(_skillId);
        _pb._client_data.Add(_hitDataIdx);

        // Targets are appended to the message's own list rather than replacing it.
        _pb._targets.AddRange(_targets);

        _pb._timestamp = _timestamp;

        ProtoSend _ps = new ProtoSend(OutCodes.FSSkillHit, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The shadow variant carries a shadow index and hit id but no skill id or _client_data
    /// entries.
    /// </summary>
    public static void Send_FSShadowSkillHit(ushort _heroInstId, byte _shadowIdx, float _x, float _z, float _rot, byte _hitId, 		 List<FSSkillHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSShadowSkillHit _pb = new FSShadowSkillHit();
        _pb._hero_inst_id = _heroInstId;
        _pb._shadow_idx = _shadowIdx;
        _pb._hit_id = _hitId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._rot = _rot;
        _pb._targets.AddRange(_targets);
        _pb._timestamp = _timestamp;

        ProtoSend _ps = new ProtoSend(OutCodes.FSShadowSkillHit, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The skill id and hit-data index go into _client_data with the skill id first, as in
    /// Send_FSSkillHit, next to the bullet's skill instance id, emit id and position.
    /// </summary>
    public static void Send_FSBulletHit(uint _skillId, uint _skillInstId, byte _hitId, byte _hitDataIdx, byte _emitId, float _bulletPosX, float _bulletPosZ, 	List<FSBulletHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSBulletHit _pb = new FSBulletHit();

        _pb._skill_inst_id = _skillInstId;
        _pb._emit_id = _emitId;
        _pb._x = _bulletPosX;
        _pb._z = _bulletPosZ;
        _pb._client_data.Add(_skillId);
        _pb._client_data.Add(_hitDataIdx);
        _pb._targets.AddRange(_targets);
        _pb._timestamp = _timestamp;

        ProtoSend _ps = new ProtoSend(OutCodes.FSBulletHit, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Copies the skill instance id, emit id, summon id, bullet position, rotation and timestamp
    /// unchanged.
    /// </summary>
    public static void Send_FSBulletSummon(uint _skillInstId, byte _emitId, byte _summonId, float _bulletPosX, float _bulletPosZ,  float _bulletRot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSBulletSummon _pb = new FSBulletSummon();

        _pb._skill_inst_id = _skillInstId;
        _pb._emit_id = _emitId;
        _pb._summon_id = _summonId;
        _pb._x = _bulletPosX;
        _pb._z = _bulletPosZ;
        _pb._rot = _bulletRot;
        _pb._timestamp = _timestamp;

        ProtoSend _ps = new ProtoSend(OutCodes.FSBulletSummon, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);

    }

    /// <summary>
    /// Same identifying pair (skill instance id and emit id) as the bullet summon, plus position
    /// and rotation.
    /// </summary>
    public static void Send_FSCreateBulletGroundTrap(uint _skillInstId, byte _emitId, float _x, float _z, float _rot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSCreateBulletGroundTrap _pb = new FSCreateBulletGroundTrap();


        _pb._skill_inst_id = _skillInstId;
        _pb._emit_id = _emitId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._rot = _rot;
        _pb._timestamp = _timestamp;


        ProtoSend _ps = new ProtoSend(OutCodes.FSCreateBulletGroundTrap, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);


    }

    /// <summary>
    /// A trap hit carries both a hit id and a hit index, plus _client_data holding the skill id
    /// then the hit-data index. Rotation is set, but no x or z.
    /// </summary>
    public static void Send_FSTrapHit(uint _skillId, uint _skillInstId, byte _hitId, byte _hitIdx, byte _hitDataIdx, float _rot, List<FSTrapHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSTrapHit _pb = new FSTrapHit();
        _pb._skill_inst_id = _skillInstId;
        _pb._hit_id = _hitId;
        _pb._rot = _rot;
        _pb._hit_idx = _hitIdx;
        _pb._client_data.Add(_skillId);
        _pb._client_data.Add(_hitDataIdx);
        _pb._targets.AddRange(_targets);

        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSTrapHit, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Same as Send_FSTrapHit plus the x and z position.
    /// </summary>
    public static void Send_FSCasterTrapHit(uint _skillId, uint _skillInstId, byte _hitId, byte _hitIdx, byte _hitDataIdx, float _x, float _z, float _rot, List<FSTrapHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSCasterTrapHit _pb = new FSCasterTrapHit();
        _pb._skill_inst_id = _skillInstId;
        _pb._hit_id = _hitId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._rot = _rot;
        _pb._hit_idx = _hitIdx;
        _pb._client_data.Add(_skillId);
        _pb._client_data.Add(_hitDataIdx);
        _pb._targets.AddRange(_targets);
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSCasterTrapHit, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Closes a skill instance with the final position and rotation.
    /// </summary>
    public static void Send_FSSkillFin(ushort _heroInstId, uint _skillInstId, float _x, float _z, float _rot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillFin _pb = new FSSkillFin();
        _pb._hero_inst_id = _heroInstId;
        _pb._skill_inst_id = _skillInstId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._rot = _rot;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSSkillFin, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends the hit-stop id with the hero's position and rotation.
    /// </summary>
    public static void Send_FSSkillHitStop(ushort _heroInstId, byte _hitStopId, float _x, float _z, float _rot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillHitStop _pb = new FSSkillHitStop();
        _pb._hero_inst_id = _heroInstId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._rot = _rot;
        _pb._hit_stop_id = _hitStopId;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSSkillHitStop, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Adds a direction to position and rotation for a move inside a skill.
    /// </summary>
    public static void Send_FSSkillMove(ushort _heroInstId, uint _skillInstId, float _x, float _z, float _rot, float _dir, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillMove _pb = new FSSkillMove();
        _pb._hero_inst_id = _heroInstId;
        _pb._skill_inst_id = _skillInstId;
        _pb._x = _x;
        _pb._z = _z;
        _pb._rot = _rot;
        _pb._dir = _dir;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSSkillMove, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The target rotation goes into the field named _to_rot.
    /// </summary>
    public static void Send_FSSkillRotateTo(ushort _heroInstId, uint _skillInstId, float _toRot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillRotateTo _pb = new FSSkillRotateTo();
        _pb._hero_inst_id = _heroInstId;
        _pb._skill_inst_id = _skillInstId;
        _pb._to_rot = _toRot;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSSkillRotateTo, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends the rotation at which the skill rotation stopped.
    /// </summary>
    public static void Send_FSSkillRotateStop(ushort _heroInstId, uint _skillInstId, float _rot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillRotateStop _pb = new FSSkillRotateStop();
        _pb._hero_inst_id = _heroInstId;
        _pb._skill_inst_id = _skillInstId;
        _pb._rot = _rot;
        _pb._timestamp = _timestamp;
        ProtoSend _ps = new ProtoSend(OutCodes.FSSkillRotateStop, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// When _targets is null, nothing is sent and _handler is never called. A non-null but empty
    /// list is still sent.
    /// </summary>
    public static void Send_FSShieldExplosion(ushort _heroInstId, ushort _shieldId, byte _instId, List<FSSkillHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        if (_targets != null)
        {
            FSShieldExplosion _pb = new FSShieldExplosion();
            _pb._hero_inst_id = _heroInstId;
            _pb._shield_id = _shieldId;
            _pb._inst_id = _instId;
            // The caller's list object is assigned directly here, unlike the hit senders above,
            // which append into the message's own list.
            _pb._targets = _targets;
            _pb._timestamp = _timestamp;
            ProtoSend _ps = new ProtoSend(OutCodes.FSShieldExplosion, MessageType.Request, EncType.Raw, _pb);
            FightSession.Instance.Send(_ps, _handler);
        }
    }

    /// <summary>
    /// Captures the hero instance id and _switchOkCb in a closure. When the reply arrives, _handler
    /// receives both alongside it and can pass the callback on.
    /// </summary>
    public static void Send_FSSwitchLeader(ushort _heroInstId, uint _timestamp, Action<Actor, Actor> _switchOkCb, Action<ProtoSend, ProtoRecv, ushort, Action<Actor, Actor>> _handler)
    {
        FSSwitchLeader _pb = new FSSwitchLeader();
        _pb._hero_inst_id = _heroInstId;
        _pb._timestamp = _timestamp;
        Action<ProtoSend, ProtoRecv> _handle = (ProtoSend _sent, ProtoRecv _pr) =>
        {
            _handler(_sent, _pr, _heroInstId, _switchOkCb);
        };
        ProtoSend _ps = new ProtoSend(OutCodes.FSSwitchLeader, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handle);
    }


    public static void Send_FSSwitchHero(ushort _heroInstId, ushort _heroId, uint _timestamp, Action<Actor, NetHeroBaseData, NetHeroBaseData> _switchOkCb, Action<ProtoSend, ProtoRecv, Action<Actor, NetHeroBaseData, NetHeroBaseData>> _handler)
    {
        FSSwitchHero _pb = new FSSwitchHero();
        _pb._hero_id = _heroId;

        // The closure forwards _switchOkCb to _handler with the reply. The payload carries only
        // the hero id.
        Action<ProtoSend, ProtoRecv> _handle = (ProtoSend _sent, ProtoRecv _pr) =>
        {
            _handler(_sent, _pr, _switchOkCb);
        };
        ProtoSend _ps = new ProtoSend(OutCodes.FSSwitchHero, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handle);
    }
    /// <summary>
    /// 乱斗英雄切换
    /// </summary>
    /// <param name="_heroId"></param>
    /// <param name="_handler"></param>
    public static void Send_FSMeleeBattleSwitchHero(ushort _heroId, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Sends the same FSSwitchHero payload and code as Send_FSSwitchHero, but hands the handler
        // to the session directly, with no extra callback.
        FSSwitchHero _pb = new FSSwitchHero();
        _pb._hero_id = _heroId;

        ProtoSend _ps = new ProtoSend(OutCodes.FSSwitchHero, MessageType.Request, EncType.Raw, _pb);
        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Kept in the fight region but sent through LogicSession with the RSA tag, unlike the FS
    /// requests.
    /// </summary>
    public static void Send_GetFightResult(Action<ProtoSend, ProtoRecv> _handler)
    {
        GetFightResult _pb = new GetFightResult();
        ProtoSend _ps = new ProtoSend(OutCodes.GetFightResult, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free fight-session request under the FSInspire code.
    /// </summary>
    public static void Send_FSInspire(Action<ProtoSend, ProtoRecv> _handler)
    {
        FSInspire _pb = new FSInspire();
        ProtoSend _ps = new ProtoSend(OutCodes.FSInspire, MessageType.Request, EncType.Raw, _pb);

        FightSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Builds a DungeonTeam holding the id byte and hero list, wraps it in SetDungeonTeam and sends
    /// it.
    /// </summary>
    public static void Send_SetDungeonTeam(EDungeonType _type, EDungeonTeamType _teamType, byte _dungeonTeamId, List<ushort> _heroIdSet, Action<ProtoSend, ProtoRecv, EDungeonType, EDungeonTeamType, int, List<ushort>> _handler)
    {

        DungeonTeam _pbDungeonTeam = new DungeonTeam();
        _pbDungeonTeam._dungeon_type = _dungeonTeamId;
        _pbDungeonTeam._hero_id_set = _heroIdSet;

        SetDungeonTeam _pb = new SetDungeonTeam();
        _pb._dungeon_team = _pbDungeonTeam;

        ProtoSend _ps = new ProtoSend(OutCodes.SetDungeonTeam, MessageType.Request, EncType.RSA, _pb);

        // The closure hands the original type, team type, id and hero list back to _handler along
        // with the reply.
        Action<ProtoSend, ProtoRecv> _handle = (ProtoSend _sent, ProtoRecv _pr) =>
        {
            _handler(_sent, _pr, _type, _teamType, _dungeonTeamId, _heroIdSet);
        };
        LogicSession.Instance.Send(_ps, _handle);
    }

    /// <summary>
    /// Field-free cancel request sent with the four-argument constructor form.
    /// </summary>
    public static void Send_DuelistCancelFight(Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistCancelFight _pb = new DuelistCancelFight();
        ProtoSend _ps = new ProtoSend(OutCodes.DuelistCancelFight, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    public static void Send_DuelistBeginFight(Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistBeginFight _pb = new DuelistBeginFight();
        // The formation id is read from DungeonTeamIds for the Duelist attacker team when this
        // line runs, so it reflects whatever that table holds at send time.
        _pb._form_usage = DungeonTeamIds.Get(EDungeonType.Duelist, EDungeonTeamType.Attacker);

        // Uses the five-argument form with false, like the other fight-starting requests.
        ProtoSend _ps = new ProtoSend(OutCodes.DuelistBeginFight, MessageType.Request, EncType.RSA, _pb, false);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free. It also passes false as the fifth constructor argument.
    /// </summary>
    public static void Send_FreePvPBeginFight(Action<ProtoSend, ProtoRecv> _handler)
    {
        FreePvPBeginFight _pb = new FreePvPBeginFight();
        ProtoSend _ps = new ProtoSend(OutCodes.FreePvPBeginFight, MessageType.Request, EncType.RSA, _pb, false);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The cancel request uses the false fifth argument too, unlike Send_DuelistCancelFight.
    /// </summary>
    public static void Send_FreePvPCancelFight(Action<ProtoSend, ProtoRecv> _handler)
    {
        FreePvPCancelFight _pb = new FreePvPCancelFight();
        ProtoSend _ps = new ProtoSend(OutCodes.FreePvPCancelFight, MessageType.Request, EncType.RSA, _pb, false);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free map-entry request using the false fifth argument.
    /// </summary>
    public static void Send_GlobalMapEnter(Action<ProtoSend, ProtoRecv> _handler)
    {
        GlobalMapEnter _pb = new GlobalMapEnter();
        ProtoSend _ps = new ProtoSend(OutCodes.GlobalMapEnter, MessageType.Request, EncType.RSA, _pb, false);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Builds a GlobalMapEnter payload but sends it under the GuildMapEnter code. Only the code
    /// differs from Send_GlobalMapEnter.
    /// </summary>
    public static void Send_GuildMapEnter(Action<ProtoSend, ProtoRecv> _handler)
    {
        GlobalMapEnter _pb = new GlobalMapEnter();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildMapEnter, MessageType.Request, EncType.RSA, _pb, false);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free fight-starting request with the false fifth argument.
    /// </summary>
    public static void Send_WorldBossBeginFight(Action<ProtoSend, ProtoRecv> _handler)
    {
        WorldBossBeginFight _pb = new WorldBossBeginFight();
        ProtoSend _ps = new ProtoSend(OutCodes.WorldBossBeginFight, MessageType.Request, EncType.RSA, _pb, false);

        LogicSession.Instance.Send(_ps, _handler);
    }


    #endregion

    #region Quest

    /// <summary>
    /// The quest id is sent as a task id cast to uint, so a negative id becomes a very large
    /// number.
    /// </summary>
    public static void Send_RequestQuestComplete(int _questId, Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskQueryComplete _pb = new TaskQueryComplete();
        _pb._task_id = (uint)_questId;
        ProtoSend _ps = new ProtoSend(OutCodes.TaskQueryComplete, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Same id handling as Send_RequestQuestComplete under the TaskFinishBind code.
    /// </summary>
    public static void Send_RequestQuestSDKBinding(int _questId, Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskFinishBind _pb = new TaskFinishBind();
        _pb._task_id = (uint)_questId;
        ProtoSend _ps = new ProtoSend(OutCodes.TaskFinishBind, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }


    /// <summary>
    /// Field-free request under the TaskQueryMainLine code.
    /// </summary>
    public static void Send_RequestMainLineQuest(Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskQueryMainLine _pb = new TaskQueryMainLine();
        ProtoSend _ps = new ProtoSend(OutCodes.TaskQueryMainLine, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the TaskQueryAchievement code.
    /// </summary>
    public static void Send_RequestAchievement(Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskQueryAchievement _pb = new TaskQueryAchievement();
        ProtoSend _ps = new ProtoSend(OutCodes.TaskQueryAchievement, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the TaskQueryDaily code.
    /// </summary>
    public static void Send_RequestDailyQuest(Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskQueryDaily _pb = new TaskQueryDaily();
        ProtoSend _ps = new ProtoSend(OutCodes.TaskQueryDaily, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the TaskQueryAchievementPandect code.
    /// </summary>
    public static void Send_RequestAchievementPandect(Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskQueryAchievementPandect _pb = new TaskQueryAchievementPandect();
        ProtoSend _ps = new ProtoSend(OutCodes.TaskQueryAchievementPandect, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Uses the TaskQueryAchievementScoreRewards2 payload and code with no fields.
    /// </summary>
    public static void Send_RequestAchievementPointAward(Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskQueryAchievementScoreRewards2 _pb = new TaskQueryAchievementScoreRewards2();

        ProtoSend _ps = new ProtoSend(OutCodes.TaskQueryAchievementScoreRewards2, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    public static void Send_StoreAhievementShow(string _str, Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskQueryStoreAchievementShow _pb = new TaskQueryStoreAchievementShow();
        // The show info string is copied as given.
        _pb._show_info = _str;

        ProtoSend _ps = new ProtoSend(OutCodes.TaskQueryStoreAchievementShow, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, (ProtoSend ProtoSend, ProtoRecv ProtoRecv) => { });
    }

    /// <summary>
    /// Uses the TaskQueryDailyVitalityRewards2 payload and code with no fields.
    /// </summary>
    public static void Send_RequestTaskQueryDailyVitalityRewards(Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskQueryDailyVitalityRewards2 _pb = new TaskQueryDailyVitalityRewards2();

        ProtoSend _ps = new ProtoSend(OutCodes.TaskQueryDailyVitalityRewards2, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the TaskRequireGuideData code.
    /// </summary>
    public static void Send_RequestMainLineGuideId(Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskRequireGuideData _pb = new TaskRequireGuideData();
        ProtoSend _ps = new ProtoSend(OutCodes.TaskRequireGuideData, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The guide id is cast to uint before sending.
    /// </summary>
    public static void Send_SetMainLineGuideId(int _guideId, Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskSetGuideData _pb = new TaskSetGuideData();
        _pb._guide_id = (uint)_guideId;
        ProtoSend _ps = new ProtoSend(OutCodes.TaskSetGuideData, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion

    #region Duelist

    /// <summary>
    /// Field-free request under the FreePvPQueryDailyTask code.
    /// </summary>
    public static void Send_FreePvPQueryDailyTask(Action<ProtoSend, ProtoRecv> _handler)
    {
        FreePvPQueryDailyTask _pb = new FreePvPQueryDailyTask();
        ProtoSend _ps = new ProtoSend(OutCodes.FreePvPQueryDailyTask, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    public static void Send_FreePvPDailyTaskRewards(int _id, Action<ProtoSend, ProtoRecv> _handler)
    {
        FreePvPDailyTaskRewards _pb = new FreePvPDailyTaskRewards();
        // The task id is narrowed to a byte, so 300 would be sent as 44.
        _pb._id = (byte)_id;

        ProtoSend _ps = new ProtoSend(OutCodes.FreePvPDailyTaskRewards, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }


    /// <summary>
    /// Field-free request under the ResourceBackQuery code.
    /// </summary>
    public static void Send_ResourceBackQuery(Action<ProtoSend, ProtoRecv> _handler)
    {
        ResourceBackQuery _pb = new ResourceBackQuery();
        ProtoSend _ps = new ProtoSend(OutCodes.ResourceBackQuery, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    public static void Send_ResourceBackRewards(int _type, int _id, Action<ProtoSend, ProtoRecv> _handler)
    {
        ResourceBackRewards _pb = new ResourceBackRewards();
        // Type goes as a byte and id as a ushort, so the two have different ranges.
        _pb._type = (byte)_type;
        _pb._id = (ushort)_id;

        ProtoSend _ps = new ProtoSend(OutCodes.ResourceBackRewards, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    public static void Send_ResourceBackRewardsOneKey(int _type, Action<ProtoSend, ProtoRecv> _handler)
    {
        ResourceBackRewardsOneKey _pb = new ResourceBackRewardsOneKey();
        // Sends only the type byte, with no id.
        _pb._type = (byte)_type;

        ProtoSend _ps = new ProtoSend(OutCodes.ResourceBackRewardsOneKey, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion

    #region Chat
    /// <summary>
    /// The content string is copied unchanged.
    /// </summary>
    public static void Send_ChatSendWorld(string _content, Action<ProtoSend, ProtoRecv> _handler)
    {
        ChatSendWorld _pb = new ChatSendWorld();
        _pb._content = _content;

        ProtoSend _ps = new ProtoSend(OutCodes.ChatSendWorld, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the ChatReadWorld code.
    /// </summary>
    public static void Send_ChatReadWorld(Action<ProtoSend, ProtoRecv> _handler)
    {
        ChatReadWorld _pb = new ChatReadWorld();

        ProtoSend _ps = new ProtoSend(OutCodes.ChatReadWorld, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the ChatReadPrivate code.
    /// </summary>
    public static void Send_ChatReadPrivate(Action<ProtoSend, ProtoRecv> _handler)
    {
        ChatReadPrivate _pb = new ChatReadPrivate();

        ProtoSend _ps = new ProtoSend(OutCodes.ChatReadPrivate, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The recipient id _rid is a uint and travels with the content.
    /// </summary>
    public static void Send_ChatSendPrivate(string _content, uint _rid, Action<ProtoSend, ProtoRecv> _handler)
    {
        ChatSendPrivate _pb = new ChatSendPrivate();
        _pb._content = _content;
        _pb._rid = _rid;

        ProtoSend _ps = new ProtoSend(OutCodes.ChatSendPrivate, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the ChatRecentContacts code.
    /// </summary>
    public static void Send_ChatRecentContacts(Action<ProtoSend, ProtoRecv> _handler)
    {
        ChatRecentContacts _pb = new ChatRecentContacts();

        ProtoSend _ps = new ProtoSend(OutCodes.ChatRecentContacts, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Asks about one player by uint id.
    /// </summary>
    public static void Send_QueryOtherOnline(uint _player_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        QueryOtherOnline _pb = new QueryOtherOnline();
        _pb._player_id = _player_id;

        ProtoSend _ps = new ProtoSend(OutCodes.QueryOtherOnline, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region Guild

    #region Chat

    /// <summary>
    /// Field-free request under the GuildQueryChatList code.
    /// </summary>
    public static void Send_GuildQueryChatList(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryChatList _pb = new GuildQueryChatList();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryChatList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The content string is copied unchanged.
    /// </summary>
    public static void Send_GuildAddChat(string _content, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildAddChat _pb = new GuildAddChat();
        _pb._content = _content;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildAddChat, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sits in the guild chat region but sends Boss2TeamSay under its own code.
    /// </summary>
    public static void Send_Boss2TeamSay(string _content, Action<ProtoSend, ProtoRecv> _handler)
    {
        Boss2TeamSay _pb = new Boss2TeamSay();
        _pb._content = _content;
        ProtoSend _ps = new ProtoSend(OutCodes.Boss2TeamSay, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the GuildAccuseLeader code.
    /// </summary>
    public static void Send_GuildAccuseLeader(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildAccuseLeader _pb = new GuildAccuseLeader();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildAccuseLeader, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion


    #region Group

    /// <summary>
    /// Field-free request under the GuildQueryMyGuildInfo code.
    /// </summary>
    public static void Send_GuildQueryMyGuildInfo(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryMyGuildInfo _pb = new GuildQueryMyGuildInfo();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryMyGuildInfo, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the GuildQueryEnableJoinDelay code.
    /// </summary>
    public static void Send_GuildQueryEnableJoinDelay(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryEnableJoinDelay _pb = new GuildQueryEnableJoinDelay();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryEnableJoinDelay, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The name string and icon byte are copied unchanged.
    /// </summary>
    public static void Send_GuildCreate(string _name, byte _icon, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildCreate _pb = new GuildCreate();
        _pb._name = _name;
        _pb._icon = _icon;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildCreate, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the GuildLeave code.
    /// </summary>
    public static void Send_GuildLeave(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildLeave _pb = new GuildLeave();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildLeave, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// One string field holds either a name or an id.
    /// </summary>
    public static void Send_GuildSearchByNameOrId(string _nameOrId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSearchByNameOrId _pb = new GuildSearchByNameOrId();
        _pb._name_or_id = _nameOrId;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildSearchByNameOrId, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The page index is narrowed to ushort.
    /// </summary>
    public static void Send_GuildQueryRecommendList(int _pageIndex, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryRecommendList _pb = new GuildQueryRecommendList();
        _pb._page_idx = (ushort)_pageIndex;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryRecommendList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the GuildQueryMyJoinRequestList code.
    /// </summary>
    public static void Send_GuildQueryMyJoinRequestList(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryMyJoinRequestList _pb = new GuildQueryMyJoinRequestList();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryMyJoinRequestList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The guild id is cast to uint, so a negative id becomes a very large number.
    /// </summary>
    public static void Send_GuildRequestJoin(int _guildId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildRequestJoin _pb = new GuildRequestJoin();
        _pb._guild_id = (uint)_guildId;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildRequestJoin, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Same id handling as Send_GuildRequestJoin.
    /// </summary>
    public static void Send_GuildCancelJoinRequest(int _guildId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildCancelJoinRequest _pb = new GuildCancelJoinRequest();
        _pb._guild_id = (uint)_guildId;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildCancelJoinRequest, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Builds the same request as Send_QueryGuildJoinApplyList further down.
    /// </summary>
    public static void Send_GuildQueryJoinRequestList(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryJoinRequestList _pb = new GuildQueryJoinRequestList();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryJoinRequestList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The player id is cast to uint.
    /// </summary>
    public static void Send_GuildRefuseJoin(int _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildRefuseJoin _pb = new GuildRefuseJoin();
        _pb._player_id = (uint)_playerId;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildRefuseJoin, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the GuildRefuseJoinAll code.
    /// </summary>
    public static void Send_GuildRefuseJoinAll(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildRefuseJoinAll _pb = new GuildRefuseJoinAll();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildRefuseJoinAll, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The player id is cast to uint.
    /// </summary>
    public static void Send_GuildAcceptJoin(int _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildAcceptJoin _pb = new GuildAcceptJoin();
        _pb._player_id = (uint)_playerId;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildAcceptJoin, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends the GuildKick payload and code.
    /// </summary>
    public static void Send_GuildKickMember(int _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildKick _pb = new GuildKick();
        _pb._player_id = (uint)_playerId;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildKick, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The GuildJob enum is cast to byte, so only underlying values from 0 through 255 arrive
    /// intact.
    /// </summary>
    public static void Send_GuildChangeJob(int _playerId, GuildJob _job, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildChangeJob _pb = new GuildChangeJob();
        _pb._player_id = (uint)_playerId;
        _pb._job = (byte)_job;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildChangeJob, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The four titles go in a fixed order: leader, vice leader, elite, normal.
    /// </summary>
    public static void Send_GuildSetJobName(string _leaderName, string _viceLeaderName, string _eliteName, string _normalName, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSetJobName _pb = new GuildSetJobName();
        _pb._leader_name = _leaderName;
        _pb._vice_leader_name = _viceLeaderName;
        _pb._elite_name = _eliteName;
        _pb._normal_name = _normalName;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildSetJobName, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The notice string is copied unchanged.
    /// </summary>
    public static void Send_GuildSetNotice(string _notice, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSetNotice _pb = new GuildSetNotice();
        _pb._notice = _notice;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildSetNotice, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The declaration string is copied unchanged.
    /// </summary>
    public static void Send_GuildSetDeclaration(string _declaration, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSetDeclaration _pb = new GuildSetDeclaration();
        _pb._declaration = _declaration;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildSetDeclaration, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The level requirement is narrowed to a byte and the power requirement cast to uint. A level
    /// of 256 would be sent as 0.
    /// </summary>
    public static void Send_GuildSetJoinCondition(int _level_require, int _power_require, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSetJoinCondition _pb = new GuildSetJoinCondition();
        _pb._level_require = (byte)_level_require;
        _pb._power_require = (uint)_power_require;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildSetJoinCondition, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the GuildQueryLogList code.
    /// </summary>
    public static void Send_QueryGuildLogList(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryLogList _pb = new GuildQueryLogList();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryLogList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the GuildQueryManageInfo code.
    /// </summary>
    public static void Send_GuildQueryManageInfo(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryManageInfo _pb = new GuildQueryManageInfo();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryManageInfo, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// 请求入会申请列表
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_QueryGuildJoinApplyList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Identical payload and code to Send_GuildQueryJoinRequestList.
        GuildQueryJoinRequestList _pb = new GuildQueryJoinRequestList();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryJoinRequestList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion

    #region Hero Shard Help

    /// <summary>
    /// Field-free request under the GuildQueryHeroShardHelpList code.
    /// </summary>
    public static void Send_GuildQueryHeroShardHelpList(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryHeroShardHelpList _pb = new GuildQueryHeroShardHelpList();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryHeroShardHelpList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The hero id is narrowed to ushort.
    /// </summary>
    public static void Send_GuildRequestHeroShardHelp(int _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildRequestHeroShardHelp _pb = new GuildRequestHeroShardHelp();
        _pb._hero_id = (ushort)_hero_id;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildRequestHeroShardHelp, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The help id is cast to uint.
    /// </summary>
    public static void Send_GuildDonateHeroShard(int _help_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildDonateHeroShard _pb = new GuildDonateHeroShard();
        _pb._help_id = (uint)_help_id;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildDonateHeroShard, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Same help id handling as Send_GuildDonateHeroShard.
    /// </summary>
    public static void Send_GuildObtainHeroShard(int _help_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildObtainHeroShard _pb = new GuildObtainHeroShard();
        _pb._help_id = (uint)_help_id;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildObtainHeroShard, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion


    #region Ugc Bos Help

    /// <summary>
    /// Field-free request under the GuildQueryUgcBoxHelpList code.
    /// </summary>
    public static void Send_GuildQueryUgcBoxHelpList(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryUgcBoxHelpList _pb = new GuildQueryUgcBoxHelpList();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryUgcBoxHelpList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The slot is narrowed to a byte.
    /// </summary>
    public static void Send_GuildRequestUgcBoxHelp(int _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildRequestUgcBoxHelp _pb = new GuildRequestUgcBoxHelp();
        _pb._slot = (byte)_slot;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildRequestUgcBoxHelp, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The help id is cast to uint.
    /// </summary>
    public static void Send_GuildHelpUgcBox(int _help_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildHelpUgcBox _pb = new GuildHelpUgcBox();
        _pb._help_id = (uint)_help_id;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildHelpUgcBox, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #region Worship

    /// <summary>
    /// Field-free request under the GuildQueryBless code.
    /// </summary>
    public static void Send_GuildQueryBless(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryBless _pb = new GuildQueryBless();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildQueryBless, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// 发送祈福命令
    /// </summary>
    /// <param name="_blessType"></param>
    /// <param name="_handler"></param>
    public static void Send_GuildToBless(int _blessType, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildBless _pb = new GuildBless();

        // The bless type is narrowed to a byte.
        _pb._bless_type = (byte)_blessType;

        ProtoSend _ps = new ProtoSend(OutCodes.GuildBless, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// 领取祈福奖励
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_GuildGetBlessAward(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Field-free request under the GuildGetBlessAward code.
        GuildGetBlessAward _pb = new GuildGetBlessAward();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildGetBlessAward, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }


    #endregion


    #region SkillMedal

    /// <summary>
    /// 技能勋章兑换技能点
    /// </summary>
    /// <param name="_num">点数</param>
    /// <param name="_handler"></param>
    public static void Send_GuildSkillMedalExchange(int _num, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSkillMedalExchange _pb = new GuildSkillMedalExchange();
        // The point count is narrowed to ushort and sent as _quantity.
        _pb._quantity = (ushort)_num;

        ProtoSend _ps = new ProtoSend(OutCodes.GuildSkillMedalExchange, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion

    #region Skill
    /// <summary>
    /// 公会技能学习
    /// </summary>
    /// <param name="_skillID">技能ID</param>
    /// <param name="_handler"></param>
    public static void Send_GuildSkillStudyByGuild(int _skillID, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSkillStudyByGuild _pb = new GuildSkillStudyByGuild();
        // The skill id is narrowed to ushort and sent as _id.
        _pb._id = (ushort)_skillID;

        ProtoSend _ps = new ProtoSend(OutCodes.GuildSkillStudyByGuild, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Same id field as the guild study request, but a different payload and code.
    /// </summary>
    public static void Send_GuildSkillStudyByPlayer(int _skillID, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSkillStudyByPlayer _pb = new GuildSkillStudyByPlayer();
        _pb._id = (ushort)_skillID;

        ProtoSend _ps = new ProtoSend(OutCodes.GuildSkillStudyByPlayer, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion


    #region Fight

    #region Global Fight

    /// <summary>
    /// 请求公会战对战列表信息
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_GuildFightRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Field-free request under the GuildFightRankList code.
        GuildFightRankList _pb = new GuildFightRankList();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildFightRankList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }
    /// <summary>
    /// 战况战报信息
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_GuildFightRecordList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Field-free request under the GuildFightRecordList code.
        GuildFightRecordList _pb = new GuildFightRecordList();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildFightRecordList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }
    #endregion

    #region Prepare

    /// <summary>
    /// Field-free request under the GuildFightMatchListQuery code.
    /// </summary>
    public static void Send_GuildFightMatchListQuery(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildFightMatchListQuery _pb = new GuildFightMatchListQuery();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildFightMatchListQuery, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// 对战报名
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_GuildFightEnrollJoin(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Field-free request under the GuildFightEnrollJoin code.
        GuildFightEnrollJoin _pb = new GuildFightEnrollJoin();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildFightEnrollJoin, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the GuildFightInfoQuery code.
    /// </summary>
    public static void Send_GuildFightInfoQuery(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildFightInfoQuery _pb = new GuildFightInfoQuery();

        ProtoSend _ps = new ProtoSend(OutCodes.GuildFightInfoQuery, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The round argument is written into _squad_id as a byte.
    /// </summary>
    public static void Send_GuildFightTeamList(int _battleRround, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildFightTeamList _pb = new GuildFightTeamList();
        _pb._squad_id = (byte)_battleRround;

        ProtoSend _ps = new ProtoSend(OutCodes.GuildFightTeamList, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Both the round and the slot are narrowed to bytes, with the round going into _squad_id.
    /// </summary>
    public static void Send_GuildFightPrepareJoin(int _battleRround, int _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildFightPrepareJoin _pb = new GuildFightPrepareJoin();
        _pb._squad_id = (byte)_battleRround;
        _pb._slot = (byte)_slot;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildFightPrepareJoin, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// 战前准备离开请求
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="_handler"></param>
    public static void Send_GuildFightPrepareExit(int playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildFightPrepareExit _pb = new GuildFightPrepareExit();
        // The player id is narrowed to ushort, so ids above 65535 wrap.
        _pb._player_id = (ushort)playerId;
        ProtoSend _ps = new ProtoSend(OutCodes.GuildFightPrepareExit, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion

    #endregion

    #endregion

    #region Store

    /// <summary>
    /// The goods id and times are both ushort and are copied unchanged.
    /// </summary>
    public static void Send_ShopBuyGoods(ushort goodsId, ushort times, Action<ProtoSend, ProtoRecv> handler)
    {
        ShopBuy _pb = new ShopBuy();
        _pb._goods_id = goodsId;
        _pb._times = times;
        ProtoSend _ps = new ProtoSend(OutCodes.ShopBuy, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, handler);
    }

    #endregion

    #region Bag

    /// <summary>
    /// The item id and quantity are narrowed to ushort.
    /// </summary>
    public static void Send_UseItem(int itemId, int quantity, Action<ProtoSend, ProtoRecv> handler)
    {
        UseItem _pb = new UseItem();
        _pb._item_id = (ushort)itemId;
        _pb._quantity = (ushort)quantity;
        ProtoSend _ps = new ProtoSend(OutCodes.UseItem, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, handler);
    }
    /// <summary>
    /// Copies the selected ids into a new ushort list in order. An empty selection sends an empty
    /// list, and a null one throws on Count.
    /// </summary>
    public static void Send_SelectBag(int itemId, int quantity, List<int> _selectItemIds, Action<ProtoSend, ProtoRecv> handler)
    {
        UseSelectGiftBag _pb = new UseSelectGiftBag();

        _pb._item_id = (ushort)itemId;
        _pb._quantity = (ushort)quantity;

        // A new list is built here, so the caller's int list is never touched.
        List<ushort> _list = new List<ushort>();

        for (int i = 0; i < _selectItemIds.Count; i++)
        {
            _list.Add((ushort)_selectItemIds[i]);
        }

        _pb._select_item_ids = _list;

        ProtoSend _ps = new ProtoSend(OutCodes.UseSelectGiftBag, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, handler);
    }
    #endregion

    #region Store

    /// <summary>
    /// 查询商店信息
    /// </summary>
    public static void Send_RequestShopInfo(ushort shopId, Action<ProtoSend, ProtoRecv> handler)
    {
        // The shop id is already a ushort.
        QueryShopInfo _pb = new QueryShopInfo();
        _pb._shop_id = shopId;
        ProtoSend _ps = new ProtoSend(OutCodes.QueryShopInfo, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, handler);
    }

    /// <summary>
    /// 刷新商店
    /// </summary>
    public static void Send_RefreshShop(ushort shopId, Action<ProtoSend, ProtoRecv> handler)
    {
        // Same id field as the shop query, under the ShopRefresh code.
        ShopRefresh _pb = new ShopRefresh();
        _pb._shop_id = shopId;
        ProtoSend _ps = new ProtoSend(OutCodes.ShopRefresh, MessageType.Request, EncType.RSA, _pb);

        LogicSession.Instance.Send(_ps, handler);
    }

    #endregion

    #region UGC

    /// <summary>
    /// The player id counts only when another player's layout is asked for (_self false).
    /// </summary>
    public static void Send_QueryCampInfo(bool _self, uint _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        EmbattleQueueQuery _pb = new EmbattleQueueQuery();
        // Both fields are always sent, whatever the value of _self.
        _pb._self = _self;
        _pb._player_id = _playerId;
        ProtoSend _ps = new ProtoSend(OutCodes.EmbattleQueueQuery, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The queue list is assigned as given.
    /// </summary>
    public static void Send_SaveCampInfo(List<EmbattleInfo> _queue, Action<ProtoSend, ProtoRecv> _handler)
    {
        EmbattleQueueSave _pb = new EmbattleQueueSave();
        _pb._queue = _queue;
        ProtoSend _ps = new ProtoSend(OutCodes.EmbattleQueueSave, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the UgcQueryScene code.
    /// </summary>
    public static void Send_UGCQueryScene(Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcQueryScene _pb = new UgcQueryScene();
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryScene, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The position id is a ushort and is copied unchanged.
    /// </summary>
    public static void Send_UGCQueryOpponentDetail(ushort _posId, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcQueryOpponentDetail _pb = new UgcQueryOpponentDetail();
        _pb._pos_id = _posId;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryOpponentDetail, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The defender formation travels as one string that this method neither parses nor checks.
    /// </summary>
    public static void Send_UGCSetDefenderForm(string _defenderForm, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcSetDefenderForm _pb = new UgcSetDefenderForm();
        _pb._defender_form = _defenderForm;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcSetDefenderForm, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Sends the position and attacker formation string together.
    /// </summary>
    public static void Send_UGCAttackOpponent(ushort _posId, string _attackerForm, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcAttackOpponent _pb = new UgcAttackOpponent();
        _pb._pos_id = _posId;
        _pb._attacker_form = _attackerForm;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcAttackOpponent, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The win and lose senders share the _fight_record string field but use separate codes.
    /// </summary>
    public static void Send_UGCAttackOpponentWin(string _fightRecord, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcAttackOpponentWin _pb = new UgcAttackOpponentWin();
        _pb._fight_record = _fightRecord;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcAttackOpponentWin, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The loss counterpart of Send_UGCAttackOpponentWin.
    /// </summary>
    public static void Send_UGCAttackOpponentLose(string _fightRecord, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcAttackOpponentLose _pb = new UgcAttackOpponentLose();
        _pb._fight_record = _fightRecord;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcAttackOpponentLose, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// The island number travels as a byte.
    /// </summary>
    public static void Send_UgcSetGuideIslandWin(byte _islandNumber, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcSetGuideIslandWin _pb = new UgcSetGuideIslandWin();
        _pb._island_number = _islandNumber;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcSetGuideIslandWin, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Field-free request under the UgcQueryFightRecords code.
    /// </summary>
    public static void Send_UgcQueryFightRecords(Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcQueryFightRecords _pb = new UgcQueryFightRecords();
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryFightRecords, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Upgrades a monster card; the reply is UgcQueryUpgradeMobCardOk.
    /// </summary>
    public static void Send_UGCCardUpgrade(byte _cardId, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcQueryUpgradeMobCard _pb = new UgcQueryUpgradeMobCard();
        // The card id is a byte, sent as _id.
        _pb._id = _cardId;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryUpgradeMobCard, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Upgrades a global (map) skill; the reply is UgcQueryUpgradeMapSkillOk.
    /// </summary>
    public static void Send_UGCGlobalSkillUpgrade(byte _skillId, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcQueryUpgradeMapSkill _pb = new UgcQueryUpgradeMapSkill();
        // The skill id is a byte, sent as _id.
        _pb._id = _skillId;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryUpgradeMapSkill, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Upgrades a trap card; the reply is UgcQueryUpgradeTrapOk.
    /// </summary>
    public static void Send_UGCGlobalUpgradeTrap(byte _trapId, Action<ProtoSend, ProtoRecv> _handler)
    {
        UgcQueryUpgradeTrap _pb = new UgcQueryUpgradeTrap();
        // The trap id is a byte, sent as _id.
        _pb._id = _trapId;
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryUpgradeTrap, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Raises the card score level; the reply is UgcQueryUpgradeCardScoreOk.
    /// </summary>
    public static void Send_UgcUpgradeCardScoreLevel(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Field-free request under the UgcQueryUpgradeCardScore code.
        UgcQueryUpgradeCardScore _pb = new UgcQueryUpgradeCardScore();
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryUpgradeCardScore, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Raises the trap score level; the reply is UgcQueryUpgradeTrapScoreOk.
    /// </summary>
    public static void Send_UgcUpgradeTrapScoreLevel(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Field-free request under the UgcQueryUpgradeTrapScore code.
        UgcQueryUpgradeTrapScore _pb = new UgcQueryUpgradeTrapScore();
        ProtoSend _ps = new ProtoSend(OutCodes.UgcQueryUpgradeTrapScore, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    /// <summary>
    /// Loads the treasure box (chest) set; the reply is GuildLoadTBSetOk.
    /// </summary>
    public static void Send_GuildLoadTBSet(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Sits in the UGC region but sends the guild-prefixed GuildLoadTBSet with no fields.
        GuildLoadTBSet _pb = new GuildLoadTBSet();
        ProtoSend _ps = new ProtoSend(OutCodes.GuildLoadTBSet, MessageType.Request, EncType.RSA, _pb);
        LogicSession.Instance.Send(_ps, _handler);
    }

    #endregion
}

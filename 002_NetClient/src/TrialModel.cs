/*
 * Holds the client's trial state and runs the request and response exchange with the server for
 * it. Each Request or Send method stores one caller callback in the shared requestCallBack field
 * and sends a message through LogicSession. The matching reply handler unpacks the answer, updates
 * trialClientList or curTrialdataList, may open windows, and then invokes and clears that callback
 * with a success flag. A second request made before a reply arrives overwrites the stored
 * callback. The difficulty query sets curTrialType, which the later win and sweep handlers use,
 * and SetCurTrialId has to precede RequestTrialBeginFight.
 */
using System.Collections.Generic;
using NetClient;
using UniRx;

/// <summary>
/// 试练数据Module
/// </summary>
public class TrialModel : IPersistent, ITrialModel
{
    #region Variable


    //战斗结算回调
    private System.Action<bool> requestCallBack;

    //当前挑战的试炼Id
    private int currentFightTrialId;
    //当前试炼进度值
    private int value;

    //客户端持有的试练信息
    private List<TrialClient> trialClientList = new List<TrialClient>();

    //通用数据
    private List<TrialData> curTrialdataList = new List<TrialData>();

    /// <summary>
    /// Trial type picked by the last difficulty query. It selects the kills or star branch, the
    /// rows CreateTrialData builds, and the trialClientList entry that wins and sweeps decrement.
    /// It stays bleeding until that query runs.
    /// </summary>
    private ETrialType curTrialType = ETrialType.bleeding;

    /// <summary>
    /// Reactive so that subscribers obtained through GetRedPointFlagReactiveProperty see each
    /// change. It is written by the reset notice, SetRedPointFlag and CheckRedPoint.
    /// </summary>
    private ReactiveProperty<bool> redPointFlag = new ReactiveProperty<bool>();

    #endregion

    #region Implementation of IPersistent
    /// <summary>
    /// Pair with Unit, because the handler stays registered on the LogicSession singleton until it
    /// is removed there.
    /// </summary>
    public void Init()
    {
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify,OnRecvResetNotify);
    }

    public void Unit()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }

    private void OnRecvResetNotify(ProtoRecv _protoRecv)
    {
        // True only when entry 36 is open and the team level is at least that entry's
        // TeamLevelNeed; the negated less-than means level >= need. Example: need 20 with level 19
        // gives false, and level 20 gives true.
        redPointFlag.Value = RefFunctionOpen.IsFunctionOpen(36) && !(Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(36).TeamLevelNeed);
        // The red-point message is sent only while the world map is the current area. Elsewhere
        // only the flag changes, which subscribers still observe.
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)
        {
            WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, PlayModeType.trial, redPointFlag.Value);
        }
    }

    public ReactiveProperty<bool> GetRedPointFlagReactiveProperty()
    {
        return redPointFlag;
    }

    public void SetRedPointFlag(bool _value)
    {
        redPointFlag.Value = _value;
    }

    public bool GetRedPointFlag()
    {
        return redPointFlag.Value;
    }

    /// <summary>
    /// 获取当前挑战的试炼Id
    /// </summary>
    /// <returns></returns>
    public int GetCurTrialId()
    {
        return currentFightTrialId;
    }
    /// <summary>
    /// 设置当前挑战的试炼Id
    /// </summary>
    /// <param name="_id"></param>
    public void SetCurTrialId(int _id)
    {
        currentFightTrialId = _id;
    }

    /// <summary>
    /// Returns a new list so callers cannot resize or reorder the model's list. The TrialClient
    /// objects inside are the same instances the model decrements.
    /// </summary>
    public List<TrialClient> GetTrialClientList()
    {
        List<TrialClient> client = new List<TrialClient>();
        client.AddRange(trialClientList);
        return client;
    }

    /// <summary>
    /// Same copying rule: the list is new, but the TrialData objects are shared with the model.
    /// </summary>
    public List<TrialData> GetCurTrialdataList()
    {
        List<TrialData> data = new List<TrialData>();
        data.AddRange(curTrialdataList);
        return data;
    }

    /// <summary>
    /// Scans in list order and returns the _type of the first entry with remaining times above
    /// zero. It returns 0 when the list is empty or no entry has any left. Example: times 0, 2, 1
    /// returns the second entry's type.
    /// </summary>
    public int GetCanUseTrialId()
    {
        int enableTrialType = 0;
        for (int i = 0; i < trialClientList.Count; i++)
        {
            if (trialClientList[i]._times > 0)
            {
                enableTrialType = trialClientList[i]._type;
                break;
            }
        }
        return enableTrialType;
    }

    public void RequestTrialDailyActivity(System.Action<bool> _requestTrialDailyActivityCallBack)
    {
        //战斗结算回调
        requestCallBack = _requestTrialDailyActivityCallBack;

        TrialQueryDailyActivity trialQueryDailyActivity = new TrialQueryDailyActivity();
        // The reply to this request is routed to the handler passed to Send. The reply handler
        // runs the stored callback.
        ProtoSend send = new ProtoSend(OutCodes.TrialQueryDailyActivity, MessageType.Request, 122, trialQueryDailyActivity, true);
        LogicSession.Instance.Send(send, OnTrialDailyActivityCallBack);
    }

    /// <summary>
    /// 初始化每日试炼活动回调
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    private void OnTrialDailyActivityCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // A reply code other than the two listed ones leaves isSuccess true and skips the data
        // update. The callback still runs in every case and is then cleared, so it fires once per
        // request.
        bool isSuccess = true;
        switch (_protoRecv.InCode)
        {
            case InCodes.TrialQueryDailyActivityOk:
                TrialQueryDailyActivityOk trialQueryDailyActivityOk = new TrialQueryDailyActivityOk();
                _protoRecv.UnPack(trialQueryDailyActivityOk);
                ProcessTrialDailyActivity(trialQueryDailyActivityOk._trials);
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TrialQueryDailyActivityOk failure!", 200f, 1f);
                isSuccess = false;
                break;
        }
        if (requestCallBack != null)
            requestCallBack(isSuccess);
        requestCallBack = null;
    }

    /// <summary>
    /// 请求试炼难度信息
    /// </summary>
    public void RequestTrialQueryDifficultyInfo(byte triaType, System.Action<bool> _requestTrialQueryDifficultyInfoCallBack)
    {
        //战斗结算回调
        requestCallBack = _requestTrialQueryDifficultyInfoCallBack;

        // Stored before sending so that CreateTrialData and the later win and sweep handlers use
        // this type. A type outside the listed cases sends nothing, so no reply handler runs the
        // stored callback.
        curTrialType = (ETrialType)triaType;
        switch ((ETrialType)triaType)
        {
            // physOnly and magicOnly ask for kill progress. The four other listed types ask for
            // star progress, and each kind has its own reply handler.
            case ETrialType.physOnly:
            case ETrialType.magicOnly:
                TrialQueryGradeKillsProgress trialQueryGradeOffsProgress = new TrialQueryGradeKillsProgress();
                trialQueryGradeOffsProgress._type = triaType;
                ProtoSend send1 = new ProtoSend(OutCodes.TrialQueryGradeKillsProgress, MessageType.Request, 122, trialQueryGradeOffsProgress, true);
                LogicSession.Instance.Send(send1, OnTrialQueryDifficultyGradeKillsInfoCallBack);
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                TrialQueryGradeStarProgress trialQueryGradeStarProgress = new TrialQueryGradeStarProgress();
                trialQueryGradeStarProgress._type = triaType;
                ProtoSend send2 = new ProtoSend(OutCodes.TrialQueryGradeStarProgress, MessageType.Request, 122, trialQueryGradeStarProgress, true);
                LogicSession.Instance.Send(send2, OnTrialQueryDifficultyGradeStarInfoCallBack);
                break;
        }
    }

    /// <summary>
    /// 初始化难度信息回调
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    private void OnTrialQueryDifficultyGradeKillsInfoCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // On success the kill counts reach curTrialdataList, and the trials window opens, before
        // the caller's callback runs.
        bool isSuccess = true;
        switch (_protoRecv.InCode)
        {
            case InCodes.TrialQueryGradeKillsProgressOk:
                TrialQueryGradeKillsProgressOk trialQueryGradeKillsProgressOk = new TrialQueryGradeKillsProgressOk();
                _protoRecv.UnPack(trialQueryGradeKillsProgressOk);
                ProcessTrialQueryDifficultyGradeKillsInfo(trialQueryGradeKillsProgressOk._grades);
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TrialQueryGradeKillsProgressOk failure!", 200f, 1f);
                isSuccess = false;
                break;
        }
        if (requestCallBack != null)
            requestCallBack(isSuccess);
        requestCallBack = null;
    }

    /// <summary>
    /// 初始化难度信息回调
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    private void OnTrialQueryDifficultyGradeStarInfoCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Mirrors the kills handler, but fills star values instead.
        bool isSuccess = true;
        switch (_protoRecv.InCode)
        {
            case InCodes.TrialQueryGradeStarProgressOk:
                TrialQueryGradeStarProgressOk trialQueryGradeStarProgressOk = new TrialQueryGradeStarProgressOk();
                _protoRecv.UnPack(trialQueryGradeStarProgressOk);
                ProcessTrialQueryDifficultyGradeStarInfo(trialQueryGradeStarProgressOk._grades);
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TrialQueryGradeStarProgressOk failure!", 200f, 1f);
                isSuccess = false;
                break;
        }
        if (requestCallBack != null)
            requestCallBack(isSuccess);
        requestCallBack = null;
    }

    /// <summary>
    /// 请求试炼副本
    /// </summary>
    public void RequestTrialBeginFight(System.Action<bool> _requestTrialBeginFight)
    {
        //战斗结算回调
        requestCallBack = _requestTrialBeginFight;

        TrialBeginFight trialBeginFight = new TrialBeginFight();
        // The id set by SetCurTrialId is narrowed to ushort for the message. On OpOk the dungeon
        // is loaded from the RefTrial row for the same id.
        trialBeginFight._trial_id = (ushort)currentFightTrialId;
        ProtoSend send = new ProtoSend(OutCodes.TrialBeginFight, MessageType.Request, 122, trialBeginFight, true);
        LogicSession.Instance.Send(send, OnTrialBeginFightCallBack);
    }

    /// <summary>
    /// 请求试练副本回调
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    public void OnTrialBeginFightCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool isSuccess = true;
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                DungeonStage.LoadDungeon(RefTrial.GetRefdata(currentFightTrialId).levelID);
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TrialBeginFight failure!", 200f, 1f);
                isSuccess = false;
                break;
        }
        if (requestCallBack != null)
            requestCallBack(isSuccess);
        requestCallBack = null;
    }

    /// <summary>
    /// _isStarLevel picks the result layout. It is either one entry of type 11 carrying the mob
    /// count, or three entries of types 1, 2 and 3 carrying mob, elite and boss counts. Each count
    /// is cast to byte, so in the default unchecked context only its low 8 bits are sent.
    /// </summary>
    public void SendTrialFightWinInfo(int _kill_mob, int _kill_elite, int _kill_boss, System.Action<bool> _sendTrialFightWinInfoCallBack,bool _isStarLevel, List<PlayerBattleData> _battleData)
    {
        //战斗结算回调
        requestCallBack = _sendTrialFightWinInfoCallBack;

        TrialFightWin3 trialFightWin3 = new TrialFightWin3();
        //副本
        if (_isStarLevel)
        {
            TriaResult triaResult1 = new TriaResult();
            triaResult1._type = 11;
            triaResult1._num = (byte)_kill_mob;
            trialFightWin3._res.Add(triaResult1);
        }
        //试练
        else
        {
            TriaResult triaResult1 = new TriaResult();
            triaResult1._type = 1;
            triaResult1._num = (byte)_kill_mob;
            TriaResult triaResult2 = new TriaResult();
            triaResult2._type = 2;
            triaResult2._num = (byte)_kill_elite;
            TriaResult triaResult3 = new TriaResult();
            triaResult3._type = 3;
            triaResult3._num = (byte)_kill_boss;

            trialFightWin3._res.Add(triaResult1);
            trialFightWin3._res.Add(triaResult2);
            trialFightWin3._res.Add(triaResult3);
        }

        // The cheat-check data must be calculated on the current dungeon stage before its list is
        // attached to the message.
        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().CalculBattleCheatData();
        trialFightWin3._check_info = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().battleDataInspector.CheatDataList;

        // This sum is kept for ProcessTrialFightWin, which uses it when the reply arrives.
        // Example: 10 mobs, 2 elites and 1 boss give 13.
        value = _kill_mob + _kill_elite + _kill_boss;

        // The record holds at most the first three battle entries as ActorId,Damage pairs joined
        // by semicolons, with no trailing separator, for example 5,1200;7,900. An empty list
        // appends nothing.
        int count = UnityEngine.Mathf.Min(_battleData.Count, 3);
        for (int i = 1; i <= count; i++)
        {
            trialFightWin3._record = trialFightWin3._record + _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
            if (i != count)
                trialFightWin3._record = trialFightWin3._record + ";";
        }

        CatDebugger.LogWarning("试炼 : 普通" + _kill_mob + "精英" + _kill_elite + "Boss" + _kill_boss);
        CatDebugger.LogWarning("战斗数据 : " + trialFightWin3._record);

        ProtoSend send = new ProtoSend(OutCodes.TrialFightWin3, MessageType.Request, 122, trialFightWin3, true);
        LogicSession.Instance.Send(send, onTrialFightWinCallBack);
    }

    public void onTrialFightWinCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool isSuccess = true;
        switch (_protoRecv.InCode)
        {
            // The success reply is unpacked as TrialFightWin2Ok. Its rewards and remaining time go
            // to ProcessTrialFightWin before the settlement window opens with the same reply
            // object.
            case InCodes.TrialFightWin2Ok:

                TrialFightWin2Ok trialFightWin2Ok = new TrialFightWin2Ok();
                _protoRecv.UnPack(trialFightWin2Ok);
                ProcessTrialFightWin(trialFightWin2Ok._rewards, trialFightWin2Ok._left_time);
                BattleSettlementWinbiz bsWinBiz = new BattleSettlementWinbiz(trialFightWin2Ok);
                Singleton<UIWindowController>.Instance.OpenWindow("BattleSettlementWin", bsWinBiz);
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TrialFightWinOk failure!", 200f, 1f);
                isSuccess = false;
                break;
            // OpNg2 closes every window and shows the failure window instead of a tip. Both
            // failure codes report false to the callback.
            case InCodes.OpNg2:
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin");
                isSuccess = false;
                break;

        }
        if (requestCallBack != null)
            requestCallBack(isSuccess);
        requestCallBack = null;
    }

    public void SendTrialFightLoseInfo(System.Action<bool> _sendTrialFightLoseInfoCallBack, List<PlayerBattleData> _battleData)
    {
        //战斗结算回调
        requestCallBack = _sendTrialFightLoseInfoCallBack;

        TrialFightLose2 trialFightLose2 = new TrialFightLose2();
        // Builds the record in the same format and with the same three-entry limit as the win
        // report.
        int count = UnityEngine.Mathf.Min(_battleData.Count, 3);
        for (int i = 1; i <= count; i++)
        {
            trialFightLose2._record = trialFightLose2._record + _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
            if (i != count)
                trialFightLose2._record = trialFightLose2._record + ";";
        }
        CatDebugger.LogWarning("战斗数据 : " + trialFightLose2._record);

        ProtoSend send = new ProtoSend(OutCodes.TrialFightLose2, MessageType.Request, 122, trialFightLose2, true);
        LogicSession.Instance.Send(send, onTrialFightLoseCallBack);
    }

    public void onTrialFightLoseCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool isSuccess = true;
        switch (_protoRecv.InCode)
        {
            // ProcessTrialFightLose changes no state, so OpOk and OpNg differ only in the tip and
            // the callback result.
            case InCodes.OpOk:
                ProcessTrialFightLose();
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request onTrialFightLoseCallBack failure!", 200f, 1f);
                isSuccess = false;
                break;
        }
        if (requestCallBack != null)
            requestCallBack(isSuccess);
        requestCallBack = null;
    }

    /// <summary>
    /// Asks the server to sweep _trialId the given number of times. On success, the remaining count
    /// is reduced on the entry matching curTrialType, which the last difficulty query set, not on
    /// an entry looked up from _trialId.
    /// </summary>
    public void SendTrialQuerySweep(ushort _trialId, byte times, System.Action<bool> _sendTrialQuerySweepCallBack)
    {
        //战斗结算回调
        requestCallBack = _sendTrialQuerySweepCallBack;

        TrialQuerySweep2 trialQuerySweep2 = new TrialQuerySweep2();
        trialQuerySweep2._trial_id = _trialId;
        trialQuerySweep2._times = times;

        ProtoSend send = new ProtoSend(OutCodes.TrialQuerySweep2, MessageType.Request, 122, trialQuerySweep2, true);
        LogicSession.Instance.Send(send, onTrialQuerySweepCallBack);
    }

    public void onTrialQuerySweepCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool isSuccess = true;
        switch (_protoRecv.InCode)
        {
            case InCodes.TrialQuerySweepOk:
                TrialQuerySweepOk trialQuerySweepOk = new TrialQuerySweepOk();
                _protoRecv.UnPack(trialQuerySweepOk);
                ProcessTrialQuerySweep(trialQuerySweepOk._rewards, trialQuerySweepOk._times);
                AwardReceiveBiz arWinBiz = new AwardReceiveBiz(trialQuerySweepOk._rewards._hero_set,
                                                                trialQuerySweepOk._rewards._equip_set, 
                                                                trialQuerySweepOk._rewards._item_set, null);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", arWinBiz);
                // Sent after the local times have been reduced and the reward window has been
                // opened.
                MsgSender.SendMsg(SendType.TrialRushSuccess);
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TrialQuerySweepOk failure!", 200f, 1f);
                isSuccess = false;
                break;
        }
        if (requestCallBack != null)
            requestCallBack(isSuccess);
        requestCallBack = null;
    }

    private void ProcessTrialDailyActivity(List<TrialClient> trialInfo)
    {
        // Empties the previous list object and then keeps the received list itself, so later
        // decrements edit the reply's list. Copies handed out earlier by GetTrialClientList keep
        // their own items.
        trialClientList.Clear();
        trialClientList = trialInfo;
    }

    /// <summary>
    /// Rebuilds the rows from the tables first, so values from an earlier query are dropped. It
    /// then copies kills and power onto the row with the same id. Server entries with no matching
    /// row are ignored, and the trials window opens once the data is in place.
    /// </summary>
    private void ProcessTrialQueryDifficultyGradeKillsInfo(List<TrialGradeKillsClient> gradeKillsInfo)
    {
        CreateTrialData();

        for (int i = 0; i < gradeKillsInfo.Count; i++)
        {
            for (int j = 0; j < curTrialdataList.Count; j++)
            {
                if (gradeKillsInfo[i]._trial_id == curTrialdataList[j].refData.id)
                {
                    curTrialdataList[j].killNum = gradeKillsInfo[i]._kills;
                    curTrialdataList[j].power = (int)gradeKillsInfo[i]._power;
                    break;
                }
            }
        }
        Singleton<UIWindowController>.Instance.OpenWindow("TrialsInfoWin");
    }

    private void ProcessTrialQueryDifficultyGradeStarInfo(List<TrialGradeStarClient> gradeStarInfo)
    {
        // Same rebuild-then-match flow as the kills version, writing only star.
        CreateTrialData();
        for (int i = 0; i < gradeStarInfo.Count; i++)
        {
            for (int j = 0; j < curTrialdataList.Count; j++)
            {
                if (gradeStarInfo[i]._trial_id == curTrialdataList[j].refData.id)
                {
                    curTrialdataList[j].star = gradeStarInfo[i]._star;
                    break;
                }
            }
        }
        Singleton<UIWindowController>.Instance.OpenWindow("TrialsInfoWin");
    }

    /// <summary>
    /// Row ids are curTrialType * 100 + difficulty; for example, a type valued 3 at difficulty 2
    /// gives 302. With TrialShowMore equal to 1, every existing difficulty is listed with its own
    /// unlock flag. Otherwise, unlocked difficulties are listed in order up to the first locked or
    /// missing one, and that one is added once as a locked row if its table row exists.
    /// </summary>
    private void CreateTrialData()
    {
        RefTrial refData = null;
        List<TrialData> haveOpenTrialData = new List<TrialData>();
        if (RefGeneral.GetIntValue("TrialShowMore", 0) == 1)
        {
            for (int i = 1; i <= RefTrialType.GetRefdata((int)curTrialType).difficultyNum; i++)
            {
                refData = RefTrial.GetRefdata((int)curTrialType * 100 + i);
                // A row with id 0 counts as absent and is skipped without ending the loop.
                if (refData != null && refData.id != 0)
                {
                    TrialData data = new TrialData((int)curTrialType * 100 + i, 0, 0, 0, refData.teamLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value);
                    haveOpenTrialData.Add(data);
                }
            }
        }
        else
        {
            int i = 1;
            for (i = 1; i <= RefTrialType.GetRefdata((int)curTrialType).difficultyNum; i++)
            {
                refData = RefTrial.GetRefdata((int)curTrialType * 100 + i);
                if (refData != null && refData.teamLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    TrialData data = new TrialData((int)curTrialType * 100 + i, 0, 0, 0, true);
                    haveOpenTrialData.Add(data);
                }
                else break;
            }

            // i stops at the first difficulty that failed the check. When every difficulty passed,
            // i ends at difficultyNum + 1 and nothing more is added.
            if (i <= RefTrialType.GetRefdata((int)curTrialType).difficultyNum)
            {
                refData = RefTrial.GetRefdata((int)curTrialType * 100 + i);
                if (refData != null)
                {
                    TrialData data = new TrialData((int)curTrialType * 100 + i, 0, 0, 0, false);
                    haveOpenTrialData.Add(data);
                }
            }
        }

        // The old rows are cleared only after the new list is fully built.
        curTrialdataList.Clear();

        //根据难度倒序排序
        for (int i = haveOpenTrialData.Count - 1; i >= 0; i--)
        {
            // Copying from the end puts the highest difficulty first.
            curTrialdataList.Add(haveOpenTrialData[i]);
        }
    }

    /// <summary>
    /// 处理胜利消息
    /// </summary>
    /// <param name="_rewards"></param>
    private void ProcessTrialFightWin(GainItemBatch _rewards,byte _left_time)
    {
        //粗暴减去试炼剩余次数
        for (int i = 0; i < trialClientList.Count; i++)
        {
            // Lowers the remaining count by one locally and does not use _left_time. Only the
            // first entry whose _type equals curTrialType changes.
            if (trialClientList[i]._type == (byte)curTrialType)
            {
                trialClientList[i]._times--;
                break;
            }
        }

        switch (curTrialType)
        {
            case ETrialType.physOnly:
            case ETrialType.magicOnly:
                for (int i = 0; i < curTrialdataList.Count; i++)
                {
                    if (curTrialdataList[i].refData.id == currentFightTrialId)
                    {
                        // Best results only rise: value replaces the stored number only when it is
                        // larger. Example: stored 8 and value 13 store 13, while value 5 keeps 8.
                        if (value > curTrialdataList[i].killNum)
                        {
                            curTrialdataList[i].killNum = value;
                        }
                        break;
                    }
                }                
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                for (int i = 0; i < curTrialdataList.Count; i++)
                {
                    if (curTrialdataList[i].refData.id == currentFightTrialId)
                    {
                        if (value > curTrialdataList[i].star)
                        {
                            curTrialdataList[i].star = value;
                        }
                        break;
                    }
                }
                break;
        }

        // Runs after the decrement so the flag reflects the new remaining times.
        CheckRedPoint();
    }

    private void CheckRedPoint()
    {
        // Sets true as soon as any entry has nonzero times left. An empty list, or all zero, sets
        // false.
        for (int i = 0; i < trialClientList.Count; i++)
        {
            if (trialClientList[i]._times != 0)
            {
                redPointFlag.Value = true;
                return;
            }
        }
        redPointFlag.Value = false;
    }

    /// <summary>
    /// 处理失败消息
    /// </summary>
    private void ProcessTrialFightLose()
    {
    }

    /// <summary>
    /// 处理试练扫荡
    /// </summary>    
    private void ProcessTrialQuerySweep(GainItemBatch _rewards, byte _times)
    {
        for (int i = 0; i < trialClientList.Count; i++)
        {
            if (trialClientList[i]._type == (byte)curTrialType)
            {
                // Subtracts the server's returned count from the first matching entry. Example: 3
                // left and a returned count of 2 leave 1.
                trialClientList[i]._times -= _times;
                break;
            }
        }

        CheckRedPoint();
    }

    #endregion

}

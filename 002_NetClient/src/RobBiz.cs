/*
 * Holds the client-side state and request flow for robbing fragments from opponents and composing
 * items from them. Requests go out through ProtoSenderRob or the persistent RobModel. Replies land
 * in OnRecvNetWork or in a dedicated handler, which rebuilds the public list and result fields and
 * then opens a window passing this object, or notifies listeners through NetWorkComplete. Windows
 * read those fields back from this object, so each fill happens before its window opens.
 * selCurrentID, selCurrentFragmentID, selIcon and playerIndex are shared selection state: the UI
 * sets them, and request and result building read them. avoidWarTime is static, so every instance
 * shares one protection countdown.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UnityEngine;

public class RobBiz : CatBizBase
{
    #region property

    /// <summary>
    /// Rebuilt newest-first by SetRecordInList on each robbed-record reply.
    /// </summary>
    public List<RobRecordModel> recordList;
    /// <summary>
    /// Index-aligned with robBattleModelList: SetPlayerList rebuilds both together, so entry i in
    /// each describes the same opponent.
    /// </summary>
    public List<RobPlayerListModel> playerFragmentList;
    public List<RobAvoidWarModel> aviodWarList;
    public RobingRecordModel robingRecordModel;
    public RobResultModel robResultModel;
    /// <summary>
    /// Read at playerIndex to find the opponent of the last quick rob.
    /// </summary>
    public List<RobBattleModel> robBattleModelList;
    /// <summary>
    /// Item id of the selected compose entry; reset to the first entry's id in the constructor and
    /// after a compose that removes the entry.
    /// </summary>
    public int selCurrentID;
    /// <summary>
    /// Position of the selected entry in RobModel's fragment list; RobIconItem compares it with its
    /// own index to ignore clicks on the icon already selected.
    /// </summary>
    public int selIcon;
    public int selCurrentFragmentID;
    /// <summary>
    /// Set to 0 before SetRemainTime scans, to the seconds returned by a free-war reply, and back
    /// to 0 by every quick or repeat rob result. While positive, rob requests first show a confirm
    /// box.
    /// </summary>
    public static float avoidWarTime;
    /// <summary>
    /// Set by GetOpponentListReq; when true, the opponent list reply notifies listeners directly
    /// instead of opening RobPlayerListWin.
    /// </summary>
    public bool isChangePlayer = false;
    public bool isActionEnd = false;
    /// <summary>
    /// Cleared when the user cancels the protection prompt or when a quick or repeat rob reply
    /// arrives.
    /// </summary>
    public bool isRobing = false;
    public float changeTime = -1f;

    #endregion

    #region event

    public delegate void NetWorkHandler(object _object, InCodes code);

    public delegate void ItemHandler(int x, int index);

    /// <summary>
    /// NetWorkComplete raises this with a payload and the reply code, so one listener can tell
    /// compose, quick rob, repeat rob and opponent list refreshes apart.
    /// </summary>
    public NetWorkHandler ComposeOkEvent;
    public ItemHandler ItemOnClickEvent;

    #endregion

    private RobModel robModel;
    private int curHeroId;

    /// <summary>
    /// SetAvoidWarList reads these keys in order, and each key's position becomes the index given
    /// to RobAvoidWarModel.
    /// </summary>
    private string[] Keys =
    {
        "lowAviodWarToken",
        "middleAviodWarToken",
        "hightAviodWarToken"
    };

    /// <summary>
    /// Needs RobModel to hold at least one compose entry, because entry 0 supplies the first
    /// selection. OnRobbedNotify is set by assignment, replacing any earlier handler, and Clear
    /// removes it again.
    /// </summary>
    public RobBiz()
    {
        robModel = Singleton<PersistentMgr>.Instance.GetInterface<RobModel>();
        selCurrentID = robModel.GetRobComposeItemModelWithIndex(0).GetItemID;
        selIcon = 0;
        robModel.RobbedNotifyEvent = OnRobbedNotify;
    }

    public void itemOnClick(int id, int index)
    {
        if (null != ItemOnClickEvent) ItemOnClickEvent(id, index);
    }

    public void NetWorkComplete(object _object, InCodes code)
    {
        if (null != ComposeOkEvent) ComposeOkEvent(_object, code);
    }

    /// <summary>
    /// Keeps only the remaining time of entries whose type is 9. If several entries match, the last
    /// one wins; if none match, the time stays 0.
    /// </summary>
    public static void SetRemainTime(List<MsgRemainTime> _timerList)
    {
        avoidWarTime = 0;
        for (int i = 0; i < _timerList.Count; i++)
        {
            MsgRemainTime time = _timerList[i];
            if (time._etype == 9)
            {
                avoidWarTime = time._remain_tm;
            }
        }
    }

    public RobComposeItemModel GetRobFragmentModelWithItemId(int itemId)
    {
        return robModel.GetRobFragmentModelWithItemId(itemId);
    }

    #region function

    /// <summary>
    /// Walks the reply backwards, so records [a, b, c] become [c, b, a] in recordList.
    /// </summary>
    private void SetRecordInList(List<RobbedRecord> list)
    {
        recordList = new List<RobRecordModel>();
        for (int i = list.Count - 1; i >= 0; i--)
        {
            RobRecordModel model = new RobRecordModel(list[i]);
            recordList.Add(model);
        }
    }

    /// <summary>
    /// Builds a list entry and a battle pair at the same index for each opponent. The attacker is
    /// always the local team led by the first hero from SortOriginalHeroList, so that list must not
    /// be empty. The defender's actor comes from the opponent's icon id. curHeroId is overwritten
    /// for each opponent and holds only the last one afterwards.
    /// </summary>
    private void SetPlayerList(List<ShardOpponent> list)
    {
        playerFragmentList = new List<RobPlayerListModel>();
        robBattleModelList = new List<RobBattleModel>();
        for (int i = 0; i < list.Count; i++)
        {
            RobPlayerListModel model = new RobPlayerListModel();
            ShardOpponent op = list[i];

            RefActor refData = RefActor.GetRefData(op._icon);
            curHeroId = refData.Id;
            model.GetIcon = refData.HeadIcon;
            model.GetIsRobot = op._robot;
            model.GetHeroID = (int) op._id;
            model.GetName = op._name;
            model.GetLevel = op._level;
            model.GetBattleValue = (int) op._power;
            // The chance is computed against selCurrentID as it is now, so a later change of
            // selection does not update these entries.
            model.SetProbability(selCurrentID);
            model.GetIndex = i;
            playerFragmentList.Add(model);

            List<int> _activationed = HeroModule.BizHero.SortOriginalHeroList();

            RobBattleModel _attackModel = new RobBattleModel();
            _attackModel.hero = new RobBattleModel.RobPlayerModel();

            _attackModel.hero.GetActorId = _activationed[0];
            _attackModel.hero.GetName = Singleton<CharacterMgr>.Instance.TeamName.Value;
            _attackModel.hero.GetLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
            _attackModel.hero.GetBattleValue = Singleton<CharacterMgr>.Instance.CombatPower.Value;
            RefRobBattleData refRobBattleData = RefRobBattleData.GetRefData(_attackModel.hero.GetActorId);

            // A Range of 1 in the battle table marks long range; any other value sets IsLongRange
            // to false.
            _attackModel.hero.IsLongRange = refRobBattleData.Range != 1 ? false : true;
            _attackModel.hero.GetSkillId = refRobBattleData.skillId;

            _attackModel.enemy = new RobBattleModel.RobPlayerModel();
            _attackModel.enemy.GetActorId = curHeroId;
            _attackModel.enemy.GetName = op._name;
            _attackModel.enemy.GetLevel = op._level;
            _attackModel.enemy.GetBattleValue = (int) op._power;

            RefRobBattleData refRobBattleData1 = RefRobBattleData.GetRefData(_attackModel.enemy.GetActorId);
            _attackModel.enemy.IsLongRange = refRobBattleData1.Range != 1 ? false : true;
            _attackModel.enemy.GetSkillId = refRobBattleData1.skillId;

            robBattleModelList.Add(_attackModel);
        }
    }

    /// <summary>
    /// Builds one entry per key in Keys; a missing config value reads as 0.
    /// </summary>
    public void SetAvoidWarList()
    {
        aviodWarList = new List<RobAvoidWarModel>();
        for (int i = 0; i < Keys.Length; i++)
        {
            int Value = RefGeneral.GetIntValue(Keys[i], 0);
            RobAvoidWarModel model = new RobAvoidWarModel(Value, i);
            aviodWarList.Add(model);
        }
    }

    /// <summary>
    /// Relies on playerIndex, set by QuickRobReq, pointing into robBattleModelList from the latest
    /// opponent list. The description names that opponent and the selected fragment in its quality
    /// colour.
    /// </summary>
    private void SetRobResult(ShardRobQuickOk resp)
    {
        avoidWarTime = 0;
        robResultModel = new RobResultModel();
        robResultModel.IsWin = resp._fight_win;
        robResultModel.GetRobSuccess = resp._rob_success;

        RefUniformItem item = RefUniformItem.GetRefdata(selCurrentFragmentID);
        // ColorString is indexed by item quality and opens a colour tag that the literal here
        // closes.
        string color = Constant.ColorString[item.Quality] + GameMessage.GetLang(item.Name) + "</color>";
        string message = GameMessage.GetLang("$Win_RobVictory_02", robBattleModelList[playerIndex].enemy.GetName,
            color);
        robResultModel.GetDesc = message;
        robResultModel.GetGoldReward = (int) resp._gold_reward;
        robResultModel.GetGainItemBatch = resp._reward;
        // Looks up the selected item's position again so that selIcon matches the list as RobModel
        // now holds it.
        selIcon = robModel.GetIndexInRobFragmentList(selCurrentID);
        robBattleModelList[playerIndex].IsWin = resp._fight_win;
    }

    /// <summary>
    /// Each repeat result becomes a record item numbered from 1, and every item is tagged with
    /// selCurrentFragmentID. Overall success is set true by the first successful attempt and is
    /// never set back, so results [fail, success, fail] leave it true.
    /// </summary>
    private void SetRobingRecord(ShardRobRepeatOk resp)
    {
        avoidWarTime = 0;
        robingRecordModel = new RobingRecordModel();
        robingRecordModel.GetStopCode = resp._stop_code;
        for (int i = 0; i < resp._result.Count; i++)
        {
            RobingRecordModel.RobingRecordItemModel model = new RobingRecordModel.RobingRecordItemModel();

            RobRepeatResult result = resp._result[i];
            model.GetIndex = i + 1;
            model.GetFragmentId = selCurrentFragmentID;
            model.GetRobSuccess = result._rob_success;
            model.GetRobReward = (int) result._gold_reward;
            model.GetGainItemBatch = result._reward;

            robingRecordModel.AddItemModel(model);
            if (model.GetRobSuccess)
            {
                robingRecordModel.GetRobSuccess = model.GetRobSuccess;
            }
        }
        selIcon = robModel.GetIndexInRobFragmentList(selCurrentID);
    }

    /// <summary>
    /// RemoveRobFragementModel reports whether the composed entry was removed. If it was, the
    /// selection falls back to entry 0; otherwise selIcon is found again from selCurrentID. Gained
    /// heroes and equipment are added to ItemManager here, but gained items are not.
    /// </summary>
    private void SetCompoesResp(ShardComposeOk resp)
    {
        bool isDel = robModel.RemoveRobFragementModel(selIcon, resp._cost);

        if (isDel)
        {
            selCurrentID = robModel.GetRobComposeItemModelWithIndex(0).GetItemID;
            selIcon = 0;
        }
        else
        {
            selIcon = robModel.GetIndexInRobFragmentList(selCurrentID);
        }

        GainItemBatch gain = resp._gain;
        Singleton<ItemManager>.Instance.AddHeroList(gain._hero_set);
        Singleton<ItemManager>.Instance.AddEquipList(gain._equip_set);
    }

    #endregion

    #region modle interface

    /// <summary>
    /// Detaches OnRobbedNotify; until this runs, RobModel keeps a reference to this object's
    /// handler.
    /// </summary>
    public void Clear()
    {
        robModel.RobbedNotifyEvent = null;
    }

    public bool ItemShardIsComplete(int index)
    {
        RobComposeItemModel model = robModel.GetRobComposeItemModelWithIndex(index);
        return model.IsComplete;
    }

    public List<RobComposeItemModel> GetRobFragmentList()
    {
        return robModel.GetRobFragmentList();
    }

    #endregion

    #region CallbackHandler

    /// <summary>
    /// A robbed notification reaches listeners as ShardComposeOk with the current fragment list, so
    /// they refresh the same way as after a compose.
    /// </summary>
    private void OnRobbedNotify()
    {
        NetWorkComplete(robModel.GetRobFragmentList(), InCodes.ShardComposeOk);
    }

    #endregion

    #region NetClient

    public void ShardComposeReq(int composeId)
    {
        robModel.ShardComposeReq(composeId, OnRecvShardComposeOk);
    }

    /// <summary>
    /// The callback is stored before sending, so OnRecvNetWork can call it with true on the
    /// opponent list or with false on OpNg. A second call made before the reply replaces the
    /// earlier callback.
    /// </summary>
    public void GetOpponentListReq(int itemId, int fragmentIndex, int fragmentId, bool isChangePlayer = false,
        Action<bool> _callBack = null)
    {
        requestOppoentList = _callBack;
        ProtoSenderRob.SendShardOpponentList(itemId, fragmentIndex, fragmentId, OnRecvNetWork);
        this.isChangePlayer = isChangePlayer;
    }

    /// <summary>
    /// Asks for opponents holding selCurrentFragmentID within the selected compose item. The index
    /// is -1 if that fragment is not part of the item.
    /// </summary>
    public void ChangePlayerOrOpenPlayerWin(bool isChangePlayer = false, Action<bool> _callBack = null)
    {
        RobComposeItemModel model = GetRobFragmentModelWithItemId(selCurrentID);
        int index = model.GetIndexWithFragmentId(selCurrentFragmentID);
        GetOpponentListReq(model.GetComposeID, index, selCurrentFragmentID, isChangePlayer, _callBack);
    }

    public void GetRobRecordReq()
    {
        ProtoSenderRob.SendShardQueryRobbedRecord(OnRecvNetWork);
    }

    public void GetOneKeyRobingReq(int itemId, bool isUseEneryItem)
    {
        ProtoSenderRob.SendShardRobOnekey(itemId, isUseEneryItem, OnRecvNetWork);
    }

    public void GetAvoidWarReq(int itemId, int quantity)
    {
        ProtoSenderRob.SendShardFreeWar(itemId, quantity, OnRecvNetWork);
    }

    /// <summary>
    /// Index into robBattleModelList of the pending quick rob's opponent. It is set just before
    /// sending so that SetRobResult reads the matching pair.
    /// </summary>
    public int playerIndex = 0;

    /// <summary>
    /// While avoidWarTime is positive, the request waits on a confirm box: cancel only clears
    /// isRobing, and confirm sets playerIndex and sends. Otherwise the request goes out at once.
    /// </summary>
    public void QuickRobReq(int playerId, int itemId, int fragmentIndex, int fragmentId, int index)
    {
        if (avoidWarTime > 0)
        {
            string messageBox = GameMessage.GetLang("RobBattleInProtectTip");
            GameMessage.ConfirmCancelBox(messageBox, GameMessage.GetLang("Cancel"),
                GameMessage.GetLang("Confirm"), () => { isRobing = false; }, () =>
                {
                    playerIndex = index;
                    robModel.SendShardRobQuickReq(playerId, itemId, fragmentIndex, fragmentId, OnRecvRobQuickNetWork);
                });
        }
        else
        {
            playerIndex = index;
            robModel.SendShardRobQuickReq(playerId, itemId, fragmentIndex, fragmentId, OnRecvRobQuickNetWork);
        }
    }

    /// <summary>
    /// Follows the same protection prompt as QuickRobReq, but leaves playerIndex unchanged.
    /// </summary>
    public void RepeatRobReq(int playerId, int itemId, int fragmentIndex, int fragmentId)
    {
        if (avoidWarTime > 0)
        {
            string messageBox = GameMessage.GetLang("RobBattleInProtectTip");
            GameMessage.ConfirmCancelBox(messageBox, GameMessage.GetLang("Cancel"),
                GameMessage.GetLang("Confirm"), () => { isRobing = false; },
                () =>
                {
                    robModel.SendShardRobRepeatReq(playerId, itemId, fragmentIndex, fragmentId,
                        OnRecvRobRepeatNetWork);
                });
        }
        else
        {
            robModel.SendShardRobRepeatReq(playerId, itemId, fragmentIndex, fragmentId, OnRecvRobRepeatNetWork);
        }
    }

    private Action<bool> requestOppoentList;

    /// <summary>
    /// Dispatches replies to the ProtoSenderRob requests by code. Record and opponent replies
    /// rebuild their lists before any window opens, because windows read those lists from this
    /// object.
    /// </summary>
    private void OnRecvNetWork(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ShardQueryRobbedRecordOk:
                ShardQueryRobbedRecordOk refShardQuery = new ShardQueryRobbedRecordOk();
                _protoRecv.UnPack(refShardQuery);
                SetRecordInList(refShardQuery._record);
                Singleton<UIWindowController>.Instance.OpenWindow("RobRecordWin", this);
                break;

            case InCodes.ShardOpponentListOk:
                ShardOpponentListOk opponentListOk = new ShardOpponentListOk();
                _protoRecv.UnPack(opponentListOk);
                SetPlayerList(opponentListOk._opponents);

                // On a first open, listeners are notified only once RobPlayerListWin exists. When
                // changing players, no window opens and listeners are notified at once.
                if (!isChangePlayer)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("RobPlayerListWin", this,
                        (_basewin) =>
                        {
                            if (_basewin != null)
                                NetWorkComplete(playerFragmentList, _protoRecv.InCode);
                        });
                }
                else
                {
                    NetWorkComplete(playerFragmentList, _protoRecv.InCode);
                }

                // The callback is one-shot and is cleared after use, so a later reply cannot call
                // it again.
                if (requestOppoentList != null)
                {
                    requestOppoentList(true);
                    requestOppoentList = null;
                }
                break;

            case InCodes.ShardFreeWarOk:
                ShardFreeWarOk freeWarOk = new ShardFreeWarOk();
                _protoRecv.UnPack(freeWarOk);
                avoidWarTime = freeWarOk._remain_seconds;
                WinMsg.SendMsg(WinMsgType.RobAvoidWarOk);
                break;

            // A failure reports false to a pending opponent-list callback and otherwise does
            // nothing here.
            case InCodes.OpNg:
                if (requestOppoentList != null)
                {
                    requestOppoentList(false);
                    requestOppoentList = null;
                }
                break;
            case InCodes.OpNg2:
                OpNg2 _ng2 = new OpNg2();
                _protoRecv.UnPack(_ng2);
                // The error code is appended to a language key, so each error code needs its own
                // RobMergeError_ entry.
                GameMessage.TipsMessage(GameMessage.GetLang("RobMergeError_" + _ng2._err_code), 200, 1);
                break;
        }
    }

    /// <summary>
    /// Updates selection and inventory first, then opens the award window, notifies listeners and
    /// clears isActionEnd.
    /// </summary>
    private void OnRecvShardComposeOk(ShardComposeOk resp)
    {
        SetCompoesResp(resp);
        GainItemBatch gain = resp._gain;
        AwardReceiveBiz _awardBiz = new AwardReceiveBiz(gain._hero_set, gain._equip_set, gain._item_set, null);
        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", _awardBiz);
        NetWorkComplete(robModel.GetRobFragmentList(), InCodes.ShardComposeOk);
        isActionEnd = false;
    }

    /// <summary>
    /// Fills robResultModel before RobBattleWin opens, so windows opened with this object see the
    /// new result.
    /// </summary>
    private void OnRecvRobQuickNetWork(ShardRobQuickOk resp)
    {
        isRobing = false;
        SetRobResult(resp);
        Singleton<UIWindowController>.Instance.CloseWindow("RobPlayerListWin", true);
        Singleton<UIWindowController>.Instance.OpenWindow("RobBattleWin", this);
        NetWorkComplete(robModel.GetRobFragmentList(), InCodes.ShardRobQuickOk);
    }

    /// <summary>
    /// Builds the record and notifies listeners before RobingWin opens and the player list closes.
    /// </summary>
    private void OnRecvRobRepeatNetWork(ShardRobRepeatOk resp)
    {
        isRobing = false;
        SetRobingRecord(resp);
        NetWorkComplete(robModel.GetRobFragmentList(), InCodes.ShardRobRepeatOk);
        Singleton<UIWindowController>.Instance.OpenWindow("RobingWin", this);
        Singleton<UIWindowController>.Instance.CloseWindow("RobPlayerListWin", true);
    }

    #endregion
}

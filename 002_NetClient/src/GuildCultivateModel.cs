/*
 * Keeps the client's copy of the guild chest level and exp, the gift box id and shard count, the
 * pending gift list and the guild skill levels, all updated from server replies and notifications.
 * Init seeds skill slots 1 to 10 and registers handlers for the daily reset, reconnection and
 * gift-gain notices; Unit removes them. The query, open-one and open-all requests share the
 * isQuering flag, so only one of them is pending at a time. Each reply rewrites the chest and box
 * fields, rebuilds or edits giftDict under fresh instance ids, sets the red point (which raises
 * GuildRedpointUpdateEvent) and calls the stored callback once.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UnityEngine;

/// <summary>
/// 公会培养
/// </summary>
public class GuildCultivateModel : IPersistent
{
    /// <summary>
    /// Filled on first read of guildModel and reused after that.
    /// </summary>
    private GuildModel m_GuildModel;

    // 等级信息
    private GuildChest m_GuildChest;
    // 礼包信息
    private GuildGiftBox m_GiftBox;
    // 礼包列表
    private Dictionary<int, GuildGift> giftDict = new Dictionary<int, GuildGift>();
    // 礼包实例id
    private static int giftInstanceId = 1000;

    /// <summary>
    /// Stored when the query is sent and cleared once it has been called, so each caller is
    /// answered at most once.
    /// </summary>
    private Action<bool> queryChestInfoCallBack;

    // 打开礼包
    private Action<bool> openGiftCallBack;
    // 打开全部礼包
    private Action<bool> openAllGiftCallBack;
    // 当前打开礼包
    private int currentOpenGiftInstanceId;

    // 宝箱红点
    private bool m_GuildChestRedpoint;

    // 是否正在查询
    private bool isQuering;

    // 今日公会技能兑换次数
    private int dayGuildSkillExchange;
    // 当前兑换数量
    private int curExchangeNum;

    // 玩家学习公会技能
    private Action<bool> queryGuildSkillStudyByPlayerCallBack;
    // 公会研究技能
    private Action<bool> queryGuildSkillStudyCallBack;
    // 公会技能勋章兑换
    private Action<bool> guildSkillMedalExchangeCallBack;

    // 当前研究的技能
    private int curGuildStudyID;
    // 当前学习的技能
    private int curLeanStudyID;

    // 公会技能等级
    private Dictionary<int, int> guildSkill = new Dictionary<int, int>();

    // 红点更新事件
    public event Action GuildRedpointUpdateEvent;

    // 公会模块
    public GuildModel guildModel
    {
        // Looks the module up from PersistentMgr only while the cached field is null.
        get { return m_GuildModel ?? (m_GuildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>()); }
    }

    // 等级信息
    public GuildChest guildChest
    {
        // GuildChest is a struct, so callers get a copy, and changing it does not change the
        // model.
        get { return m_GuildChest; }
    }
       
    // 礼包信息
    public GuildGiftBox giftBox
    {
        // Returns a struct copy, so edits by the caller stay local.
        get { return m_GiftBox; }
    }

    /// <summary>
    /// 宝箱红点是否显示
    /// </summary>
    public bool guildChestRedpoint
    {
        get { return m_GuildChestRedpoint; }
        set
        { 
            // The event is raised on every set, even when the value does not change.
            m_GuildChestRedpoint = value;
            if (GuildRedpointUpdateEvent != null)
            {
                GuildRedpointUpdateEvent();
            }
        }
    }

    // 今日公会技能兑换次数
    public int DayGuildSkillExchange
    {
        get { return dayGuildSkillExchange; }
        set { dayGuildSkillExchange = value; }
    }

    public void Init()
    {

        guildSkill.Clear();
        // Seeds keys 1 to 10 at level 0. InitGuildSkill only updates keys that already exist, so
        // these ten ids are the only ones it can fill.
        for (int i = 1; i < 11; i++)
        {
            if (!guildSkill.ContainsKey(i))
            {
                guildSkill.Add(i, 0);
            }
        }

        // The handlers stay registered until Unit removes them with the same delegates.
        NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.ResetNotify, OnResetNotify);
        NetClient.LogicSession.Instance.RegSessionBuiltEvent(OnReconnected);
        NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.GuildGainGiftNotify, OnGuildGainGiftNotify);

    }

    /// <summary>
    /// 释放
    /// </summary>
    public void Unit()
    {
        
        // Resets every skill level to 0 rather than leaving the dictionary empty.
        guildSkill.Clear();
        for (int i = 1; i < 11; i++)
        {
            if (!guildSkill.ContainsKey(i))
            {
                guildSkill.Add(i, 0);
            }
        }

        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.ResetNotify, OnResetNotify);
        NetClient.LogicSession.Instance.UnRegSessionBuiltEvent(OnReconnected);
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.GuildGainGiftNotify, OnGuildGainGiftNotify);
    }
    private void OnResetNotify(ProtoRecv _protoRecv)
    {
        // The daily reset only clears the medal exchange count; chest and gift data stay as they
        // are.
        dayGuildSkillExchange = 0;
    }

    #region Query

    // 当前礼包列表
    public List<int> GetGiftList()
    {
        // Returns a new list, so changing it does not touch giftDict.
        return new List<int>(giftDict.Keys);
    }

    // 获取礼包数据
    public bool TryGetGift(int _id, out GuildGift _bag)
    {
        return giftDict.TryGetValue(_id, out _bag);
    }

    // 请求查询礼包
    public void RequestQueryChestInfo(Action<bool> _callBack)
    {
        // While another chest request is pending, the call is dropped and _callBack is never
        // called.
        if (isQuering)
        {
            return;
        }
        isQuering = true;
        queryChestInfoCallBack = _callBack;

        GuildQueryGifts _protoBody = new GuildQueryGifts();
        ProtoSend _protoSend = new ProtoSend(OutCodes.GuildQueryGifts, MessageType.Request, 0x7A, _protoBody);
        LogicSession.Instance.Send(_protoSend, QueryChestInfoCallBack);
    }

    // 查询礼包返回
    private void QueryChestInfoCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        // The flag is cleared before any callback runs, so a callback can start the next request.
        isQuering = false;
        switch (_callBack.InCode)
        {
            case InCodes.GuildQueryGiftsOk:
                {
                    // 成功
                    GuildQueryGiftsOk _protoBody = new GuildQueryGiftsOk();
                    _callBack.UnPack(_protoBody);

                    // A successful query replaces the whole gift list, and every gift gets a new
                    // instance id.
                    giftDict.Clear();
                    m_GuildChest.level = _protoBody._chest_level;
                    m_GuildChest.exp = (int)_protoBody._chest_exp;
                    m_GiftBox.id = _protoBody._curr_chest_id;
                    m_GiftBox.shard = (int)_protoBody._chest_shard;
                    for (int i = 0; i < _protoBody._gift_set.Count; i++)
                    {
                        ++giftInstanceId;
                        giftDict[giftInstanceId] = new GuildGift(giftInstanceId, _protoBody._gift_set[i]);
                    }

                    // The red point shows whenever at least one gift is left to open.
                    guildChestRedpoint = giftDict.Count > 0;

                    if (queryChestInfoCallBack != null)
                    {
                        queryChestInfoCallBack(true);
                        queryChestInfoCallBack = null;
                    }
                }
                break;
            // A failed reply leaves the chest, box and gift data unchanged.
            case InCodes.OpNg:    // 不在工会等返回失败
                if (queryChestInfoCallBack != null)
                {
                    queryChestInfoCallBack(false);
                    queryChestInfoCallBack = null;
                }
                break;
        }
    }

    #endregion



    /// <summary>
    /// 打开礼包
    /// </summary>
    public void RequestOpenGift(int _instanceId, Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }
        GuildGift _bag;
        // An unknown instance id sends nothing and leaves the callback uncalled.
        if (TryGetGift(_instanceId, out _bag))
        {
            isQuering = true;
            openGiftCallBack = _callBack;
            currentOpenGiftInstanceId = _instanceId;

            GuildOpenGift _protoBody = new GuildOpenGift();
            // The server identifies the gift by its source type and value, not by the client
            // instance id.
            _protoBody._from_type = (ushort)_bag.sourceType;
            _protoBody._from_value = (uint)_bag.sourceValue;
            ProtoSend _protoSend = new ProtoSend(OutCodes.GuildOpenGift, MessageType.Request, 0x7A, _protoBody);
            LogicSession.Instance.Send(_protoSend, OpenGiftCallBack);
        }
    }

    private void OpenGiftCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;
        switch (_callBack.InCode)
        {
            case InCodes.GuildOpenGiftOk:
                {
                    GuildOpenGiftOk _protoBody = new GuildOpenGiftOk();
                    _callBack.UnPack(_protoBody);

                    // Removes the gift by the id saved when the request was sent.
                    giftDict.Remove(currentOpenGiftInstanceId);

                    m_GuildChest.level = _protoBody._chest_level;
                    m_GuildChest.exp = (int)_protoBody._chest_exp;
                    m_GiftBox.id = (int)_protoBody._curr_chest_id;
                    m_GiftBox.shard = (int)_protoBody._chest_shard;

                    for (int i = 0; i < _protoBody._new_gift_from_type_set.Count; i++)
                    {
                        ++giftInstanceId;
                        // Gifts added after opening store the current player id as their source
                        // value and have no player name.
                        giftDict[giftInstanceId] = new GuildGift(giftInstanceId, _protoBody._new_gift_from_type_set[i], Singleton<CharacterMgr>.Instance.PlayerId.Value);
                    }

                    NetClient.GainItemBatch _gainItemBatch = _protoBody._gain_item_batch;
                    // Passes the hero, equipment and item sets of the gain batch to the award
                    // window.
                    AwardReceiveBiz _awardReceiveBiz = new AwardReceiveBiz(_gainItemBatch._hero_set, _gainItemBatch._equip_set, _gainItemBatch._item_set);
                    Singleton<UIWindowController>.Instance.OpenWindow(eUIName.AwardReceiveWin.ToString(), _awardReceiveBiz);

                    uint _fragment = _protoBody._fragment;
                    GameMessage.TipsMessage(GameMessage.GetLang("GuildChestFragmentGet", _fragment), 200f, 1f);

                    guildChestRedpoint = giftDict.Count > 0;
                    
                    if (openGiftCallBack != null)
                    {
                        openGiftCallBack(true);
                        openGiftCallBack = null;
                    }
                }
                break;
            case InCodes.OpNg:    // 不在工会等返回失败
                if (openGiftCallBack != null)
                {
                    openGiftCallBack(false);
                    openGiftCallBack = null;
                }
                break;
            // Error code 2 also drops the gift from the local list. The callback gets false for
            // every OpNg2 code.
            case InCodes.OpNg2:
                {
                    OpNg2 _protoBody = new OpNg2();
                    _callBack.UnPack(_protoBody);
                    switch (_protoBody._err_code)
                    {
                        case 1:
                            CatDebugger.Log("不在公会中！");
                            break;
                        case 2:
                            // Dropping the entry keeps the list from offering the same gift again.
                            giftDict.Remove(currentOpenGiftInstanceId);
                            CatDebugger.Log("找不到礼包来源！");
                            break;
                        default:

                            break;
                    }

                    if (openGiftCallBack != null)
                    {
                        openGiftCallBack(false);
                        openGiftCallBack = null;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 一键打开礼包
    /// </summary>
    public void RequestOpenAllGift(Action<bool> _callBack)
    {
        // This uses the same flag as the single open and the query, so it is ignored while either
        // of those is pending.
        if (isQuering)
        {
            return;
        }
        isQuering = true;
        openAllGiftCallBack = _callBack;

        GuildOpenGiftsOneKey _protoBody = new GuildOpenGiftsOneKey();
        ProtoSend _protoSend = new ProtoSend(OutCodes.GuildOpenGiftsOneKey, MessageType.Request, 0x7A, _protoBody);
        LogicSession.Instance.Send(_protoSend, OpenAllGiftCallBack);
    }

    private void OpenAllGiftCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;
        switch (_callBack.InCode)
        {
            case InCodes.GuildOpenGiftsOneKeyOk:
                {
                    GuildOpenGiftsOneKeyOk _protoBody = new GuildOpenGiftsOneKeyOk();
                    _callBack.UnPack(_protoBody);

                    m_GuildChest.level = _protoBody._chest_level;
                    m_GuildChest.exp = (int)_protoBody._chest_exp;
                    m_GiftBox.id = (int)_protoBody._curr_chest_id;
                    m_GiftBox.shard = (int)_protoBody._chest_shard;

                    GuildChestOpenResultBiz _resultBiz = new GuildChestOpenResultBiz(_protoBody._gain_rewards);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildChestOpenResultWin", _resultBiz);

                    // The list is cleared only after the result window opens, then filled with the
                    // gifts the server reports as newly gained.
                    giftDict.Clear();
                    for (int i = 0; i < _protoBody._new_gift_from_type_set.Count; i++)
                    {
                        ++giftInstanceId;
                        giftDict[giftInstanceId] = new GuildGift(giftInstanceId, _protoBody._new_gift_from_type_set[i], Singleton<CharacterMgr>.Instance.PlayerId.Value);
                    }

                    guildChestRedpoint = giftDict.Count > 0;

                    if (openAllGiftCallBack != null)
                    {
                        openAllGiftCallBack(true);
                        openAllGiftCallBack = null;
                    }
                }
                break;
            case InCodes.OpNg:    // 不在工会等返回失败
                if (openAllGiftCallBack != null)
                {
                    openAllGiftCallBack(false);
                    openAllGiftCallBack = null;
                }
                break;
        }
    }

    /// <summary>
    /// 获取公会礼包通知
    /// </summary>
    private void OnGuildGainGiftNotify(ProtoRecv _callBack)
    {
        GuildGainGiftNotify _protoBody = new GuildGainGiftNotify();
        _callBack.UnPack(_protoBody);

        // Only type 1 turns the red point on. Other types change nothing, and nothing here turns
        // the red point off.
        byte _tag = _protoBody._type;

        switch (_tag)
        {
            case 1:
                {
                    guildChestRedpoint = true;
                }
                break;
        }
    }

    private void OnReconnected()
    {
        // Clears the flag first so that RequestQueryChestInfo is not dropped after reconnecting.
        // The null callback means no caller is told.
        isQuering = false;
        RequestQueryChestInfo(null);
    }

    #region GuildSkill

    /// <summary>
    /// 公会技能变化后重新计算战力
    /// </summary>
    public void GuildSkillChange()
    {
        // Hero properties are recalculated first, so the combat power set next includes the new
        // skill levels.
        HeroModule.BizHero.CalculateAllProperties();
        Singleton<CharacterMgr>.Instance.ChangeCombatPower(HeroModule.BizHero.GetTopSixHeroTotalCombatPower());
        int _deviation = Singleton<CharacterMgr>.Instance.GetCombatPowerDeviationValue();
        if (_deviation != 0)
        {
            // The notice runs from the current power minus the deviation to the current power. For
            // example, a power of 5000 and a deviation of 200 show a change from 4800 to 5000.
            GameMessage.CombatPowerChangeNotify(Singleton<CharacterMgr>.Instance.CombatPower.Value - _deviation, Singleton<CharacterMgr>.Instance.CombatPower.Value, false);
        }
    }

    // 初始化公会技能等级
    public void InitGuildSkill(List<GuildSkillInfo> _skillInfo)
    {
        for (int i = 0; i < _skillInfo.Count; i++)
        {
            // Ids outside the seeded 1 to 10 range are skipped.
            if (guildSkill.ContainsKey(_skillInfo[i]._id))
            {
                guildSkill[_skillInfo[i]._id] = _skillInfo[i]._level;
            }
        }
    }

    // 公会技能等级
    public Dictionary<int, int> GetSkillInfo()
    {
        // Returns the internal dictionary itself, so changes made by the caller change the model.
        return guildSkill;
    }

    /// <summary>
    /// 公会技能勋章兑换
    /// </summary>
    public void GuildSkillMedalExchange(int _num, Action<bool> _callBack)
    {
        // The amount is kept until the reply arrives, because the success reply is unpacked but
        // its fields are not read.
        curExchangeNum = _num;
        guildSkillMedalExchangeCallBack = _callBack;
        ProtoSender.Send_GuildSkillMedalExchange(_num, QueryGuildSkillMedalExchangeCallBack);
    }

    private void QueryGuildSkillMedalExchangeCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg2:
                CatDebugger.Log("兑换失败");
                break;
            case InCodes.OpNg:
                CatDebugger.Log("兑换失败");
                break;
            case InCodes.GuildSkillMedalExchangeOk:
                {
                    GuildSkillMedalExchangeOk _protoBody = new GuildSkillMedalExchangeOk();
                    _protoRecv.UnPack(_protoBody);
                    // For example, a count of 3 with an exchange of 2 becomes 5, and it returns to
                    // 0 on the next reset notice.
                    dayGuildSkillExchange += curExchangeNum;
                    if (guildSkillMedalExchangeCallBack != null)
                    {
                        guildSkillMedalExchangeCallBack(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 玩家学习公会技能
    /// </summary>
    public void QueryGuildSkillStudyByPlayer(int _skillID, Action<bool> _callBack)
    {
        curLeanStudyID = _skillID;
        queryGuildSkillStudyByPlayerCallBack = _callBack;
        ProtoSender.Send_GuildSkillStudyByPlayer(_skillID, QueryGuildSkillStudyByPlayerCallBack);
    }

    private void QueryGuildSkillStudyByPlayerCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg2:
                CatDebugger.Log("工会技能学习失败");
                break;
            case InCodes.OpNg:
                CatDebugger.Log("工会技能学习失败");
                break;
            case InCodes.GuildSkillStudyByPlayerOk:
                {
                    GuildSkillStudyByPlayerOk _protoBody = new GuildSkillStudyByPlayerOk();
                    _protoRecv.UnPack(_protoBody);
                    // Writes the level returned by the server under the skill id saved at request
                    // time, then recalculates combat power.
                    guildSkill[curLeanStudyID] = _protoBody._level;
                    GuildSkillChange();
                    if (queryGuildSkillStudyByPlayerCallBack != null)
                    {
                        queryGuildSkillStudyByPlayerCallBack(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 公会研究技能
    /// </summary>
    public void QueryGuildSkillStudy(int _skillID, Action<bool> _callBack)
    {
        curGuildStudyID = _skillID;
        queryGuildSkillStudyCallBack = _callBack;
        ProtoSender.Send_GuildSkillStudyByGuild(_skillID, QueryGuildSkillStudyCallBack);
    }

    private void QueryGuildSkillStudyCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg2:
                CatDebugger.Log("工会技能研究失败");
                break;
            case InCodes.OpNg:
                CatDebugger.Log("工会技能研究失败");
                break;
            case InCodes.GuildSkillStudyByGuildOk:
                {
                    GuildSkillStudyByGuildOk _protoBody = new GuildSkillStudyByGuildOk();
                    _protoRecv.UnPack(_protoBody);
                    // A guild-side study updates the guild base data in GuildModel, not this
                    // model's guildSkill, and does not recalculate power.
                    guildModel.GetGuildBaseData().skillInfo[curGuildStudyID] = _protoBody._level;
                    if (queryGuildSkillStudyCallBack != null)
                    {
                        queryGuildSkillStudyCallBack(true);
                    }
                }
                break;
        }
    }

    #endregion
}

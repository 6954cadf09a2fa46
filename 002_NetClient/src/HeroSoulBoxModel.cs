/*
 * Keeps one chest offer and its last draw in step with the server through three RSA requests sent
 * over LogicSession: query, draw and double. The query reply stores the box id, the prices, the
 * VIP requirement, the shown heroes and the refresh time, and the draw and double requests both
 * send that stored box id, so a query has to succeed first. A draw rebuilds the result list with
 * one entry per chest, and each double reply marks one entry of that list. Every reward that
 * reaches the bag is passed to ItemManager. Only one pending callback is kept per request kind.
 */
using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 英灵宝箱
/// The chest of hero souls (prices, VIP level, cooldown and the heroes it shows, from
/// DrawHeroSoulQuery), the chests of the last draw and the doubling of one chest at a time.
/// </summary>
public class HeroSoulBoxModel : IPersistent
{
    /// <summary>
    /// One chest of a draw: what it held, and whether a double reward was bought for it.
    /// </summary>
    public class HeroSoulBoxResult
    {
        public int index;
        public int itemId;
        public int count;
        public bool isDouble;
    }

    /// <summary>
    /// Set only by a successful query reply; the draw and double requests send whatever value it
    /// holds.
    /// </summary>
    private uint boxId;
    /// <summary>
    /// Built in draw order, so each entry's index equals its position in this list.
    /// </summary>
    private List<HeroSoulBoxResult> results = new List<HeroSoulBoxResult>();

    /// <summary>
    /// Each reply handler copies its callback, clears the field and then calls the copy, so a
    /// callback runs at most once per reply; a second request of the same kind sent before the
    /// reply replaces the earlier callback.
    /// </summary>
    private Action<bool> querySoulBoxCallBack;
    private Action<bool> soulBoxLuckDrawCallBack;
    private Action<bool, int> doubleAwardCallBack;

    public int heroSoulBoxVipUnlock { get; private set; }
    public int heroSoulBoxTruePrice { get; private set; }
    public int heroSoulBoxFakePrice { get; private set; }
    /// <summary>
    /// The price of the 1st, 2nd ... double reward of a draw.
    /// </summary>
    public List<int> heroSoulBoxDoublePrice { get; private set; }
    /// <summary>
    /// The hero cards (item ids) the chest shows.
    /// </summary>
    public List<int> heroSoulBoxShowHero { get; private set; }
    /// <summary>
    /// When the chest offer changes next.
    /// </summary>
    public DateTime refreshDateTime { get; private set; }

    /// <summary>
    /// The lists are created here so that the getters never return null before the first query;
    /// MinValue makes the refresh time count as already passed.
    /// </summary>
    public HeroSoulBoxModel()
    {
        heroSoulBoxDoublePrice = new List<int>();
        heroSoulBoxShowHero = new List<int>();
        refreshDateTime = DateTime.MinValue;
    }

    /// <summary>
    /// Clears only the draw results; the stored offer data is kept.
    /// </summary>
    public void Init()
    {
        results.Clear();
    }

    /// <summary>
    /// Also drops the pending callbacks, so replies that arrive later still update the model but
    /// notify no one.
    /// </summary>
    public void Unit()
    {
        results.Clear();
        querySoulBoxCallBack = null;
        soulBoxLuckDrawCallBack = null;
        doubleAwardCallBack = null;
    }

    #region 查询
    public void RequestQuerySoulBox(Action<bool> _callBack)
    {
        querySoulBoxCallBack = _callBack;
        ProtoSend _ps = new ProtoSend(OutCodes.DrawHeroSoulQuery, MessageType.Request, EncType.RSA, new DrawHeroSoulQuery());
        LogicSession.Instance.Send(_ps, OnRecv_QuerySoulBox);
    }

    private void OnRecv_QuerySoulBox(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool _ok = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.DrawHeroSoulQueryOk:
                DrawHeroSoulQueryOk _queryOk = new DrawHeroSoulQueryOk();
                _protoRecv.UnPack(_queryOk);
                boxId = _queryOk._box_id;
                heroSoulBoxFakePrice = (int)_queryOk._fake_price;
                heroSoulBoxTruePrice = (int)_queryOk._true_price;
                heroSoulBoxVipUnlock = _queryOk._vip_require;
                // Clearing before the refill makes a repeated query replace the list instead of
                // appending to it.
                heroSoulBoxDoublePrice.Clear();
                for (int i = 0; i < _queryOk._double_price.Count; i++)
                {
                    heroSoulBoxDoublePrice.Add((int)_queryOk._double_price[i]);
                }
                heroSoulBoxShowHero.Clear();
                for (int i = 0; i < _queryOk._soul_list.Count; i++)
                {
                    heroSoulBoxShowHero.Add(_queryOk._soul_list[i]._item_id);
                }
                // _cd counts the seconds left until the offer changes.
                refreshDateTime = TimeUtil.GetCurrentTimeByClient().AddSeconds(_queryOk._cd);
                _ok = true;
                break;
            default:
                CatDebugger.Log(string.Format("英灵宝箱查询失败 : {0}", _protoRecv.InCode));
                break;
        }
        // The field is cleared before the callback runs, so a callback that sends a new query
        // keeps its own new callback.
        Action<bool> _callBack = querySoulBoxCallBack;
        querySoulBoxCallBack = null;
        if (_callBack != null)
        {
            _callBack(_ok);
        }
    }
    #endregion

    #region 抽取
    public void RequestSoulBoxLuckDraw(Action<bool> _callBack)
    {
        soulBoxLuckDrawCallBack = _callBack;
        DrawHeroSoulBox _body = new DrawHeroSoulBox();
        // Uses the box id from the last successful query.
        _body._box_id = boxId;
        ProtoSend _ps = new ProtoSend(OutCodes.DrawHeroSoulBox, MessageType.Request, EncType.RSA, _body);
        LogicSession.Instance.Send(_ps, OnRecv_SoulBoxLuckDraw);
    }

    /// <summary>
    /// Each original reward is one chest; the final rewards are what reached the bag.
    /// </summary>
    private void OnRecv_SoulBoxLuckDraw(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool _ok = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.DrawHeroSoulBoxOk:
                DrawHeroSoulBoxOk _drawOk = new DrawHeroSoulBoxOk();
                _protoRecv.UnPack(_drawOk);
                // Cleared only on success; a failed draw leaves the previous chests in place.
                results.Clear();
                for (int i = 0; i < _drawOk._original_rewards.Count; i++)
                {
                    HeroSoulBoxResult _result = new HeroSoulBoxResult();
                    _result.index = i;
                    _result.itemId = _drawOk._original_rewards[i]._item_id;
                    _result.count = (int)_drawOk._original_rewards[i]._quantity;
                    // Every chest starts undoubled; OnRecv_DoubleAward flips this flag.
                    _result.isDouble = false;
                    results.Add(_result);
                }
                // The bag gets the final rewards, while results keep the original per-chest
                // rewards.
                Singleton<ItemManager>.Instance.AddHeroList(_drawOk._final_rewards._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(_drawOk._final_rewards._equip_set);
                _ok = true;
                break;
            default:
                CatDebugger.Log(string.Format("英灵宝箱抽取失败 : {0}", _protoRecv.InCode));
                break;
        }
        Action<bool> _callBack = soulBoxLuckDrawCallBack;
        soulBoxLuckDrawCallBack = null;
        if (_callBack != null)
        {
            _callBack(_ok);
        }
    }

    /// <summary>
    /// Buys the _times-th double reward of this draw; the server picks the chest, and the callback
    /// gets its index (-1 on failure).
    /// </summary>
    public void RequestDoubleAward(int _times, Action<bool, int> _callBack)
    {
        doubleAwardCallBack = _callBack;
        DrawHeroSoulBoxDouble _body = new DrawHeroSoulBoxDouble();
        _body._box_id = boxId;
        // Only values from 0 to 255 are sent unchanged; for example, 256 is sent as 0.
        _body._double_idx = (byte)_times;
        ProtoSend _ps = new ProtoSend(OutCodes.DrawHeroSoulBoxDouble, MessageType.Request, EncType.RSA, _body);
        LogicSession.Instance.Send(_ps, OnRecv_DoubleAward);
    }

    private void OnRecv_DoubleAward(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool _ok = false;
        // Stays -1 when no chest matches, even when the reply succeeded.
        int _index = -1;
        switch (_protoRecv.InCode)
        {
            case InCodes.DrawHeroSoulBoxDoubleOk:
                DrawHeroSoulBoxDoubleOk _doubleOk = new DrawHeroSoulBoxDoubleOk();
                _protoRecv.UnPack(_doubleOk);
                // The doubled chest is the first not yet doubled one holding the original reward.
                for (int i = 0; i < results.Count; i++)
                {
                    // The match needs the same item and count. With chests [A×10, B×5, A×10], the
                    // first A×10 reply marks index 0 and the second marks index 2; a third finds
                    // every match already doubled and reports -1 with _ok true.
                    if (!results[i].isDouble && results[i].itemId == _doubleOk._original_rewards._item_id && results[i].count == (int)_doubleOk._original_rewards._quantity)
                    {
                        results[i].isDouble = true;
                        _index = i;
                        break;
                    }
                }
                Singleton<ItemManager>.Instance.AddHeroList(_doubleOk._final_rewards._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(_doubleOk._final_rewards._equip_set);
                _ok = true;
                break;
            default:
                CatDebugger.Log(string.Format("英灵宝箱双倍失败 : {0}", _protoRecv.InCode));
                break;
        }
        Action<bool, int> _callBack = doubleAwardCallBack;
        doubleAwardCallBack = null;
        if (_callBack != null)
        {
            _callBack(_ok, _index);
        }
    }
    #endregion

    #region 结果
    /// <summary>
    /// The list is new but its entries are the same objects, so later isDouble changes show through
    /// the copy.
    /// </summary>
    public List<HeroSoulBoxResult> QueryHeroSoulBoxResults()
    {
        return new List<HeroSoulBoxResult>(results);
    }

    /// <summary>
    /// A negative index or one past the end gives false with a null result.
    /// </summary>
    public bool TryGetHeroSoulBoxResult(int _index, out HeroSoulBoxResult _result)
    {
        if (_index >= 0 && _index < results.Count)
        {
            _result = results[_index];
            return true;
        }
        _result = null;
        return false;
    }

    /// <summary>
    /// The box id and prices are kept, and a double reply that arrives after this finds no chest
    /// and reports -1.
    /// </summary>
    public void ClearHeroSoulLuckDrawResults()
    {
        results.Clear();
    }
    #endregion
}

using System;
using System.Collections.Generic;
using NetClient;
using Debugger=CatDebugger;

using LitJson;

using UnityEngine;
using UnityEngine.UI;
using UniRx;

public partial class HeroModule
{
    private partial class DataHero
    {
        /// <summary>
        /// Every request casts this to ushort, so the id must fit in 0 to 65535 to reach the server
        /// unchanged.
        /// </summary>
        public int hero_id;

        //用于保存未保存的属性数据
        //需要在保存时将数据刷新为DataHero中的SkillTrainData
        public SkillTrainData skillTrainData;

        #region Property Method

        /// <summary>
        /// Adds one rune-rank contribution to its own bucket and to the total. Repeated calls
        /// accumulate: two calls of +10 for the same type leave runeRankProperties and _properties
        /// each 20 higher.
        /// </summary>
        void CalculateRuneRankProperties(ActorPropertyType _type, float _value)
        {
            // A missing key is first inserted at 0 so the += below works; indexing a missing key
            // on a Dictionary would throw KeyNotFoundException.
            if (!runeRankProperties.ContainsKey(_type))
                runeRankProperties.Add(_type, 0f);
            runeRankProperties[_type] += _value;
            if (!_properties.ContainsKey(_type))
                _properties.Add(_type, 0f);
            _properties[_type] += _value;
            // Passes the same delta on to the UGC accumulation. Of these helpers, only the
            // rune-rank and break helpers do this.
            CalculateUGCProperties(_type, _value);
        }
        /// <summary>
        /// Training gains go into three places: trainProperties, basicProperties and _properties. A
        /// trained stat therefore also counts as a basic stat.
        /// </summary>
        void CalculateTrainProperties(ActorPropertyType _type, float _value)
        {
            if (!trainProperties.ContainsKey(_type))
                trainProperties.Add(_type, 0f);
            trainProperties[_type] += _value;
            if (!basicProperties.ContainsKey(_type))
                basicProperties.Add(_type, 0f);
            basicProperties[_type] += _value;
            if (!_properties.ContainsKey(_type))
                _properties.Add(_type, 0f);
            _properties[_type] += _value;
        }
        /// <summary>
        /// Building bonuses go into building_properties and the total.
        /// </summary>
        void CalculateBuildingProperties(ActorPropertyType _type, float _value)
        {
            if (!building_properties.ContainsKey(_type))
                building_properties.Add(_type, 0f);
            building_properties[_type] += _value;
            if (!_properties.ContainsKey(_type))
                _properties.Add(_type, 0f);
            _properties[_type] += _value;
        }
		/// <summary>
		/// UGC card team bonuses go into ugcCardTeamProperties and the total.
		/// </summary>
		void CalculateUGCCardProperties(ActorPropertyType _type, float _value)
		{
			if (!ugcCardTeamProperties.ContainsKey(_type))
				ugcCardTeamProperties.Add(_type, 0f);
			ugcCardTeamProperties[_type] += _value;
			if (!_properties.ContainsKey(_type))
				_properties.Add(_type, 0f);
			_properties[_type] += _value;
		}
		/// <summary>
		/// Break bonuses go into breakProperties and the total, then into the UGC accumulation as
		/// well, like rune rank.
		/// </summary>
		void CalculateBreakProperties(ActorPropertyType _type, float _value)
		{
			if (!breakProperties.ContainsKey(_type))
				breakProperties.Add(_type, 0f);
			breakProperties[_type] += _value;
			if (!_properties.ContainsKey(_type))
				_properties.Add(_type, 0f);
			_properties[_type] += _value;
            CalculateUGCProperties(_type, _value);
        }
		/// <summary>
		/// Talent bonuses go into talentProperties and the total.
		/// </summary>
		void CalculateTalentProperties(ActorPropertyType _type, float _value)
		{
			if (!talentProperties.ContainsKey(_type))
				talentProperties.Add(_type, 0f);
            talentProperties[_type] += _value;
			if (!_properties.ContainsKey(_type))
				_properties.Add(_type, 0f);
			_properties[_type] += _value;
		}
		/// <summary>
		/// Fixed equipment stats go into _equip_properties and the total.
		/// </summary>
		void CalculateEquipProperties(ActorPropertyType _type, float _value)
		{
			if (!_equip_properties.ContainsKey(_type))
				_equip_properties.Add(_type, 0f);
			_equip_properties[_type] += _value;
			if (!_properties.ContainsKey(_type))
				_properties.Add(_type, 0f);
			_properties[_type] += _value;
		}
        /// <summary>
        /// Random equipment stats use the same _equip_properties bucket as fixed ones, so the two
        /// cannot be told apart once they are added.
        /// </summary>
        void CalculateEquipRandomProperties(ActorPropertyType _type, float _value)
        {
            if (!_equip_properties.ContainsKey(_type))
                _equip_properties.Add(_type, 0f);
            _equip_properties[_type] += _value;
            if (!_properties.ContainsKey(_type))
                _properties.Add(_type, 0f);
            _properties[_type] += _value;
        }
        /// <summary>
        /// Affinity bonuses go into affinityProperties and the total.
        /// </summary>
        void CalculateAffinityProperties(ActorPropertyType _type, float _value)
        {
            if (!affinityProperties.ContainsKey(_type))
                affinityProperties.Add(_type, 0f);
            affinityProperties[_type] += _value;
            if (!_properties.ContainsKey(_type))
                _properties.Add(_type, 0f);
            _properties[_type] += _value;
        }

        /// <summary>
        /// When _isAddToProperties is false, the value is only recorded in starSoulProperties and
        /// the _properties total is left as it was.
        /// </summary>
        void CalculateStarSoulProperties(ActorPropertyType _type, float _value, bool _isAddToProperties = true)
        {
            if (!starSoulProperties.ContainsKey(_type))
                starSoulProperties.Add(_type, 0f);
            starSoulProperties[_type] += _value;
            if (_isAddToProperties)
            {
                if (!_properties.ContainsKey(_type))
                    _properties.Add(_type, 0f);
                _properties[_type] += _value;
            }
        }

        /// <summary>
        /// Hero array bonuses go into heroArrayProperties and the total.
        /// </summary>
        void AddHeroArrayProperties(ActorPropertyType _type, float _value)
        {
            if (!heroArrayProperties.ContainsKey(_type))
                heroArrayProperties.Add(_type, 0f);
            heroArrayProperties[_type] += _value;
            if (!_properties.ContainsKey(_type))
                _properties.Add(_type, 0f);
            _properties[_type] += _value;
        }
        /// <summary>
        /// Array link bonuses go into their own bucket, separate from plain array bonuses, and also
        /// into the total.
        /// </summary>
        void AddHeroArrayLinkProperties(ActorPropertyType _type, float _value)
        {
            if (!heroArrayLinkProperties.ContainsKey(_type))
                heroArrayLinkProperties.Add(_type, 0f);
            heroArrayLinkProperties[_type] += _value;
            if (!_properties.ContainsKey(_type))
                _properties.Add(_type, 0f);
            _properties[_type] += _value;
        }
        #endregion

        #region Hero Properties
        /// <summary>
        /// Only sends the request. Phase and star change locally only when OnRecv_HeroAddStar gets
        /// OpOk.
        /// </summary>
        public void HeroUpgradeStarLevel()
        {
            ProtoSender.Send_HeroAddStar((ushort)hero_id, OnRecv_HeroAddStar);
        }
        void OnRecv_HeroAddStar(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case InCodes.OpOk:
                    //进阶改变
                    int newPhaseLevel = Phase.Value + 1 <= RefStarLevel.GetHeroMaxPhaseLevel(_starLevel.Value) ? Phase.Value + 1 : 0;
                    int newStarLevel = newPhaseLevel != 0 ? _starLevel.Value : _starLevel.Value + 1;
					_phase.Value = newPhaseLevel;
                    //进阶改变不需要重算亲密度
                    bool needRepairAffinity = false;
					// The star changes only when the phase wrapped, so only a real star-up
					// triggers the affinity work below.
					if (_starLevel.Value != newStarLevel)
                    {
                        needRepairAffinity = true;
                    }
					_starLevel.Value = newStarLevel;

                    // Runs after both phase and star are written, so the recompute sees the new
                    // values together.
                    CalculateProperties();

                    // Affinity for the heroes in this hero's affinity list depends on its star, so
                    // each of them is recomputed as well. Nothing happens if there is no affinity
                    // entry.
                    if (needRepairAffinity)
                    {
                        ReftoAffinity _rune_property = ReftoAffinity.GetRefData(hero_id);
                        if (_rune_property != null)
                        {
                            for (int i = 0; i < _rune_property.heroList.Count; i++)
                            {
                                BizHero.CalculateProperties(_rune_property.heroList[i], false);
                            }
                        }
                    }
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroInfo);
                    MsgSender.SendMsg(SendType.HeroStarUpSuccess);
                    break;
                case InCodes.OpNg:
                    Debugger.Log("英雄升星失败");
                    break;
            }
        }

        /// <summary>
        /// 英雄等级提升
        /// </summary>
        /// <param name="_item_id"></param>
        /// <param name="_count"></param>
        public void HeroUpgradeLevel(int _item_id, int _count)
        {
            // The baseline level is captured only when no exp-book reply is outstanding. Books
            // used quickly one after another therefore share the level from before the first one.
            if (__record_item_id.Count == 0)
            {
                oldLevel = _level.Value;
            }
            // One entry is queued per request, and each reply, success or failure, removes the
            // front entry. The queue length is the number of replies still pending.
            __record_item_id.Add(_item_id);
            // The flag is cleared at the end of OnRecv_HeroUpgrade, after the switch, so it goes
            // back to false for any reply code.
            HeroAttributeWin.isInquiringExpBook = true;
            ProtoSender.Send_HeroUpgrade((ushort)hero_id, (ushort)_item_id, (ushort)_count,OnRecv_HeroUpgrade);
        }

        void OnRecv_HeroUpgrade(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case InCodes.HeroUpgradeOk:

                    HeroUpgradeOk _okResponse = new HeroUpgradeOk();
                    _protoRecv.UnPack(_okResponse);
                    bool levelChanged = false;
                    // The comparison is made before _level is overwritten. Otherwise the change
                    // could not be detected.
                    if (_level.Value != _okResponse._level)
                    {
                        levelChanged = true;
                    }
                    _level.Value = _okResponse._level;
                    _exp.Value = (int)_okResponse._exp;

                    // This removes the oldest pending entry. Passing the value of the first
                    // element makes List.Remove drop that same first occurrence.
                    __record_item_id.Remove(__record_item_id[0]);
                    if (levelChanged)
                    {
                        // Properties are recomputed only when the level changed. A reply that only
                        // adds exp skips the recompute.
                        CalculateProperties();
                    }
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroInfo);
                    // The summary message goes out once, when the last pending reply arrives.
                    // Example: at level 10, three books sent, final level 12 gives
                    // HeroExpChange(true, 2). A final level of 10 gives HeroExpChange(false).
                    if (__record_item_id.Count == 0)
                    {
                        if (oldLevel != _level.Value)
                        {
                            MsgSender.SendMsg(SendType.HeroExpChange, true, _level.Value - oldLevel);
                        }
                        else
                        {
                            MsgSender.SendMsg(SendType.HeroExpChange, false);
                        }

                        // Resets the baseline so the next batch of books is measured from the
                        // current level.
                        oldLevel = _level.Value;
                    }
                    Debugger.Log(string.Format("为英雄" + hero_id + "使用经验书成功 => 等级 : {0}, 当前经验 : {1}, 使用了 {2} 本经验书", _okResponse._level, _okResponse._exp, _okResponse._cost_quantity));
                    break;
                case InCodes.OpNg:
                    Debugger.Log("英雄升级失败");

                    // A failed reply still removes its queue entry, so later replies still line up
                    // with the requests and the summary can still fire.
                    __record_item_id.Remove(__record_item_id[0]);
                    break;
            }
            HeroAttributeWin.isInquiringExpBook = false;
        }
        #endregion

        #region Rune
        /// <summary>
		/// 英雄镶嵌符文 - 单槽
        /// <para>将 _rune_id 对应的符文镶嵌在英雄位置 _slot_idx 的 Slot 上 </para>
        /// </summary>
        public void HeroRuneInlay(int _rune_id, int _slot_idx)
        {
            // The slot is stored because the reply does not carry it. The handler uses whatever
            // slot is stored when the reply arrives.
            _selected_slot_idx = _slot_idx;
            Debugger.Log(string.Format("准备为ID为 {0} 的英雄镶嵌 ： {1}槽 , ID为 {2} 的符文", hero_id, _slot_idx, _rune_id));
            ProtoSender.Send_HeroAddRune((ushort)hero_id, (ushort)_rune_id, (byte)_slot_idx,
                OnRecv_HeroAddRune);
        }

        void OnRecv_HeroAddRune(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case InCodes.OpOk:
                    // The new rune id comes from the configuration for the hero's current rank and
                    // the stored slot, not from the reply.
                    RefRankInfo _remote_config = RefRankInfo.GetRefData(hero_id, _rankLevel.Value);
                    int _new_rune_id = _remote_config.GetRuneID(_selected_slot_idx);
                    _runeIds[_selected_slot_idx] = _new_rune_id;
                    WinMsg.SendMsg(WinMsgType.SingleRuneInlay);
                    // The rune change is followed by CalculateProperties(false), the same call
                    // used by the other rune handlers.
                    CalculateProperties(false);
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroRune);
                    break;
                case InCodes.OpNg:
                    Debugger.Log("英雄槽位添加符文失败");
                    break;
            }
        }
        /// <summary>
        /// 英雄一键镶嵌符文
        /// <para>将此英雄所能镶嵌到的槽位全部自动插入满足条件的符文，当 DataHero.runes 发生了变化时，通过 _callBack 回调，传入 true</para>
        /// </summary>
        public void HeroOneKeyInlay(System.Action<bool> _callBack)
        {
            // The callback stays stored after use and is replaced by the next call.
            heroOneKeyInlayCallBack = _callBack;
            ProtoSender.Send_HeroOnekeyInlay((ushort)hero_id,
                OnRecv_HeroOnekeyInlay);
        }

        void OnRecv_HeroOnekeyInlay(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case InCodes.HeroAddRuneOnekeyOk:
                    HeroAddRuneOnekeyOk _response = new HeroAddRuneOnekeyOk();
                    _protoRecv.UnPack(_response);
                    Debugger.Log(string.Format("_rank : {0}, _runes : {1}", _response._rank, _response._runes));
                    // Counts how many slots actually changed. The callback fires only if this is
                    // above zero.
                    int _index = 0;
                    if (_response._runes.Length != 0)
                    {
                        // Entry i of the comma-separated list fills slot i. Example: "101,,103"
                        // sets slot 0 to 101, leaves slot 1 alone because its entry is empty, and
                        // sets slot 2 to 103. The list must have no more entries than _runeIds has
                        // slots.
                        string[] _rune_ids_array = _response._runes.Split(',');
                        for (int i = 0; i < _rune_ids_array.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(_rune_ids_array[i]))
                            {
                                // int.Parse throws on any entry that is not a plain integer, and
                                // that stops the rest of this handler.
                                int _rune_id = int.Parse(_rune_ids_array[i]);
                                if (_runeIds[i] != _rune_id)
                                {
                                    _runeIds[i] = _rune_id;
                                    _index += 1;
                                }
                            }
                        }

                    }

                    // The callback is only ever called with true here. It is not called when
                    // nothing changed or when the reply is OpNg.
                    if (heroOneKeyInlayCallBack != null && _index > 0)
                    {
                        heroOneKeyInlayCallBack(true);
                    }
                    // Recompute, red point and window message run whenever the reply succeeds,
                    // even if no slot changed.
                    CalculateProperties(false);
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroRune);
                    WinMsg.SendMsg(WinMsgType.RuneInlayOnekey);
                    break;
                case InCodes.OpNg:
                    Debugger.Log("英雄一键镶嵌失败");
                    break;
            }
        }

        public void RuneCompose(int _rune_id, System.Action<bool> callback) {
            // The id and callback are kept for the reply handler. A second compose before the
            // reply overwrites both.
            __compose_rune_id = _rune_id;
            __isComposeSuccess =callback;
            ProtoSender.Send_HeroRuneCompose((ushort)_rune_id, OnRecv_HeroRuneCompose);
        }

        void OnRecv_HeroRuneCompose(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpOk:
                    RefUniformItem _ru = RefUniformItem.GetRefdata(__compose_rune_id);
                    // Builds the rune name with a colour prefix taken from its quality and a
                    // closing </color> tag, then shows it in the localized tip.
                    string _rune_name = string.Format("{0}{1}</color>", Constant.ColorString[_ru.Quality], GameMessage.GetLang(_ru.Name));
                    GameMessage.TipsMessage(string.Format(GameMessage.GetLang("$CombineCompleteTip"), _rune_name), 200f);
                    if (__isComposeSuccess != null) {
                        __isComposeSuccess(true);
                        // The callback is cleared after one use. On OpNg it is neither called nor
                        // cleared.
                        __isComposeSuccess = null;
                    }
                    break;
                case NetClient.InCodes.OpNg:
                    Debugger.Log("英雄符文合成失败!");
                    break;
            }
        }

        #endregion

        #region 一键激活
        public void HeroActive()
        {
            // Activation is requested with the shard item id that maps to this hero, not with the
            // hero id.
            int _item_id = RefCardShard.GetItemIdFromHeroId(hero_id);
            ProtoSender.Send_HeroCompose((ushort)_item_id, OnRecv_HeroActive);
        }
        void OnRecv_HeroActive(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.GainItemBatch:
                    GainItemBatch _go_response = new GainItemBatch();
                    _protoRecv.UnPack(_go_response);
                    var _hero_infos = _go_response._hero_set;
                    // Only the first hero entry of the batch is used. It must match this hero, or
                    // the handler logs a warning and returns before changing anything.
                    if (_hero_infos.Count > 0)
                    {
                        HeroInfo1 _hero_info = _hero_infos[0];
                        if (_hero_info._hero_id != hero_id)
                        {
                            Debugger.LogWarning(string.Format("激活英雄{0}和下发英雄{1}不符合.", hero_id, _hero_info._hero_id));
                            return;
                        }
                        _actived.Value = true;
                        //重算激活英雄的个属性
                        if (Singleton<StageMgr>.Instance.Stage is MainStage)
                        {
                            MainStage _stage = Singleton<StageMgr>.Instance.Stage as MainStage;
                            _stage.HeroRedPoint.NewHeroActive(hero_id);
                        }
                        _exp.Value = (int)_hero_info._exp;
                        _level.Value = _hero_info._level;
                        // The server star value is divided by 10 using integer division, so 30 and
                        // 35 both give star level 3.
                        _starLevel.Value = _hero_info._star / 10;
                        ReftoAffinity _rune_property = ReftoAffinity.GetRefData(_hero_info._hero_id);
                        // This hero is recomputed first, then every hero in its affinity list,
                        // because activating it changes their affinity bonuses.
                        CalculateProperties();

                        if (_rune_property != null)
                        {
                            for (int i = 0; i < _rune_property.heroList.Count; i++)
                            {
                                BizHero.CalculateProperties(_rune_property.heroList[i], false);
                            }
                        }

                        MsgSender.SendMsg(SendType.HeroActiveSuccess, hero_id, _starLevel.Value);
                        // The new-hero presentation runs only while a LuckDrawHeroShowProcessor
                        // instance exists.
                        if (SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.IsValid())
                        {
                            SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.Instance.ShowNewHero(hero_id, _starLevel.Value, null);
                        }
                        if (Singleton<StageMgr>.Instance.Stage is MainStage)
                        {
                            MainStage _stage = Singleton<StageMgr>.Instance.Stage as MainStage;
                            _stage.HeroRedPoint.NewHeroActive(hero_id);
                        }
                    }
                    break;
                case InCodes.OpNg:
                    Debugger.Log("英雄激活失败");
                    break;
            }
        }
        #endregion

        #region 符文升阶
        /// <summary>
        /// 符文升阶
        /// </summary>
        public void HeroUpgradeRank()
        {
            // The rank changes locally only on OpOk, and runes are reset then.
            ProtoSender.Send_HeroAddRank((ushort)hero_id, OnRecv_HeroAddRank);
        }
        /// <summary>
        /// 符文升阶成功回调
        /// </summary>
        /// <param name="_protoSend"></param>
        /// <param name="_protoRecv"></param>
        void OnRecv_HeroAddRank(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case InCodes.OpOk:
                    // The configuration is read before the rank goes up, so _remote_config
                    // describes the rank being left.
                    RefRankInfo _remote_config = RefRankInfo.GetRefData(hero_id, _rankLevel.Value);
                    //rune rank
                    _rankLevel.Value += 1;
                    // On reaching the configured maximum rank (0 if the key is missing), all six
                    // slots are filled with the previous rank's rune ids. At any other rank they
                    // are cleared to 0. Both loops assume six slots.
                    if (_rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel", 0))
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            _runeIds[i] = _remote_config.RuneID[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            _runeIds[i] = 0;
                        }
                    }
                    CalculateProperties(false);
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroRune);
                    MsgSender.SendMsg(SendType.HeroRankLevelUpSuccess, hero_id);
                    break;
                case InCodes.OpNg:
                    Debugger.Log("英雄升阶失败");
                    break;
            }
        }
        #endregion

        #region 英雄训练
        public void HeroTrainRefresh(byte _times, byte _type, System.Action<bool, string> _callBack)
        {
            // Only one refresh callback is kept. It is cleared after each OpNg or success reply.
            heroTrainRefreshCallBack = _callBack;
            ProtoSender.Send_HeroTrainRefresh((ushort)hero_id, _times, _type, OnRecv_HeroTrainRefresh);
        }

        void OnRecv_HeroTrainRefresh(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case InCodes.OpNg:
                    GameMessage.TipsMessage("Receive heroTrainRefresh OpNg from server! ", 200f);
                    // A failed refresh clears the pending-save flag, so HeroTrainSave will send
                    // nothing until a later refresh succeeds.
                    waitForSaveTrainResult = false;
                    if (heroTrainRefreshCallBack != null)
                    {
                        heroTrainRefreshCallBack(false, string.Empty);
                        heroTrainRefreshCallBack = null;
                    }
                    break;
                case InCodes.HeroTrainRefreshOk:
                    HeroTrainRefreshOk _okResponse = new HeroTrainRefreshOk();
                    _protoRecv.UnPack(_okResponse);
                    // Marks a refreshed result as waiting to be saved. The temporary attribute
                    // string goes to the caller unparsed.
                    waitForSaveTrainResult = true;
                    if (heroTrainRefreshCallBack != null)
                    {
                        heroTrainRefreshCallBack(true, _okResponse._temp_attr);
                        heroTrainRefreshCallBack = null;
                    }
                    MsgSender.SendMsg(SendType.HeroTrainSuccess, hero_id);
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroInfo);
                    break;
            }
        }

        public void HeroTrainSave(System.Action<bool, int> _callBack)
        {
            // Without a pending refreshed result, nothing is sent and the callback is neither
            // stored nor called.
            if (waitForSaveTrainResult)
            {
                heroTrainSaveCallBack = _callBack;
                ProtoSender.Send_HeroTrainSave((ushort)hero_id,
                    OnRecv_HeroTrainSave);
            }
        }

        void OnRecv_HeroTrainSave(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                // A failed save leaves waitForSaveTrainResult true, so the same result can be
                // saved again.
                case InCodes.OpNg:
                    if (heroTrainSaveCallBack != null)
                    {
                        heroTrainSaveCallBack(false, 0);
                        heroTrainSaveCallBack = null;
                    }
                    break;
                case InCodes.OpOk:
                    waitForSaveTrainResult = false;
                    if (heroTrainSaveCallBack != null)
                    {
                        heroTrainSaveCallBack(true, hero_id);
                        heroTrainSaveCallBack = null;
                    }
                    MsgSender.SendMsg(SendType.HeroTrainSaveSuccess, hero_id);
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroInfo);
                    // The extra action runs only after a successful save, after the message and
                    // red-point update.
                    if (byf != null)
                        byf();
                    break;
            }
        }
        #endregion

        #region 英雄技能
        /// <summary>
        ///  技能升级
        /// </summary>
        /// <param name="_category">升级技能类型的枚举</param>
        public void HeroSkillLevelUp(SkillCategory _category, System.Action<bool, SkillTrainData> _callBack)
        {
            // The category is sent as a byte. The levels are taken from the reply, not raised
            // locally.
            heroSkillLevelUpCallBack = _callBack;
            ProtoSender.Send_HeroSkillLevelUp((ushort)hero_id, (byte)_category,
                OnRecv_HeroSkillLevelUp); //proto中一共6个技能位置（0,1,2,3,4,5） 11 === 1, level = 1
        }

        void OnRecv_HeroSkillLevelUp(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case InCodes.OpNg:
                    Debugger.Log("Receive heroSkillLevelUp OpNg from server! ");
                    if (heroSkillLevelUpCallBack != null)
                    {
                        heroSkillLevelUpCallBack(false, default(SkillTrainData));
                        heroSkillLevelUpCallBack = null;
                    }
                    break;
                case InCodes.HeroSkillLevelUpOk:
                    HeroSkillLevelUpOk _okResponse = new HeroSkillLevelUpOk();
                    _protoRecv.UnPack(_okResponse);
                    #region 更新技能等级数据
                    // The reply lists six comma-separated levels, in the order moba 1, moba 2,
                    // rage 1 to 3 and special. Fewer than six parts, or a non-numeric part, throws
                    // before any red point or callback.
                    string[] parts = _okResponse._skills_level.Split(',');
                    //确保技能等级最低为1
                    skillTrainData.mobaLevel01 = Mathf.Clamp(int.Parse(parts[0]), 1, int.MaxValue);
                    skillTrainData.mobaLevel02 = Mathf.Clamp(int.Parse(parts[1]), 1, int.MaxValue);
                    skillTrainData.rageLevel01 = Mathf.Clamp(int.Parse(parts[2]), 1, int.MaxValue);
                    skillTrainData.rageLevel02 = Mathf.Clamp(int.Parse(parts[3]), 1, int.MaxValue);
                    skillTrainData.rageLevel03 = Mathf.Clamp(int.Parse(parts[4]), 1, int.MaxValue);
                    skillTrainData.specialLevel = Mathf.Clamp(int.Parse(parts[5]), 1, int.MaxValue);
                    #endregion
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroSkill);
                    if (heroSkillLevelUpCallBack != null)
                    {
                        // The caller gets skillTrainData after all six levels have been written.
                        heroSkillLevelUpCallBack(true, skillTrainData);
                        heroSkillLevelUpCallBack = null;
                    }
                    MsgSender.SendMsg(SendType.HeroSkillUp);
                    break;
            }
        }


        /// <summary>
        /// Changes only local data and sends nothing, so the server does not see these levels.
        /// </summary>
        public void FakeHeroSkillLevelUp(SkillCategory _category, System.Action _callBack)
        {
            switch (_category)
            {
                case SkillCategory.MobaSkill01:
                    skillTrainData.mobaLevel01 = Mathf.Clamp(skillTrainData.mobaLevel01 + 1, 1, int.MaxValue);
                    break;
                case SkillCategory.MobaSkill02:
                    skillTrainData.mobaLevel02 = Mathf.Clamp(skillTrainData.mobaLevel02 + 1, 1, int.MaxValue);
                    break;
                case SkillCategory.SpecialSkill:
                    skillTrainData.specialLevel = Mathf.Clamp(skillTrainData.specialLevel + 1, 1, int.MaxValue);
                    break;
                case SkillCategory.RageSkill01:
                // Any rage category raises all three rage levels together. Example: 2, 2, 3 become
                // 3, 3, 4.
                case SkillCategory.RageSkill02:
                case SkillCategory.RageSkill03:
                    skillTrainData.rageLevel01 = Mathf.Clamp(skillTrainData.rageLevel01 + 1, 1, int.MaxValue);
                    skillTrainData.rageLevel02 = Mathf.Clamp(skillTrainData.rageLevel02 + 1, 1, int.MaxValue);
                    skillTrainData.rageLevel03 = Mathf.Clamp(skillTrainData.rageLevel03 + 1, 1, int.MaxValue);
                    break;
            }
            HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroSkill);
            if (_callBack != null)
            {
                // The callback runs after the red-point check and has no success flag. Categories
                // not listed still reach this point.
                _callBack();
            }
        }

        /// <summary>
        ///  技能一键升级
        /// </summary>
        /// <param name="_category">升级技能类型的枚举</param>
        /// <param name="_expectLevel">期望升到的技能等级，为0时为根据金钱上限升级，不为0时为期望等级上限升级</param>
        public void HeroSkillLevelUpOneKey(SkillCategory _category, int _expectLevel, System.Action<bool, SkillTrainData> _callBack)
        {
            // Categories without a case below keep this default and are sent.
            bool canBeSendSkillLevelUpOneKey = true;
            switch (_category)
            {
                case SkillCategory.MobaSkill01:
                    // The request goes only while the current level is at or below _expectLevel.
                    // With _expectLevel 0 it is always sent, to upgrade as far as money allows.
                    canBeSendSkillLevelUpOneKey = (skillTrainData.mobaLevel01 <= _expectLevel);
                    break;
                case SkillCategory.MobaSkill02:
                    canBeSendSkillLevelUpOneKey = (skillTrainData.mobaLevel02 <= _expectLevel);
                    break;
                case SkillCategory.RageSkill01:
                case SkillCategory.RageSkill02:
                case SkillCategory.RageSkill03:
                    // All three rage categories are checked against rageLevel01 only.
                    canBeSendSkillLevelUpOneKey = (skillTrainData.rageLevel01 <= _expectLevel);
                    break;
                case SkillCategory.SpecialSkill:
                    canBeSendSkillLevelUpOneKey = (skillTrainData.specialLevel <= _expectLevel);
                    break;
            }
            // Example: mobaLevel01 5 with expect 4 is not sent, and the callback is not stored.
            // With expect 5 the request is sent.
            if (_expectLevel == 0)
                canBeSendSkillLevelUpOneKey = true;
            if (canBeSendSkillLevelUpOneKey)
            {
                // The callback is stored before sending, so it is already in place when the reply
                // arrives.
                heroSkillLevelUpOnekeyCallBack = _callBack;
                ProtoSender.Send_HeroSkillLevelUpOneKey((ushort)hero_id, (byte)_category, (ushort)_expectLevel,
                    HeroSkillLevelUpOneKeyCallBack); //proto中一共6个技能位置（0,1,2,3,4,5） 11 === 1, level = 1
            }
        }
        #endregion
    }

}

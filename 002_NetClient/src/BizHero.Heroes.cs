using UnityEngine;
using UniRx;
using System.Collections.Generic;
using System;

public partial class HeroModule
{
    public partial class BizHero
    {
        /// <summary>
        /// The UGC score levels whose bonuses every hero carries in ugcCardRate.
        /// </summary>
        static int __ugc_card_score_level;
        static int __ugc_trap_score_level;

        #region 英雄列表
        /// <summary>
        /// Builds one hero, not owned yet, for each id of GeneralDefine.HeroList and fills the
        /// display properties of the locked heroes. The heroes of an earlier round are dropped.
        /// </summary>
        public static void Initialize()
        {
            foreach (var _hero in HeroModule.HeroPersistent.HeroDict.Values)
            {
                _hero.Dispose();
            }
            HeroModule.HeroPersistent.HeroList.Clear();
            HeroModule.HeroPersistent.HaveHeroList.Clear();
            HeroModule.HeroPersistent.HeroDict.Clear();
            HeroModule.HeroPersistent.CurrentHero.Value = null;

            List<int> _heroIds = GeneralDefine.HeroList;
            if (_heroIds == null)
            {
                CatDebugger.LogError("BizHero.Initialize => 英雄列表为空");
                return;
            }
            for (int i = 0; i < _heroIds.Count; i++)
            {
                // A hero listed twice is built once.
                if (HeroModule.HeroPersistent.HeroDict.ContainsKey(_heroIds[i]))
                {
                    continue;
                }
                DataHero _hero = new DataHero(_heroIds[i]);
                HeroModule.HeroPersistent.HeroDict.Add(_heroIds[i], _hero);
                HeroModule.HeroPersistent.HeroList.Add(_heroIds[i]);
                _hero.CalculateHeroInactiveAttribute();
            }
        }

        public static int GetHeroCount()
        {
            return HeroModule.HeroPersistent.HeroList.Count;
        }

        public static int GetActivedHeroCount()
        {
            int _count = 0;
            for (int i = 0; i < HeroModule.HeroPersistent.HeroList.Count; i++)
            {
                if (HeroModule.HeroPersistent.HeroDict[HeroModule.HeroPersistent.HeroList[i]].Actived.Value)
                {
                    _count++;
                }
            }
            return _count;
        }

        public static bool IsHeroActived(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            return dataHero != null && dataHero.Actived.Value;
        }

        /// <summary>
        /// A new list of every hero: the owned ones first, by combat power (high first) and then
        /// id; after them the locked ones, by shard count (high first) and then id.
        /// </summary>
        public static List<int> SortOriginalHeroList()
        {
            List<int> _list = new List<int>(HeroModule.HeroPersistent.HeroList);
            _list.Sort((a, b) =>
            {
                DataHero x = HeroModule.HeroPersistent.HeroDict[a];
                DataHero y = HeroModule.HeroPersistent.HeroDict[b];
                if (x.Actived.Value != y.Actived.Value)
                {
                    return x.Actived.Value ? -1 : 1;
                }
                if (x.Actived.Value)
                {
                    if (x.FightPower.Value != y.FightPower.Value)
                    {
                        return y.FightPower.Value.CompareTo(x.FightPower.Value);
                    }
                }
                else if (x.ShardCount.Value != y.ShardCount.Value)
                {
                    return y.ShardCount.Value.CompareTo(x.ShardCount.Value);
                }
                return a.CompareTo(b);
            });
            return _list;
        }

        /// <summary>
        /// The owned hero _step places away from _heroId in SortOriginalHeroList's order; the list
        /// wraps around at both ends.
        /// </summary>
        public static int GetNeighbor(int _heroId, int _step)
        {
            return GetNeighborIn(_heroId, _step, true);
        }

        /// <summary>
        /// As GetNeighbor, among the heroes not owned yet.
        /// </summary>
        public static int GetNeighborInactive(int _heroId, int _step)
        {
            return GetNeighborIn(_heroId, _step, false);
        }

        static int GetNeighborIn(int _heroId, int _step, bool _actived)
        {
            List<int> _group = new List<int>();
            List<int> _sorted = SortOriginalHeroList();
            for (int i = 0; i < _sorted.Count; i++)
            {
                if (HeroModule.HeroPersistent.HeroDict[_sorted[i]].Actived.Value == _actived)
                {
                    _group.Add(_sorted[i]);
                }
            }
            int _index = _group.IndexOf(_heroId);
            // A hero outside the group stays where it is.
            if (_index < 0)
            {
                return _heroId;
            }
            int _next = (_index + _step) % _group.Count;
            if (_next < 0)
            {
                _next += _group.Count;
            }
            return _group[_next];
        }

        /// <summary>
        /// The ids of the six owned heroes with the highest combat power, highest first; equal
        /// power keeps the lower id first.
        /// </summary>
        public static List<int> GetTopSixHeroIdList()
        {
            List<int> _actived = new List<int>();
            for (int i = 0; i < HeroModule.HeroPersistent.HeroList.Count; i++)
            {
                if (HeroModule.HeroPersistent.HeroDict[HeroModule.HeroPersistent.HeroList[i]].Actived.Value)
                {
                    _actived.Add(HeroModule.HeroPersistent.HeroList[i]);
                }
            }
            _actived.Sort((a, b) =>
            {
                int _powerA = HeroModule.HeroPersistent.HeroDict[a].FightPower.Value;
                int _powerB = HeroModule.HeroPersistent.HeroDict[b].FightPower.Value;
                if (_powerA != _powerB)
                {
                    return _powerB.CompareTo(_powerA);
                }
                return a.CompareTo(b);
            });
            if (_actived.Count > 6)
            {
                _actived.RemoveRange(6, _actived.Count - 6);
            }
            return _actived;
        }

        /// <summary>
        /// 队伍战力
        /// The combat power of the six strongest heroes together.
        /// </summary>
        public static int GetTopSixHeroTotalCombatPower()
        {
            int _total = 0;
            List<int> _top = GetTopSixHeroIdList();
            for (int i = 0; i < _top.Count; i++)
            {
                _total += HeroModule.HeroPersistent.HeroDict[_top[i]].FightPower.Value;
            }
            return _total;
        }

        /// <summary>
        /// The combat power of all the heroes the player owns now.
        /// </summary>
        public static int GetCurrentHeroTotalCombatPower()
        {
            int _total = 0;
            for (int i = 0; i < HeroModule.HeroPersistent.HeroList.Count; i++)
            {
                DataHero _hero = HeroModule.HeroPersistent.HeroDict[HeroModule.HeroPersistent.HeroList[i]];
                if (_hero.Actived.Value)
                {
                    _total += _hero.FightPower.Value;
                }
            }
            return _total;
        }

        /// <summary>
        /// The owned heroes (or all of them) in hero list order, for the views that list heroes.
        /// </summary>
        public static List<BoHero> GetBoHeroList(bool _onlyActived, bool _withSubscribe)
        {
            List<BoHero> _list = new List<BoHero>();
            for (int i = 0; i < HeroModule.HeroPersistent.HeroList.Count; i++)
            {
                int _id = HeroModule.HeroPersistent.HeroList[i];
                if (_onlyActived && !HeroModule.HeroPersistent.HeroDict[_id].Actived.Value)
                {
                    continue;
                }
                _list.Add(GetBoHero(_id, _withSubscribe));
            }
            return _list;
        }

        /// <summary>
        /// Every hero of the hero list, in its order.
        /// </summary>
        public static List<BoHeroInList> GetHerosForList(bool _withSubscribe)
        {
            List<BoHeroInList> _list = new List<BoHeroInList>();
            for (int i = 0; i < HeroModule.HeroPersistent.HeroList.Count; i++)
            {
                _list.Add(GetBoHeroInList(HeroModule.HeroPersistent.HeroList[i], _withSubscribe));
            }
            return _list;
        }
        #endregion

        #region 当前英雄
        /// <summary>
        /// The id of the hero the hero windows show, or 0 when none is chosen.
        /// </summary>
        public static int GetCurrentHero()
        {
            DataHero _hero = HeroModule.HeroPersistent.CurrentHero.Value;
            return _hero == null ? 0 : _hero.hero_id;
        }

        public static void SetCurrentHero(int _heroId)
        {
            DataHero _hero = GetHero(_heroId);
            if (_hero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.SetCurrentHero => 英雄{0}不存在", _heroId));
                return;
            }
            HeroModule.HeroPersistent.CurrentHero.Value = _hero;
        }

        /// <summary>
        /// _callBack gets the current hero's id now and on every change (0 for none).
        /// </summary>
        public static IDisposable SubscribeCurrentHeroId(Action<int> _callBack)
        {
            return HeroModule.HeroPersistent.CurrentHero.Subscribe(x =>
            {
                _callBack(x == null ? 0 : x.hero_id);
            });
        }

        /// <summary>
        /// Follows the property changes of the hero that is current when this is called.
        /// </summary>
        public static IDisposable SubscribeProperties(Action<DictionaryReplaceEvent<ActorPropertyType, float>> _callBack)
        {
            DataHero _hero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (_hero == null)
            {
                CatDebugger.LogError("BizHero.SubscribeProperties => 当前英雄为空");
                return Disposable.Empty;
            }
            return _hero.Properties.ObserveReplace().Subscribe(_callBack);
        }

        /// <summary>
        /// Follows the rune slots of the hero that is current when this is called.
        /// </summary>
        public static IDisposable SubscribeRuneSlot(Action<CollectionReplaceEvent<int>> _callBack)
        {
            DataHero _hero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (_hero == null)
            {
                CatDebugger.LogError("BizHero.SubscribeRuneSlot => 当前英雄为空");
                return Disposable.Empty;
            }
            return _hero.RuneIds.ObserveReplace().Subscribe(_callBack);
        }
        #endregion

        #region 属性
        /// <summary>
        /// 计算英雄属性
        /// An inactive hero is calculated only when forced.
        /// </summary>
        public static void CalculateProperties(int _heroId, bool _forceCalculate = false)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.CalculateProperties => 英雄{0}不存在", _heroId));
                return;
            }
            dataHero.CalculateProperties(_forceCalculate);
        }

        /// <summary>
        /// Recalculates every owned hero, after a change all heroes share (buildings, guild skills,
        /// UGC cards).
        /// </summary>
        public static void CalculateAllProperties()
        {
            for (int i = 0; i < HeroModule.HeroPersistent.HeroList.Count; i++)
            {
                HeroModule.HeroPersistent.HeroDict[HeroModule.HeroPersistent.HeroList[i]].CalculateProperties(false);
            }
        }

        /// <summary>
        /// The display properties of a hero not owned yet, from its starting star.
        /// </summary>
        public static void CalculateInactiveHeroProperties(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.CalculateInactiveHeroProperties => 英雄{0}不存在", _heroId));
                return;
            }
            dataHero.CalculateHeroInactiveAttribute();
        }

        public static Dictionary<ActorPropertyType, float> GetPropertyDict(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.GetPropertyDict => 英雄{0}不存在", _heroId));
                return new Dictionary<ActorPropertyType, float>();
            }
            return new Dictionary<ActorPropertyType, float>(dataHero.Properties);
        }

        /// <summary>
        /// The properties a UGC battle gives the hero.
        /// </summary>
        public static Dictionary<ActorPropertyType, float> GetUGCPropertyDict(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.GetUGCPropertyDict => 英雄{0}不存在", _heroId));
                return new Dictionary<ActorPropertyType, float>();
            }
            return new Dictionary<ActorPropertyType, float>(dataHero.UGCProperties);
        }

        /// <summary>
        /// What the star souls the hero wears add.
        /// </summary>
        public static Dictionary<ActorPropertyType, float> GetStarSoulPropertyDict(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.GetStarSoulPropertyDict => 英雄{0}不存在", _heroId));
                return new Dictionary<ActorPropertyType, float>();
            }
            return new Dictionary<ActorPropertyType, float>(dataHero.StarSoulProperties);
        }

        /// <summary>
        /// The value _type has for the current hero at the given star, phase and level, from the
        /// star growth and the main-stat conversion alone (the rows a star step changes). The
        /// difference of two phases is what a phase adds.
        /// </summary>
        public static int CalculateCurHeroDetailedPropertiesByWelkin(ActorPropertyType _type, int _starLevel, int _phase, int _level)
        {
            int _heroId = GetCurrentHero();
            RefActor rA = RefActor.GetRefData(_heroId);
            RefStarLevel starLevelData = RefStarLevel.GetRefData(_heroId, _starLevel, _phase);

            Dictionary<ActorPropertyType, float> _values = new Dictionary<ActorPropertyType, float>();
            _values[ActorPropertyType.Strength] = Mathf.CeilToInt(rA.Strength * starLevelData.MainGrowthFix);
            _values[ActorPropertyType.Dexterity] = Mathf.CeilToInt(rA.Dexterity * starLevelData.MainGrowthFix);
            _values[ActorPropertyType.Intelligence] = Mathf.CeilToInt(rA.Intelligence * starLevelData.MainGrowthFix);
            _values[ActorPropertyType.Constitution] = Mathf.CeilToInt(rA.Constitution * starLevelData.MainGrowthFix);
            _values[ActorPropertyType.MaxHp] = Mathf.CeilToInt(rA.MaxHP * starLevelData.PhaseToHpFix);
            _values[ActorPropertyType.PhysAtk] = Mathf.CeilToInt(rA.PhysAtk * starLevelData.PhaseToPaFix);
            _values[ActorPropertyType.MagicAtk] = Mathf.CeilToInt(rA.MagicAtk * starLevelData.PhaseToMaFix);
            _values[ActorPropertyType.PhysDef] = Mathf.CeilToInt(rA.PhysDef * starLevelData.PhaseToDfFix);
            _values[ActorPropertyType.MagicDef] = Mathf.CeilToInt(rA.MagicDef * starLevelData.PhaseToMfFix);

            // The same conversion as CalculateProperties: (level - 1) * main stat * rate.
            AddConversion(_values, rA.StrConvertType, rA.StrConvertValue, _level, _values[ActorPropertyType.Strength]);
            AddConversion(_values, rA.DexConvertType, rA.DexConvertValue, _level, _values[ActorPropertyType.Dexterity]);
            AddConversion(_values, rA.IntConvertType, rA.IntConvertValue, _level, _values[ActorPropertyType.Intelligence]);
            AddConversion(_values, rA.ConConvertType, rA.ConConvertValue, _level, _values[ActorPropertyType.Constitution]);

            float _value;
            _values.TryGetValue(_type, out _value);
            return (int)_value;
        }

        static void AddConversion(Dictionary<ActorPropertyType, float> _values, List<ActorPropertyType> _types, List<float> _rates, int _level, float _mainValue)
        {
            if (_types == null || _rates == null)
            {
                return;
            }
            for (int i = 0; i < _types.Count && i < _rates.Count; i++)
            {
                float _old;
                _values.TryGetValue(_types[i], out _old);
                _values[_types[i]] = _old + (_level - 1) * (_mainValue * _rates[i]);
            }
        }

        /// <summary>
        /// The card score bonus for every hero: per attribute, the ten-thousandths of the levels up
        /// to _level together, taken of the basic value.
        /// </summary>
        public static void CalculateUGCCardRateCard(int _level)
        {
            __ugc_card_score_level = _level;
            CalculateUGCCardRate();
        }

        /// <summary>
        /// The trap score bonus for every hero: per attribute, the flat values of the levels up to
        /// _level together.
        /// </summary>
        public static void CalculateUGCCardRateTrap(int _level)
        {
            __ugc_trap_score_level = _level;
            CalculateUGCCardRate();
        }

        static void CalculateUGCCardRate()
        {
            RefUGCRate[] _cardRates = RefUGCRate.GetRefDataLessThanLevel(UGCTotalScoreType.Card, Mathf.Max(__ugc_card_score_level, 0));
            RefUGCRate[] _trapRates = RefUGCRate.GetRefDataLessThanLevel(UGCTotalScoreType.Trap, Mathf.Max(__ugc_trap_score_level, 0));
            foreach (var dataHero in HeroModule.HeroPersistent.HeroDict.Values)
            {
                dataHero.ugcCardRate.Clear();
                for (int j = 0; j < _cardRates.Length; j++)
                {
                    RefUGCRate _rate = _cardRates[j];
                    for (int k = 0; _rate.AttrList != null && _rate.CardAddValueList != null && k < _rate.AttrList.Count && k < _rate.CardAddValueList.Count; k++)
                    {
                        float _basic;
                        dataHero.BasicProperties.TryGetValue(_rate.AttrList[k], out _basic);
                        AddUGCCardRate(dataHero, _rate.AttrList[k], _rate.CardAddValueList[k] * 0.0001f * _basic);
                    }
                }
                for (int j = 0; j < _trapRates.Length; j++)
                {
                    RefUGCRate _rate = _trapRates[j];
                    for (int k = 0; _rate.AttrList != null && _rate.TrapIncreaseValueList != null && k < _rate.AttrList.Count && k < _rate.TrapIncreaseValueList.Count; k++)
                    {
                        AddUGCCardRate(dataHero, _rate.AttrList[k], _rate.TrapIncreaseValueList[k]);
                    }
                }
            }
        }

        static void AddUGCCardRate(DataHero _hero, ActorPropertyType _type, float _value)
        {
            float _old;
            _hero.ugcCardRate.TryGetValue(_type, out _old);
            _hero.ugcCardRate[_type] = _old + _value;
        }
        #endregion

        #region 战力
        public static int GetHeroPower(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError("GetHeroPower ：英雄 id " + _heroId);
                return 0;
            }
            return dataHero.FightPower.Value;
        }

        /// <summary>
        /// The server's combat power for the hero replaces the local one.
        /// </summary>
        public static void UpdateHeroCombatPower(int _heroId, int _power)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError("UpdateHeroCombatPower ：英雄 id " + _heroId);
                return;
            }
            dataHero.FightPower.Value = _power;
        }
        #endregion

        #region 英雄数据
        public static int GetLevel(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError("GetLevel ：英雄 id " + _heroId);
                return 0;
            }
            return dataHero.Level.Value;
        }

        public static int GetUniqueWeaponLevelById(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            return dataHero == null ? 0 : dataHero.UniqueWeaponLevel.Value;
        }

        /// <summary>
        /// 当前英雄的神器等级
        /// </summary>
        public static int GetUniqueWeapon()
        {
            DataHero dataHero = HeroModule.HeroPersistent.CurrentHero.Value;
            return dataHero == null ? 0 : dataHero.UniqueWeaponLevel.Value;
        }

        /// <summary>
        /// The server raised the current hero's unique weapon to _level.
        /// </summary>
        public static void SetUniqueWeapon(int _level)
        {
            DataHero dataHero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (dataHero == null)
            {
                CatDebugger.LogError("BizHero.SetUniqueWeapon => 当前英雄为空");
                return;
            }
            dataHero.UniqueWeaponLevel.Value = _level;
            dataHero.CalculateProperties(false);
        }

        /// <summary>
        /// The shard count of the hero whose card shard item _itemId is.
        /// </summary>
        public static void SetCardShard(int _itemId, int _count)
        {
            RefCardShard _refShard = RefCardShard.GetRefdata(_itemId);
            DataHero dataHero = GetHero(_refShard.ActorID);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.SetCardShard => 碎片{0}的英雄{1}不存在", _itemId, _refShard.ActorID));
                return;
            }
            dataHero.ShardCount.Value = _count;
        }

        /// <summary>
        /// How many of the hero's affinities are active.
        /// </summary>
        public static int GetHeroAffinityCount(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                return 0;
            }
            int _count = 0;
            for (int i = 0; i < dataHero.heroAffinityLevelArray.Length; i++)
            {
                if (dataHero.heroAffinityLevelArray[i] > 0)
                {
                    _count++;
                }
            }
            return _count;
        }

        /// <summary>
        /// 奇绊
        /// The halo whose hero list holds exactly these three heroes, in any order; 0 when
        /// none does.
        /// </summary>
        public static int GetComboId(int _heroId1, int _heroId2, int _heroId3)
        {
            List<int> _ids = new List<int> { _heroId1, _heroId2, _heroId3 };
            _ids.Sort();
            RefComboHalo[] _halos = CatConfigDataBase<RefComboHalo>.GetAll();
            for (int i = 0; i < _halos.Length; i++)
            {
                if (string.IsNullOrEmpty(_halos[i].HaloHeroSort))
                {
                    continue;
                }
                string[] _parts = _halos[i].HaloHeroSort.Split(',');
                if (_parts.Length != _ids.Count)
                {
                    continue;
                }
                List<int> _haloIds = new List<int>();
                for (int j = 0; j < _parts.Length; j++)
                {
                    int _id;
                    if (int.TryParse(_parts[j].Trim(), out _id))
                    {
                        _haloIds.Add(_id);
                    }
                }
                _haloIds.Sort();
                bool _same = _haloIds.Count == _ids.Count;
                for (int j = 0; _same && j < _ids.Count; j++)
                {
                    _same = _haloIds[j] == _ids[j];
                }
                if (_same)
                {
                    return _halos[i].ComboHaloID;
                }
            }
            return 0;
        }
        #endregion

        #region 请求
        /// <summary>
        /// Loads a hero as the server sent it after an inherit.
        /// </summary>
        public static void ReInstallWithInheritResult(NetClient.HeroInheritInfo _info)
        {
            DataHero dataHero = GetHero(_info._hero_id);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.ReInstallWithInheritResult => 英雄{0}不存在", _info._hero_id));
                return;
            }
            dataHero.ReInstallWithInheritResult(_info);
        }

        public static void HeroUpgradeLevel(int _heroId, int _itemId, int _count)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.HeroUpgradeLevel => 英雄{0}不存在", _heroId));
                return;
            }
            dataHero.HeroUpgradeLevel(_itemId, _count);
        }

        /// <summary>
        /// 升星
        /// Raises the current hero's star level.
        /// </summary>
        public static void HeroUpgradeStar()
        {
            DataHero dataHero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (dataHero == null)
            {
                CatDebugger.LogError("BizHero.HeroUpgradeStar => 当前英雄为空");
                return;
            }
            dataHero.HeroUpgradeStarLevel();
        }

        /// <summary>
        /// 符文升阶
        /// Raises the current hero's rune rank.
        /// </summary>
        public static void HeroUpgradeRank()
        {
            DataHero dataHero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (dataHero == null)
            {
                CatDebugger.LogError("BizHero.HeroUpgradeRank => 当前英雄为空");
                return;
            }
            dataHero.HeroUpgradeRank();
        }

        /// <summary>
        /// Inlays into slot _slotIndex of the current hero the rune its rank asks for there.
        /// </summary>
        public static void HeroRuneInlay(int _slotIndex)
        {
            DataHero dataHero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (dataHero == null)
            {
                CatDebugger.LogError("BizHero.HeroRuneInlay => 当前英雄为空");
                return;
            }
            int _runeId = RefRankInfo.GetRefData(dataHero.hero_id, dataHero.RankLevel.Value).GetRuneID(_slotIndex);
            dataHero.HeroRuneInlay(_runeId, _slotIndex);
        }

        public static void HeroOneKeyInlay(Action<bool> _callBack)
        {
            DataHero dataHero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (dataHero == null)
            {
                CatDebugger.LogError("BizHero.HeroOneKeyInlay => 当前英雄为空");
                return;
            }
            dataHero.HeroOneKeyInlay(_callBack);
        }

        /// <summary>
        /// 激活
        /// Summons the current hero from its shards.
        /// </summary>
        public static void HeroActive()
        {
            DataHero dataHero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (dataHero == null)
            {
                CatDebugger.LogError("BizHero.HeroActive => 当前英雄为空");
                return;
            }
            dataHero.HeroActive();
        }

        public static void HeroBreak(int _heroId, Action<bool> _callBack)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.HeroBreak => 英雄{0}不存在", _heroId));
                return;
            }
            dataHero.HeroBreak(_callBack);
        }

        public static void HeroTrainRefresh(int _heroId, byte _times, byte _type, Action<bool, string> _callBack)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.HeroTrainRefresh => 英雄{0}不存在", _heroId));
                return;
            }
            dataHero.HeroTrainRefresh(_times, _type, _callBack);
        }

        public static void HeroTrainSave(int _heroId, Action<bool, int> _callBack)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.HeroTrainSave => 英雄{0}不存在", _heroId));
                return;
            }
            dataHero.HeroTrainSave(_callBack);
        }

        /// <summary>
        /// Raises one skill level locally before the server confirms it.
        /// </summary>
        public static void FakeHeroSkillUp(int _heroId, SkillCategory _category, Action _callBack)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.FakeHeroSkillUp => 英雄{0}不存在", _heroId));
                return;
            }
            dataHero.FakeHeroSkillLevelUp(_category, _callBack);
        }

        public static void HeroSkillLevelUpOneKey(int _heroId, SkillCategory _category, int _expectLevel, Action<bool, SkillTrainData> _callBack)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.HeroSkillLevelUpOneKey => 英雄{0}不存在", _heroId));
                return;
            }
            dataHero.HeroSkillLevelUpOneKey(_category, _expectLevel, _callBack);
        }
        #endregion
    }
}

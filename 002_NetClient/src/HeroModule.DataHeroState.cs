using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public partial class HeroModule
{
    /// <summary>
    /// 英雄的数据
    /// The state of one hero (levels, runes, equipment, training) and the property
    /// tables CalculateProperties fills from it.
    /// </summary>
    private partial class DataHero
    {
        #region 英雄数据
        ReactiveProperty<int> _level;
        ReactiveProperty<int> _exp;
        ReactiveProperty<int> _starLevel;
        ReactiveProperty<int> _phase;
        ReactiveProperty<int> _rankLevel;
        ReactiveProperty<bool> _actived;
        ReactiveProperty<int> __fight_power;
        ReactiveProperty<int> uniqueWeaponLevel;
        ReactiveCollection<int> _runeIds;

        public ReactiveProperty<int> Level { get { return _level; } }
        public ReactiveProperty<int> Exp { get { return _exp; } }
        public ReactiveProperty<int> StarLevel { get { return _starLevel; } }
        /// <summary>
        /// 星级下的阶段
        /// A star level holds several phases before the next star.
        /// </summary>
        public ReactiveProperty<int> Phase { get { return _phase; } }
        /// <summary>
        /// 军阶
        /// The rune rank; the ranks below it are completed and count in CalculateProperties.
        /// </summary>
        public ReactiveProperty<int> RankLevel { get { return _rankLevel; } }
        public ReactiveProperty<bool> Actived { get { return _actived; } }
        public ReactiveProperty<int> FightPower { get { return __fight_power; } }
        public ReactiveProperty<int> UniqueWeaponLevel { get { return uniqueWeaponLevel; } }
        /// <summary>
        /// 突破等级
        /// </summary>
        public ReactiveProperty<int> BreakLevel { get; private set; }
        /// <summary>
        /// 英雄碎片数量
        /// </summary>
        public ReactiveProperty<int> ShardCount { get; private set; }
        /// <summary>
        /// The rune inlaid in each slot of the current rank; 0 is an empty slot.
        /// </summary>
        public ReactiveCollection<int> RuneIds { get { return _runeIds; } }

        /// <summary>
        /// 培养属性
        /// The saved training values, added flat to the five main stats.
        /// </summary>
        public ReactiveProperty<int> MaxHpTrainData { get; private set; }
        public ReactiveProperty<int> PhyAttTrainData { get; private set; }
        public ReactiveProperty<int> MagicAttTrainData { get; private set; }
        public ReactiveProperty<int> PhyDefTrainData { get; private set; }
        public ReactiveProperty<int> MagicDefTrainData { get; private set; }
        /// <summary>
        /// The unsaved training result, as the server's comma-separated attribute string.
        /// </summary>
        public string heroTrainTempString;

        /// <summary>
        /// 装备
        /// The slots this hero wears.
        /// </summary>
        public List<HeroEquipSlot> HeroEquipSlotList = new List<HeroEquipSlot>();
        #endregion

        #region 属性表
        /// <summary>
        /// The final properties of the hero.
        /// </summary>
        ReactiveDictionary<ActorPropertyType, float> _properties = new ReactiveDictionary<ActorPropertyType, float>();
        /// <summary>
        /// The base the percent bonuses scale from: table values, level conversion, ranks, runes
        /// and training.
        /// </summary>
        Dictionary<ActorPropertyType, float> basicProperties = new Dictionary<ActorPropertyType, float>();
        /// <summary>
        /// The properties a UGC battle uses.
        /// </summary>
        Dictionary<ActorPropertyType, float> ugcProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> internalProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> trainProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> _equip_properties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> affinityProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> runeProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> runeRankProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> building_properties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> breakProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> talentProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> starSoulProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> ugcCardTeamProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> heroArrayProperties = new Dictionary<ActorPropertyType, float>();
        Dictionary<ActorPropertyType, float> heroArrayLinkProperties = new Dictionary<ActorPropertyType, float>();
        /// <summary>
        /// The UGC score bonuses BizHero.CalculateUGCCardRateCard/Trap give every hero; added to the
        /// final properties.
        /// </summary>
        public Dictionary<ActorPropertyType, float> ugcCardRate = new Dictionary<ActorPropertyType, float>();

        public ReactiveDictionary<ActorPropertyType, float> Properties { get { return _properties; } }
        public Dictionary<ActorPropertyType, float> BasicProperties { get { return basicProperties; } }
        public Dictionary<ActorPropertyType, float> InternalProperties { get { return internalProperties; } }
        public Dictionary<ActorPropertyType, float> HeroArrayProperties { get { return heroArrayProperties; } }
        public Dictionary<ActorPropertyType, float> UGCProperties { get { return ugcProperties; } }
        public Dictionary<ActorPropertyType, float> StarSoulProperties { get { return starSoulProperties; } }

        // Key lists the calculation copies the keys into before it zeroes a table.
        List<ActorPropertyType> basicKeys = new List<ActorPropertyType>();
        List<ActorPropertyType> ugcKeys = new List<ActorPropertyType>();
        List<ActorPropertyType> internalKeys = new List<ActorPropertyType>();
        List<ActorPropertyType> heroTrainKeys = new List<ActorPropertyType>();
        List<ActorPropertyType> keys_equip = new List<ActorPropertyType>();
        List<ActorPropertyType> keys_affinity = new List<ActorPropertyType>();
        List<ActorPropertyType> keys_rune = new List<ActorPropertyType>();
        List<ActorPropertyType> keys_runeRank = new List<ActorPropertyType>();
        List<ActorPropertyType> buildingPropertyKeys = new List<ActorPropertyType>();
        List<ActorPropertyType> heroBreakProertyKeys = new List<ActorPropertyType>();
        List<ActorPropertyType> starSoulProertyKeys = new List<ActorPropertyType>();
        List<ActorPropertyType> heroArrayProertyKeys = new List<ActorPropertyType>();

        /// <summary>
        /// 情缘等级
        /// One entry for each of the hero's five affinities (0 or -1 when not active).
        /// </summary>
        public int[] heroAffinityLevelArray = new int[5];
        #endregion

        #region 请求状态
        System.Action<bool, string> heroTrainRefreshCallBack;
        System.Action<bool, int> heroTrainSaveCallBack;
        System.Action<bool, SkillTrainData> heroSkillLevelUpCallBack;
        System.Action<bool, SkillTrainData> heroSkillLevelUpOnekeyCallBack;
        System.Action<bool> heroBreakCallBack;
        System.Action<bool> heroOneKeyInlayCallBack;
        System.Action<bool> __isComposeSuccess;
        /// <summary>
        /// Runs after a training result is saved.
        /// </summary>
        public HeroDataHandler byf;

        /// <summary>
        /// The exp book of every level-up request still waiting for its reply.
        /// </summary>
        List<int> __record_item_id = new List<int>();
        int oldLevel;
        bool waitForSaveTrainResult;
        int _selected_slot_idx;
        int __compose_rune_id;
        #endregion

        /// <summary>
        /// A hero not owned yet: level 1, the star of its RefHeroStar row (tens are the star, units
        /// the phase), rank 0, six empty rune slots and skills at level 1.
        /// </summary>
        public DataHero(int _heroId)
        {
            hero_id = _heroId;
            int _star = 0;
            RefHeroStar _refStar = RefHeroStar.GetRefData(_heroId);
            if (_refStar != null)
            {
                _star = _refStar.starLv;
            }
            _level = new ReactiveProperty<int>(1);
            _exp = new ReactiveProperty<int>(0);
            _starLevel = new ReactiveProperty<int>(_star / 10);
            _phase = new ReactiveProperty<int>(_star % 10);
            _rankLevel = new ReactiveProperty<int>(0);
            _actived = new ReactiveProperty<bool>(false);
            __fight_power = new ReactiveProperty<int>(0);
            uniqueWeaponLevel = new ReactiveProperty<int>(0);
            BreakLevel = new ReactiveProperty<int>(0);
            ShardCount = new ReactiveProperty<int>(0);
            MaxHpTrainData = new ReactiveProperty<int>(0);
            PhyAttTrainData = new ReactiveProperty<int>(0);
            MagicAttTrainData = new ReactiveProperty<int>(0);
            PhyDefTrainData = new ReactiveProperty<int>(0);
            MagicDefTrainData = new ReactiveProperty<int>(0);
            heroTrainTempString = string.Empty;
            _runeIds = new ReactiveCollection<int>();
            // OnRecv_HeroAddRank fills and clears six slots.
            for (int i = 0; i < 6; i++)
            {
                _runeIds.Add(0);
            }
            skillTrainData = new SkillTrainData();
            skillTrainData.Reset();

            MsgSender.RegisterMsg(SendType.HeroAttributeChange, OnArrayViceArrayAttributeChange);
            MsgSender.RegisterMsg(SendType.HeroAttributeChange, OnOwnAttributeChange);
        }

        /// <summary>
        /// Stops listening to the other heroes' changes; the hero list is dropped after this.
        /// </summary>
        public void Dispose()
        {
            MsgSender.UnregisterMsg(SendType.HeroAttributeChange, OnArrayViceArrayAttributeChange);
            MsgSender.UnregisterMsg(SendType.HeroAttributeChange, OnOwnAttributeChange);
        }

        /// <summary>
        /// Once this hero's properties are final (CalculateProperties sends its id last), its combat
        /// power follows them.
        /// </summary>
        private void OnOwnAttributeChange(params object[] _objs)
        {
            if (_objs.Length > 0 && (int)_objs[0] == hero_id)
            {
                CalculateHeroCombatPower();
            }
        }

        /// <summary>
        /// Runs between the steps of CalculateProperties: a step that leaves a property that is not
        /// a finite number is logged with the hero and the property, so the faulty table row can be
        /// found.
        /// </summary>
        void testFunction()
        {
            foreach (var _pair in _properties)
            {
                if (float.IsNaN(_pair.Value) || float.IsInfinity(_pair.Value))
                {
                    CatDebugger.LogError(string.Format("英雄{0}的属性{1}计算异常: {2}", hero_id, _pair.Key, _pair.Value));
                }
            }
        }
    }
}

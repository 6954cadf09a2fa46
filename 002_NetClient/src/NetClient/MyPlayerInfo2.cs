/*
 * Converts one large player-state record between its public fields and a ProtoBodyStream byte
 * layout. Size predicts the encoded length. Pack writes every field in a fixed order, and Unpack
 * reads them back in that same order, so all three members must change together. Strings go out as
 * zero-terminated UTF-8 and each list as a 16-bit count followed by its elements. Nested bodies
 * handle their own bytes through their own Size, Pack and Unpack. Unpack appends to the list
 * fields instead of replacing them, so decoding into an instance that already holds data mixes old
 * and new entries; decode into a freshly built object.
 */
using System;
using System.Text;
using System.Collections.Generic;
namespace NetClient {
    public class MyPlayerInfo2
        : IProtoBody {
        /// <summary>
        /// The fields are declared in the same order Pack writes them, so this declaration list
        /// doubles as the wire layout; keep it in step with Pack and Unpack when editing.
        /// </summary>
        public byte _class;
        public byte _sex;
        public string _name;
        public byte _level;
        public uint _exp;
        public uint _gold;
        public uint _diamond;
        public uint _hp;
        public ushort _energy;
        public uint _energy_restore_pass;
        public byte _icon;
        public byte _vip_level;
        public ushort _map_id;
        public float _x;
        public float _y;
        public float _rot;
        public byte _phase;
        public string _newest_chapter_id;
        /// <summary>
        /// Every list field is created with the object so Size, Pack and Unpack can loop over it or
        /// append to it without a null check; setting any of them to null would make all three
        /// throw a NullReferenceException.
        /// </summary>
        public List<HeroInfo4> _hero_set = new List<HeroInfo4>();
        public List<EquipInfo> _equip_set = new List<EquipInfo>();
        public List<DungeonTeam> _dungeon_team_set = new List<DungeonTeam>();
        public List<OtherItem> _other_item_set = new List<OtherItem>();
        public List<CMsg_Chapter> _chapter_set = new List<CMsg_Chapter>();
        /// <summary>
        /// Unlike the lists, this nested body has no count prefix. It is always written and read
        /// exactly once, in place between the chapter list and the soul list.
        /// </summary>
        public CustomPassInfo _custom_pass_set = new CustomPassInfo();
        public List<Soul> _soul_set = new List<Soul>();
        public string _bldgs_info;
        public uint _crystal;
        public ushort _vigour;
        public uint _vigour_restore_pass;
        public List<MsgRemainTime> _timer_set = new List<MsgRemainTime>();
        public byte _today_vigour_buy_times;
        public uint _prestige;
        public string _draw_info;
        public uint _max_arena_rank;
        public List<GoodsBuyTimes> _goods_buy_times_set = new List<GoodsBuyTimes>();
        public byte _num_new_mails;
        /// <summary>
        /// Holds raw bytes rather than nested bodies, so each element costs exactly one byte in
        /// Size, Pack and Unpack.
        /// </summary>
        public List<byte> _guide = new List<byte>();
        public uint _cloud_iron;
        public List<UgcMobCardSet> _mob_card_set = new List<UgcMobCardSet>();
        public List<UgcMapSkillSet> _map_skill_set = new List<UgcMapSkillSet>();
        public List<UgcMapSet> _map_set = new List<UgcMapSet>();
        public List<UgcUnitSet> _unit_set = new List<UgcUnitSet>();
        public ushort _ugc_score;
        public string _ugc_attacker_form;
        public string _ugc_defender_form;
        public List<GlobalCount> _global_count_set = new List<GlobalCount>();
        public uint _data_bits;
        public byte _ugc_cs_level;
        public byte _ugc_ts_level;
        public string _fight_entrance;
        public string _boss_info;
        public uint _boss_coin;
        public uint _tower_coin;
        public bool _tower_daily_rewards;
        public bool _tower_stars_rewards;
        public uint _max_power;
        public bool _trial_flag;
        public uint _duelist_coin;
        public List<DynamicGlobalCount> _dynamic_global_count_set = new List<DynamicGlobalCount>();
        public ushort _task_guide;
        public bool _task_main_line_flag;
        public bool _task_achievement_flag;
        public bool _task_daily_flag;
        public uint _player_id;
        public uint _star_reward_receive;
        public uint _magic_spar;
        public List<OtherCurrencyC> _other_currency_set = new List<OtherCurrencyC>();
        public uint _need_update_flag;
        public uint _vip_exp;
        public byte _res_island_step;
        public byte _base_island_step;
        public ushort _petroleum;
        public uint _petroleum_restore_pass;
        public byte _ugc_resource_gainable_flag;
        public List<UgcCard2> _ugc_card_set = new List<UgcCard2>();
        public ushort _role_hero_id;
        public List<StarSoul2> _star_souls = new List<StarSoul2>();
        public List<GuildSkillInfo> _guild_skill = new List<GuildSkillInfo>();
        public bool _resource_back_flag;
        /// <summary>
        /// Computes the byte length Pack's writes add up to. It adds the UTF-8 length of each
        /// string body and the Size reported by each nested element to a fixed base. The total is
        /// only right if every nested type's Size is right too.
        /// </summary>
        internal override int
        Size {
            get {
                int s = 0;
                // A null string adds no body bytes, only its terminator, which is already inside
                // the constant below. GetByteCount measures UTF-8 bytes, not characters, so a
                // character such as 'é' counts as 2.
                if (_name != null) s += UTF8Encoding.UTF8.GetByteCount(_name);
                if (_newest_chapter_id != null) s += UTF8Encoding.UTF8.GetByteCount(_newest_chapter_id);
                // Each element reports its own encoded size; the list's two-byte count prefix is
                // not added here but is part of the fixed constant.
                for (int i = 0; i < _hero_set.Count; ++i) s += _hero_set[i].Size;
                for (int i = 0; i < _equip_set.Count; ++i) s += _equip_set[i].Size;
                for (int i = 0; i < _dungeon_team_set.Count; ++i) s += _dungeon_team_set[i].Size;
                for (int i = 0; i < _other_item_set.Count; ++i) s += _other_item_set[i].Size;
                for (int i = 0; i < _chapter_set.Count; ++i) s += _chapter_set[i].Size;
                // Added unconditionally because Pack always writes this nested body, even when it
                // carries nothing.
                s += ((_custom_pass_set).Size);
                for (int i = 0; i < _soul_set.Count; ++i) s += _soul_set[i].Size;
                if (_bldgs_info != null) s += UTF8Encoding.UTF8.GetByteCount(_bldgs_info);
                for (int i = 0; i < _timer_set.Count; ++i) s += _timer_set[i].Size;
                if (_draw_info != null) s += UTF8Encoding.UTF8.GetByteCount(_draw_info);
                for (int i = 0; i < _goods_buy_times_set.Count; ++i) s += _goods_buy_times_set[i].Size;
                // Each guide entry is one byte, so the list length is its byte size.
                s += _guide.Count;
                for (int i = 0; i < _mob_card_set.Count; ++i) s += _mob_card_set[i].Size;
                for (int i = 0; i < _map_skill_set.Count; ++i) s += _map_skill_set[i].Size;
                for (int i = 0; i < _map_set.Count; ++i) s += _map_set[i].Size;
                for (int i = 0; i < _unit_set.Count; ++i) s += _unit_set[i].Size;
                if (_ugc_attacker_form != null) s += UTF8Encoding.UTF8.GetByteCount(_ugc_attacker_form);
                if (_ugc_defender_form != null) s += UTF8Encoding.UTF8.GetByteCount(_ugc_defender_form);
                for (int i = 0; i < _global_count_set.Count; ++i) s += _global_count_set[i].Size;
                if (_fight_entrance != null) s += UTF8Encoding.UTF8.GetByteCount(_fight_entrance);
                if (_boss_info != null) s += UTF8Encoding.UTF8.GetByteCount(_boss_info);
                for (int i = 0; i < _dynamic_global_count_set.Count; ++i) s += _dynamic_global_count_set[i].Size;
                for (int i = 0; i < _other_currency_set.Count; ++i) s += _other_currency_set[i].Size;
                for (int i = 0; i < _ugc_card_set.Count; ++i) s += _ugc_card_set[i].Size;
                for (int i = 0; i < _star_souls.Count; ++i) s += _star_souls[i].Size;
                for (int i = 0; i < _guild_skill.Count; ++i) s += _guild_skill[i].Size;
                // 176 = 130 bytes of fixed-width scalars (bools counted as one byte) + 8
                // terminators for the eight strings + 38 for the two-byte counts of the nineteen
                // lists. Changing any field's type, or adding or removing a field, means
                // recomputing this constant. Example: a three-letter ASCII _name, every other
                // string null and every list empty gives 3 + 176 = 179, plus whatever
                // _custom_pass_set reports.
                s += 176;
                return s;
            }
        }
        /// <summary>
        /// No tags or field ids go on the wire; position alone identifies each field. Inserting,
        /// removing or reordering a write without the matching change in Unpack shifts every later
        /// field for the reader. Nested bodies write themselves into the same stream at their
        /// position in the sequence.
        /// </summary>
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ps.WriteByte(_class);
            ps.WriteByte(_sex);
            // Written as zero-terminated UTF-8, matching the one terminator byte per string that
            // Size folds into its constant.
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_level);
            ps.WriteUInt32(_exp);
            ps.WriteUInt32(_gold);
            ps.WriteUInt32(_diamond);
            ps.WriteUInt32(_hp);
            ps.WriteUInt16(_energy);
            ps.WriteUInt32(_energy_restore_pass);
            ps.WriteByte(_icon);
            ps.WriteByte(_vip_level);
            ps.WriteUInt16(_map_id);
            // Each coordinate is written through WriteFloat and counted as four bytes in the Size
            // constant.
            ps.WriteFloat(_x);
            ps.WriteFloat(_y);
            ps.WriteFloat(_rot);
            ps.WriteByte(_phase);
            ps.WriteUtf8StringZ(_newest_chapter_id);
            // The count is cast to 16 bits, so a list must hold at most 65535 entries for the
            // prefix to match the elements that follow. This prefix-then-elements pattern repeats
            // for every list below.
            ps.WriteUInt16((ushort)_hero_set.Count);
            for (int i = 0; i < _hero_set.Count; ++i) _hero_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_equip_set.Count);
            for (int i = 0; i < _equip_set.Count; ++i) _equip_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_dungeon_team_set.Count);
            for (int i = 0; i < _dungeon_team_set.Count; ++i) _dungeon_team_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_other_item_set.Count);
            for (int i = 0; i < _other_item_set.Count; ++i) _other_item_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_chapter_set.Count);
            for (int i = 0; i < _chapter_set.Count; ++i) _chapter_set[i].Pack(ps);
            ((_custom_pass_set)).Pack(ps);
            ps.WriteUInt16((ushort)_soul_set.Count);
            for (int i = 0; i < _soul_set.Count; ++i) _soul_set[i].Pack(ps);
            ps.WriteUtf8StringZ(_bldgs_info);
            ps.WriteUInt32(_crystal);
            ps.WriteUInt16(_vigour);
            ps.WriteUInt32(_vigour_restore_pass);
            ps.WriteUInt16((ushort)_timer_set.Count);
            for (int i = 0; i < _timer_set.Count; ++i) _timer_set[i].Pack(ps);
            ps.WriteByte(_today_vigour_buy_times);
            ps.WriteUInt32(_prestige);
            ps.WriteUtf8StringZ(_draw_info);
            ps.WriteUInt32(_max_arena_rank);
            ps.WriteUInt16((ushort)_goods_buy_times_set.Count);
            for (int i = 0; i < _goods_buy_times_set.Count; ++i) _goods_buy_times_set[i].Pack(ps);
            ps.WriteByte(_num_new_mails);
            ps.WriteUInt16((ushort)_guide.Count);
            // Guide bytes are written one after another with no per-element framing.
            for (int i = 0; i < _guide.Count; ++i) ps.WriteByte(_guide[i]);
            ps.WriteUInt32(_cloud_iron);
            ps.WriteUInt16((ushort)_mob_card_set.Count);
            for (int i = 0; i < _mob_card_set.Count; ++i) _mob_card_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_map_skill_set.Count);
            for (int i = 0; i < _map_skill_set.Count; ++i) _map_skill_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_map_set.Count);
            for (int i = 0; i < _map_set.Count; ++i) _map_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_unit_set.Count);
            for (int i = 0; i < _unit_set.Count; ++i) _unit_set[i].Pack(ps);
            ps.WriteUInt16(_ugc_score);
            ps.WriteUtf8StringZ(_ugc_attacker_form);
            ps.WriteUtf8StringZ(_ugc_defender_form);
            ps.WriteUInt16((ushort)_global_count_set.Count);
            for (int i = 0; i < _global_count_set.Count; ++i) _global_count_set[i].Pack(ps);
            ps.WriteUInt32(_data_bits);
            ps.WriteByte(_ugc_cs_level);
            ps.WriteByte(_ugc_ts_level);
            ps.WriteUtf8StringZ(_fight_entrance);
            ps.WriteUtf8StringZ(_boss_info);
            ps.WriteUInt32(_boss_coin);
            ps.WriteUInt32(_tower_coin);
            ps.WriteBool(_tower_daily_rewards);
            ps.WriteBool(_tower_stars_rewards);
            ps.WriteUInt32(_max_power);
            ps.WriteBool(_trial_flag);
            ps.WriteUInt32(_duelist_coin);
            ps.WriteUInt16((ushort)_dynamic_global_count_set.Count);
            for (int i = 0; i < _dynamic_global_count_set.Count; ++i) _dynamic_global_count_set[i].Pack(ps);
            ps.WriteUInt16(_task_guide);
            ps.WriteBool(_task_main_line_flag);
            ps.WriteBool(_task_achievement_flag);
            ps.WriteBool(_task_daily_flag);
            ps.WriteUInt32(_player_id);
            ps.WriteUInt32(_star_reward_receive);
            ps.WriteUInt32(_magic_spar);
            ps.WriteUInt16((ushort)_other_currency_set.Count);
            for (int i = 0; i < _other_currency_set.Count; ++i) _other_currency_set[i].Pack(ps);
            ps.WriteUInt32(_need_update_flag);
            ps.WriteUInt32(_vip_exp);
            ps.WriteByte(_res_island_step);
            ps.WriteByte(_base_island_step);
            ps.WriteUInt16(_petroleum);
            ps.WriteUInt32(_petroleum_restore_pass);
            ps.WriteByte(_ugc_resource_gainable_flag);
            ps.WriteUInt16((ushort)_ugc_card_set.Count);
            for (int i = 0; i < _ugc_card_set.Count; ++i) _ugc_card_set[i].Pack(ps);
            ps.WriteUInt16(_role_hero_id);
            ps.WriteUInt16((ushort)_star_souls.Count);
            for (int i = 0; i < _star_souls.Count; ++i) _star_souls[i].Pack(ps);
            ps.WriteUInt16((ushort)_guild_skill.Count);
            for (int i = 0; i < _guild_skill.Count; ++i) _guild_skill[i].Pack(ps);
            ps.WriteBool(_resource_back_flag);
        }
        /// <summary>
        /// Reads the fields back in Pack's order and returns true only if every read and every
        /// nested Unpack succeeded. On the first failure it returns false at once. Fields read so
        /// far stay set, and later ones keep their previous values, so the caller should discard
        /// the object.
        /// </summary>
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            // Running out of bytes partway through the record arrives as an EosException from the
            // stream; the catch below turns it into false instead of letting it propagate.
            try {
                _class = ps.ReadByte();
                _sex = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                _level = ps.ReadByte();
                _exp = ps.ReadUInt32();
                _gold = ps.ReadUInt32();
                _diamond = ps.ReadUInt32();
                _hp = ps.ReadUInt32();
                _energy = ps.ReadUInt16();
                _energy_restore_pass = ps.ReadUInt32();
                _icon = ps.ReadByte();
                _vip_level = ps.ReadByte();
                _map_id = ps.ReadUInt16();
                _x = ps.ReadFloat();
                _y = ps.ReadFloat();
                _rot = ps.ReadFloat();
                _phase = ps.ReadByte();
                _newest_chapter_id = ps.ReadUtf8StringZ();
                {
                    // The count is read before any element, so a count of 0 adds nothing and moves
                    // straight on to the next field. Each element is a new instance filled from
                    // the same stream.
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        HeroInfo4 v = new HeroInfo4();
                        // A nested failure stops the whole read immediately; heroes already added
                        // stay in _hero_set.
                        if (!v.Unpack(ps)) return false;
                        _hero_set.Add(v);
                    }
                }
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        EquipInfo v = new EquipInfo();
                        if (!v.Unpack(ps)) return false;
                        _equip_set.Add(v);
                    }
                }
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        DungeonTeam v = new DungeonTeam();
                        if (!v.Unpack(ps)) return false;
                        _dungeon_team_set.Add(v);
                    }
                }
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        OtherItem v = new OtherItem();
                        if (!v.Unpack(ps)) return false;
                        _other_item_set.Add(v);
                    }
                }
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        CMsg_Chapter v = new CMsg_Chapter();
                        if (!v.Unpack(ps)) return false;
                        _chapter_set.Add(v);
                    }
                }
                {
                    // Decoded into the instance created at field initialisation, with no count
                    // read first, mirroring Pack.
                    if (!(_custom_pass_set).Unpack(ps)) return false;
                }
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        Soul v = new Soul();
                        if (!v.Unpack(ps)) return false;
                        _soul_set.Add(v);
                    }
                }
                _bldgs_info = ps.ReadUtf8StringZ();
                _crystal = ps.ReadUInt32();
                _vigour = ps.ReadUInt16();
                _vigour_restore_pass = ps.ReadUInt32();
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        MsgRemainTime v = new MsgRemainTime();
                        if (!v.Unpack(ps)) return false;
                        _timer_set.Add(v);
                    }
                }
                _today_vigour_buy_times = ps.ReadByte();
                _prestige = ps.ReadUInt32();
                _draw_info = ps.ReadUtf8StringZ();
                _max_arena_rank = ps.ReadUInt32();
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        GoodsBuyTimes v = new GoodsBuyTimes();
                        if (!v.Unpack(ps)) return false;
                        _goods_buy_times_set.Add(v);
                    }
                }
                _num_new_mails = ps.ReadByte();
                {
                    ushort count = ps.ReadUInt16();
                    // Guide bytes are appended one by one; a short stream throws partway through,
                    // leaving a partial list.
                    for (int i = 0; i < count; ++i) _guide.Add(ps.ReadByte());
                }
                _cloud_iron = ps.ReadUInt32();
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        UgcMobCardSet v = new UgcMobCardSet();
                        if (!v.Unpack(ps)) return false;
                        _mob_card_set.Add(v);
                    }
                }
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        UgcMapSkillSet v = new UgcMapSkillSet();
                        if (!v.Unpack(ps)) return false;
                        _map_skill_set.Add(v);
                    }
                }
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        UgcMapSet v = new UgcMapSet();
                        if (!v.Unpack(ps)) return false;
                        _map_set.Add(v);
                    }
                }
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        UgcUnitSet v = new UgcUnitSet();
                        if (!v.Unpack(ps)) return false;
                        _unit_set.Add(v);
                    }
                }
                _ugc_score = ps.ReadUInt16();
                _ugc_attacker_form = ps.ReadUtf8StringZ();
                _ugc_defender_form = ps.ReadUtf8StringZ();
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        GlobalCount v = new GlobalCount();
                        if (!v.Unpack(ps)) return false;
                        _global_count_set.Add(v);
                    }
                }
                _data_bits = ps.ReadUInt32();
                _ugc_cs_level = ps.ReadByte();
                _ugc_ts_level = ps.ReadByte();
                _fight_entrance = ps.ReadUtf8StringZ();
                _boss_info = ps.ReadUtf8StringZ();
                _boss_coin = ps.ReadUInt32();
                _tower_coin = ps.ReadUInt32();
                _tower_daily_rewards = ps.ReadBool();
                _tower_stars_rewards = ps.ReadBool();
                _max_power = ps.ReadUInt32();
                _trial_flag = ps.ReadBool();
                _duelist_coin = ps.ReadUInt32();
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        DynamicGlobalCount v = new DynamicGlobalCount();
                        if (!v.Unpack(ps)) return false;
                        _dynamic_global_count_set.Add(v);
                    }
                }
                _task_guide = ps.ReadUInt16();
                _task_main_line_flag = ps.ReadBool();
                _task_achievement_flag = ps.ReadBool();
                _task_daily_flag = ps.ReadBool();
                _player_id = ps.ReadUInt32();
                _star_reward_receive = ps.ReadUInt32();
                _magic_spar = ps.ReadUInt32();
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        OtherCurrencyC v = new OtherCurrencyC();
                        if (!v.Unpack(ps)) return false;
                        _other_currency_set.Add(v);
                    }
                }
                _need_update_flag = ps.ReadUInt32();
                _vip_exp = ps.ReadUInt32();
                _res_island_step = ps.ReadByte();
                _base_island_step = ps.ReadByte();
                _petroleum = ps.ReadUInt16();
                _petroleum_restore_pass = ps.ReadUInt32();
                _ugc_resource_gainable_flag = ps.ReadByte();
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        UgcCard2 v = new UgcCard2();
                        if (!v.Unpack(ps)) return false;
                        _ugc_card_set.Add(v);
                    }
                }
                _role_hero_id = ps.ReadUInt16();
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        StarSoul2 v = new StarSoul2();
                        if (!v.Unpack(ps)) return false;
                        _star_souls.Add(v);
                    }
                }
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        GuildSkillInfo v = new GuildSkillInfo();
                        if (!v.Unpack(ps)) return false;
                        _guild_skill.Add(v);
                    }
                }
                // This is the last read. Any bytes left in the stream after it are not checked, so
                // Unpack still returns true.
                _resource_back_flag = ps.ReadBool();
            } catch (ProtoBodyStream.EosException) {
                // Any EosException that escapes while reading, including one from a nested element
                // that does not catch it itself, ends here as false.
                return false;
            }
            return true;
        }
    }
}

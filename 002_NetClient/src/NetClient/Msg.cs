/*
 * Defines message bodies that convert to and from a ProtoBodyStream. Each class reports its
 * encoded byte length through Size, writes its fields in a fixed order through Pack, and reads
 * them back in that same order through Unpack. A list is encoded as a two-byte element count
 * followed by its elements, and nested bodies use their own Size, Pack and Unpack. Unpack turns a
 * ProtoBodyStream.EosException (the stream running out of data) into a false result, and a false
 * from any nested element stops the outer read at once. Within a class, Size, Pack and Unpack must
 * cover the same fields in the same order and widths, or the reported length and the encoded bytes
 * no longer agree.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;


namespace NetClient
{
    // MailItem
    public class MailItem : IProtoBody
    {
        /// <summary>
        /// These four fields are encoded in declaration order as 2 + 1 + 2 + 1 bytes, with no tags
        /// or separators between them.
        /// </summary>
        public ushort _item_id;
        public byte _type;
        public ushort _quantity;
        public bool _taken;

        internal override int Size
        {
            get
            {
                int size = 0;
                // 6 = 2 (_item_id) + 1 (_type) + 2 (_quantity) + 1 (_taken). The total holds only
                // if WriteBool emits exactly one byte.
                size += 6;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The write order must match the read order in Unpack, because the reader knows where
            // a field is only by its position.
            ps.WriteUInt16(_item_id);
            ps.WriteByte(_type);
            ps.WriteUInt16(_quantity);
            ps.WriteBool(_taken);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            // Reads the fields in the same order Pack wrote them. If the stream ends part way, the
            // fields already read keep their new values and the rest keep their old ones.
            try
            {
                _item_id = ps.ReadUInt16();
                _type = ps.ReadByte();
                _quantity = ps.ReadUInt16();
                _taken = ps.ReadBool();
            }
            catch (ProtoBodyStream.EosException)
            {
                // A stream that is too short shows up here as an exception and becomes a false
                // result instead of propagating to the caller.
                return false;
            }
            return true;
        }
    }

    // MailItem2
    public class MailItem2 : IProtoBody
    {
        /// <summary>
        /// Encoded as 2 + 4 bytes. The total matches MailItem's 6, but the layout is different, so
        /// the two types cannot be read in place of each other.
        /// </summary>
        public ushort _item_id;
        public uint _quantity;

        internal override int Size
        {
            get
            {
                int size = 0;
                // 6 = 2 (_item_id as UInt16) + 4 (_quantity as UInt32).
                size += 6;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // _quantity is written at full UInt32 width here, unlike the UInt16 quantity in
            // MailItem.
            ps.WriteUInt16(_item_id);
            ps.WriteUInt32(_quantity);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // The read order and widths must mirror Pack: two bytes for _item_id, then four
                // bytes for _quantity.
                _item_id = ps.ReadUInt16();
                _quantity = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

    // MaxPowerChangedNotify
    public class MaxPowerChangedNotify : IProtoBody
    {
        /// <summary>
        /// This is the body's only field, so the encoded form is just these four bytes.
        /// </summary>
        public uint _max_power;

        internal override int Size
        {
            get
            {
                int size = 0;
                // 4 bytes for the single UInt32 field.
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_max_power);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // A stream with fewer than four bytes left throws here, and the catch below turns
                // that into false.
                _max_power = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

    // MsgPreAward
    public class MsgPreAward : IProtoBody
    {
        /// <summary>
        /// Created empty so that Size, Pack and Unpack can use it without a null check. The list
        /// must not be set to null.
        /// </summary>
        public List<PreAward> _pre_award = new List<PreAward>();

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _pre_award.Count; ++i)
                {
                    // Each PreAward reports its own Size, so entries of differing lengths are
                    // summed one by one instead of multiplied by a fixed width.
                    size += _pre_award[i].Size;
                }
                // 2 bytes for the count prefix that Pack writes first. An empty list therefore
                // gives a Size of 2, and three 5-byte entries would give 2 + 15 = 17.
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The count is written as a UInt16, so the list must hold at most 65535 entries for
            // the prefix to match the number of entries that follow it.
            ps.WriteUInt16((ushort)_pre_award.Count);
            for (int i = 0; i < _pre_award.Count; ++i)
            {
                _pre_award[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // The count prefix alone decides how many PreAward bodies are read next. A count
                // of 0 reads nothing more and returns true.
                ushort i_maxi = ps.ReadUInt16();
                for (int i = 0; i < i_maxi; ++i)
                {
                    PreAward v = new PreAward();
                    // Each element catches its own end-of-stream error and returns false. That
                    // false is passed straight up, without reaching the catch below.
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    // Adds to whatever _pre_award already holds, so Unpack expects a freshly
                    // constructed instance. Unpacking twice into one object keeps both batches.
                    _pre_award.Add(v);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                // Reached when reading the count prefix itself fails. When an element fails part
                // way, the list keeps the entries decoded before it.
                return false;
            }
            return true;
        }
    }

    // MsgQuantity
    public class MsgQuantity : IProtoBody
    {
        /// <summary>
        /// Encoded as a plain four-byte UInt32 with no prefix.
        /// </summary>
        public uint _quantity;

        internal override int Size
        {
            get
            {
                int size = 0;
                // 4 bytes for the UInt32 _quantity.
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_quantity);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Same pattern as MaxPowerChangedNotify: one four-byte read, and a short stream
                // gives false.
                _quantity = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

    // MsgRemainTime
    public class MsgRemainTime : IProtoBody
    {
        /// <summary>
        /// Encoded as 2 + 1 + 4 bytes. MyPlayerInfo also stores instances of this type in its
        /// _timer_set list.
        /// </summary>
        public ushort _id;
        public byte _etype;
        public uint _remain_tm;

        internal override int Size
        {
            get
            {
                int size = 0;
                // 7 = 2 (_id) + 1 (_etype) + 4 (_remain_tm).
                size += 7;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The fields are written in declaration order. Changing the order here requires the
            // same change in Unpack.
            ps.WriteUInt16(_id);
            ps.WriteByte(_etype);
            ps.WriteUInt32(_remain_tm);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Reads 2, then 1, then 4 bytes. A stream with 5 bytes left fails on _remain_tm
                // and returns false after _id and _etype have been set.
                _id = ps.ReadUInt16();
                _etype = ps.ReadByte();
                _remain_tm = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

    // MsgRemainTm
    public class MsgRemainTm : IProtoBody
    {
        /// <summary>
        /// A single UInt32 body with the same four-byte layout as MsgQuantity and
        /// MaxPowerChangedNotify.
        /// </summary>
        public uint _remain_time;

        internal override int Size
        {
            get
            {
                int size = 0;
                // 4 bytes for the UInt32 _remain_time.
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_remain_time);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _remain_time = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

    // MulitOtherItem
    public class MulitOtherItem : IProtoBody
    {
        /// <summary>
        /// Created empty so that the count-prefixed encoding always has a list to measure. The list
        /// must not be null.
        /// </summary>
        public List<OtherItem2> _other_items = new List<OtherItem2>();

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _other_items.Count; ++i)
                {
                    // The Size of each OtherItem2 is added one by one, so entries of differing
                    // lengths are handled.
                    size += _other_items[i].Size;
                }
                // Adds the two-byte count prefix. With no items, Size is 2.
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The UInt16 count limits the list to 65535 entries if the prefix is to match what
            // follows.
            ps.WriteUInt16((ushort)_other_items.Count);
            for (int i = 0; i < _other_items.Count; ++i)
            {
                _other_items[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // The prefix tells how many OtherItem2 bodies to decode. A failure in any one of
                // them stops the loop and returns false.
                ushort i_maxi = ps.ReadUInt16();
                for (int i = 0; i < i_maxi; ++i)
                {
                    OtherItem2 v = new OtherItem2();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    // Appends to the existing list, so a reused instance would keep earlier items
                    // ahead of the new ones.
                    _other_items.Add(v);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

    // MyPlayerInfo
    public class MyPlayerInfo : IProtoBody
    {
        /// <summary>
        /// The fields are laid out in declaration order. Size, Pack and Unpack all follow this
        /// exact sequence, mixing fixed-width values, UTF-8 strings, count-prefixed lists and one
        /// nested body.
        /// </summary>
        public byte _class;
        public byte _sex;
        /// <summary>
        /// Written by WriteUtf8StringZ. Size adds its UTF-8 byte count plus one extra byte that is
        /// counted inside the constant at the end of Size.
        /// </summary>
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
        /// Each list field below is initialised empty and encoded as a UInt16 count followed by its
        /// elements. None of them may be null, because Size and Pack read Count without checking.
        /// </summary>
        public List<HeroInfo> _hero_set = new List<HeroInfo>();
        public List<EquipInfo> _equip_set = new List<EquipInfo>();
        public List<DungeonTeam> _dungeon_team_set = new List<DungeonTeam>();
        public List<OtherItem> _other_item_set = new List<OtherItem>();
        public List<CMsg_Chapter> _chapter_set = new List<CMsg_Chapter>();
        /// <summary>
        /// A single nested body with no count prefix. Size, Pack and Unpack all call it directly,
        /// so it must not be null.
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
        /// Raw bytes rather than nested bodies: each element takes exactly one byte after the count
        /// prefix.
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
        /// <summary>
        /// This is the last field written and read, so it is the final two bytes of the encoded
        /// body.
        /// </summary>
        public ushort _role_hero_id;

        internal override int Size
        {
            get
            {
                int size = 0;
                // Only the text's UTF-8 bytes are added here. A null string adds nothing at this
                // point, but its extra byte is still inside the constant 171.
                if (_name != null)
                {
                    // The count is in UTF-8 bytes, not characters: a two-character string with one
                    // accented letter counts as 3.
                    size += System.Text.Encoding.UTF8.GetByteCount(_name);
                }
                if (_newest_chapter_id != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_newest_chapter_id);
                }
                for (int i = 0; i < _hero_set.Count; ++i)
                {
                    size += _hero_set[i].Size;
                }
                for (int i = 0; i < _equip_set.Count; ++i)
                {
                    size += _equip_set[i].Size;
                }
                for (int i = 0; i < _dungeon_team_set.Count; ++i)
                {
                    size += _dungeon_team_set[i].Size;
                }
                for (int i = 0; i < _other_item_set.Count; ++i)
                {
                    size += _other_item_set[i].Size;
                }
                for (int i = 0; i < _chapter_set.Count; ++i)
                {
                    size += _chapter_set[i].Size;
                }
                // Added once, with no loop and no count prefix, because _custom_pass_set is one
                // object rather than a list.
                size += _custom_pass_set.Size;
                for (int i = 0; i < _soul_set.Count; ++i)
                {
                    size += _soul_set[i].Size;
                }
                if (_bldgs_info != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_bldgs_info);
                }
                for (int i = 0; i < _timer_set.Count; ++i)
                {
                    size += _timer_set[i].Size;
                }
                if (_draw_info != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_draw_info);
                }
                for (int i = 0; i < _goods_buy_times_set.Count; ++i)
                {
                    size += _goods_buy_times_set[i].Size;
                }
                // Each _guide entry is one byte, so the element count is also its byte length. Its
                // two-byte prefix is inside the constant 171.
                size += _guide.Count;
                for (int i = 0; i < _mob_card_set.Count; ++i)
                {
                    size += _mob_card_set[i].Size;
                }
                for (int i = 0; i < _map_skill_set.Count; ++i)
                {
                    size += _map_skill_set[i].Size;
                }
                for (int i = 0; i < _map_set.Count; ++i)
                {
                    size += _map_set[i].Size;
                }
                for (int i = 0; i < _unit_set.Count; ++i)
                {
                    size += _unit_set[i].Size;
                }
                if (_ugc_attacker_form != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_ugc_attacker_form);
                }
                if (_ugc_defender_form != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_ugc_defender_form);
                }
                for (int i = 0; i < _global_count_set.Count; ++i)
                {
                    size += _global_count_set[i].Size;
                }
                if (_fight_entrance != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_fight_entrance);
                }
                if (_boss_info != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_boss_info);
                }
                for (int i = 0; i < _dynamic_global_count_set.Count; ++i)
                {
                    size += _dynamic_global_count_set[i].Size;
                }
                for (int i = 0; i < _other_currency_set.Count; ++i)
                {
                    size += _other_currency_set[i].Size;
                }
                for (int i = 0; i < _ugc_card_set.Count; ++i)
                {
                    size += _ugc_card_set[i].Size;
                }
                // 171 is 163 bytes of fixed-width fields and 17 two-byte list counts, plus one
                // byte for each of the 8 strings. With every list empty, every string null and a
                // _custom_pass_set of Size 4, the total is 175. Setting _name to a three-character
                // ASCII string and adding two _guide bytes raises it to 180.
                size += 171;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The write order here must stay identical to the read order in Unpack. Any field
            // added, removed or moved must be changed in Size, Pack and Unpack together.
            ps.WriteByte(_class);
            ps.WriteByte(_sex);
            // The string is written in the middle of the fixed fields, so everything after it
            // starts at a position that depends on the string's length.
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
            ps.WriteFloat(_x);
            ps.WriteFloat(_y);
            ps.WriteFloat(_rot);
            ps.WriteByte(_phase);
            ps.WriteUtf8StringZ(_newest_chapter_id);
            // From here on, each list is a UInt16 count followed by its elements. A list over
            // 65535 entries would write a count that no longer matches its elements.
            ps.WriteUInt16((ushort)_hero_set.Count);
            for (int i = 0; i < _hero_set.Count; ++i)
            {
                _hero_set[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_equip_set.Count);
            for (int i = 0; i < _equip_set.Count; ++i)
            {
                _equip_set[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_dungeon_team_set.Count);
            for (int i = 0; i < _dungeon_team_set.Count; ++i)
            {
                _dungeon_team_set[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_other_item_set.Count);
            for (int i = 0; i < _other_item_set.Count; ++i)
            {
                _other_item_set[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_chapter_set.Count);
            for (int i = 0; i < _chapter_set.Count; ++i)
            {
                _chapter_set[i].Pack(ps);
            }
            // Written with no count prefix, in the position that Unpack's direct
            // _custom_pass_set.Unpack call expects.
            _custom_pass_set.Pack(ps);
            ps.WriteUInt16((ushort)_soul_set.Count);
            for (int i = 0; i < _soul_set.Count; ++i)
            {
                _soul_set[i].Pack(ps);
            }
            ps.WriteUtf8StringZ(_bldgs_info);
            ps.WriteUInt32(_crystal);
            ps.WriteUInt16(_vigour);
            ps.WriteUInt32(_vigour_restore_pass);
            ps.WriteUInt16((ushort)_timer_set.Count);
            for (int i = 0; i < _timer_set.Count; ++i)
            {
                _timer_set[i].Pack(ps);
            }
            ps.WriteByte(_today_vigour_buy_times);
            ps.WriteUInt32(_prestige);
            ps.WriteUtf8StringZ(_draw_info);
            ps.WriteUInt32(_max_arena_rank);
            ps.WriteUInt16((ushort)_goods_buy_times_set.Count);
            for (int i = 0; i < _goods_buy_times_set.Count; ++i)
            {
                _goods_buy_times_set[i].Pack(ps);
            }
            ps.WriteByte(_num_new_mails);
            // The guide bytes are written one at a time after their count, matching the one byte
            // per element in Size.
            ps.WriteUInt16((ushort)_guide.Count);
            for (int i = 0; i < _guide.Count; ++i)
            {
                ps.WriteByte(_guide[i]);
            }
            ps.WriteUInt32(_cloud_iron);
            ps.WriteUInt16((ushort)_mob_card_set.Count);
            for (int i = 0; i < _mob_card_set.Count; ++i)
            {
                _mob_card_set[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_map_skill_set.Count);
            for (int i = 0; i < _map_skill_set.Count; ++i)
            {
                _map_skill_set[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_map_set.Count);
            for (int i = 0; i < _map_set.Count; ++i)
            {
                _map_set[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_unit_set.Count);
            for (int i = 0; i < _unit_set.Count; ++i)
            {
                _unit_set[i].Pack(ps);
            }
            // The score sits between the UGC list sets and the two form strings. Unpack reads it
            // at this same point.
            ps.WriteUInt16(_ugc_score);
            ps.WriteUtf8StringZ(_ugc_attacker_form);
            ps.WriteUtf8StringZ(_ugc_defender_form);
            ps.WriteUInt16((ushort)_global_count_set.Count);
            for (int i = 0; i < _global_count_set.Count; ++i)
            {
                _global_count_set[i].Pack(ps);
            }
            ps.WriteUInt32(_data_bits);
            ps.WriteByte(_ugc_cs_level);
            ps.WriteByte(_ugc_ts_level);
            ps.WriteUtf8StringZ(_fight_entrance);
            ps.WriteUtf8StringZ(_boss_info);
            ps.WriteUInt32(_boss_coin);
            ps.WriteUInt32(_tower_coin);
            // Each bool is counted as one byte in the constant 171.
            ps.WriteBool(_tower_daily_rewards);
            ps.WriteBool(_tower_stars_rewards);
            ps.WriteUInt32(_max_power);
            ps.WriteBool(_trial_flag);
            ps.WriteUInt32(_duelist_coin);
            ps.WriteUInt16((ushort)_dynamic_global_count_set.Count);
            for (int i = 0; i < _dynamic_global_count_set.Count; ++i)
            {
                _dynamic_global_count_set[i].Pack(ps);
            }
            ps.WriteUInt16(_task_guide);
            ps.WriteBool(_task_main_line_flag);
            ps.WriteBool(_task_achievement_flag);
            ps.WriteBool(_task_daily_flag);
            ps.WriteUInt32(_player_id);
            ps.WriteUInt32(_star_reward_receive);
            ps.WriteUInt32(_magic_spar);
            ps.WriteUInt16((ushort)_other_currency_set.Count);
            for (int i = 0; i < _other_currency_set.Count; ++i)
            {
                _other_currency_set[i].Pack(ps);
            }
            ps.WriteUInt32(_need_update_flag);
            ps.WriteUInt32(_vip_exp);
            ps.WriteByte(_res_island_step);
            ps.WriteByte(_base_island_step);
            ps.WriteUInt16(_petroleum);
            ps.WriteUInt32(_petroleum_restore_pass);
            ps.WriteByte(_ugc_resource_gainable_flag);
            // The last list, written just before the closing UInt16 _role_hero_id.
            ps.WriteUInt16((ushort)_ugc_card_set.Count);
            for (int i = 0; i < _ugc_card_set.Count; ++i)
            {
                _ugc_card_set[i].Pack(ps);
            }
            ps.WriteUInt16(_role_hero_id);
        }

        /// <summary>
        /// Reads the fields back in the exact order Pack writes them and fills the lists declared
        /// above. The lists are appended to and never cleared, so this expects a freshly
        /// constructed instance.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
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
                // Each list has its own count variable (i_maxi, i_maxi2 and so on), read just
                // before its loop. A count of zero skips the loop and moves straight on to the
                // next field.
                ushort i_maxi = ps.ReadUInt16();
                for (int i = 0; i < i_maxi; ++i)
                {
                    HeroInfo v = new HeroInfo();
                    // A failed element returns false at once. Lists filled earlier stay populated,
                    // and the fields after this point keep their previous values.
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _hero_set.Add(v);
                }
                ushort i_maxi2 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi2; ++i)
                {
                    EquipInfo v = new EquipInfo();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _equip_set.Add(v);
                }
                ushort i_maxi3 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi3; ++i)
                {
                    DungeonTeam v = new DungeonTeam();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _dungeon_team_set.Add(v);
                }
                ushort i_maxi4 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi4; ++i)
                {
                    OtherItem v = new OtherItem();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _other_item_set.Add(v);
                }
                ushort i_maxi5 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi5; ++i)
                {
                    CMsg_Chapter v = new CMsg_Chapter();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _chapter_set.Add(v);
                }
                // Unpacks into the existing _custom_pass_set object rather than a new one. Its
                // false result is passed up in the same way as a list element's.
                if (!_custom_pass_set.Unpack(ps))
                {
                    return false;
                }
                ushort i_maxi6 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi6; ++i)
                {
                    Soul v = new Soul();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _soul_set.Add(v);
                }
                // The two UInt32 values and the UInt16 after this string are located only by how
                // many bytes the string took.
                _bldgs_info = ps.ReadUtf8StringZ();
                _crystal = ps.ReadUInt32();
                _vigour = ps.ReadUInt16();
                _vigour_restore_pass = ps.ReadUInt32();
                ushort i_maxi7 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi7; ++i)
                {
                    MsgRemainTime v = new MsgRemainTime();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _timer_set.Add(v);
                }
                _today_vigour_buy_times = ps.ReadByte();
                _prestige = ps.ReadUInt32();
                _draw_info = ps.ReadUtf8StringZ();
                _max_arena_rank = ps.ReadUInt32();
                ushort i_maxi8 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi8; ++i)
                {
                    GoodsBuyTimes v = new GoodsBuyTimes();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _goods_buy_times_set.Add(v);
                }
                _num_new_mails = ps.ReadByte();
                ushort i_maxi9 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi9; ++i)
                {
                    // Bytes are read directly with no nested Unpack. A short stream throws here
                    // and is handled by the catch at the end of this method.
                    _guide.Add(ps.ReadByte());
                }
                _cloud_iron = ps.ReadUInt32();
                ushort i_maxi10 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi10; ++i)
                {
                    UgcMobCardSet v = new UgcMobCardSet();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _mob_card_set.Add(v);
                }
                ushort i_maxi11 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi11; ++i)
                {
                    UgcMapSkillSet v = new UgcMapSkillSet();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _map_skill_set.Add(v);
                }
                ushort i_maxi12 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi12; ++i)
                {
                    UgcMapSet v = new UgcMapSet();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _map_set.Add(v);
                }
                ushort i_maxi13 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi13; ++i)
                {
                    UgcUnitSet v = new UgcUnitSet();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _unit_set.Add(v);
                }
                // Reads the UInt16 score, then both form strings in the same order Pack wrote
                // them.
                _ugc_score = ps.ReadUInt16();
                _ugc_attacker_form = ps.ReadUtf8StringZ();
                _ugc_defender_form = ps.ReadUtf8StringZ();
                ushort i_maxi14 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi14; ++i)
                {
                    GlobalCount v = new GlobalCount();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _global_count_set.Add(v);
                }
                _data_bits = ps.ReadUInt32();
                _ugc_cs_level = ps.ReadByte();
                _ugc_ts_level = ps.ReadByte();
                _fight_entrance = ps.ReadUtf8StringZ();
                _boss_info = ps.ReadUtf8StringZ();
                _boss_coin = ps.ReadUInt32();
                _tower_coin = ps.ReadUInt32();
                // Each ReadBool consumes the single byte that WriteBool produced for the matching
                // field.
                _tower_daily_rewards = ps.ReadBool();
                _tower_stars_rewards = ps.ReadBool();
                _max_power = ps.ReadUInt32();
                _trial_flag = ps.ReadBool();
                _duelist_coin = ps.ReadUInt32();
                ushort i_maxi15 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi15; ++i)
                {
                    DynamicGlobalCount v = new DynamicGlobalCount();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _dynamic_global_count_set.Add(v);
                }
                _task_guide = ps.ReadUInt16();
                _task_main_line_flag = ps.ReadBool();
                _task_achievement_flag = ps.ReadBool();
                _task_daily_flag = ps.ReadBool();
                _player_id = ps.ReadUInt32();
                _star_reward_receive = ps.ReadUInt32();
                _magic_spar = ps.ReadUInt32();
                ushort i_maxi16 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi16; ++i)
                {
                    OtherCurrencyC v = new OtherCurrencyC();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _other_currency_set.Add(v);
                }
                _need_update_flag = ps.ReadUInt32();
                _vip_exp = ps.ReadUInt32();
                _res_island_step = ps.ReadByte();
                _base_island_step = ps.ReadByte();
                _petroleum = ps.ReadUInt16();
                _petroleum_restore_pass = ps.ReadUInt32();
                _ugc_resource_gainable_flag = ps.ReadByte();
                ushort i_maxi17 = ps.ReadUInt16();
                for (int i = 0; i < i_maxi17; ++i)
                {
                    UgcCard2 v = new UgcCard2();
                    if (!v.Unpack(ps))
                    {
                        return false;
                    }
                    _ugc_card_set.Add(v);
                }
                // The final read. If the stream ends here, every earlier field and list is already
                // filled but the result is false.
                _role_hero_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                // Catches end-of-stream from any direct read in this method. A nested body catches
                // its own and reports false instead.
                return false;
            }
            return true;
        }
    }
}
#pragma warning restore 1591

/*
 * Arena message bodies for a binary protocol. Each class keeps its data in public fields and
 * overrides IProtoBody's Pack, Unpack and Size. Pack writes the fields to a ProtoBodyStream in a
 * fixed order, and each list goes out as a 16-bit count followed by its items. Unpack reads the
 * fields back in the same order, rebuilding nested items through their own Unpack. It returns
 * false as soon as a nested item fails or the stream throws EosException. Size adds up the fixed
 * widths, nested sizes and string byte counts. The three members of a class must change together,
 * because the reader depends on exact order and width.
 */
using System;
using System.Collections.Generic;


namespace NetClient
{
	
	/// <summary>
	/// Body carrying a rank, two counted lists, a nested GainItemBatch and a trailing uint. The
	/// lists hold OtherItem2 and ArenaMatch items. The numbered variants below replace ArenaMatch
	/// with ArenaMatch2 and add fields after the nested batch.
	/// </summary>
	public class ArenaFightResultWin : IProtoBody
    {
        public uint _new_rank;
        /// <summary>
        /// The lists start empty and Unpack only appends to them. An instance unpacked twice
        /// therefore holds the entries of both reads, so use a fresh instance for each incoming
        /// body.
        /// </summary>
        public List<OtherItem2> _reward = new List<OtherItem2>();
        public List<ArenaMatch> _new_matchs = new List<ArenaMatch>();
        public GainItemBatch _flop_reward = new GainItemBatch();
        public uint _cd_time;

        public ArenaFightResultWin() { }

        /// <summary>
        /// Field order here is the wire layout. It is uint rank, then ushort count plus reward
        /// items, then ushort count plus match items, then the nested batch, then uint cd_time.
        /// Unpack must read in exactly this order.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt32(_new_rank); 
            // The count is cast to 16 bits, so the list must hold no more than 65535 items for the
            // count to match the items written after it.
            ps.WriteUInt16((ushort)_reward.Count); 
            for (int i = 0; i < _reward.Count; i++)
                _reward[i].Pack(ps); 

            ps.WriteUInt16((ushort)_new_matchs.Count); 
            for (int i = 0; i < _new_matchs.Count; i++)
                _new_matchs[i].Pack(ps); 

            // The nested batch is written inline with no count or length prefix. The reader
            // locates it only by its position after the second list.
            _flop_reward.Pack(ps); 

            ps.WriteUInt32(_cd_time); 
        }
        /// <summary>
        /// Reads the layout Pack writes and returns true only when every field and nested item was
        /// read. On a false result the fields read so far keep their values, and any items already
        /// appended stay in the lists.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _new_rank = ps.ReadUInt32(); 
                // The 16-bit count read here decides how many items follow. A count of zero skips
                // the loop, and the next read then starts on the second list's count.
                ushort _reward_lenght = ps.ReadUInt16();
                for (int i = 0; i < _reward_lenght; i++)
                {
                    OtherItem2 _reward_i = new OtherItem2();
                    // A nested failure stops the whole body at once. The list then keeps only the
                    // items that decoded before it, and later fields keep their previous values.
                    if (!_reward_i.Unpack(ps))
                        return false;
                    _reward.Add(_reward_i);
                }

                ushort _new_matchs_lenght = ps.ReadUInt16();
                for (int i = 0; i < _new_matchs_lenght; i++)
                {
                    ArenaMatch _new_matchs_i = new ArenaMatch();
                    if (!_new_matchs_i.Unpack(ps))
                        return false;
                    _new_matchs.Add(_new_matchs_i);
                }

                if (!_flop_reward.Unpack(ps))
                    return false;

                _cd_time = ps.ReadUInt32(); 
 
            } catch (ProtoBodyStream.EosException e) {
                // Any read that runs past the end of the data surfaces as EosException and is
                // turned into a false result rather than propagating to the caller.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Byte length Pack produces, found by summing each nested item's own Size with a constant
        /// for the fixed-width parts. Nothing is written to the stream to compute it.
        /// </summary>
        internal override int Size
        {
            get {
                int ret = 0;
                for (int i =0; i < _reward.Count; i++)
                    ret += _reward[i].Size;

                for (int i =0; i < _new_matchs.Count; i++)
                    ret += _new_matchs[i].Size;

                ret += _flop_reward.Size;

                // The constant covers 12 bytes. That is 4 for _new_rank, 2 for each of the two
                // list counts, and 4 for _cd_time. For example, empty lists and a nested batch of
                // size S give 12 + S.
                ret += (4+2+2+4);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Same opening layout as ArenaFightResultWin, but the match list decodes as ArenaMatch2. A
	/// byte and two uints are also appended after the nested batch.
	/// </summary>
	public class ArenaFightResultWin2 : IProtoBody
    {
        public uint _new_rank;
        public List<OtherItem2> _reward = new List<OtherItem2>();
        /// <summary>
        /// Items here are ArenaMatch2. Each one carries one byte more than an ArenaMatch, so the
        /// two list types cannot be swapped without changing the layout.
        /// </summary>
        public List<ArenaMatch2> _new_matchs = new List<ArenaMatch2>();
        public GainItemBatch _flop_reward = new GainItemBatch();
        public byte _group_idx;
        public uint _rank_up;
        public uint _cd_time;

        public ArenaFightResultWin2() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt32(_new_rank); 
            ps.WriteUInt16((ushort)_reward.Count); 
            for (int i = 0; i < _reward.Count; i++)
                _reward[i].Pack(ps); 

            ps.WriteUInt16((ushort)_new_matchs.Count); 
            for (int i = 0; i < _new_matchs.Count; i++)
                _new_matchs[i].Pack(ps); 

            _flop_reward.Pack(ps); 

            // The three trailing fields follow the nested batch on the wire. Unpack reads them in
            // this same order: byte, then uint, then uint.
            ps.WriteByte(_group_idx); 
            ps.WriteUInt32(_rank_up); 
            ps.WriteUInt32(_cd_time); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _new_rank = ps.ReadUInt32(); 
                ushort _reward_lenght = ps.ReadUInt16();
                for (int i = 0; i < _reward_lenght; i++)
                {
                    OtherItem2 _reward_i = new OtherItem2();
                    if (!_reward_i.Unpack(ps))
                        return false;
                    _reward.Add(_reward_i);
                }

                ushort _new_matchs_lenght = ps.ReadUInt16();
                for (int i = 0; i < _new_matchs_lenght; i++)
                {
                    ArenaMatch2 _new_matchs_i = new ArenaMatch2();
                    if (!_new_matchs_i.Unpack(ps))
                        return false;
                    _new_matchs.Add(_new_matchs_i);
                }

                if (!_flop_reward.Unpack(ps))
                    return false;

                // These reads depend on the nested batch having consumed exactly its own bytes. If
                // it reads too few or too many, the values read here are shifted.
                _group_idx = ps.ReadByte(); 
                _rank_up = ps.ReadUInt32(); 
                _cd_time = ps.ReadUInt32(); 
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                for (int i =0; i < _reward.Count; i++)
                    ret += _reward[i].Size;

                for (int i =0; i < _new_matchs.Count; i++)
                    ret += _new_matchs[i].Size;

                ret += _flop_reward.Size;

                // The constant covers 17 bytes: 4 (rank), 2 and 2 (list counts), 1 (_group_idx), 4
                // (_rank_up) and 4 (_cd_time).
                ret += (4+2+2+1+4+4);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Field for field, this has the same wire layout as ArenaFightResultWin2, so a body packed by
	/// one decodes with the other. Only the class differs, so a change to one layout is not
	/// reflected in the other.
	/// </summary>
	public class ArenaFightResultWin3 : IProtoBody
    {
        public uint _new_rank;
        public List<OtherItem2> _reward = new List<OtherItem2>();
        public List<ArenaMatch2> _new_matchs = new List<ArenaMatch2>();
        public GainItemBatch _flop_reward = new GainItemBatch();
        public byte _group_idx;
        public uint _rank_up;
        public uint _cd_time;

        public ArenaFightResultWin3() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt32(_new_rank); 
            ps.WriteUInt16((ushort)_reward.Count); 
            for (int i = 0; i < _reward.Count; i++)
                _reward[i].Pack(ps); 

            ps.WriteUInt16((ushort)_new_matchs.Count); 
            for (int i = 0; i < _new_matchs.Count; i++)
                _new_matchs[i].Pack(ps); 

            _flop_reward.Pack(ps); 

            ps.WriteByte(_group_idx); 
            ps.WriteUInt32(_rank_up); 
            ps.WriteUInt32(_cd_time); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _new_rank = ps.ReadUInt32(); 
                ushort _reward_lenght = ps.ReadUInt16();
                for (int i = 0; i < _reward_lenght; i++)
                {
                    OtherItem2 _reward_i = new OtherItem2();
                    if (!_reward_i.Unpack(ps))
                        return false;
                    _reward.Add(_reward_i);
                }

                ushort _new_matchs_lenght = ps.ReadUInt16();
                for (int i = 0; i < _new_matchs_lenght; i++)
                {
                    ArenaMatch2 _new_matchs_i = new ArenaMatch2();
                    if (!_new_matchs_i.Unpack(ps))
                        return false;
                    _new_matchs.Add(_new_matchs_i);
                }

                if (!_flop_reward.Unpack(ps))
                    return false;

                _group_idx = ps.ReadByte(); 
                _rank_up = ps.ReadUInt32(); 
                _cd_time = ps.ReadUInt32(); 
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                for (int i =0; i < _reward.Count; i++)
                    ret += _reward[i].Size;

                for (int i =0; i < _new_matchs.Count; i++)
                    ret += _new_matchs[i].Size;

                ret += _flop_reward.Size;

                // The constant is 17 bytes, broken down the same way as in ArenaFightResultWin2.
                ret += (4+2+2+1+4+4);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Extends the ArenaFightResultWin2 layout with a byte and two uints after _cd_time. A second
	/// nested GainItemBatch then closes the body, so this message carries two batches at different
	/// positions.
	/// </summary>
	public class ArenaFightResultWin4 : IProtoBody
    {
        public uint _new_rank;
        public List<OtherItem2> _reward = new List<OtherItem2>();
        public List<ArenaMatch2> _new_matchs = new List<ArenaMatch2>();
        public GainItemBatch _flop_reward = new GainItemBatch();
        public byte _group_idx;
        public uint _rank_up;
        public uint _cd_time;
        public byte _max_group_idx;
        public uint _max_group_rank;
        public uint _max_rank_up;
        /// <summary>
        /// The second nested batch comes last on the wire, after the three max-related fields. Like
        /// the first batch, it starts out as an empty instance rather than null.
        /// </summary>
        public GainItemBatch _max_rank_up_reward = new GainItemBatch();

        public ArenaFightResultWin4() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt32(_new_rank); 
            ps.WriteUInt16((ushort)_reward.Count); 
            for (int i = 0; i < _reward.Count; i++)
                _reward[i].Pack(ps); 

            ps.WriteUInt16((ushort)_new_matchs.Count); 
            for (int i = 0; i < _new_matchs.Count; i++)
                _new_matchs[i].Pack(ps); 

            _flop_reward.Pack(ps); 

            ps.WriteByte(_group_idx); 
            ps.WriteUInt32(_rank_up); 
            ps.WriteUInt32(_cd_time); 
            // The max-related fields go out directly after _cd_time. Their order is byte, uint,
            // uint, and Unpack reads the same sequence.
            ps.WriteByte(_max_group_idx); 
            ps.WriteUInt32(_max_group_rank); 
            ps.WriteUInt32(_max_rank_up); 

            // Because this batch is written last, any change to the GainItemBatch layout shifts
            // nothing else in this body. The earlier _flop_reward batch, by contrast, moves every
            // field after it.
            _max_rank_up_reward.Pack(ps); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _new_rank = ps.ReadUInt32(); 
                ushort _reward_lenght = ps.ReadUInt16();
                for (int i = 0; i < _reward_lenght; i++)
                {
                    OtherItem2 _reward_i = new OtherItem2();
                    if (!_reward_i.Unpack(ps))
                        return false;
                    _reward.Add(_reward_i);
                }

                ushort _new_matchs_lenght = ps.ReadUInt16();
                for (int i = 0; i < _new_matchs_lenght; i++)
                {
                    ArenaMatch2 _new_matchs_i = new ArenaMatch2();
                    if (!_new_matchs_i.Unpack(ps))
                        return false;
                    _new_matchs.Add(_new_matchs_i);
                }

                if (!_flop_reward.Unpack(ps))
                    return false;

                _group_idx = ps.ReadByte(); 
                _rank_up = ps.ReadUInt32(); 
                _cd_time = ps.ReadUInt32(); 
                _max_group_idx = ps.ReadByte(); 
                _max_group_rank = ps.ReadUInt32(); 
                _max_rank_up = ps.ReadUInt32(); 
                // Reading the second batch is the last step. A failure here returns false after
                // all scalar fields have already been assigned.
                if (!_max_rank_up_reward.Unpack(ps))
                    return false;
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                for (int i =0; i < _reward.Count; i++)
                    ret += _reward[i].Size;

                for (int i =0; i < _new_matchs.Count; i++)
                    ret += _new_matchs[i].Size;

                ret += _flop_reward.Size;

                // Both nested batches contribute their own Size. The fixed constant below does not
                // include them.
                ret += _max_rank_up_reward.Size;

                // The constant covers 26 bytes. The first 17 are as in ArenaFightResultWin2. Then
                // come 1 (_max_group_idx), 4 (_max_group_rank) and 4 (_max_rank_up).
                ret += (4+2+2+1+4+4+1+4+4);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Fixed-width body with no lists, strings or nested items, so its encoded length never depends
	/// on the field values. Fields are written as bytes, ushorts, uints and floats in declaration
	/// order.
	/// </summary>
	public class ArenaHeroData : IProtoBody
    {
        public ushort _hero_id;
        public byte _level;
        public byte _star;
        public byte _rank;
        public byte _moba1_level;
        public byte _moba2_level;
        public byte _rage1_level;
        public byte _rage2_level;
        public byte _rage3_level;
        public byte _special_level;
        public uint _str;
        public uint _int;
        public uint _con;
        public uint _dex;
        public uint _hp_max;
        /// <summary>
        /// This field is a ushort among uints, so it takes 2 bytes on the wire rather than 4. Its
        /// width must match the WriteUInt16 and ReadUInt16 calls and the 2 in Size.
        /// </summary>
        public ushort _sarm_max;
        public uint _phy_atk;
        public uint _mag_atk;
        public uint _phy_def;
        public uint _mag_def;
        public float _mv_spd;
        public float _fly_spd;
        public float _crit;
        public float _crit_dmg;
        public float _phy_def_ignore;
        public float _mag_def_ignore;
        public float _atk_spd_bonus;
        public float _mv_spd_bonus;
        public float _cool_down;
        public float _natk_dmg_bonus;
        public float _sk_dmg_bonus;
        public float _phy_dmg_bonus;
        public float _mag_dmg_bonus;
        public float _sarm_dmg_bonuS;
        public float _team_sk_eng_bonus;
        public float _natk_leech;
        public float _sk_leech;
        public float _cure_bonus;
        public float _cure_fix;
        public float _crit_res;
        public float _crit_dmg_res;
        public float _hp_regen;
        public float _dmg_rfl;
        public float _natk_dmg_rdu;
        public float _sk_dmg_rdu;
        public float _phy_dmg_rdu;
        public float _mag_dmg_rdu;
        public float _sarm_dmg_rdu;
        public float _anger_bonus;
        public float _poison_rdu;
        public float _burn_rdu;
        public float _bleed_rdu;
        public float _plague_rdu;
        public ushort _weapon_level;
        public byte _slot_pos;

        public ArenaHeroData() { }

        /// <summary>
        /// Writes 10 bytes of identifiers and levels first: a ushort and nine bytes. Then come five
        /// uints, one ushort, four uints, the run of floats, and finally a ushort and a byte.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt16(_hero_id); 
            ps.WriteByte(_level); 
            ps.WriteByte(_star); 
            ps.WriteByte(_rank); 
            ps.WriteByte(_moba1_level); 
            ps.WriteByte(_moba2_level); 
            ps.WriteByte(_rage1_level); 
            ps.WriteByte(_rage2_level); 
            ps.WriteByte(_rage3_level); 
            ps.WriteByte(_special_level); 
            ps.WriteUInt32(_str); 
            ps.WriteUInt32(_int); 
            ps.WriteUInt32(_con); 
            ps.WriteUInt32(_dex); 
            ps.WriteUInt32(_hp_max); 
            ps.WriteUInt16(_sarm_max); 
            ps.WriteUInt32(_phy_atk); 
            ps.WriteUInt32(_mag_atk); 
            ps.WriteUInt32(_phy_def); 
            ps.WriteUInt32(_mag_def); 
            // From here to _plague_rdu every field is written with WriteFloat, so each takes the
            // 4-byte float width that Size counts.
            ps.WriteFloat(_mv_spd); 
            ps.WriteFloat(_fly_spd); 
            ps.WriteFloat(_crit); 
            ps.WriteFloat(_crit_dmg); 
            ps.WriteFloat(_phy_def_ignore); 
            ps.WriteFloat(_mag_def_ignore); 
            ps.WriteFloat(_atk_spd_bonus); 
            ps.WriteFloat(_mv_spd_bonus); 
            ps.WriteFloat(_cool_down); 
            ps.WriteFloat(_natk_dmg_bonus); 
            ps.WriteFloat(_sk_dmg_bonus); 
            ps.WriteFloat(_phy_dmg_bonus); 
            ps.WriteFloat(_mag_dmg_bonus); 
            ps.WriteFloat(_sarm_dmg_bonuS); 
            ps.WriteFloat(_team_sk_eng_bonus); 
            ps.WriteFloat(_natk_leech); 
            ps.WriteFloat(_sk_leech); 
            ps.WriteFloat(_cure_bonus); 
            ps.WriteFloat(_cure_fix); 
            ps.WriteFloat(_crit_res); 
            ps.WriteFloat(_crit_dmg_res); 
            ps.WriteFloat(_hp_regen); 
            ps.WriteFloat(_dmg_rfl); 
            ps.WriteFloat(_natk_dmg_rdu); 
            ps.WriteFloat(_sk_dmg_rdu); 
            ps.WriteFloat(_phy_dmg_rdu); 
            ps.WriteFloat(_mag_dmg_rdu); 
            ps.WriteFloat(_sarm_dmg_rdu); 
            ps.WriteFloat(_anger_bonus); 
            ps.WriteFloat(_poison_rdu); 
            ps.WriteFloat(_burn_rdu); 
            ps.WriteFloat(_bleed_rdu); 
            ps.WriteFloat(_plague_rdu); 
            // The last two fields break the run of floats. A ushort and a byte close the body, and
            // Unpack reads them last.
            ps.WriteUInt16(_weapon_level); 
            ps.WriteByte(_slot_pos); 
        }
        /// <summary>
        /// With no nested items, the only failure is the stream running out of data. That raises
        /// EosException partway through and leaves the earlier fields assigned.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _hero_id = ps.ReadUInt16(); 
                _level = ps.ReadByte(); 
                _star = ps.ReadByte(); 
                _rank = ps.ReadByte(); 
                _moba1_level = ps.ReadByte(); 
                _moba2_level = ps.ReadByte(); 
                _rage1_level = ps.ReadByte(); 
                _rage2_level = ps.ReadByte(); 
                _rage3_level = ps.ReadByte(); 
                _special_level = ps.ReadByte(); 
                _str = ps.ReadUInt32(); 
                _int = ps.ReadUInt32(); 
                _con = ps.ReadUInt32(); 
                _dex = ps.ReadUInt32(); 
                _hp_max = ps.ReadUInt32(); 
                _sarm_max = ps.ReadUInt16(); 
                _phy_atk = ps.ReadUInt32(); 
                _mag_atk = ps.ReadUInt32(); 
                _phy_def = ps.ReadUInt32(); 
                _mag_def = ps.ReadUInt32(); 
                _mv_spd = ps.ReadFloat(); 
                _fly_spd = ps.ReadFloat(); 
                _crit = ps.ReadFloat(); 
                _crit_dmg = ps.ReadFloat(); 
                _phy_def_ignore = ps.ReadFloat(); 
                _mag_def_ignore = ps.ReadFloat(); 
                _atk_spd_bonus = ps.ReadFloat(); 
                _mv_spd_bonus = ps.ReadFloat(); 
                _cool_down = ps.ReadFloat(); 
                _natk_dmg_bonus = ps.ReadFloat(); 
                _sk_dmg_bonus = ps.ReadFloat(); 
                _phy_dmg_bonus = ps.ReadFloat(); 
                _mag_dmg_bonus = ps.ReadFloat(); 
                _sarm_dmg_bonuS = ps.ReadFloat(); 
                _team_sk_eng_bonus = ps.ReadFloat(); 
                _natk_leech = ps.ReadFloat(); 
                _sk_leech = ps.ReadFloat(); 
                _cure_bonus = ps.ReadFloat(); 
                _cure_fix = ps.ReadFloat(); 
                _crit_res = ps.ReadFloat(); 
                _crit_dmg_res = ps.ReadFloat(); 
                _hp_regen = ps.ReadFloat(); 
                _dmg_rfl = ps.ReadFloat(); 
                _natk_dmg_rdu = ps.ReadFloat(); 
                _sk_dmg_rdu = ps.ReadFloat(); 
                _phy_dmg_rdu = ps.ReadFloat(); 
                _mag_dmg_rdu = ps.ReadFloat(); 
                _sarm_dmg_rdu = ps.ReadFloat(); 
                _anger_bonus = ps.ReadFloat(); 
                _poison_rdu = ps.ReadFloat(); 
                _burn_rdu = ps.ReadFloat(); 
                _bleed_rdu = ps.ReadFloat(); 
                _plague_rdu = ps.ReadFloat(); 
                _weapon_level = ps.ReadUInt16(); 
                _slot_pos = ps.ReadByte(); 
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                // Each field Pack writes takes 1 byte (byte), 2 bytes (ushort) or 4 bytes (uint or
                // float). This getter returns that fixed sum with no variable part. A field added
                // to Pack and Unpack needs its width added to this expression as well.
                ret += (2+1+1+1+1+1+1+1+1+1+4+4+4+4+4+2+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+4+2+1);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Body with two strings written through WriteUtf8StringZ between fixed fields, so its length
	/// varies with the text. It is the item type of the lists in ArenaFightResultWin,
	/// ArenaMatchListOk and ArenaRankListOk.
	/// </summary>
	public class ArenaMatch : IProtoBody
    {
        public uint _rank;
        public uint _id;
        /// <summary>
        /// Stays null until set or unpacked. Size counts a null string as zero text bytes.
        /// </summary>
        public string _name;
        public byte _icon;
        public byte _level;
        public string _heros;
        public uint _power;

        public ArenaMatch() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt32(_rank); 
            ps.WriteUInt32(_id); 
            // Each string sits between fixed-width fields, so the reader can find _icon only after
            // it has consumed the whole encoded name.
            ps.WriteUtf8StringZ(_name); 
            ps.WriteByte(_icon); 
            ps.WriteByte(_level); 
            ps.WriteUtf8StringZ(_heros); 
            ps.WriteUInt32(_power); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _rank = ps.ReadUInt32(); 
                _id = ps.ReadUInt32(); 
                // The string read here ends where ReadUtf8StringZ stops. The next field is read
                // directly from the following byte.
                _name = ps.ReadUtf8StringZ(); 
                _icon = ps.ReadByte(); 
                _level = ps.ReadByte(); 
                _heros = ps.ReadUtf8StringZ(); 
                _power = ps.ReadUInt32(); 
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sums the UTF-8 byte counts of both strings with a fixed constant. It counts bytes, not
        /// characters. For example, name "abc" (3 bytes) and heros "xy" (2 bytes) give 3 + 2 + 16 =
        /// 21, while a name of one accented letter such as "é" counts as 2 bytes.
        /// </summary>
        internal override int Size
        {
            get {
                int ret = 0;
                // A null string adds nothing here. The fixed constant below is added no matter
                // whether the strings are null.
                if (_name!= null)
                    ret += System.Text.Encoding.UTF8.GetByteCount(_name);

                if (_heros!= null)
                    ret += System.Text.Encoding.UTF8.GetByteCount(_heros);

                // The constant is 16. The fixed fields alone take 14 bytes: 4 for _rank, 4 for
                // _id, 1 for _icon, 1 for _level and 4 for _power. That leaves one more byte for
                // each of the two strings beyond its UTF-8 byte count.
                ret += (4+4+1+1+1+1+4);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Same layout as ArenaMatch with one extra byte, _group_idx, written after _power. That extra
	/// byte is the only thing telling the two apart, so a list must be decoded with the matching
	/// type.
	/// </summary>
	public class ArenaMatch2 : IProtoBody
    {
        public uint _rank;
        public uint _id;
        public string _name;
        public byte _icon;
        public byte _level;
        public string _heros;
        public uint _power;
        public byte _group_idx;

        public ArenaMatch2() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt32(_rank); 
            ps.WriteUInt32(_id); 
            ps.WriteUtf8StringZ(_name); 
            ps.WriteByte(_icon); 
            ps.WriteByte(_level); 
            ps.WriteUtf8StringZ(_heros); 
            ps.WriteUInt32(_power); 
            // Being last, this byte can be read only after both strings have been consumed.
            ps.WriteByte(_group_idx); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _rank = ps.ReadUInt32(); 
                _id = ps.ReadUInt32(); 
                _name = ps.ReadUtf8StringZ(); 
                _icon = ps.ReadByte(); 
                _level = ps.ReadByte(); 
                _heros = ps.ReadUtf8StringZ(); 
                _power = ps.ReadUInt32(); 
                _group_idx = ps.ReadByte(); 
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                if (_name!= null)
                    ret += System.Text.Encoding.UTF8.GetByteCount(_name);

                if (_heros!= null)
                    ret += System.Text.Encoding.UTF8.GetByteCount(_heros);

                // The constant is 17: the 16 explained for ArenaMatch plus 1 for _group_idx.
                ret += (4+4+1+1+1+1+4+1);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Body with no fields. Pack writes nothing, Unpack reads nothing and returns true, and Size is
	/// 0.
	/// </summary>
	public class ArenaMatchList : IProtoBody
    {

        public ArenaMatchList() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
        }
        /// <summary>
        /// The try block is empty, so no read can throw and the result is always true.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                return 0;
            }
        }

	}
	
	
	/// <summary>
	/// Same empty body as ArenaMatchList. It writes no bytes and always unpacks successfully.
	/// </summary>
	public class ArenaMatchList2 : IProtoBody
    {

        public ArenaMatchList2() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                return 0;
            }
        }

	}
	
	
	/// <summary>
	/// Body with a uint followed by two counted lists. The first holds OtherItem2 items and the
	/// second ArenaMatch items, and nothing follows the second list.
	/// </summary>
	public class ArenaMatchListOk : IProtoBody
    {
        public uint _rank;
        public List<OtherItem2> _cur_reward = new List<OtherItem2>();
        public List<ArenaMatch> _matchs = new List<ArenaMatch>();

        public ArenaMatchListOk() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            // The order is rank, then the reward count and items, then the match count and items.
            // The second count can be found only after every reward item has been read.
            ps.WriteUInt32(_rank); 
            ps.WriteUInt16((ushort)_cur_reward.Count); 
            for (int i = 0; i < _cur_reward.Count; i++)
                _cur_reward[i].Pack(ps); 

            ps.WriteUInt16((ushort)_matchs.Count); 
            for (int i = 0; i < _matchs.Count; i++)
                _matchs[i].Pack(ps); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                // As in the other list bodies, items are appended to the existing lists, and a
                // nested failure returns false with a partial list.
                _rank = ps.ReadUInt32(); 
                ushort _cur_reward_lenght = ps.ReadUInt16();
                for (int i = 0; i < _cur_reward_lenght; i++)
                {
                    OtherItem2 _cur_reward_i = new OtherItem2();
                    if (!_cur_reward_i.Unpack(ps))
                        return false;
                    _cur_reward.Add(_cur_reward_i);
                }

                ushort _matchs_lenght = ps.ReadUInt16();
                for (int i = 0; i < _matchs_lenght; i++)
                {
                    ArenaMatch _matchs_i = new ArenaMatch();
                    if (!_matchs_i.Unpack(ps))
                        return false;
                    _matchs.Add(_matchs_i);
                }

 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                for (int i =0; i < _cur_reward.Count; i++)
                    ret += _cur_reward[i].Size;

                for (int i =0; i < _matchs.Count; i++)
                    ret += _matchs[i].Size;

                // The constant covers 8 bytes: 4 for _rank and 2 for each list count. The items
                // add their own Size.
                ret += (4+2+2);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Same layout as ArenaMatchListOk, except the match list decodes as ArenaMatch2 and one byte
	/// is added after it.
	/// </summary>
	public class ArenaMatchListOk2 : IProtoBody
    {
        public uint _rank;
        public List<OtherItem2> _cur_reward = new List<OtherItem2>();
        public List<ArenaMatch2> _matchs = new List<ArenaMatch2>();
        public byte _group_idx;

        public ArenaMatchListOk2() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt32(_rank); 
            ps.WriteUInt16((ushort)_cur_reward.Count); 
            for (int i = 0; i < _cur_reward.Count; i++)
                _cur_reward[i].Pack(ps); 

            ps.WriteUInt16((ushort)_matchs.Count); 
            for (int i = 0; i < _matchs.Count; i++)
                _matchs[i].Pack(ps); 

            // The group byte comes after both lists, so its position shifts with every item and
            // string written before it.
            ps.WriteByte(_group_idx); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _rank = ps.ReadUInt32(); 
                ushort _cur_reward_lenght = ps.ReadUInt16();
                for (int i = 0; i < _cur_reward_lenght; i++)
                {
                    OtherItem2 _cur_reward_i = new OtherItem2();
                    if (!_cur_reward_i.Unpack(ps))
                        return false;
                    _cur_reward.Add(_cur_reward_i);
                }

                ushort _matchs_lenght = ps.ReadUInt16();
                for (int i = 0; i < _matchs_lenght; i++)
                {
                    ArenaMatch2 _matchs_i = new ArenaMatch2();
                    if (!_matchs_i.Unpack(ps))
                        return false;
                    _matchs.Add(_matchs_i);
                }

                // Read only after every ArenaMatch2 has been decoded. A short or failed match list
                // means this byte is never reached.
                _group_idx = ps.ReadByte(); 
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                for (int i =0; i < _cur_reward.Count; i++)
                    ret += _cur_reward[i].Size;

                for (int i =0; i < _matchs.Count; i++)
                    ret += _matchs[i].Size;

                // The constant is 9: 4 for _rank, 2 and 2 for the counts, and 1 for _group_idx.
                ret += (4+2+2+1);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Body with no fields. It encodes to zero bytes, and Unpack succeeds without reading.
	/// </summary>
	public class ArenaQueryFightRecord : IProtoBody
    {

        public ArenaQueryFightRecord() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                return 0;
            }
        }

	}
	
	
	/// <summary>
	/// Another empty body with zero size, whose Unpack always returns true.
	/// </summary>
	public class ArenaQueryFightRecord2 : IProtoBody
    {

        public ArenaQueryFightRecord2() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                return 0;
            }
        }

	}
	
	
	/// <summary>
	/// A single counted list of ArenaFightRecord items and nothing else. Its length is the 2-byte
	/// count plus the items' own sizes.
	/// </summary>
	public class ArenaQueryFightRecordOk : IProtoBody
    {
        public List<ArenaFightRecord> _record = new List<ArenaFightRecord>();

        public ArenaQueryFightRecordOk() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            // With a count of zero, Pack writes exactly the 2-byte count, and Unpack of that
            // output yields an empty list.
            ps.WriteUInt16((ushort)_record.Count); 
            for (int i = 0; i < _record.Count; i++)
                _record[i].Pack(ps); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                // The count alone decides how many records are decoded. Any bytes after the last
                // record are left unread in the stream.
                ushort _record_lenght = ps.ReadUInt16();
                for (int i = 0; i < _record_lenght; i++)
                {
                    ArenaFightRecord _record_i = new ArenaFightRecord();
                    if (!_record_i.Unpack(ps))
                        return false;
                    _record.Add(_record_i);
                }

 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                for (int i =0; i < _record.Count; i++)
                    ret += _record[i].Size;

                // The 2 bytes here are the list count.
                ret += 2;
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Same shape as ArenaQueryFightRecordOk, but items decode as ArenaFightRecord2, so the two
	/// bodies differ wherever the record layouts differ.
	/// </summary>
	public class ArenaQueryFightRecordOk2 : IProtoBody
    {
        public List<ArenaFightRecord2> _record = new List<ArenaFightRecord2>();

        public ArenaQueryFightRecordOk2() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt16((ushort)_record.Count); 
            for (int i = 0; i < _record.Count; i++)
                _record[i].Pack(ps); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                ushort _record_lenght = ps.ReadUInt16();
                for (int i = 0; i < _record_lenght; i++)
                {
                    ArenaFightRecord2 _record_i = new ArenaFightRecord2();
                    if (!_record_i.Unpack(ps))
                        return false;
                    _record.Add(_record_i);
                }

 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                for (int i =0; i < _record.Count; i++)
                    ret += _record[i].Size;

                // As in ArenaQueryFightRecordOk, the 2 bytes are the list count.
                ret += 2;
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Fixed 8-byte body of two uints, written and read as _target_rank then _target_id.
	/// </summary>
	public class ArenaQueryState : IProtoBody
    {
        public uint _target_rank;
        public uint _target_id;

        public ArenaQueryState() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt32(_target_rank); 
            ps.WriteUInt32(_target_id); 
        }
        /// <summary>
        /// Fails only if fewer than 8 bytes remain. If that happens after the first uint,
        /// _target_rank keeps its new value.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _target_rank = ps.ReadUInt32(); 
                _target_id = ps.ReadUInt32(); 
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                ret += (4+4);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// ArenaQueryState with one extra trailing byte, making a fixed 9-byte body.
	/// </summary>
	public class ArenaQueryState2 : IProtoBody
    {
        public uint _target_rank;
        public uint _target_id;
        public byte _group_idx;

        public ArenaQueryState2() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteUInt32(_target_rank); 
            ps.WriteUInt32(_target_id); 
            ps.WriteByte(_group_idx); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _target_rank = ps.ReadUInt32(); 
                _target_id = ps.ReadUInt32(); 
                _group_idx = ps.ReadByte(); 
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                // 4 for _target_rank, 4 for _target_id and 1 for _group_idx.
                ret += (4+4+1);
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// One-byte body. The byte is copied as is, and no value is checked here.
	/// </summary>
	public class ArenaQueryStateOk : IProtoBody
    {
        public byte _state;

        public ArenaQueryStateOk() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            ps.WriteByte(_state); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                // Unpack fails only when the stream has no byte left to read.
                _state = ps.ReadByte(); 
 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                ret += 1;
                return ret;
            }
        }

	}
	
	
	/// <summary>
	/// Empty body with zero size. Unpack reads nothing and returns true.
	/// </summary>
	public class ArenaRankList : IProtoBody
    {

        public ArenaRankList() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                return 0;
            }
        }

	}
	
	
	/// <summary>
	/// Same empty body as ArenaRankList.
	/// </summary>
	public class ArenaRankList2 : IProtoBody
    {

        public ArenaRankList2() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                return 0;
            }
        }

	}
	
	
	/// <summary>
	/// A uint followed by one counted list of ArenaMatch items. Its size grows with each item's
	/// string lengths.
	/// </summary>
	public class ArenaRankListOk : IProtoBody
    {
        public uint _self_rank;
        public List<ArenaMatch> _rank_list = new List<ArenaMatch>();

        public ArenaRankListOk() { }

        internal override void Pack(ProtoBodyStream ps)
        { 
            // _self_rank goes first, so a reader gets it before decoding any list item.
            ps.WriteUInt32(_self_rank); 
            ps.WriteUInt16((ushort)_rank_list.Count); 
            for (int i = 0; i < _rank_list.Count; i++)
                _rank_list[i].Pack(ps); 
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                // If this read fails, nothing else is attempted and the list stays as it was
                // before the call.
                _self_rank = ps.ReadUInt32(); 
                ushort _rank_list_lenght = ps.ReadUInt16();
                for (int i = 0; i < _rank_list_lenght; i++)
                {
                    ArenaMatch _rank_list_i = new ArenaMatch();
                    if (!_rank_list_i.Unpack(ps))
                        return false;
                    _rank_list.Add(_rank_list_i);
                }

 
            } catch (ProtoBodyStream.EosException e) {
                return false;
            }
            return true;
        }
        internal override int Size
        {
            get {
                int ret = 0;
                for (int i =0; i < _rank_list.Count; i++)
                    ret += _rank_list[i].Size;

                // The constant covers 6 bytes: 4 for _self_rank and 2 for the list count. Each
                // ArenaMatch adds 16 plus its strings' UTF-8 byte counts.
                ret += (4+2);
                return ret;
            }
        }

	}
}

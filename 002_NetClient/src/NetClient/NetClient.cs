/*
 * Message bodies for a binary protocol. Each class holds public fields and overrides Size, Pack
 * and Unpack from IProtoBody. Pack writes the fields to a ProtoBodyStream in a fixed order, and
 * Unpack reads them back in exactly that order. Size returns the byte count Pack produces:
 * fixed-width fields are summed into one constant, and UTF-8 strings and list elements are added
 * on top. A list goes on the wire as a ushort count followed by its elements, and nested bodies
 * use their own Size, Pack and Unpack. Unpack returns false when the stream ends early or a nested
 * body fails, and the object may then be left partly filled.
 */
namespace NetClient {
    /// <summary>
    /// Player record with fixed fields around one zero-terminated UTF-8 name. Its packed length is
    /// 12 bytes plus the name's encoded length, so it changes with the name.
    /// </summary>
    public class FMSPlayer : IProtoBody {
        public uint _player_id;
        public ushort _icon;
        public string _name;
        public byte _level;
        public uint _power;
        /// <summary>
        /// Counts UTF-8 bytes rather than characters, so a multi-byte character adds more than one.
        /// A null name adds no content bytes, but the constant below is still added.
        /// </summary>
        internal override int Size {
            get {
                int len = 0;
                if (_name != null) {
                    len += System.Text.Encoding.UTF8.GetByteCount(_name);
                }
                // 12 is 4 (_player_id) + 2 (_icon) + 1 (_level) + 4 (_power) + 1 byte for the
                // string's terminator. A 5-byte ASCII name therefore gives 17.
                len += 12;
                return len;
            }
        }
        /// <summary>
        /// The write order here is the wire layout. Unpack must read in the same order, and Size
        /// must agree with it, so changing any one of the three means changing all three.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_player_id);
            ps.WriteUInt16(_icon);
            // The name sits between _icon and _level. The reader finds where _level starts only by
            // scanning to the end of the zero-terminated string.
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_level);
            ps.WriteUInt32(_power);
        }
        /// <summary>
        /// Fields are assigned as they are read. If the stream runs out partway, the earlier fields
        /// keep their new values and the method returns false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _player_id = ps.ReadUInt32();
                _icon = ps.ReadUInt16();
                _name = ps.ReadUtf8StringZ();
                _level = ps.ReadByte();
                _power = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A hero instance id followed by a variable-length list of FSBuff bodies. Each buff carries
    /// its own nested list, so the total size is the sum of nested sizes.
    /// </summary>
    public class FSAddBuffsNotify : IProtoBody {
        public uint _hero_inst_id;
        /// <summary>
        /// The list is created at construction, so Size and Pack can iterate without a null check.
        /// Unpack appends to this list and never clears it, so decoding into a reused instance
        /// keeps the older buffs in front.
        /// </summary>
        public System.Collections.Generic.List<FSBuff> _buffs = new System.Collections.Generic.List<FSBuff>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _buffs.Count; ++i) {
                    len += _buffs[i].Size;
                }
                // 6 is 4 (_hero_inst_id) + 2 (the ushort count). Two buffs with no props (Size 4
                // each) give 6 + 8 = 14.
                len += 6;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_hero_inst_id);
            // The count is cast to ushort, so the list must hold at most 65535 items for the count
            // on the wire to match the elements written after it.
            ps.WriteUInt16((ushort)_buffs.Count);
            for (int i = 0; i < _buffs.Count; ++i) {
                _buffs[i].Pack(ps);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _hero_inst_id = ps.ReadUInt32();
                // The decoded count bounds the loop. Each element goes into a fresh FSBuff, which
                // is added only after it unpacks fully.
                ushort len__buffs__0 = ps.ReadUInt16();
                for (int i = 0; i < len__buffs__0; ++i) {
                    FSBuff buff;
                    buff = new FSBuff();
                    // A failed nested Unpack stops decoding at once. Buffs decoded before it stay
                    // in _buffs, and the one that failed is not added.
                    if (!buff.Unpack(ps)) {
                        return false;
                    }
                    _buffs.Add(buff);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A fixed 7-byte body: a ushort hero instance id, a one-byte effect id and a signed 32-bit
    /// value.
    /// </summary>
    public class FSAddCombatEffectNotify : IProtoBody {
        public ushort _hero_inst_id;
        public byte _effect_id;
        public int _effect_val;
        internal override int Size {
            get {
                int len = 0;
                // 7 is 2 (_hero_inst_id) + 1 (_effect_id) + 4 (_effect_val). No part is variable,
                // so Size is the same for every instance.
                len += 7;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteByte(_effect_id);
            ps.WriteInt32(_effect_val);
        }
        /// <summary>
        /// All three reads sit inside one try block, so running short at any of them gives false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _hero_inst_id = ps.ReadUInt16();
                _effect_id = ps.ReadByte();
                _effect_val = ps.ReadInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A ushort hero instance id followed by a list of ushort values. Elements are raw integers,
    /// not nested bodies.
    /// </summary>
    public class FSAddDotsNotify : IProtoBody {
        public ushort _hero_inst_id;
        public System.Collections.Generic.List<ushort> _dots = new System.Collections.Generic.List<ushort>();
        internal override int Size {
            get {
                int len = 0;
                // Each element is a ushort, 2 bytes. With 3 dots this gives 6, and the constant
                // below brings the total to 10.
                len += _dots.Count * 2;
                // 4 is 2 (_hero_inst_id) + 2 (the count).
                len += 4;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_hero_inst_id);
            // The count must fit a ushort, or the loop below writes more values than the count
            // announces.
            ps.WriteUInt16((ushort)_dots.Count);
            for (int i = 0; i < _dots.Count; ++i) {
                ps.WriteUInt16(_dots[i]);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _hero_inst_id = ps.ReadUInt16();
                // The loop reads exactly this many ushorts. A count larger than the bytes left
                // ends in EosException, and the method returns false.
                ushort len__dots__0 = ps.ReadUInt16();
                for (int i = 0; i < len__dots__0; ++i) {
                    _dots.Add(ps.ReadUInt16());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A timestamp followed by two lists in a row: heroes, then stop states. Each list has its own
    /// ushort count in front of it.
    /// </summary>
    public class FSAddHerosNotify : IProtoBody {
        public uint _timestamp;
        public System.Collections.Generic.List<FSHero> _heros = new System.Collections.Generic.List<FSHero>();
        public System.Collections.Generic.List<FSStopState> _stop_states = new System.Collections.Generic.List<FSStopState>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _heros.Count; ++i) {
                    len += _heros[i].Size;
                }
                for (int i = 0; i < _stop_states.Count; ++i) {
                    len += _stop_states[i].Size;
                }
                // 8 is 4 (_timestamp) + 2 (hero count) + 2 (stop-state count). Two empty lists
                // therefore pack to 8 bytes.
                len += 8;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_timestamp);
            ps.WriteUInt16((ushort)_heros.Count);
            for (int i = 0; i < _heros.Count; ++i) {
                _heros[i].Pack(ps);
            }
            // The stop-state count is written only after the last hero. Both sides rely on this
            // position, because hero records come before it.
            ps.WriteUInt16((ushort)_stop_states.Count);
            for (int i = 0; i < _stop_states.Count; ++i) {
                _stop_states[i].Pack(ps);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _timestamp = ps.ReadUInt32();
                ushort len__heros__0 = ps.ReadUInt16();
                for (int i = 0; i < len__heros__0; ++i) {
                    FSHero hero;
                    hero = new FSHero();
                    if (!hero.Unpack(ps)) {
                        return false;
                    }
                    _heros.Add(hero);
                }
                // This read works only if every hero before it consumed exactly its own bytes. A
                // hero that reads too few or too many bytes shifts this count to the wrong
                // position.
                ushort len__stop_states__1 = ps.ReadUInt16();
                for (int i = 0; i < len__stop_states__1; ++i) {
                    FSStopState stopState;
                    stopState = new FSStopState();
                    // A failed stop state returns false after all heroes have already been added
                    // to _heros.
                    if (!stopState.Unpack(ps)) {
                        return false;
                    }
                    _stop_states.Add(stopState);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A fixed 20-byte body: a hero instance id, two float coordinates, a skill instance id, an
    /// index byte, a mine id and a visibility byte.
    /// </summary>
    public class FSAddMineNotify : IProtoBody {
        public ushort _hero_inst_id;
        public float _x;
        public float _z;
        public uint _skill_inst_id;
        public byte _idx;
        public uint _mine_id;
        public byte _visible_camp;
        internal override int Size {
            get {
                int len = 0;
                // 20 is 2 (_hero_inst_id) + 4 (_x) + 4 (_z) + 4 (_skill_inst_id) + 1 (_idx) + 4
                // (_mine_id) + 1 (_visible_camp).
                len += 20;
                return len;
            }
        }
        /// <summary>
        /// Two single bytes are interleaved with 4-byte fields. Nothing pads them, so the layout
        /// depends on this exact order.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteFloat(_x);
            ps.WriteFloat(_z);
            ps.WriteUInt32(_skill_inst_id);
            ps.WriteByte(_idx);
            ps.WriteUInt32(_mine_id);
            ps.WriteByte(_visible_camp);
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _hero_inst_id = ps.ReadUInt16();
                _x = ps.ReadFloat();
                _z = ps.ReadFloat();
                _skill_inst_id = ps.ReadUInt32();
                _idx = ps.ReadByte();
                _mine_id = ps.ReadUInt32();
                _visible_camp = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Two ushorts, 4 bytes in total, with no variable part.
    /// </summary>
    public class FSAddShieldNotify : IProtoBody {
        public ushort _hero_inst_id;
        public ushort _shield_id;
        internal override int Size {
            get {
                int len = 0;
                len += 4;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteUInt16(_shield_id);
        }
        /// <summary>
        /// Short input at either read gives false, and _hero_inst_id may already hold its new
        /// value.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _hero_inst_id = ps.ReadUInt16();
                _shield_id = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Has no fields. Size is 0, Pack writes nothing, and Unpack succeeds without touching the
    /// stream, so it cannot fail even on an empty stream.
    /// </summary>
    public class FSBeginFightNotify : IProtoBody {
        internal override int Size {
            get {
                int len = 0;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            return true;
        }
    }

    /// <summary>
    /// A fixed 8-byte body: a ushort id, a float and a ushort, in that order.
    /// </summary>
    public class FSBeginRotateNotify : IProtoBody {
        public ushort _hero_inst_id;
        public float _rot_y;
        public ushort _anger_speed;
        internal override int Size {
            get {
                int len = 0;
                // 8 is 2 (_hero_inst_id) + 4 (_rot_y) + 2 (_anger_speed).
                len += 8;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteFloat(_rot_y);
            ps.WriteUInt16(_anger_speed);
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _hero_inst_id = ps.ReadUInt16();
                _rot_y = ps.ReadFloat();
                _anger_speed = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A fight id, a zero-terminated UTF-8 token and a one-byte player id. FSBindClient2 and
    /// FSBindClient3 share this exact byte layout, so the bytes alone do not show which of the
    /// three they are.
    /// </summary>
    public class FSBindClient : IProtoBody {
        public uint _fight_id;
        public string _token;
        /// <summary>
        /// Unlike FSPlayer's 32-bit _player_id, this one is a single byte, so values are limited to
        /// 0–255.
        /// </summary>
        public byte _player_id;
        internal override int Size {
            get {
                int len = 0;
                if (_token != null) {
                    len += System.Text.Encoding.UTF8.GetByteCount(_token);
                }
                // 6 is 4 (_fight_id) + 1 (_player_id) + 1 byte for the token's terminator. A
                // 10-byte token gives 16.
                len += 6;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_fight_id);
            // The token sits between two fixed fields. _player_id can be found only by reading
            // past the token's terminator.
            ps.WriteUtf8StringZ(_token);
            ps.WriteByte(_player_id);
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _fight_id = ps.ReadUInt32();
                _token = ps.ReadUtf8StringZ();
                _player_id = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The same fields, order and Size rule as FSBindClient. Which of the two is decoded must be
    /// decided before this body's Unpack is called.
    /// </summary>
    public class FSBindClient2 : IProtoBody {
        public uint _fight_id;
        public string _token;
        public byte _player_id;
        internal override int Size {
            get {
                int len = 0;
                if (_token != null) {
                    len += System.Text.Encoding.UTF8.GetByteCount(_token);
                }
                // 6 again: 4 + 1 + 1, with the token's bytes added above.
                len += 6;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_fight_id);
            ps.WriteUtf8StringZ(_token);
            ps.WriteByte(_player_id);
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _fight_id = ps.ReadUInt32();
                _token = ps.ReadUtf8StringZ();
                _player_id = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Reply carrying map and timing fields, two flags and a list of FSPlayerInfoForLoading bodies.
    /// </summary>
    public class FSBindClient2Ok : IProtoBody {
        public ushort _map_id;
        public uint _ms_left;
        public bool _loading_sync;
        public bool _enable_reconnect;
        public System.Collections.Generic.List<FSPlayerInfoForLoading> _player_hero_infos = new System.Collections.Generic.List<FSPlayerInfoForLoading>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _player_hero_infos.Count; ++i) {
                    len += _player_hero_infos[i].Size;
                }
                // 10 is 2 (_map_id) + 4 (_ms_left) + 1 + 1 (the two bools, one byte each) + 2
                // (list count).
                len += 10;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_map_id);
            ps.WriteUInt32(_ms_left);
            ps.WriteBool(_loading_sync);
            ps.WriteBool(_enable_reconnect);
            // The list count comes after both bools. Unpack reads the bools first for the same
            // reason.
            ps.WriteUInt16((ushort)_player_hero_infos.Count);
            for (int i = 0; i < _player_hero_infos.Count; ++i) {
                _player_hero_infos[i].Pack(ps);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _map_id = ps.ReadUInt16();
                _ms_left = ps.ReadUInt32();
                _loading_sync = ps.ReadBool();
                _enable_reconnect = ps.ReadBool();
                ushort len__player_hero_infos__0 = ps.ReadUInt16();
                for (int i = 0; i < len__player_hero_infos__0; ++i) {
                    FSPlayerInfoForLoading playerHeroInfo;
                    playerHeroInfo = new FSPlayerInfoForLoading();
                    // Decoding stops at the first element that fails. Elements already decoded
                    // stay in _player_hero_infos.
                    if (!playerHeroInfo.Unpack(ps)) {
                        return false;
                    }
                    _player_hero_infos.Add(playerHeroInfo);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A third body with the FSBindClient layout: uint, zero-terminated token, byte. Its Size uses
    /// the same 6-byte constant.
    /// </summary>
    public class FSBindClient3 : IProtoBody {
        public uint _fight_id;
        public string _token;
        public byte _player_id;
        internal override int Size {
            get {
                int len = 0;
                if (_token != null) {
                    len += System.Text.Encoding.UTF8.GetByteCount(_token);
                }
                len += 6;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_fight_id);
            ps.WriteUtf8StringZ(_token);
            ps.WriteByte(_player_id);
        }
        /// <summary>
        /// Mirrors Pack: the token read must consume its terminator for _player_id to be read from
        /// the right byte.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _fight_id = ps.ReadUInt32();
                _token = ps.ReadUtf8StringZ();
                _player_id = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Like FSBindClient2Ok, but its list holds FSPlayerInfoForLoading2 and one more bool is added
    /// after the list.
    /// </summary>
    public class FSBindClient3Ok : IProtoBody {
        public ushort _map_id;
        public uint _ms_left;
        public bool _loading_sync;
        public bool _enable_reconnect;
        /// <summary>
        /// Declared before the list but placed after it on the wire. Field declaration order is not
        /// the wire order here.
        /// </summary>
        public bool _take_turns;
        public System.Collections.Generic.List<FSPlayerInfoForLoading2> _player_infos = new System.Collections.Generic.List<FSPlayerInfoForLoading2>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _player_infos.Count; ++i) {
                    len += _player_infos[i].Size;
                }
                // 11 is 2 (_map_id) + 4 (_ms_left) + 3 one-byte bools + 2 (list count).
                len += 11;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_map_id);
            ps.WriteUInt32(_ms_left);
            ps.WriteBool(_loading_sync);
            ps.WriteBool(_enable_reconnect);
            ps.WriteUInt16((ushort)_player_infos.Count);
            for (int i = 0; i < _player_infos.Count; ++i) {
                _player_infos[i].Pack(ps);
            }
            // Written after every player info. Unpack reads it after the loop, and moving it on
            // one side only misaligns it.
            ps.WriteBool(_take_turns);
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _map_id = ps.ReadUInt16();
                _ms_left = ps.ReadUInt32();
                _loading_sync = ps.ReadBool();
                _enable_reconnect = ps.ReadBool();
                ushort len__player_infos__0 = ps.ReadUInt16();
                for (int i = 0; i < len__player_infos__0; ++i) {
                    FSPlayerInfoForLoading2 playerInfo;
                    playerInfo = new FSPlayerInfoForLoading2();
                    if (!playerInfo.Unpack(ps)) {
                        return false;
                    }
                    _player_infos.Add(playerInfo);
                }
                // This read succeeds only if each FSPlayerInfoForLoading2 consumed exactly its own
                // bytes.
                _take_turns = ps.ReadBool();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A map id, a time value and a plain list of ushort hero ids. There are no nested bodies.
    /// </summary>
    public class FSBindClientOk : IProtoBody {
        public ushort _map_id;
        public uint _ms_left;
        public System.Collections.Generic.List<ushort> _hero_ids = new System.Collections.Generic.List<ushort>();
        internal override int Size {
            get {
                int len = 0;
                len += _hero_ids.Count * 2;
                // 8 is 2 (_map_id) + 4 (_ms_left) + 2 (count). Each hero id adds 2, so four ids
                // give 16.
                len += 8;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_map_id);
            ps.WriteUInt32(_ms_left);
            // The count must fit a ushort for the list to decode back to the same number of ids.
            ps.WriteUInt16((ushort)_hero_ids.Count);
            for (int i = 0; i < _hero_ids.Count; ++i) {
                ps.WriteUInt16(_hero_ids[i]);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _map_id = ps.ReadUInt16();
                _ms_left = ps.ReadUInt32();
                // Appends to _hero_ids without clearing it, so an instance that already holds ids
                // gets the new ones after them.
                ushort len__hero_ids__0 = ps.ReadUInt16();
                for (int i = 0; i < len__hero_ids__0; ++i) {
                    _hero_ids.Add(ps.ReadUInt16());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Has no fields. Size returns 0 directly, Pack writes nothing, and Unpack always returns true.
    /// </summary>
    public class FSBossEnterFinalStageNotify : IProtoBody {
        internal override int Size {
            get {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            return true;
        }
    }

    /// <summary>
    /// A nested element used in FSAddBuffsNotify._buffs: a ushort id followed by a counted list of
    /// FSProp bodies.
    /// </summary>
    public class FSBuff : IProtoBody {
        public ushort _id;
        public System.Collections.Generic.List<FSProp> _props = new System.Collections.Generic.List<FSProp>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _props.Count; ++i) {
                    len += _props[i].Size;
                }
                // 4 is 2 (_id) + 2 (count). A buff with no props is exactly 4 bytes, and each prop
                // adds its own Size.
                len += 4;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_id);
            ps.WriteUInt16((ushort)_props.Count);
            for (int i = 0; i < _props.Count; ++i) {
                _props[i].Pack(ps);
            }
        }
        /// <summary>
        /// Called from an outer Unpack loop. A false return here makes the outer body return false
        /// too.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _id = ps.ReadUInt16();
                ushort len__props__0 = ps.ReadUInt16();
                for (int i = 0; i < len__props__0; ++i) {
                    FSProp prop;
                    prop = new FSProp();
                    // A prop that fails to decode returns false before it is added, so _props
                    // holds only fully read props.
                    if (!prop.Unpack(ps)) {
                        return false;
                    }
                    _props.Add(prop);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Skill instance, emit id, position and rotation, two counted lists (hit targets and floats),
    /// then a trailing timestamp.
    /// </summary>
    public class FSBulletExplosion : IProtoBody {
        public uint _skill_inst_id;
        public byte _emit_id;
        public float _x;
        public float _z;
        public float _rot;
        /// <summary>
        /// Declared with the fixed fields but written last, after both lists.
        /// </summary>
        public uint _timestamp;
        public System.Collections.Generic.List<FSSkillHitTarget> _targets = new System.Collections.Generic.List<FSSkillHitTarget>();
        /// <summary>
        /// Raw floats of 4 bytes each, carried as a ushort count plus values.
        /// </summary>
        public System.Collections.Generic.List<float> _client_data = new System.Collections.Generic.List<float>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _targets.Count; ++i) {
                    len += _targets[i].Size;
                }
                len += _client_data.Count * 4;
                // 25 is 4 (_skill_inst_id) + 1 (_emit_id) + 12 (three floats) + 2 + 2 (two counts)
                // + 4 (_timestamp). Two client floats add 8, giving 33 before any target sizes.
                len += 25;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_skill_inst_id);
            ps.WriteByte(_emit_id);
            ps.WriteFloat(_x);
            ps.WriteFloat(_z);
            ps.WriteFloat(_rot);
            ps.WriteUInt16((ushort)_targets.Count);
            for (int i = 0; i < _targets.Count; ++i) {
                _targets[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_client_data.Count);
            for (int i = 0; i < _client_data.Count; ++i) {
                ps.WriteFloat(_client_data[i]);
            }
            // The timestamp follows the client data. Unpack reads it only after both lists are
            // consumed.
            ps.WriteUInt32(_timestamp);
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _skill_inst_id = ps.ReadUInt32();
                _emit_id = ps.ReadByte();
                _x = ps.ReadFloat();
                _z = ps.ReadFloat();
                _rot = ps.ReadFloat();
                ushort len__targets__0 = ps.ReadUInt16();
                for (int i = 0; i < len__targets__0; ++i) {
                    FSSkillHitTarget target;
                    target = new FSSkillHitTarget();
                    if (!target.Unpack(ps)) {
                        return false;
                    }
                    _targets.Add(target);
                }
                // This count is read from wherever the last target ended. A target that consumes
                // the wrong number of bytes shifts it.
                ushort len__client_data__1 = ps.ReadUInt16();
                for (int i = 0; i < len__client_data__1; ++i) {
                    _client_data.Add(ps.ReadFloat());
                }
                _timestamp = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Three floats, 12 bytes, with nothing variable.
    /// </summary>
    public class FSBulletGroundTrapAlreadyExists : IProtoBody {
        public float _x;
        public float _z;
        public float _rot;
        internal override int Size {
            get {
                int len = 0;
                len += 12;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteFloat(_x);
            ps.WriteFloat(_z);
            ps.WriteFloat(_rot);
        }
        /// <summary>
        /// Any of the three reads running short gives false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _x = ps.ReadFloat();
                _z = ps.ReadFloat();
                _rot = ps.ReadFloat();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Shaped like FSBulletExplosion without _rot, and its target list holds FSBulletHitTarget
    /// instead of FSSkillHitTarget.
    /// </summary>
    public class FSBulletHit : IProtoBody {
        public uint _skill_inst_id;
        public byte _emit_id;
        public float _x;
        public float _z;
        public uint _timestamp;
        public System.Collections.Generic.List<FSBulletHitTarget> _targets = new System.Collections.Generic.List<FSBulletHitTarget>();
        public System.Collections.Generic.List<float> _client_data = new System.Collections.Generic.List<float>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _targets.Count; ++i) {
                    len += _targets[i].Size;
                }
                len += _client_data.Count * 4;
                // 21 is 4 (_skill_inst_id) + 1 (_emit_id) + 8 (two floats) + 2 + 2 (two counts) +
                // 4 (_timestamp). Each target then adds 11 and each client float 4.
                len += 21;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_skill_inst_id);
            ps.WriteByte(_emit_id);
            ps.WriteFloat(_x);
            ps.WriteFloat(_z);
            ps.WriteUInt16((ushort)_targets.Count);
            for (int i = 0; i < _targets.Count; ++i) {
                _targets[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_client_data.Count);
            for (int i = 0; i < _client_data.Count; ++i) {
                ps.WriteFloat(_client_data[i]);
            }
            // As in FSBulletExplosion, the timestamp comes after both lists.
            ps.WriteUInt32(_timestamp);
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _skill_inst_id = ps.ReadUInt32();
                _emit_id = ps.ReadByte();
                _x = ps.ReadFloat();
                _z = ps.ReadFloat();
                ushort len__targets__0 = ps.ReadUInt16();
                for (int i = 0; i < len__targets__0; ++i) {
                    FSBulletHitTarget target;
                    target = new FSBulletHitTarget();
                    // A target that fails to decode ends the method with false. The targets
                    // already added stay in _targets.
                    if (!target.Unpack(ps)) {
                        return false;
                    }
                    _targets.Add(target);
                }
                ushort len__client_data__1 = ps.ReadUInt16();
                for (int i = 0; i < len__client_data__1; ++i) {
                    _client_data.Add(ps.ReadFloat());
                }
                _timestamp = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Two ushorts, a skill instance id and an emit byte, two counted lists (FSHitResult bodies and
    /// floats), then two timestamps.
    /// </summary>
    public class FSBulletHitNotify : IProtoBody {
        public ushort _hero_inst_id;
        public ushort _anger;
        public uint _skill_inst_id;
        public byte _emit_id;
        public uint _timestamp;
        public uint _send_timestamp;
        public System.Collections.Generic.List<FSHitResult> _hit_results = new System.Collections.Generic.List<FSHitResult>();
        public System.Collections.Generic.List<float> _client_data = new System.Collections.Generic.List<float>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _hit_results.Count; ++i) {
                    len += _hit_results[i].Size;
                }
                len += _client_data.Count * 4;
                // 21 is 2 (_hero_inst_id) + 2 (_anger) + 4 (_skill_inst_id) + 1 (_emit_id) + 2 + 2
                // (counts) + 4 + 4 (two timestamps).
                len += 21;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteUInt16(_anger);
            ps.WriteUInt32(_skill_inst_id);
            ps.WriteByte(_emit_id);
            ps.WriteUInt16((ushort)_hit_results.Count);
            for (int i = 0; i < _hit_results.Count; ++i) {
                _hit_results[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_client_data.Count);
            for (int i = 0; i < _client_data.Count; ++i) {
                ps.WriteFloat(_client_data[i]);
            }
            // Both timestamps trail the lists in this order: _timestamp, then _send_timestamp.
            // Unpack reads them in the same order.
            ps.WriteUInt32(_timestamp);
            ps.WriteUInt32(_send_timestamp);
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _hero_inst_id = ps.ReadUInt16();
                _anger = ps.ReadUInt16();
                _skill_inst_id = ps.ReadUInt32();
                _emit_id = ps.ReadByte();
                ushort len__hit_results__0 = ps.ReadUInt16();
                for (int i = 0; i < len__hit_results__0; ++i) {
                    FSHitResult hitResult;
                    hitResult = new FSHitResult();
                    if (!hitResult.Unpack(ps)) {
                        return false;
                    }
                    _hit_results.Add(hitResult);
                }
                // Read only after every FSHitResult is decoded, so it depends on each result's
                // Unpack consuming exactly its own bytes.
                ushort len__client_data__1 = ps.ReadUInt16();
                for (int i = 0; i < len__client_data__1; ++i) {
                    _client_data.Add(ps.ReadFloat());
                }
                _timestamp = ps.ReadUInt32();
                _send_timestamp = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A ushort, a counted list of FSHitResult bodies, then a trailing timestamp.
    /// </summary>
    public class FSBulletHitOk : IProtoBody {
        public ushort _anger;
        public uint _send_timestamp;
        public System.Collections.Generic.List<FSHitResult> _hit_results = new System.Collections.Generic.List<FSHitResult>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _hit_results.Count; ++i) {
                    len += _hit_results[i].Size;
                }
                // 8 is 2 (_anger) + 2 (count) + 4 (_send_timestamp). An empty result list packs to
                // exactly 8 bytes.
                len += 8;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_anger);
            ps.WriteUInt16((ushort)_hit_results.Count);
            for (int i = 0; i < _hit_results.Count; ++i) {
                _hit_results[i].Pack(ps);
            }
            // Written after the list even though it is declared before it.
            ps.WriteUInt32(_send_timestamp);
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _anger = ps.ReadUInt16();
                ushort len__hit_results__0 = ps.ReadUInt16();
                for (int i = 0; i < len__hit_results__0; ++i) {
                    FSHitResult hitResult;
                    hitResult = new FSHitResult();
                    if (!hitResult.Unpack(ps)) {
                        return false;
                    }
                    _hit_results.Add(hitResult);
                }
                // Read after the loop, matching where Pack put it.
                _send_timestamp = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A fixed 11-byte element of FSBulletHit._targets, so n targets cost 11n bytes there.
    /// </summary>
    public class FSBulletHitTarget : IProtoBody {
        public ushort _hero_inst_id;
        public float _x;
        public float _z;
        public byte _hit_idx;
        internal override int Size {
            get {
                int len = 0;
                // 11 is 2 (_hero_inst_id) + 4 (_x) + 4 (_z) + 1 (_hit_idx).
                len += 11;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteFloat(_x);
            ps.WriteFloat(_z);
            ps.WriteByte(_hit_idx);
        }
        /// <summary>
        /// Runs inside FSBulletHit's loop. A false return here makes FSBulletHit return false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _hero_inst_id = ps.ReadUInt16();
                _x = ps.ReadFloat();
                _z = ps.ReadFloat();
                _hit_idx = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A fixed 22-byte body: skill instance id, two single bytes, three floats and a timestamp.
    /// </summary>
    public class FSBulletSummon : IProtoBody {
        public uint _skill_inst_id;
        public byte _emit_id;
        public byte _summon_id;
        public float _x;
        public float _z;
        public float _rot;
        public uint _timestamp;
        internal override int Size {
            get {
                int len = 0;
                // 22 is 4 (_skill_inst_id) + 1 (_emit_id) + 1 (_summon_id) + 12 (three floats) + 4
                // (_timestamp).
                len += 22;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_skill_inst_id);
            ps.WriteByte(_emit_id);
            ps.WriteByte(_summon_id);
            ps.WriteFloat(_x);
            ps.WriteFloat(_z);
            ps.WriteFloat(_rot);
            ps.WriteUInt32(_timestamp);
        }
        /// <summary>
        /// Every field has a fixed width, so the only way to fail is a stream shorter than 22
        /// bytes.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                _skill_inst_id = ps.ReadUInt32();
                _emit_id = ps.ReadByte();
                _summon_id = ps.ReadByte();
                _x = ps.ReadFloat();
                _z = ps.ReadFloat();
                _rot = ps.ReadFloat();
                _timestamp = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Two counted lists: FSSummonHero bodies, then ushort ids. FSBulletSummonOk has exactly the
    /// same layout.
    /// </summary>
    public class FSBulletSummonNotify : IProtoBody {
        public System.Collections.Generic.List<FSSummonHero> _summon_heros = new System.Collections.Generic.List<FSSummonHero>();
        public System.Collections.Generic.List<ushort> _remove_hero_inst_ids = new System.Collections.Generic.List<ushort>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _summon_heros.Count; ++i) {
                    len += _summon_heros[i].Size;
                }
                len += _remove_hero_inst_ids.Count * 2;
                // 4 is the two ushort counts. Three removed ids add 6, giving 10 plus the summoned
                // heroes' sizes.
                len += 4;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16((ushort)_summon_heros.Count);
            for (int i = 0; i < _summon_heros.Count; ++i) {
                _summon_heros[i].Pack(ps);
            }
            // The second count comes right after the last summoned hero, so each FSSummonHero must
            // pack exactly its own Size in bytes.
            ps.WriteUInt16((ushort)_remove_hero_inst_ids.Count);
            for (int i = 0; i < _remove_hero_inst_ids.Count; ++i) {
                ps.WriteUInt16(_remove_hero_inst_ids[i]);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                ushort len__summon_heros__0 = ps.ReadUInt16();
                for (int i = 0; i < len__summon_heros__0; ++i) {
                    FSSummonHero summonHero;
                    summonHero = new FSSummonHero();
                    if (!summonHero.Unpack(ps)) {
                        return false;
                    }
                    _summon_heros.Add(summonHero);
                }
                // Read only after all summoned heroes are decoded. If a hero body fails, the
                // method returns false before this count is read.
                ushort len__remove_hero_inst_ids__1 = ps.ReadUInt16();
                for (int i = 0; i < len__remove_hero_inst_ids__1; ++i) {
                    _remove_hero_inst_ids.Add(ps.ReadUInt16());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The same fields, order and Size rule as FSBulletSummonNotify. The bytes do not show which of
    /// the two they are.
    /// </summary>
    public class FSBulletSummonOk : IProtoBody {
        public System.Collections.Generic.List<FSSummonHero> _summon_heros = new System.Collections.Generic.List<FSSummonHero>();
        public System.Collections.Generic.List<ushort> _remove_hero_inst_ids = new System.Collections.Generic.List<ushort>();
        internal override int Size {
            get {
                int len = 0;
                for (int i = 0; i < _summon_heros.Count; ++i) {
                    len += _summon_heros[i].Size;
                }
                len += _remove_hero_inst_ids.Count * 2;
                // 4 is the two ushort counts, as in FSBulletSummonNotify.
                len += 4;
                return len;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16((ushort)_summon_heros.Count);
            for (int i = 0; i < _summon_heros.Count; ++i) {
                _summon_heros[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_remove_hero_inst_ids.Count);
            for (int i = 0; i < _remove_hero_inst_ids.Count; ++i) {
                ps.WriteUInt16(_remove_hero_inst_ids[i]);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            try {
                ushort len__summon_heros__0 = ps.ReadUInt16();
                for (int i = 0; i < len__summon_heros__0; ++i) {
                    FSSummonHero summonHero;
                    summonHero = new FSSummonHero();
                    if (!summonHero.Unpack(ps)) {
                        return false;
                    }
                    _summon_heros.Add(summonHero);
                }
                // Like the hero list, this list is appended to without clearing, so decode into a
                // fresh instance to get only the new ids.
                ushort len__remove_hero_inst_ids__1 = ps.ReadUInt16();
                for (int i = 0; i < len__remove_hero_inst_ids__1; ++i) {
                    _remove_hero_inst_ids.Add(ps.ReadUInt16());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Has no fields. Size is 0, Pack writes nothing, and Unpack returns true without reading.
    /// </summary>
    public class FSBuyRelive : IProtoBody {
        internal override int Size {
            get {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps) {
        }
        internal override bool Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
}

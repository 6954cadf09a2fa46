/*
 * Defines binary message bodies, each a class over IProtoBody whose Size, Pack and Unpack must
 * agree on field order and byte widths. Pack writes the fields in a fixed order to a
 * ProtoBodyStream, and Unpack reads them back in that same order. Unpack returns false when a read
 * hits ProtoBodyStream.EosException or when a nested body's Unpack fails. Lists go on the wire as
 * a UInt16 count followed by each element's own packing, and strings go through the Utf8StringZ
 * calls, which Size charges as their UTF-8 bytes plus one. Size adds up fixed widths and nested
 * sizes, giving the body length in bytes without packing it.
 */
namespace NetClient {
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Wire order is UInt32 _self_rank, UInt16 entry count, each ArenaMatch2 entry, then the
    /// _group_idx byte last, even though _group_idx is declared before the list; Pack and Unpack
    /// must keep that order.
    /// </summary>
    public class ArenaRankListOk2 : IProtoBody {
        public uint _self_rank; // +
        public byte _group_idx; // +
        /// <summary>
        /// Created with the object, so Size, Pack and Unpack can walk it without a null check;
        /// Unpack appends to it, so it expects the list to start empty.
        /// </summary>
        public List<ArenaMatch2> _rank_list = new List<ArenaMatch2>(); // +
        public ArenaRankListOk2() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                // The variable part: each entry contributes whatever its own Size reports.
                for(Int32 i_rank_list = 0; i_rank_list < _rank_list.Count; i_rank_list++) {
                    size += _rank_list[i_rank_list].Size;
                }
                // The fixed part is 2 for the count prefix, 4 for _self_rank and 1 for _group_idx,
                // so an empty list gives a 7-byte body.
                size += 2 + 4 + 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_self_rank);
            // The count is written as a UInt16, so the prefix equals the list length only for
            // lists of at most 65535 entries; Unpack uses this prefix to decide how many entries
            // to read.
            ps.WriteUInt16((UInt16)_rank_list.Count);
            for(Int32 i_rank_list = 0; i_rank_list < _rank_list.Count; i_rank_list++) {
                _rank_list[i_rank_list].Pack(ps);
            }
            ps.WriteByte(_group_idx);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _self_rank = ps.ReadUInt32();
                // The prefix read here, not the bytes left in the stream, decides how many
                // ArenaMatch2 entries are parsed.
                UInt16 len_rank_list = ps.ReadUInt16();
                for(Int32 i_rank_list = 0; i_rank_list < len_rank_list; i_rank_list++) {
                    ArenaMatch2 proto = new ArenaMatch2();
                    // A nested failure ends this Unpack with false; _self_rank and any entries
                    // already added stay set on this object.
                    if(! proto.Unpack(ps)) {
                        return false;
                    }
                    _rank_list.Add(proto);
                }
                // Read only after every entry is consumed, matching its last position in Pack.
                _group_idx = ps.ReadByte();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Fixed 5-byte body: a UInt32 _rank followed by the single _times byte.
    /// </summary>
    public class ArenaSweepMatch : IProtoBody {
        public UInt32 _rank; // +
        public Byte _times; // +
        public ArenaSweepMatch() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                // 4 bytes for _rank and 1 for _times; the layout has no variable part.
                size += 4 + 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_rank);
            ps.WriteByte(_times);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _rank = ps.ReadUInt32();
                _times = ps.ReadByte();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Same first five bytes as ArenaSweepMatch, with a trailing _group_idx byte, for 6 bytes in
    /// all.
    /// </summary>
    public class ArenaSweepMatch2 : IProtoBody {
        public UInt32 _rank; // +
        public Byte _times; // +
        public Byte _group_idx; // +
        public ArenaSweepMatch2() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4 + 1 + 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_rank);
            ps.WriteByte(_times);
            ps.WriteByte(_group_idx);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _rank = ps.ReadUInt32();
                _times = ps.ReadByte();
                _group_idx = ps.ReadByte();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Two independent lists, each with its own UInt16 count prefix, written one after the other
    /// with nothing between them.
    /// </summary>
    public class ArenaSweepMatchOk : IProtoBody {
        public List<ArenaSweepSingleResult> _result = new List<ArenaSweepSingleResult>(); // +
        public List<GainItemBatch> _flop_reward = new List<GainItemBatch>(); // +
        public ArenaSweepMatchOk() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                for(Int32 i_result = 0; i_result < _result.Count; i_result++) {
                    size += _result[i_result].Size;
                }
                for(Int32 i_flop_reward = 0; i_flop_reward < _flop_reward.Count; i_flop_reward++) {
                    size += _flop_reward[i_flop_reward].Size;
                }
                // One 2-byte count prefix per list; with both lists empty the body is 4 bytes.
                size += 2 + 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            // The _result count and entries come first; the _flop_reward prefix is only reached
            // after all of them.
            ps.WriteUInt16((UInt16)_result.Count);
            for(Int32 i_result = 0; i_result < _result.Count; i_result++) {
                _result[i_result].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_flop_reward.Count);
            for(Int32 i_flop_reward = 0; i_flop_reward < _flop_reward.Count; i_flop_reward++) {
                _flop_reward[i_flop_reward].Pack(ps);
            }
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                UInt16 len_result = ps.ReadUInt16();
                for(Int32 i_result = 0; i_result < len_result; i_result++) {
                    ArenaSweepSingleResult proto = new ArenaSweepSingleResult();
                    if(! proto.Unpack(ps)) {
                        return false;
                    }
                    _result.Add(proto);
                }
                // Reached only after the loop above has consumed every ArenaSweepSingleResult,
                // because the second prefix begins exactly where the last result's bytes end.
                UInt16 len_flop_reward = ps.ReadUInt16();
                for(Int32 i_flop_reward = 0; i_flop_reward < len_flop_reward; i_flop_reward++) {
                    // A fresh GainItemBatch per entry, so nothing from an earlier entry carries
                    // over into the next.
                    GainItemBatch proto = new GainItemBatch();
                    if(! proto.Unpack(ps)) {
                        return false;
                    }
                    _flop_reward.Add(proto);
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// One element of ArenaSweepMatchOk._result: a Boolean _win, then a UInt16 count and that many
    /// OtherItem2 rewards.
    /// </summary>
    public class ArenaSweepSingleResult : IProtoBody {
        public Boolean _win; // +
        public List<OtherItem2> _reward = new List<OtherItem2>(); // +
        public ArenaSweepSingleResult() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                for(Int32 i_reward = 0; i_reward < _reward.Count; i_reward++) {
                    size += _reward[i_reward].Size;
                }
                // 1 byte for the Boolean and 2 for the count, so a win with no rewards packs to 3
                // bytes.
                size += 1 + 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteBool(_win);
            ps.WriteUInt16((UInt16)_reward.Count);
            for(Int32 i_reward = 0; i_reward < _reward.Count; i_reward++) {
                _reward[i_reward].Pack(ps);
            }
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _win = ps.ReadBool();
                UInt16 len_reward = ps.ReadUInt16();
                for(Int32 i_reward = 0; i_reward < len_reward; i_reward++) {
                    OtherItem2 proto = new OtherItem2();
                    // A failing reward stops this result and makes the enclosing
                    // ArenaSweepMatchOk.Unpack return false as well.
                    if(! proto.Unpack(ps)) {
                        return false;
                    }
                    _reward.Add(proto);
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Empty body: Size is 0, Pack writes nothing, and Unpack succeeds without reading a byte.
    /// </summary>
    public class AskGlobalRemainCount : IProtoBody {
        public AskGlobalRemainCount() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        /// <summary>
        /// Returns true unconditionally, because there is nothing to read; even an exhausted stream
        /// passes.
        /// </summary>
        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    /// <summary>
    /// Also an empty body, with the same zero-byte behaviour as AskGlobalRemainCount.
    /// </summary>
    public class AskPreAward : IProtoBody {
        public AskPreAward() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    /// <summary>
    /// Four-byte body carrying only a UInt32 team id; BFRefuseJoin has the identical layout.
    /// </summary>
    public class BFAcceptJoin : IProtoBody {
        public UInt32 _team_id; // +
        public BFAcceptJoin() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_team_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _team_id = ps.ReadUInt32();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// A UInt16 count followed by each BFTeammate in order; each teammate has a name and its own
    /// hero list, so its length comes from BFTeammate.Size.
    /// </summary>
    public class BFAcceptJoinOk : IProtoBody {
        public List<BFTeammate> _teammates = new List<BFTeammate>(); // +
        public BFAcceptJoinOk() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                for(Int32 i_teammates = 0; i_teammates < _teammates.Count; i_teammates++) {
                    size += _teammates[i_teammates].Size;
                }
                // Only the count prefix is fixed here; for example, two teammates of 20 and 26
                // bytes give 2 + 20 + 26 = 48.
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16((UInt16)_teammates.Count);
            for(Int32 i_teammates = 0; i_teammates < _teammates.Count; i_teammates++) {
                _teammates[i_teammates].Pack(ps);
            }
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                UInt16 len_teammates = ps.ReadUInt16();
                for(Int32 i_teammates = 0; i_teammates < len_teammates; i_teammates++) {
                    // A new BFTeammate for each entry, so each element's _heros list starts empty
                    // before its own Unpack appends to it.
                    BFTeammate proto = new BFTeammate();
                    if(! proto.Unpack(ps)) {
                        return false;
                    }
                    _teammates.Add(proto);
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// The body is exactly one BFTeammate with nothing before or after it, so its bytes are the
    /// same as a bare BFTeammate packing.
    /// </summary>
    public class BFAddTeammateNotify : IProtoBody {
        /// <summary>
        /// Created up front so Size and Pack can call into it directly; Unpack fills this same
        /// instance in place.
        /// </summary>
        public BFTeammate _teammate = new BFTeammate(); // +
        public BFAddTeammateNotify() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += _teammate.Size;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            _teammate.Pack(ps);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                // The existing teammate object is reused, not replaced, and its Unpack appends
                // heroes to whatever _heros already holds.
                if(! _teammate.Unpack(ps)) {
                    return false;
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Zero-length body: Size 0, Pack writes nothing, and Unpack always returns true.
    /// </summary>
    public class BFCancelMatch : IProtoBody {
        public BFCancelMatch() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    /// <summary>
    /// Another zero-length body, handled like BFCancelMatch.
    /// </summary>
    public class BFCancelMatchNotify : IProtoBody {
        public BFCancelMatchNotify() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    public class BFCancelReady : IProtoBody {
        public BFCancelReady() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    /// <summary>
    /// Empty body; the team is created without any fields sent in this message.
    /// </summary>
    public class BFCreateTeam : IProtoBody {
        public BFCreateTeam() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    public class BFDestroyTeam : IProtoBody {
        public BFDestroyTeam() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    public class BFDestroyTeamNotify : IProtoBody {
        public BFDestroyTeamNotify() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    /// <summary>
    /// Layout: Boolean _win, UInt32 _score, UInt16 stat count, then one BFPlayerStat per player.
    /// </summary>
    public class BFFightResult : IProtoBody {
        public Boolean _win; // +
        public UInt32 _score; // +
        public List<BFPlayerStat> _player_stats = new List<BFPlayerStat>(); // +
        public BFFightResult() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                for(Int32 i_player_stats = 0; i_player_stats < _player_stats.Count; i_player_stats++) {
                    size += _player_stats[i_player_stats].Size;
                }
                // 1 + 4 + 2 = 7 fixed bytes; with one stat whose name is "abc", that stat is 3 + 8
                // = 11, giving 18 in all.
                size += 1 + 4 + 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteBool(_win);
            ps.WriteUInt32(_score);
            ps.WriteUInt16((UInt16)_player_stats.Count);
            for(Int32 i_player_stats = 0; i_player_stats < _player_stats.Count; i_player_stats++) {
                _player_stats[i_player_stats].Pack(ps);
            }
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _win = ps.ReadBool();
                _score = ps.ReadUInt32();
                // The count is read after _win and _score, matching its third position in Pack.
                UInt16 len_player_stats = ps.ReadUInt16();
                for(Int32 i_player_stats = 0; i_player_stats < len_player_stats; i_player_stats++) {
                    BFPlayerStat proto = new BFPlayerStat();
                    if(! proto.Unpack(ps)) {
                        return false;
                    }
                    _player_stats.Add(proto);
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Fixed 6-byte record of three UInt16 fields written in declaration order; used as the element
    /// type of BFTeammate._heros.
    /// </summary>
    public class BFHero : IProtoBody {
        public UInt16 _hero_id; // +
        public UInt16 _level; // +
        public UInt16 _star; // +
        public BFHero() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 2 + 2 + 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_hero_id);
            ps.WriteUInt16(_level);
            ps.WriteUInt16(_star);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _hero_id = ps.ReadUInt16();
                _level = ps.ReadUInt16();
                _star = ps.ReadUInt16();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// UInt32 player id, 4 bytes; BFKickTeammate, BFKickTeammateNotify and BFLeaveTeamNotify share
    /// this exact layout.
    /// </summary>
    public class BFInviteJoin : IProtoBody {
        public UInt32 _player_id; // +
        public BFInviteJoin() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_player_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _player_id = ps.ReadUInt32();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Layout: UInt32 _team_id, the _name string, then the _rank byte.
    /// </summary>
    public class BFInviteJoinNotify : IProtoBody {
        public UInt32 _team_id; // +
        public String _name; // +
        public Byte _rank; // +
        public BFInviteJoinNotify() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                // A null name adds no UTF-8 bytes, but the extra string byte below is still
                // counted.
                if(_name != null) {
                    size += UTF8Encoding.UTF8.GetByteCount(_name);
                }
                // 4 for _team_id, 1 extra for the string beyond its UTF-8 bytes, and 1 for _rank;
                // a name of "abc" gives 3 + 6 = 9, and a name of "é" counts 2 UTF-8 bytes, not 1
                // character.
                size += 4 + 1 + 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_team_id);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_rank);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _team_id = ps.ReadUInt32();
                // The string is read before _rank, so where the rank byte sits depends on where
                // the string ends.
                _name = ps.ReadUtf8StringZ();
                _rank = ps.ReadByte();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    public class BFKickTeammate : IProtoBody {
        public UInt32 _player_id; // +
        public BFKickTeammate() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_player_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _player_id = ps.ReadUInt32();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Same 4-byte layout as BFKickTeammate, differing only in the class used.
    /// </summary>
    public class BFKickTeammateNotify : IProtoBody {
        public UInt32 _player_id; // +
        public BFKickTeammateNotify() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_player_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _player_id = ps.ReadUInt32();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Zero-length body; the notification has no fields.
    /// </summary>
    public class BFKickedNotify : IProtoBody {
        public BFKickedNotify() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    public class BFLeaveTeam : IProtoBody {
        public BFLeaveTeam() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    /// <summary>
    /// A 4-byte body holding the UInt32 id of the player concerned.
    /// </summary>
    public class BFLeaveTeamNotify : IProtoBody {
        public UInt32 _player_id; // +
        public BFLeaveTeamNotify() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_player_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _player_id = ps.ReadUInt32();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Per-player statistics record: a name string, three UInt16 counters and a Boolean _mvp,
    /// forming one entry of BFFightResult._player_stats.
    /// </summary>
    public class BFPlayerStat : IProtoBody {
        public String _name; // +
        public UInt16 _num_mobs_kill; // +
        public UInt16 _num_player_heros_kill; // +
        public UInt16 _num_player_heros_killed; // +
        public Boolean _mvp; // +
        public BFPlayerStat() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                if(_name != null) {
                    size += UTF8Encoding.UTF8.GetByteCount(_name);
                }
                // 1 extra byte for the string, 2 + 2 + 2 for the counters and 1 for _mvp: 8 fixed
                // bytes on top of the name's UTF-8 length.
                size += 1 + 2 + 2 + 2 + 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16(_num_mobs_kill);
            ps.WriteUInt16(_num_player_heros_kill);
            ps.WriteUInt16(_num_player_heros_killed);
            ps.WriteBool(_mvp);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                // The name comes first, so all three counters and the flag are found by where the
                // string ends.
                _name = ps.ReadUtf8StringZ();
                _num_mobs_kill = ps.ReadUInt16();
                _num_player_heros_kill = ps.ReadUInt16();
                _num_player_heros_killed = ps.ReadUInt16();
                _mvp = ps.ReadBool();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Same 4-byte UInt32 team id layout as BFAcceptJoin.
    /// </summary>
    public class BFRefuseJoin : IProtoBody {
        public UInt32 _team_id; // +
        public BFRefuseJoin() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_team_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _team_id = ps.ReadUInt32();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// The body is a single string; Size is its UTF-8 byte count plus one, so an empty name gives 1
    /// byte.
    /// </summary>
    public class BFRefuseJoinNotify : IProtoBody {
        public String _name; // +
        public BFRefuseJoinNotify() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                if(_name != null) {
                    size += UTF8Encoding.UTF8.GetByteCount(_name);
                }
                size += 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUtf8StringZ(_name);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _name = ps.ReadUtf8StringZ();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Zero-length body; Pack and Unpack do no work.
    /// </summary>
    public class BFSetMatch : IProtoBody {
        public BFSetMatch() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    public class BFSetMatchNotify : IProtoBody {
        public BFSetMatchNotify() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    /// <summary>
    /// Zero-length body; BFCancelReady has the same empty layout.
    /// </summary>
    public class BFSetReady : IProtoBody {
        public BFSetReady() {
        }
        internal override Int32 Size {
            get {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            return true;
        }
    }
    /// <summary>
    /// Teammate record with two variable parts: the _name string in third position and the trailing
    /// _heros list.
    /// </summary>
    public class BFTeammate : IProtoBody {
        public UInt32 _player_id; // +
        public Boolean _ready; // +
        public String _name; // +
        public UInt32 _score; // +
        public Byte _rank; // +
        public UInt16 _level; // +
        /// <summary>
        /// Initialised with the object and only appended to by Unpack, so a freshly constructed
        /// teammate is needed for an accurate read.
        /// </summary>
        public List<BFHero> _heros = new List<BFHero>(); // +
        public BFTeammate() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                if(_name != null) {
                    size += UTF8Encoding.UTF8.GetByteCount(_name);
                }
                for(Int32 i_heros = 0; i_heros < _heros.Count; i_heros++) {
                    size += _heros[i_heros].Size;
                }
                // Fixed bytes are 4 _player_id, 1 _ready, 1 extra for _name, 4 _score, 1 _rank, 2
                // _level and 2 hero count = 15; with name "abc" and two 6-byte heroes the total is
                // 15 + 3 + 12 = 30.
                size += 4 + 1 + 1 + 4 + 1 + 2 + 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_player_id);
            ps.WriteBool(_ready);
            // The string sits between fixed fields, so every field after it moves with the name's
            // UTF-8 length.
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt32(_score);
            ps.WriteByte(_rank);
            ps.WriteUInt16(_level);
            // The hero count is written as a UInt16, so the prefix matches the list only for lists
            // of up to 65535 heroes.
            ps.WriteUInt16((UInt16)_heros.Count);
            for(Int32 i_heros = 0; i_heros < _heros.Count; i_heros++) {
                _heros[i_heros].Pack(ps);
            }
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _player_id = ps.ReadUInt32();
                _ready = ps.ReadBool();
                _name = ps.ReadUtf8StringZ();
                _score = ps.ReadUInt32();
                _rank = ps.ReadByte();
                _level = ps.ReadUInt16();
                // The hero count is read last among the scalars, right after _level, matching
                // Pack.
                UInt16 len_heros = ps.ReadUInt16();
                for(Int32 i_heros = 0; i_heros < len_heros; i_heros++) {
                    BFHero proto = new BFHero();
                    // A hero can only fail through a short stream, and that failure makes this
                    // whole teammate return false.
                    if(! proto.Unpack(ps)) {
                        return false;
                    }
                    _heros.Add(proto);
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Fixed 5 bytes: UInt32 _player_id then the Boolean _ready.
    /// </summary>
    public class BFUpdateReadyStateNotify : IProtoBody {
        public UInt32 _player_id; // +
        public Boolean _ready; // +
        public BFUpdateReadyStateNotify() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4 + 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_player_id);
            ps.WriteBool(_ready);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _player_id = ps.ReadUInt32();
                _ready = ps.ReadBool();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Same wire layout as BFAddTeammateNotify: one BFTeammate and nothing else.
    /// </summary>
    public class BFUpdateTeammateNotify : IProtoBody {
        public BFTeammate _teammate = new BFTeammate(); // +
        public BFUpdateTeammateNotify() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += _teammate.Size;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            _teammate.Pack(ps);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                if(! _teammate.Unpack(ps)) {
                    return false;
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Two strings back to back, each charged its UTF-8 bytes plus one; "abc" and an empty string
    /// give 3 + 0 + 2 = 5.
    /// </summary>
    public class BindClient : IProtoBody {
        public String _acc_name; // +
        public String _login_str; // +
        public BindClient() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                if(_acc_name != null) {
                    size += UTF8Encoding.UTF8.GetByteCount(_acc_name);
                }
                if(_login_str != null) {
                    size += UTF8Encoding.UTF8.GetByteCount(_login_str);
                }
                size += 1 + 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUtf8StringZ(_acc_name);
            ps.WriteUtf8StringZ(_login_str);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                // _login_str is read from where _acc_name ended, so the two reads must stay in
                // this order.
                _acc_name = ps.ReadUtf8StringZ();
                _login_str = ps.ReadUtf8StringZ();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Here the building id is a UInt32 taking 4 bytes, while the other building bodies in this
    /// file carry it as a 2-byte UInt16.
    /// </summary>
    public class BldgActivate : IProtoBody {
        public UInt32 _bldg_id; // +
        public BldgActivate() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_bldg_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _bldg_id = ps.ReadUInt32();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Two-byte body holding a UInt16 building id; BldgCollectQuicken and BldgGarrisonReward use
    /// the same layout.
    /// </summary>
    public class BldgCollect : IProtoBody {
        public UInt16 _bldg_id; // +
        public BldgCollect() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_bldg_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _bldg_id = ps.ReadUInt16();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    public class BldgCollectQuicken : IProtoBody {
        public UInt16 _bldg_id; // +
        public BldgCollectQuicken() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_bldg_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _bldg_id = ps.ReadUInt16();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Pack writes _remain_time before the nested GainItemBatch; Size adds them in the other order,
    /// which makes no difference to a sum.
    /// </summary>
    public class BldgCollectQuickenOk : IProtoBody {
        public UInt32 _remain_time; // +
        public GainItemBatch _income_reward = new GainItemBatch(); // +
        public BldgCollectQuickenOk() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += _income_reward.Size;
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_remain_time);
            _income_reward.Pack(ps);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _remain_time = ps.ReadUInt32();
                // The nested batch reports its own failure as false, which is passed straight up.
                if(! _income_reward.Unpack(ps)) {
                    return false;
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Hero ids travel as one string rather than a list; the layout is UInt16 _bldg_id, the string,
    /// then the _mode byte.
    /// </summary>
    public class BldgGarrison : IProtoBody {
        public UInt16 _bldg_id; // +
        public String _hero_ids; // +
        public Byte _mode; // +
        public BldgGarrison() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                if(_hero_ids != null) {
                    size += UTF8Encoding.UTF8.GetByteCount(_hero_ids);
                }
                // 2 for _bldg_id, 1 extra for the string, 1 for _mode; with hero ids "1,2" the
                // body is 3 + 4 = 7 bytes.
                size += 2 + 1 + 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_bldg_id);
            ps.WriteUtf8StringZ(_hero_ids);
            ps.WriteByte(_mode);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _bldg_id = ps.ReadUInt16();
                _hero_ids = ps.ReadUtf8StringZ();
                _mode = ps.ReadByte();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Same 5 bytes as BldgGarrisonWithdraw, but ordered building id, hero id, slot byte, while
    /// Withdraw puts the slot before the hero id.
    /// </summary>
    public class BldgGarrison2 : IProtoBody {
        public UInt16 _bldg_id; // +
        public UInt16 _hero_id; // +
        public Byte _slot_idx; // +
        public BldgGarrison2() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 2 + 2 + 1;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_bldg_id);
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(_slot_idx);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _bldg_id = ps.ReadUInt16();
                _hero_id = ps.ReadUInt16();
                _slot_idx = ps.ReadByte();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Fixed 10 bytes: two UInt32 values then a UInt16 _interior_level.
    /// </summary>
    public class BldgGarrisonOk : IProtoBody {
        public UInt32 _remain_time; // +
        public UInt32 _interior_point; // +
        public UInt16 _interior_level; // +
        public BldgGarrisonOk() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 4 + 4 + 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt32(_remain_time);
            ps.WriteUInt32(_interior_point);
            ps.WriteUInt16(_interior_level);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _remain_time = ps.ReadUInt32();
                _interior_point = ps.ReadUInt32();
                _interior_level = ps.ReadUInt16();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Two leading bytes, then a UInt16 count and the Garrison entries; with no garrisons the body
    /// is 4 bytes.
    /// </summary>
    public class BldgGarrisonOnekey : IProtoBody {
        public Byte _time; // +
        public Byte _mode; // +
        public List<Garrison> _garrisons = new List<Garrison>(); // +
        public BldgGarrisonOnekey() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                for(Int32 i_garrisons = 0; i_garrisons < _garrisons.Count; i_garrisons++) {
                    size += _garrisons[i_garrisons].Size;
                }
                size += 1 + 1 + 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteByte(_time);
            ps.WriteByte(_mode);
            ps.WriteUInt16((UInt16)_garrisons.Count);
            for(Int32 i_garrisons = 0; i_garrisons < _garrisons.Count; i_garrisons++) {
                _garrisons[i_garrisons].Pack(ps);
            }
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _time = ps.ReadByte();
                _mode = ps.ReadByte();
                // The count follows _time and _mode, matching the order Pack writes them in.
                UInt16 len_garrisons = ps.ReadUInt16();
                for(Int32 i_garrisons = 0; i_garrisons < len_garrisons; i_garrisons++) {
                    Garrison proto = new Garrison();
                    if(! proto.Unpack(ps)) {
                        return false;
                    }
                    _garrisons.Add(proto);
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Two nested bodies concatenated, MsgPreAward first; Size is simply the sum of the two.
    /// </summary>
    public class BldgGarrisonOnekeyOk : IProtoBody {
        public MsgPreAward _pre_award = new MsgPreAward(); // +
        public GainItemBatch _income_reward = new GainItemBatch(); // +
        public BldgGarrisonOnekeyOk() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += _pre_award.Size;
                size += _income_reward.Size;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            _pre_award.Pack(ps);
            _income_reward.Pack(ps);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                // Order matters: _income_reward starts where _pre_award's bytes end, and it is
                // only read if _pre_award unpacked successfully.
                if(! _pre_award.Unpack(ps)) {
                    return false;
                }
                if(! _income_reward.Unpack(ps)) {
                    return false;
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Two-byte body carrying the UInt16 building id whose reward is requested.
    /// </summary>
    public class BldgGarrisonReward : IProtoBody {
        public UInt16 _bldg_id; // +
        public BldgGarrisonReward() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_bldg_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _bldg_id = ps.ReadUInt16();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Two GainItemBatch values of the same type; on the wire only their position tells _reward
    /// from _random_reward.
    /// </summary>
    public class BldgGarrisonRewardOk : IProtoBody {
        public GainItemBatch _reward = new GainItemBatch(); // +
        public GainItemBatch _random_reward = new GainItemBatch(); // +
        public BldgGarrisonRewardOk() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += _reward.Size;
                size += _random_reward.Size;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            _reward.Pack(ps);
            _random_reward.Pack(ps);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                if(! _reward.Unpack(ps)) {
                    return false;
                }
                if(! _random_reward.Unpack(ps)) {
                    return false;
                }
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Layout: UInt16 _bldg_id, the _slot_idx byte, then UInt16 _hero_id, the same fields as
    /// BldgGarrison2 in a different order.
    /// </summary>
    public class BldgGarrisonWithdraw : IProtoBody {
        public UInt16 _bldg_id; // +
        public Byte _slot_idx; // +
        public UInt16 _hero_id; // +
        public BldgGarrisonWithdraw() {
        }
        internal override Int32 Size {
            get {
                Int32 size = 0;
                size += 2 + 1 + 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps) {
            ps.WriteUInt16(_bldg_id);
            ps.WriteByte(_slot_idx);
            ps.WriteUInt16(_hero_id);
        }

        internal override Boolean Unpack(ProtoBodyStream ps) {
            try { 
                _bldg_id = ps.ReadUInt16();
                _slot_idx = ps.ReadByte();
                _hero_id = ps.ReadUInt16();
            } catch(ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

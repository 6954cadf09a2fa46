/*
 * Encodes a snapshot body: two 32-bit time values and the local player's FSPlayerInfo2, then
 * counted lists of other players, NPC heroes and summoned heroes. A 32-bit timestamp follows, and
 * then counted lists of stop, move-along, move and cast-skill states. Pack and Unpack must visit
 * these in the same order, and each nested record sizes, writes and reads itself. Size adds the
 * fixed-width parts to the sum of nested sizes. Unpack fills this instance in place and stops with
 * false at the first nested failure or when the stream runs out.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSSetReady3Ok : IProtoBody
    {
        public UInt32 _ms_left;
        public UInt32 _time_left;
        /// <summary>
        /// Allocated here and unpacked in place, so it is never swapped by Unpack; Size and Pack
        /// read it directly, so it must not be set to null.
        /// </summary>
        public FSPlayerInfo2 _my_infos = new FSPlayerInfo2();
        public List<FSPlayerInfo2> _other_player_infos = new List<FSPlayerInfo2>();
        public List<FSHero> _npc_heros = new List<FSHero>();
        /// <summary>
        /// Summoned heroes form their own counted list, placed after the NPC heroes and before the
        /// timestamp on the wire.
        /// </summary>
        public List<FSInitSummonHero> _summon_heros = new List<FSInitSummonHero>();
        public UInt32 _timestamp;
        public List<FSStopState> _stop_states = new List<FSStopState>();
        public List<FSMoveAlongState> _move_along_states = new List<FSMoveAlongState>();
        public List<FSMoveState> _move_states = new List<FSMoveState>();
        public List<FSCastSkillState> _cast_skill_states = new List<FSCastSkillState>();

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // The single local-player record is written without a count prefix.
                bodySize += _my_infos.Size;

                for (int i = 0; i < _other_player_infos.Count; ++i)
                {
                    bodySize += _other_player_infos[i].Size;
                }

                for (int i = 0; i < _npc_heros.Count; ++i)
                {
                    bodySize += _npc_heros[i].Size;
                }

                for (int i = 0; i < _summon_heros.Count; ++i)
                {
                    bodySize += _summon_heros[i].Size;
                }

                for (int i = 0; i < _stop_states.Count; ++i)
                {
                    bodySize += _stop_states[i].Size;
                }

                for (int i = 0; i < _move_along_states.Count; ++i)
                {
                    bodySize += _move_along_states[i].Size;
                }

                for (int i = 0; i < _move_states.Count; ++i)
                {
                    bodySize += _move_states[i].Size;
                }

                for (int i = 0; i < _cast_skill_states.Count; ++i)
                {
                    bodySize += _cast_skill_states[i].Size;
                }

                // Fixed part: three 4-byte values make 12 and seven 16-bit counts make 14, giving
                // 26. For example, with every list empty the body is 26 plus _my_infos.Size.
                bodySize += 26;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_ms_left);
            ps.WriteUInt32(_time_left);
            _my_infos.Pack(ps);
            // Counts are cast to 16 bits, so each list must stay at or below 65535 entries for its
            // count to match the elements that follow.
            ps.WriteUInt16((UInt16)_other_player_infos.Count);
            for (int i = 0; i < _other_player_infos.Count; ++i)
            {
                _other_player_infos[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_npc_heros.Count);
            for (int i = 0; i < _npc_heros.Count; ++i)
            {
                _npc_heros[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_summon_heros.Count);
            for (int i = 0; i < _summon_heros.Count; ++i)
            {
                _summon_heros[i].Pack(ps);
            }
            // The timestamp comes after the three hero-related lists, and Unpack reads it at that
            // same point; reordering either side misaligns the rest.
            ps.WriteUInt32(_timestamp);
            ps.WriteUInt16((UInt16)_stop_states.Count);
            for (int i = 0; i < _stop_states.Count; ++i)
            {
                _stop_states[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_move_along_states.Count);
            for (int i = 0; i < _move_along_states.Count; ++i)
            {
                _move_along_states[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_move_states.Count);
            for (int i = 0; i < _move_states.Count; ++i)
            {
                _move_states[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_cast_skill_states.Count);
            for (int i = 0; i < _cast_skill_states.Count; ++i)
            {
                _cast_skill_states[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _ms_left = ps.ReadUInt32();
                _time_left = ps.ReadUInt32();
                // Unpacks into the existing _my_infos instance, and a failure there ends the whole
                // call with false.
                if (!_my_infos.Unpack(ps))
                    return false;
                UInt16 _other_player_infos_count = ps.ReadUInt16();
                // Elements are appended to the lists already held, so unpacking a reused instance
                // would add to the old entries.
                for (int i = 0; i < _other_player_infos_count; ++i)
                {
                    FSPlayerInfo2 value_other_player_infos = new FSPlayerInfo2();
                    if (!value_other_player_infos.Unpack(ps))
                        return false;
                    _other_player_infos.Add(value_other_player_infos);
                }
                UInt16 _npc_heros_count = ps.ReadUInt16();
                for (int i = 0; i < _npc_heros_count; ++i)
                {
                    FSHero value_npc_heros = new FSHero();
                    if (!value_npc_heros.Unpack(ps))
                        return false;
                    _npc_heros.Add(value_npc_heros);
                }
                UInt16 _summon_heros_count = ps.ReadUInt16();
                // Summon heroes are read after the NPC heroes and before _timestamp, matching
                // Pack.
                for (int i = 0; i < _summon_heros_count; ++i)
                {
                    FSInitSummonHero value_summon_heros = new FSInitSummonHero();
                    // A failing entry returns false immediately, leaving the fields and lists read
                    // so far in place.
                    if (!value_summon_heros.Unpack(ps))
                        return false;
                    _summon_heros.Add(value_summon_heros);
                }
                _timestamp = ps.ReadUInt32();
                UInt16 _stop_states_count = ps.ReadUInt16();
                for (int i = 0; i < _stop_states_count; ++i)
                {
                    FSStopState value_stop_states = new FSStopState();
                    if (!value_stop_states.Unpack(ps))
                        return false;
                    _stop_states.Add(value_stop_states);
                }
                UInt16 _move_along_states_count = ps.ReadUInt16();
                for (int i = 0; i < _move_along_states_count; ++i)
                {
                    FSMoveAlongState value_move_along_states = new FSMoveAlongState();
                    if (!value_move_along_states.Unpack(ps))
                        return false;
                    _move_along_states.Add(value_move_along_states);
                }
                UInt16 _move_states_count = ps.ReadUInt16();
                for (int i = 0; i < _move_states_count; ++i)
                {
                    FSMoveState value_move_states = new FSMoveState();
                    if (!value_move_states.Unpack(ps))
                        return false;
                    _move_states.Add(value_move_states);
                }
                UInt16 _cast_skill_states_count = ps.ReadUInt16();
                for (int i = 0; i < _cast_skill_states_count; ++i)
                {
                    FSCastSkillState value_cast_skill_states = new FSCastSkillState();
                    if (!value_cast_skill_states.Unpack(ps))
                        return false;
                    _cast_skill_states.Add(value_cast_skill_states);
                }

            }
            catch (ProtoBodyStream.EosException)
            {
                // End-of-stream exceptions from any read above end up here as a false result.
                return false;
            }

            return true;
        }
    }
}

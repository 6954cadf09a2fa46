/*
 * Encodes a large snapshot body: two 32-bit time values and the local player's FSPlayerInfo, then
 * counted lists of other players and NPC heroes. A 32-bit timestamp follows, and then counted
 * lists of stop, move-along, move and cast-skill states. Pack and Unpack walk these in one fixed
 * order, and Size sums the fixed-width parts with each nested record's own Size. Every list goes
 * on the wire as a 16-bit count followed by its elements. Unpack fills the existing instance and
 * returns false at the first nested failure or end of stream.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSSetReady2Ok : IProtoBody
    {
        public UInt32 _ms_left;
        public UInt32 _time_left;
        /// <summary>
        /// Created up front and unpacked in place, so Unpack never replaces it; Size and Pack
        /// dereference it, so it must stay non-null.
        /// </summary>
        public FSPlayerInfo _my_infos = new FSPlayerInfo();
        public List<FSPlayerInfo> _other_player_infos = new List<FSPlayerInfo>();
        public List<FSHero> _npc_heros = new List<FSHero>();
        /// <summary>
        /// On the wire it sits between the NPC hero list and the state lists, not next to the other
        /// two time values.
        /// </summary>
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

                // The local player's record has no count prefix because it is a single object.
                bodySize += _my_infos.Size;

                for (int i = 0; i < _other_player_infos.Count; ++i)
                {
                    bodySize += _other_player_infos[i].Size;
                }

                for (int i = 0; i < _npc_heros.Count; ++i)
                {
                    bodySize += _npc_heros[i].Size;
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

                // Fixed part: _ms_left, _time_left and _timestamp at 4 bytes each make 12, and the
                // six 16-bit list counts add 12 more, giving 24. With all lists empty, the body is
                // 24 plus _my_infos.Size.
                bodySize += 24;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_ms_left);
            ps.WriteUInt32(_time_left);
            _my_infos.Pack(ps);
            // Each count is cast to 16 bits, so a list must keep at most 65535 entries for the
            // count to match what follows.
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
            // The timestamp is written here, after the NPC heroes, and Unpack reads it at the same
            // point; moving either one misaligns every field after it.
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
                // Reads into the existing _my_infos object rather than a fresh one, and a false
                // result ends the whole unpack.
                if (!_my_infos.Unpack(ps))
                    return false;
                UInt16 _other_player_infos_count = ps.ReadUInt16();
                // Elements are appended to lists that may already hold items, so a reused instance
                // would accumulate entries across calls.
                for (int i = 0; i < _other_player_infos_count; ++i)
                {
                    FSPlayerInfo value_other_player_infos = new FSPlayerInfo();
                    // A failing nested Unpack returns false at once, leaving this object partly
                    // filled with what was read before.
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
                // Reads that run past the end of the stream throw EosException, which becomes a
                // false result here.
                return false;
            }

            return true;
        }
    }
}

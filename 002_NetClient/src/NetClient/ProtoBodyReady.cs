/*
 * Defines two message bodies with hand-written binary layouts. One is a ready snapshot holding
 * _ms_left, the local player's info, other players, NPC heroes, a timestamp and four state lists.
 * The other is a small stop message naming one hero instance and a timestamp. In each class, Size
 * reports the packed length, Pack writes the fields in a fixed order, and Unpack reads the same
 * order back, turning an early end of stream into a false result.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    /// <summary>
    /// Same layout as FSSetReady4Ok, but without _time_left or the summoned-hero list, and with
    /// FSPlayerInfo in place of FSPlayerInfo3.
    /// </summary>
    public class FSSetReadyOk : IProtoBody
    {
        public uint _ms_left;           
        /// <summary>
        /// On the wire this follows the NPC heroes and precedes the state lists; it is not next to
        /// _ms_left.
        /// </summary>
        public uint _timestamp;
        public FSPlayerInfo  _my_infos                 = new FSPlayerInfo();                 // 玩家自己的信息
        /// <summary>
        /// The lists start empty and Unpack only appends, so parse into a new instance for each
        /// message.
        /// </summary>
        public List<FSPlayerInfo>   _other_player_infos    = new List<FSPlayerInfo>();           // 队友/敌方玩家信息
        public List<FSHero>         _npc_heros             = new List<FSHero>();                 // NPC英雄
        public List<FSStopState>    _stop_states           = new List<FSStopState>();            // 状态信息
        public List<FSMoveAlongState> _move_along_states     = new List<FSMoveAlongState>();       // 状态信息
        public List<FSMoveState>    _move_states           = new List<FSMoveState>();             // 状态信息
        public List<FSCastSkillState> _cast_skill_states     = new List<FSCastSkillState>();      // 状态信息

        public FSSetReadyOk()
        {
        }

        /// <summary>
        /// Sum of the nested entry sizes plus a fixed part; it must match Pack byte for byte.
        /// </summary>
        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                _byte_count += this._my_infos.Size;

                for (int i = 0; i < _other_player_infos.Count; i++)
                {
                    _byte_count += this._other_player_infos[i].Size;
                }

                for (int i = 0; i < _npc_heros.Count; i++)
                {
                    _byte_count += this._npc_heros[i].Size;
                }

                for (int i = 0; i < _stop_states.Count; i++)
                {
                    _byte_count += this._stop_states[i].Size;
                }

                for (int i = 0; i < _move_along_states.Count; i++)
                {
                    _byte_count += this._move_along_states[i].Size;
                }

                for (int i = 0; i < _move_states.Count; i++)
                {
                    _byte_count += this._move_states[i].Size;
                }

                for (int i = 0; i < _cast_skill_states.Count; i++)
                {
                    _byte_count += this._cast_skill_states[i].Size;
                }


                // The 20 fixed bytes are _ms_left 4, two list counts of 2 each, _timestamp 4, and
                // four state-list counts of 2 each. For example, three other players of size P
                // each, with every other list empty, give the _my_infos size + 3P + 20.
                _byte_count += 4 + 2 + 2 + 4 + 2 + 2 + 2 + 2;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(this._ms_left);

            this._my_infos.Pack(ps);

            // The count is written as a UInt16, so a list with more than 65535 entries loses the
            // high bits of its count.
            ps.WriteUInt16((UInt16)this._other_player_infos.Count);
            for (int i = 0; i < this._other_player_infos.Count; ++i)
            {
                this._other_player_infos[i].Pack(ps);
            }

            ps.WriteUInt16((UInt16)this._npc_heros.Count);
            for (int i = 0; i < this._npc_heros.Count; ++i)
            {
                this._npc_heros[i].Pack(ps);
            }

            ps.WriteUInt32(this._timestamp);

            ps.WriteUInt16((UInt16)this._stop_states.Count);
            for (int i = 0; i < this._stop_states.Count; ++i)
            {
                this._stop_states[i].Pack(ps);
            }

            ps.WriteUInt16((UInt16)this._move_along_states.Count);
            for (int i = 0; i < this._move_along_states.Count; ++i)
            {
                this._move_along_states[i].Pack(ps);
            }

            ps.WriteUInt16((UInt16)this._move_states.Count);
            for (int i = 0; i < this._move_states.Count; ++i)
            {
                this._move_states[i].Pack(ps);
            }

            ps.WriteUInt16((UInt16)this._cast_skill_states.Count);
            for (int i = 0; i < this._cast_skill_states.Count; ++i)
            {
                this._cast_skill_states[i].Pack(ps);
            }
        }

        /// <summary>
        /// Returns false if _my_infos or any nested entry fails, or if the stream ends early.
        /// Whatever was read before the failure stays in the fields and lists.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._ms_left = ps.ReadUInt32();

                if (!this._my_infos.Unpack(ps))
                {
                    return false;
                }

                // Each entry is added only after it unpacks successfully.
                UInt16 _len1 = ps.ReadUInt16();
                for (int i = 0; i < _len1; ++i)
                {
                    FSPlayerInfo _value = new FSPlayerInfo();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._other_player_infos.Add(_value);
                }

                UInt16 _len2 = ps.ReadUInt16();
                for (int i = 0; i < _len2; ++i)
                {
                    FSHero _value = new FSHero();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._npc_heros.Add(_value);
                }

                // Read at the same point where Pack wrote it, between the NPC heroes and the stop
                // states.
                this._timestamp = ps.ReadUInt32();

                UInt16 _len3 = ps.ReadUInt16();
                for (int i = 0; i < _len3; ++i)
                {
                    FSStopState _value = new FSStopState();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._stop_states.Add(_value);
                }

                UInt16 _len4 = ps.ReadUInt16();
                for (int i = 0; i < _len4; ++i)
                {
                    FSMoveAlongState _value = new FSMoveAlongState();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._move_along_states.Add(_value);
                }

                UInt16 _len5 = ps.ReadUInt16();
                for (int i = 0; i < _len5; ++i)
                {
                    FSMoveState _value = new FSMoveState();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._move_states.Add(_value);
                }

                UInt16 _len6 = ps.ReadUInt16();
                for (int i = 0; i < _len6; ++i)
                {
                    FSCastSkillState _value = new FSCastSkillState();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._cast_skill_states.Add(_value);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }


    /// <summary>
    /// Fixed 6-byte body: a 16-bit hero instance id followed by a 32-bit timestamp.
    /// </summary>
    public class FSSetStopIntention : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public uint _timestamp;

        public FSSetStopIntention()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                // 2 bytes for _hero_inst_id plus 4 for _timestamp; with no list, the size never
                // varies.
                _byte_count += 2 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._hero_inst_id);
            ps.WriteUInt32(this._timestamp);
        }

        /// <summary>
        /// A stream shorter than 6 bytes raises EosException at the first short read and yields
        /// false; _hero_inst_id may already be set when that happens.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._hero_inst_id = ps.ReadUInt16();
                this._timestamp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

/*
 * Serializes and parses one message body that carries a full ready-time snapshot: two 32-bit time
 * values, the local player's info, lists of other players, NPC heroes and summoned heroes, a
 * timestamp, then four lists of per-unit states. Size, Pack and Unpack share one fixed wire order.
 * Each list travels as a 16-bit count followed by its entries, and each entry packs and unpacks
 * itself inside the same stream. Unpack reads that order back into newly built entries and reports
 * a stream that ends early as false rather than throwing.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    /// <summary>
    /// Differs from FSSetReadyOk by carrying _time_left and the summoned-hero list, and by using
    /// FSPlayerInfo3 for players.
    /// </summary>
    public class FSSetReady4Ok : IProtoBody
    {
        public uint _ms_left;
        public uint _time_left;
        /// <summary>
        /// Declaration order is not wire order: Pack writes _timestamp after the summoned heroes
        /// and before the state lists.
        /// </summary>
        public uint _timestamp;
        /// <summary>
        /// Unpack fills this instance in place rather than replacing it, so the object created here
        /// is where the parsed data lands.
        /// </summary>
        public FSPlayerInfo3  _my_infos                = new FSPlayerInfo3();                // 玩家自己的信息
        /// <summary>
        /// Every list starts empty and Unpack only appends, so parse each message into a fresh
        /// instance; parsing twice onto one object adds to what is already there.
        /// </summary>
        public List<FSPlayerInfo3>  _other_player_infos  = new List<FSPlayerInfo3>();        // 队友/敌方玩家信息
        public List<FSHero>  _npc_heros                = new List<FSHero>();
        public List<FSInitSummonHero> _summon_heros         = new List<FSInitSummonHero>();
        public List<FSStopState>    _stop_states           = new List<FSStopState>();           // 状态信息
        public List<FSMoveAlongState> _move_along_states     = new List<FSMoveAlongState>();     // 状态信息
        public List<FSMoveState>    _move_states           = new List<FSMoveState>();          // 状态信息
        public List<FSCastSkillState> _cast_skill_states     = new List<FSCastSkillState>();     // 状态信息

        public FSSetReady4Ok()
        {
        }

        /// <summary>
        /// Byte count of the packed body, kept equal to what Pack writes: nested entries report
        /// their own sizes, and the constant below covers the scalars and list counts.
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

                for (int i = 0; i < _summon_heros.Count; i++)
                {
                    _byte_count += this._summon_heros[i].Size;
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


                // The 26 fixed bytes in wire order are _ms_left 4, _time_left 4, three list counts
                // of 2 each, _timestamp 4, and four state-list counts of 2 each. With every list
                // empty and a _my_infos size of S, the body is S + 26 bytes.
                _byte_count += 4 + 4 + 2 + 2 + 2 + 4 + 2 + 2 + 2 + 2;

                return _byte_count;
            }
        }

        /// <summary>
        /// Writes in exactly the order Unpack reads; moving or adding a field here needs the same
        /// change in Unpack and in Size.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(this._ms_left);
            ps.WriteUInt32(this._time_left);

            this._my_infos.Pack(ps);

            // The count goes out as 16 bits, so the format carries at most 65535 entries per list;
            // the cast keeps only the low 16 bits of a larger count.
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

            ps.WriteUInt16((UInt16)this._summon_heros.Count);
            for (int i = 0; i < this._summon_heros.Count; ++i)
            {
                this._summon_heros[i].Pack(ps);
            }

            // Read back by Unpack at this same point, between the hero lists and the state lists.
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
        /// Returns false when _my_infos or any nested entry fails, or when the stream ends early
        /// (EosException). Fields and lists read before the failure keep their values, so false
        /// leaves a partly filled object. Exception types other than EosException are not caught
        /// here.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._ms_left = ps.ReadUInt32();
                this._time_left = ps.ReadUInt32();

                if (!this._my_infos.Unpack(ps))
                {
                    return false;
                }

                // Each entry is built new and appended only after its own Unpack succeeds, so a
                // failed entry is never added to the list.
                UInt16 _len1 = ps.ReadUInt16();
                for (int i = 0; i < _len1; ++i)
                {
                    FSPlayerInfo3 _value = new FSPlayerInfo3();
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

                UInt16 _len3 = ps.ReadUInt16();
                for (int i = 0; i < _len3; ++i)
                {
                    FSInitSummonHero _value = new FSInitSummonHero();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._summon_heros.Add(_value);
                }

                this._timestamp = ps.ReadUInt32();

                UInt16 _len4 = ps.ReadUInt16();
                for (int i = 0; i < _len4; ++i)
                {
                    FSStopState _value = new FSStopState();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._stop_states.Add(_value);
                }

                UInt16 _len5 = ps.ReadUInt16();
                for (int i = 0; i < _len5; ++i)
                {
                    FSMoveAlongState _value = new FSMoveAlongState();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._move_along_states.Add(_value);
                }

                UInt16 _len6 = ps.ReadUInt16();
                for (int i = 0; i < _len6; ++i)
                {
                    FSMoveState _value = new FSMoveState();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._move_states.Add(_value);
                }

                UInt16 _len7 = ps.ReadUInt16();
                for (int i = 0; i < _len7; ++i)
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
}

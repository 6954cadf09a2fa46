/*
 * Encodes and decodes the message bodies for a hit made by a hero's shadow: the hit request with
 * its target list, the per-target result record, a notify form carrying results plus skill and
 * shadow ids, and an acknowledgement carrying results only. Every class follows the same scheme.
 * Size adds nested entry sizes to a constant for the scalars and 16-bit list counts, Pack writes
 * the fields in a fixed order, and Unpack reads them back in that order, returning false when the
 * stream ends early. FSShadowHitResult has a fixed size and is the list element of both
 * result-carrying bodies.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    /// <summary>
    /// Fixed-layout record with no lists, so every instance packs to the same 24 bytes.
    /// </summary>
    public class FSShadowHitResult : IProtoBody
    {
        public UInt16 _target_hero_inst_id;
        public float _hit_x;
        public float _hit_z;
        public int _hurt;
        public byte _hurt_flag;
        public UInt16 _super_armor;
        public byte _body_state_type;
        public uint _body_state_left;
        public byte _hit_stop_id;
        public byte _dead_flag;

        public FSShadowHitResult()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                // The 24 bytes are target id 2, two floats of 4 each, _hurt 4, _hurt_flag 1,
                // _super_armor 2, _body_state_type 1, _body_state_left 4, _hit_stop_id 1 and
                // _dead_flag 1, with each float counted at 4 bytes.
                _byte_count += 2 + 4 + 4 + 4 + 1 + 2 + 1 + 4 + 1 + 1;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._target_hero_inst_id);
            ps.WriteFloat(this._hit_x);
            ps.WriteFloat(this._hit_z);
            // _hurt is written signed, unlike the unsigned fields around it, and Unpack reads it
            // back with ReadInt32, so negative values round-trip.
            ps.WriteInt32(this._hurt);
            ps.WriteByte(this._hurt_flag);
            ps.WriteUInt16(this._super_armor);
            ps.WriteByte(this._body_state_type);
            ps.WriteUInt32(this._body_state_left);
            ps.WriteByte(this._hit_stop_id);
            ps.WriteByte(this._dead_flag);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._target_hero_inst_id = ps.ReadUInt16();
                this._hit_x = ps.ReadFloat();
                this._hit_z = ps.ReadFloat();
                this._hurt = ps.ReadInt32();
                this._hurt_flag = ps.ReadByte();
                this._super_armor = ps.ReadUInt16();
                this._body_state_type = ps.ReadByte();
                this._body_state_left = ps.ReadUInt32();
                this._hit_stop_id = ps.ReadByte();
                this._dead_flag = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// The target list sits in the middle of the layout, after _rot and before _timestamp, so
    /// _timestamp cannot be read until every target has been parsed.
    /// </summary>
    public class FSShadowSkillHit : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public byte _shadow_idx;
        public byte _hit_id;
        public float _x;
        public float _z;
        public float _rot;
        public uint _timestamp;
        public List<FSSkillHitTarget> _targets = new List<FSSkillHitTarget>();

        public FSShadowSkillHit()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                for (int i = 0; i < _targets.Count; i++)
                {
                    _byte_count += this._targets[i].Size;
                }

                // The 22 fixed bytes are id 2, _shadow_idx 1, _hit_id 1, three floats totalling
                // 12, target count 2 and _timestamp 4. Target sizes come from each
                // FSSkillHitTarget's Size.
                _byte_count += 2 + 1 + 1 + 4 + 4 + 4 + 2 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._hero_inst_id);
            ps.WriteByte(this._shadow_idx);
            ps.WriteByte(this._hit_id);
            ps.WriteFloat(this._x);
            ps.WriteFloat(this._z);
            ps.WriteFloat(this._rot);
            // 16-bit count, so more than 65535 targets cannot be represented.
            ps.WriteUInt16((UInt16)this._targets.Count);
            for (int i = 0; i < this._targets.Count; ++i)
            {
                this._targets[i].Pack(ps);
            }
            ps.WriteUInt32(this._timestamp);
        }

        /// <summary>
        /// Returns false on an early end of stream or when a target fails to unpack. Fields read up
        /// to that point keep their values, and _targets keeps the targets already added.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._hero_inst_id = ps.ReadUInt16();
                this._shadow_idx = ps.ReadByte();
                this._hit_id = ps.ReadByte();
                this._x = ps.ReadFloat();
                this._z = ps.ReadFloat();
                this._rot = ps.ReadFloat();
                UInt16 _len1 = ps.ReadUInt16();
                for (int i = 0; i < _len1; ++i)
                {
                    FSSkillHitTarget _value = new FSSkillHitTarget();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._targets.Add(_value);
                }
                this._timestamp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Wire order is skill id, hit id, hero id, shadow index, the counted result list, then
    /// _send_timestamp.
    /// </summary>
    public class FSShadowSkillHitNotify : IProtoBody
    {
        public UInt32 _skill_id;
        public byte _hit_id;
        public UInt16 _hero_inst_id;
        public byte _shadow_idx;
        public List<FSShadowHitResult> _hit_results = new List<FSShadowHitResult>();
        public uint _send_timestamp;

        public FSShadowSkillHitNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                for (int i = 0; i < _hit_results.Count; i++)
                {
                    _byte_count += this._hit_results[i].Size;
                }

                // The 14 fixed bytes are _skill_id 4, _hit_id 1, _hero_inst_id 2, _shadow_idx 1,
                // result count 2 and _send_timestamp 4. Each FSShadowHitResult adds 24, so three
                // results give 14 + 72 = 86 bytes.
                _byte_count += 4 + 1 + 2 + 1 + 2 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(this._skill_id);
            ps.WriteByte(this._hit_id);
            ps.WriteUInt16(this._hero_inst_id);
            ps.WriteByte(this._shadow_idx);
            ps.WriteUInt16((UInt16)this._hit_results.Count);
            for (int i = 0; i < this._hit_results.Count; ++i)
            {
                this._hit_results[i].Pack(ps);
            }
            ps.WriteUInt32(this._send_timestamp);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._skill_id = ps.ReadUInt32();
                this._hit_id = ps.ReadByte();
                this._hero_inst_id = ps.ReadUInt16();
                this._shadow_idx = ps.ReadByte();
                UInt16 _len1 = ps.ReadUInt16();
                for (int i = 0; i < _len1; ++i)
                {
                    FSShadowHitResult _value = new FSShadowHitResult();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._hit_results.Add(_value);
                }
                this._send_timestamp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Declaration order differs from wire order: Pack writes the result list first and
    /// _send_timestamp after it.
    /// </summary>
    public class FSShadowSkillHitOk : IProtoBody
    {
        public uint _send_timestamp;
        public List<FSShadowHitResult> _hit_results = new List<FSShadowHitResult>();

        public FSShadowSkillHitOk()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                for (int i = 0; i < _hit_results.Count; i++)
                {
                    _byte_count += this._hit_results[i].Size;
                }

                // Result count 2 plus _send_timestamp 4; two results give 6 + 2 × 24 = 54 bytes.
                _byte_count += 2 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((UInt16)this._hit_results.Count);
            for (int i = 0; i < this._hit_results.Count; ++i)
            {
                this._hit_results[i].Pack(ps);
            }
            ps.WriteUInt32(this._send_timestamp);
        }

        /// <summary>
        /// _hit_results only grows here, so parse into a fresh instance. A result entry that fails
        /// stops parsing and returns false without being added.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 _len1 = ps.ReadUInt16();
                for (int i = 0; i < _len1; ++i)
                {
                    FSShadowHitResult _value = new FSShadowHitResult();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._hit_results.Add(_value);
                }
                this._send_timestamp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

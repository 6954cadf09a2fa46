/*
 * Encodes and decodes shield-related message bodies. They include two single-value notifications
 * carrying a signed 32-bit _add_hp and a notice naming a hero, a shield and an explosion instance.
 * They also include the explosion request with its targets, plus notify and acknowledgement forms
 * that carry FSHitResult lists and an _anger value. In each class, Size, Pack and Unpack walk the
 * same field order, and lists travel as a 16-bit count followed by the entries. A stream that ends
 * early makes Unpack return false instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    /// <summary>
    /// Four-byte body holding one signed value. FSShieldDotAddHpNotify has the identical layout, so
    /// nothing in the body bytes distinguishes the two.
    /// </summary>
    public class FSShieldAddHpNotify : IProtoBody
    {
        /// <summary>
        /// Signed, so a negative value survives the round trip through WriteInt32 and ReadInt32.
        /// </summary>
        public int _add_hp;

        public FSShieldAddHpNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                _byte_count += 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteInt32(this._add_hp);
        }

        /// <summary>
        /// Returns false if fewer than 4 bytes remain in the stream.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._add_hp = ps.ReadInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Fixed 5-byte body: two 16-bit ids, then a one-byte _shield_explosion_inst_id, which limits
    /// that id to 0 through 255.
    /// </summary>
    public class FSShieldBeginExplosionNotify : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public UInt16 _shield_id;
        public byte _shield_explosion_inst_id;

        public FSShieldBeginExplosionNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                _byte_count += 2 + 2 + 1;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._hero_inst_id);
            ps.WriteUInt16(this._shield_id);
            ps.WriteByte(this._shield_explosion_inst_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._hero_inst_id = ps.ReadUInt16();
                this._shield_id = ps.ReadUInt16();
                this._shield_explosion_inst_id = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }

    public class FSShieldDotAddHpNotify : IProtoBody
    {
        public int _add_hp;

        public FSShieldDotAddHpNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                _byte_count += 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteInt32(this._add_hp);
        }

        /// <summary>
        /// Same reading as FSShieldAddHpNotify: one signed 32-bit read, with false on a short
        /// stream.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._add_hp = ps.ReadInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Explosion request laid out as hero id, shield id, one-byte _inst_id, the counted target
    /// list, and finally _timestamp, which comes last on the wire even though it is declared before
    /// _targets.
    /// </summary>
    public class FSShieldExplosion : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public UInt16 _shield_id;
        public byte _inst_id;
        public uint _timestamp;
        public List<FSSkillHitTarget> _targets = new List<FSSkillHitTarget>();

        public FSShieldExplosion()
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

                // The 11 fixed bytes are 2 + 2 for the ids, 1 for _inst_id, 2 for the target count
                // and 4 for _timestamp. With two targets of size T each, the body is 11 + 2T
                // bytes.
                _byte_count += 2 + 2 + 1 + 2 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._hero_inst_id);
            ps.WriteUInt16(this._shield_id);
            ps.WriteByte(this._inst_id);
            // 16-bit count, so at most 65535 targets are representable.
            ps.WriteUInt16((UInt16)this._targets.Count);
            for (int i = 0; i < this._targets.Count; ++i)
            {
                this._targets[i].Pack(ps);
            }
            ps.WriteUInt32(this._timestamp);
        }

        /// <summary>
        /// A target that fails to unpack ends the read with false and is not added; the ids and any
        /// earlier targets stay set.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._hero_inst_id = ps.ReadUInt16();
                this._shield_id = ps.ReadUInt16();
                this._inst_id = ps.ReadByte();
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
    /// Both _timestamp and _send_timestamp come after the result list on the wire, in that order.
    /// </summary>
    public class FSShieldExplosionNotify : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public UInt16 _anger;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
        public uint _timestamp;
        public uint _send_timestamp;

        public FSShieldExplosionNotify()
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

                // The 14 fixed bytes are _hero_inst_id 2, _anger 2, result count 2, _timestamp 4
                // and _send_timestamp 4; each FSHitResult then adds its own size.
                _byte_count += 2 + 2 + 2 + 4 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._hero_inst_id);
            ps.WriteUInt16(this._anger);
            ps.WriteUInt16((UInt16)this._hit_results.Count);
            for (int i = 0; i < this._hit_results.Count; ++i)
            {
                this._hit_results[i].Pack(ps);
            }
            ps.WriteUInt32(this._timestamp);
            ps.WriteUInt32(this._send_timestamp);
        }

        /// <summary>
        /// Results are appended one at a time, each after it unpacks, so on failure _hit_results
        /// holds only the entries read before it.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._hero_inst_id = ps.ReadUInt16();
                this._anger = ps.ReadUInt16();
                UInt16 _len1 = ps.ReadUInt16();
                for (int i = 0; i < _len1; ++i)
                {
                    FSHitResult _value = new FSHitResult();
                    if (!_value.Unpack(ps))
                    {
                        return false;
                    }
                    this._hit_results.Add(_value);
                }
                this._timestamp = ps.ReadUInt32();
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
    /// Carries _anger, the result list and _send_timestamp only, with no hero id or _timestamp,
    /// unlike FSShieldExplosionNotify.
    /// </summary>
    public class FSShieldExplosionOk : IProtoBody
    {
        public UInt16 _anger;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
        public uint _send_timestamp;

        public FSShieldExplosionOk()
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

                // _anger 2, result count 2 and _send_timestamp 4 make 8 fixed bytes, added to the
                // results' own sizes.
                _byte_count += 2 + 2 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._anger);
            ps.WriteUInt16((UInt16)this._hit_results.Count);
            for (int i = 0; i < this._hit_results.Count; ++i)
            {
                this._hit_results[i].Pack(ps);
            }
            ps.WriteUInt32(this._send_timestamp);
        }

        /// <summary>
        /// Like the other bodies, parsing only appends, so use a fresh instance for each message.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._anger = ps.ReadUInt16();
                UInt16 _len1 = ps.ReadUInt16();
                for (int i = 0; i < _len1; ++i)
                {
                    FSHitResult _value = new FSHitResult();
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

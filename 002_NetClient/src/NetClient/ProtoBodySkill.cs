/*
 * Encodes and decodes message bodies for skill use: a finish message with position and rotation, a
 * hit request carrying targets and a list of client floats, the notify and acknowledgement forms
 * carrying FSHitResult lists, and a hit-stop message. Each class keeps Size, Pack and Unpack in
 * one field order. Lists go out as a 16-bit count followed by the entries, and float lists as raw
 * 4-byte values. Unpack turns an early end of stream into false and leaves whatever it has already
 * read in place.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    /// <summary>
    /// Fixed 22-byte body: a 16-bit hero instance id, a 32-bit skill instance id, three floats and
    /// a 32-bit timestamp.
    /// </summary>
    public class FSSkillFin : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public uint _skill_inst_id;
        public float _x;
        public float _z;
        public float _rot;
        public uint _timestamp;

        public FSSkillFin()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                // 2 + 4 + 3 × 4 for the floats + 4 = 22; with no lists, the size never varies.
                _byte_count += 2 + 4 + 4 + 4 + 4 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._hero_inst_id);
            ps.WriteUInt32(this._skill_inst_id);
            ps.WriteFloat(this._x);
            ps.WriteFloat(this._z);
            ps.WriteFloat(this._rot);
            ps.WriteUInt32(this._timestamp);
        }

        /// <summary>
        /// Returns false when fewer than 22 bytes remain; fields read before the short read keep
        /// their new values.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._hero_inst_id = ps.ReadUInt16();
                this._skill_inst_id = ps.ReadUInt32();
                this._x = ps.ReadFloat();
                this._z = ps.ReadFloat();
                this._rot = ps.ReadFloat();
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
    /// Two counted lists in a row, targets then _client_data, both placed between _rot and
    /// _timestamp on the wire.
    /// </summary>
    public class FSSkillHit : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public byte _hit_id;
        public float _x;
        public float _z;
        public float _rot;
        public List<FSSkillHitTarget> _targets = new List<FSSkillHitTarget>();
        /// <summary>
        /// Floats passed through as written; nothing in this class interprets them.
        /// </summary>
        public List<float> _client_data = new List<float>();
        public uint _timestamp;

        public FSSkillHit()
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

                // Each float counts 4 bytes, matching one WriteFloat per element in Pack.
                _byte_count += _client_data.Count * 4;

                // The 23 fixed bytes are id 2, _hit_id 1, three floats totalling 12, target count
                // 2, float count 2 and _timestamp 4. With no targets and 5 client floats, the body
                // is 23 + 20 = 43 bytes.
                _byte_count += 2 + 1 + 4 + 4 + 4 + 2 + 2 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._hero_inst_id);
            ps.WriteByte(this._hit_id);
            ps.WriteFloat(this._x);
            ps.WriteFloat(this._z);
            ps.WriteFloat(this._rot);
            ps.WriteUInt16((UInt16)this._targets.Count);
            for (int i = 0; i < this._targets.Count; ++i)
            {
                this._targets[i].Pack(ps);
            }
            // The float list gets its own 16-bit count, and each value is then written with no
            // per-element header.
            ps.WriteUInt16((UInt16)this._client_data.Count);
            for (int i = 0; i < this._client_data.Count; ++i)
            {
                ps.WriteFloat(this._client_data[i]);
            }
            ps.WriteUInt32(this._timestamp);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._hero_inst_id = ps.ReadUInt16();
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
                // Floats are read straight into the list with no per-item check; an early end of
                // stream raises EosException, and the catch returns false.
                UInt16 _len2 = ps.ReadUInt16();
                for (int i = 0; i < _len2; ++i)
                {
                    this._client_data.Add(ps.ReadFloat());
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
    /// Adds _anger and a result list, keeps the client float list, and ends with both _timestamp
    /// and _send_timestamp.
    /// </summary>
    public class FSSkillHitNotify : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public UInt16 _anger;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
        public List<float> _client_data = new List<float>();
        public uint _timestamp;
        public uint _send_timestamp;

        public FSSkillHitNotify()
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

                _byte_count += _client_data.Count * 4;

                // The 16 fixed bytes are _hero_inst_id 2, _anger 2, result count 2, float count 2,
                // _timestamp 4 and _send_timestamp 4. For example, one result of size R and 2
                // floats give 16 + R + 8 bytes.
                _byte_count += 2 + 2 + 2 + 2 + 4 + 4;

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
            ps.WriteUInt16((UInt16)this._client_data.Count);
            for (int i = 0; i < this._client_data.Count; ++i)
            {
                ps.WriteFloat(this._client_data[i]);
            }
            ps.WriteUInt32(this._timestamp);
            ps.WriteUInt32(this._send_timestamp);
        }

        /// <summary>
        /// Reads the results, then the floats, then the two timestamps; a failing result returns
        /// false before any float is read.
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
                UInt16 _len2 = ps.ReadUInt16();
                for (int i = 0; i < _len2; ++i)
                {
                    this._client_data.Add(ps.ReadFloat());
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
    /// Acknowledgement with the same layout as FSShieldExplosionOk: _anger, a counted FSHitResult
    /// list, then _send_timestamp.
    /// </summary>
    public class FSSkillHitOk : IProtoBody
    {
        public UInt16 _anger;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
        public uint _send_timestamp;

        public FSSkillHitOk()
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

                // _anger 2, result count 2 and _send_timestamp 4; each result adds its own size.
                _byte_count +=  2 + 2 + 4;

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

    /// <summary>
    /// Fixed 19-byte body: a 16-bit hero id, a one-byte _hit_stop_id, three floats and a 32-bit
    /// timestamp.
    /// </summary>
    public class FSSkillHitStop : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public byte _hit_stop_id;
        public float _x;
        public float _z;
        public float _rot;
        public uint _timestamp;

        public FSSkillHitStop()
        {
        }

        internal override int Size
        {
            get
            {
                int _byte_count = 0;

                // 2 + 1 + 12 + 4 = 19 bytes, which never varies.
                _byte_count += 2 + 1 + 4 + 4 + 4 + 4;

                return _byte_count;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._hero_inst_id);
            ps.WriteByte(this._hit_stop_id);
            ps.WriteFloat(this._x);
            ps.WriteFloat(this._z);
            ps.WriteFloat(this._rot);
            ps.WriteUInt32(this._timestamp);
        }

        /// <summary>
        /// Returns false on a stream shorter than 19 bytes, keeping any fields already read.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                this._hero_inst_id = ps.ReadUInt16();
                this._hit_stop_id = ps.ReadByte();
                this._x = ps.ReadFloat();
                this._z = ps.ReadFloat();
                this._rot = ps.ReadFloat();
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

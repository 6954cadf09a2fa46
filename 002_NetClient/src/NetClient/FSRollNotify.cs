/*
 * Same leading layout as FSRoll, hero id, x, z, rotation and timestamp, followed by an extra
 * 32-bit send timestamp, giving a fixed 22-byte body.
 */
using System;

namespace NetClient
{
    public class FSRollNotify : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public float _x;
        public float _z;
        public float _rot;
        public UInt32 _timestamp;
        public UInt32 _send_timestamp;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // 18 bytes for the fields shared with FSRoll plus 4 for _send_timestamp give 22.
                bodySize += 22;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteFloat(_x);
            ps.WriteFloat(_z);
            ps.WriteFloat(_rot);
            ps.WriteUInt32(_timestamp);
            ps.WriteUInt32(_send_timestamp);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _hero_inst_id = ps.ReadUInt16();
                _x = ps.ReadFloat();
                _z = ps.ReadFloat();
                _rot = ps.ReadFloat();
                _timestamp = ps.ReadUInt32();
                // _send_timestamp is last on the wire, so it is read after _timestamp to match
                // Pack.
                _send_timestamp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

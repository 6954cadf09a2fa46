/*
 * Fixed 18-byte body carrying a hero instance id, x and z position, a rotation float and a 32-bit
 * timestamp, written and read in that order.
 */
using System;

namespace NetClient
{
    public class FSRoll : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public float _x;
        public float _z;
        public float _rot;
        public UInt32 _timestamp;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // 2 for the id, 3 * 4 for the floats and 4 for the timestamp give 2 + 12 + 4 = 18.
                bodySize += 18;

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
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // If the stream ends partway, fields read so far keep their new values and Unpack
                // returns false.
                _hero_inst_id = ps.ReadUInt16();
                _x = ps.ReadFloat();
                _z = ps.ReadFloat();
                _rot = ps.ReadFloat();
                _timestamp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

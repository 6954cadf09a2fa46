/*
 * Fixed 6-byte body: a 16-bit hero instance id followed by a 32-bit timestamp.
 */
using System;

namespace NetClient
{
    public class FSSetMoveIntention : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public UInt32 _timestamp;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // 2 bytes for the id plus 4 for the timestamp.
                bodySize += 6;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteUInt32(_timestamp);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Fields are read in Pack's order, id first; an early end of stream gives false.
                _hero_inst_id = ps.ReadUInt16();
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

/*
 * Two 16-bit values, hero instance id then shield id, form a fixed 4-byte body.
 */
using System;

namespace NetClient
{
    public class FSRemoveShieldNotify : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public UInt16 _shield_id;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // 2 + 2 bytes; Size does not look at the field values.
                bodySize += 4;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteUInt16(_shield_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Read order must match Pack's write order, hero id first.
                _hero_inst_id = ps.ReadUInt16();
                _shield_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

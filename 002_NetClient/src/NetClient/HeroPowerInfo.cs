/*
 * Carries a hero id and a power value as a fixed six-byte message body. Pack writes the two fields
 * in order and Unpack reads them back in that same order.
 */
using System;

namespace NetClient
{
	public class HeroPowerInfo : IProtoBody
    {
		public UInt16 _hero_id;
		public UInt32 _power;

        public HeroPowerInfo()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // Six bytes: two for the UInt16 id plus four for the UInt32 power.
                size += 6;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
            ps.WriteUInt32(_power);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _hero_id = ps.ReadUInt16();
                _power = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

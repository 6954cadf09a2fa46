/*
 * Holds one hero id as a two-byte body, packed and unpacked as a single UInt16, and Unpack returns
 * false on EosException.
 */
using System;

namespace NetClient
{
	public class HeroTrainSave : IProtoBody
    {
		public UInt16 _hero_id;

        public HeroTrainSave()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // Must equal the bytes Pack writes, which is two for the id.
                size += 2;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _hero_id = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

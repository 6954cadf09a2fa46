/*
 * Wraps a single item id as a two-byte message body, and Size, Pack and Unpack all agree on that
 * one UInt16 field.
 */
using System;

namespace NetClient
{
	public class HeroRuneCompose : IProtoBody
    {
		public UInt16 _item_id;

        public HeroRuneCompose()
        {
        }

        override internal int Size
        {
            get
            {
                int size = 0;
                size += 2;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_item_id);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _item_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                // A stream that raises EosException before the id is read makes Unpack report
                // failure instead of throwing.
                return false;
            }
            return true;
        }
    };

}

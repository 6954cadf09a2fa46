/*
 * Encodes a 16-bit goods id followed by a one-byte first-time flag, with Pack and Unpack mirroring
 * each other.
 */
using UnityEngine;

namespace NetClient
{
    //商品标记

    public class GoodsFlag : IProtoBody
    {
        public ushort _goods_id;
        public bool _first_time;
        public GoodsFlag()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                // Two bytes for the id plus one for the bool, which Size counts as a single byte.
                size += 3;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_goods_id);
            ps.WriteBool(_first_time);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _goods_id = ps.ReadUInt16();
                // If the stream ends before the flag, Unpack returns false with _goods_id already
                // set.
                _first_time = ps.ReadBool();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

/*
 * Holds a 16-bit goods id and a 16-bit bought-times value; both methods handle the id first and
 * the count second.
 */
using UnityEngine;

namespace NetClient
{
    //商品状态

    public class GoodsState : IProtoBody
    {
        public ushort _goods_id;
        public ushort _bought_times;
        public GoodsState()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                // A fixed 4 bytes for the two UInt16 fields, whatever their values.
                size += 4;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_goods_id);
            ps.WriteUInt16(_bought_times);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _goods_id = ps.ReadUInt16();
                // If the stream is too short, Unpack returns false instead of throwing.
                _bought_times = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

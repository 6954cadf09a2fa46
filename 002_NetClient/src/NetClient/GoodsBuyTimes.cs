/*
 * Pairs a 16-bit goods id with a 16-bit purchase count, written and read in that order.
 */
using UnityEngine;

namespace NetClient
{
    //商品购买次数数据

    public class GoodsBuyTimes : IProtoBody
    {
        public ushort _goods_id;
        public ushort _buy_times;
        public GoodsBuyTimes()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                // The two UInt16 fields make a fixed 4 bytes, and because the purchase count is 16
                // bits wide it tops out at 65535.
                size += 4;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_goods_id);
            ps.WriteUInt16(_buy_times);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _goods_id = ps.ReadUInt16();
                _buy_times = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

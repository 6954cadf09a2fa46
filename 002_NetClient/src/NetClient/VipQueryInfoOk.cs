/*
 * Carries four unsigned 32-bit values as a message body. Pack writes _history_buy_dia,
 * _next_level_owe_buy_dia, _vip_gift_sign and _auto_up_remain_tm in that order, and Unpack reads
 * them back in the same order. Size gives 4 * 4 = 16 bytes.
 */
namespace NetClient
{
    public class VipQueryInfoOk : IProtoBody
    {
        public uint _history_buy_dia;
        public uint _next_level_owe_buy_dia;
        public uint _vip_gift_sign;
        public uint _auto_up_remain_tm;

        public VipQueryInfoOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 16; // (_history_buy_dia,_next_level_owe_buy_dia,_vip_gift_sign,_auto_up_remain_tm)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_history_buy_dia);
            ps.WriteUInt32(_next_level_owe_buy_dia);
            ps.WriteUInt32(_vip_gift_sign);
            ps.WriteUInt32(_auto_up_remain_tm);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _history_buy_dia = ps.ReadUInt32();
                _next_level_owe_buy_dia = ps.ReadUInt32();
                _vip_gift_sign = ps.ReadUInt32();
                _auto_up_remain_tm = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                // When the stream ends partway, the fields read before that point keep their new
                // values and the later fields keep their old ones.
                return false;
            }
            return true;
        }
    }
}

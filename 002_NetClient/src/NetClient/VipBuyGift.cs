/*
 * Carries one 16-bit VIP level as a message body. Pack writes it, Unpack reads it back, and Size
 * reports its 2 bytes; an early end of stream makes Unpack return false.
 */
namespace NetClient
{
    public class VipBuyGift : IProtoBody
    {
        public ushort _vip_level;

        public VipBuyGift()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 2; // _vip_level
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_vip_level);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _vip_level = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}

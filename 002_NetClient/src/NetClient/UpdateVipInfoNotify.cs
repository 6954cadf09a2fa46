/*
 * Carries a one-byte VIP level followed by a 32-bit experience value as a message body. Pack
 * writes the byte and then the UInt32, Unpack reads them in that order, and Size gives 1 + 4 = 5
 * bytes.
 */
namespace NetClient
{
    public class UpdateVipInfoNotify : IProtoBody
    {
        public byte _vip_level;
        public uint _vip_exp;

        public UpdateVipInfoNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 5; // (_vip_level,_vip_exp)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_vip_level);
            ps.WriteUInt32(_vip_exp);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _vip_level = ps.ReadByte();
                _vip_exp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                // If the stream ends after the byte, _vip_level keeps its new value although false
                // is returned.
                return false;
            }
            return true;
        }
    }
}

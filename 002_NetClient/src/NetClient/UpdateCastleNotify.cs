/*
 * Carries a one-byte level and a 32-bit experience value as a message body. Pack writes the byte
 * and then the UInt32, Unpack reads them in that same order, and Size gives 1 + 4 = 5 bytes.
 */
namespace NetClient
{
    public class UpdateCastleNotify : IProtoBody
    {
        public byte _castle_lv;
        public uint _castle_exp;

        public UpdateCastleNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 5; // (_castle_lv,_castle_exp)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_castle_lv);
            ps.WriteUInt32(_castle_exp);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _castle_lv = ps.ReadByte();
                _castle_exp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                // If the stream ends after the byte, _castle_lv keeps its new value even though
                // the call reports failure.
                return false;
            }
            return true;
        }
    }
}

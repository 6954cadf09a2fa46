/*
 * Carries a 16-bit currency id followed by a 32-bit quantity as a message body. Pack writes the id
 * then the quantity, Unpack reads them in that same order, and Size gives 2 + 4 = 6 bytes.
 */
namespace NetClient
{
    public class UpdateOtherCurrency : IProtoBody
    {
        public ushort _other_currency_id;
        public uint _quantity;

        public UpdateOtherCurrency()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 6; // (_other_currency_id,_quantity)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_other_currency_id);
            ps.WriteUInt32(_quantity);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _other_currency_id = ps.ReadUInt16();
                _quantity = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                // If the stream ends after the id, _other_currency_id is already set even though
                // the call reports failure.
                return false;
            }
            return true;
        }
    }
}

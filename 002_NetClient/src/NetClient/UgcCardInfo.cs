/*
 * Holds a fixed three-byte body of _card_id, _level and _num, one byte each, written and read in
 * that order.
 */
namespace NetClient
{
    public class UgcCardInfo : IProtoBody
    {
        public byte _card_id;
        
        public byte _level;
        
        public byte _num;
        
        public UgcCardInfo()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // 1 + 1 + 1 = 3, so _num, like the other two fields, tops out at 255.
                return size + 3;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(this._card_id);
            ps.WriteByte(this._level);
            ps.WriteByte(this._num);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                // If the stream ends midway, the fields read before the EosException keep their
                // new values and the rest stay as they were.
                this._card_id = ps.ReadByte();
                this._level = ps.ReadByte();
                this._num = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                result = false;
                return result;
            }
            result = true;
            return result;
        }
    }
}

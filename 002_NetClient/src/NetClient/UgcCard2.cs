/*
 * Two single-byte fields, _card_id then _level, form a fixed two-byte body. Unpack maps a short
 * stream to false.
 */
namespace NetClient
{
    public class UgcCard2 : IProtoBody
    {
        public byte _card_id;
        
        public byte _level;
        
        public UgcCard2()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // Same layout and Size as UgcAttackerCardInfo, though the two are separate types.
                return size + 2;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(this._card_id);
            ps.WriteByte(this._level);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._card_id = ps.ReadByte();
                this._level = ps.ReadByte();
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

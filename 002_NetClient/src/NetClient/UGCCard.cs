/*
 * Packs a fixed seven-byte record: a byte _type, a ushort _id and a uint _quility, written and
 * read in that order. Unpack turns an EosException into false.
 */
namespace NetClient
{
    public class UGCCard : IProtoBody
    {
        public byte _type;
        
        public ushort _id;
        
        public uint _quility;
        
        public UGCCard()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // 1 + 2 + 4 = 7 bytes. This total must change with any field added, removed or
                // retyped, or it will no longer match what Pack writes.
                return size + 7;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(this._type);
            ps.WriteUInt16(this._id);
            ps.WriteUInt32(this._quility);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._type = ps.ReadByte();
                this._id = ps.ReadUInt16();
                this._quility = ps.ReadUInt32();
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

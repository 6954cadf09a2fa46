/*
 * Carries a single byte _base_id with a fixed Size of 1. Unpack reads it and returns false instead
 * of letting an EosException escape.
 */
namespace NetClient
{
    public class UgcAttackResIsland : IProtoBody
    {
        public byte _base_id;
        
        public UgcAttackResIsland()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // No field varies in length, so Size is a constant.
                return size + 1;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(this._base_id);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._base_id = ps.ReadByte();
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

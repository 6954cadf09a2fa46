/*
 * Carries one byte, _base_id, written by Pack and read by Unpack. Size is fixed at 1, and an
 * EosException during the read yields false.
 */
namespace NetClient
{
    public class UgcAttackBaseIslandLose : IProtoBody
    {
        public byte _base_id;
        
        public UgcAttackBaseIslandLose()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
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
                // If the read throws, the assignment never happens and _base_id keeps its previous
                // value.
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

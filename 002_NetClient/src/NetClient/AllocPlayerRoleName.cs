/*
 * One-byte body: _sex is written and read as a single byte, so Size is fixed at 1.
 */
namespace NetClient
{
    public class AllocPlayerRoleName : IProtoBody
    {
        public byte _sex;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                __ret += 1;

                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_sex);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _sex = ps.ReadByte();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // An exhausted stream leaves _sex unchanged; nothing here checks which of the 256
                // values it holds.
                return false;
            }
            return true;
        }
    }
}

/*
 * One-byte body: _icon is packed and unpacked as a single byte, so Size is always 1.
 */
namespace NetClient
{
    public class AlterIcon : IProtoBody
    {
        public byte _icon;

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
            ps.WriteByte(_icon);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _icon = ps.ReadByte();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // Reaching the end of the stream leaves _icon unchanged and returns false.
                return false;
            }
            return true;
        }
    }
}

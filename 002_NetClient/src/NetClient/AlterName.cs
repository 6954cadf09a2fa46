/*
 * Request body of one string, _name; Size is its UTF-8 byte count plus one.
 */
using System.Text;

namespace NetClient
{
    public class AlterName : IProtoBody
    {
        public string _name;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                if (_name != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_name);
                }

                // Example: "ab" counts 2 bytes, giving 3; a null name gives 1.
                __ret += 1;
                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_name);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _name = ps.ReadUtf8StringZ();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // On failure _name is not reassigned, and false goes back to the caller.
                return false;
            }
            return true;
        }
    }
}

/*
 * Request body carrying one string, _name; Size, Pack and Unpack all cover just that field.
 */
using System.Text;

namespace NetClient
{
    public class CreateGuild : IProtoBody
    {
        public string _name;
        
        public CreateGuild()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                if (_name != null) size += Encoding.UTF8.GetByteCount(_name);
                // One byte on top of the UTF-8 byte count. A null name adds only this byte, and a
                // character such as é counts as two bytes.
                size += 1;

                return size;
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
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

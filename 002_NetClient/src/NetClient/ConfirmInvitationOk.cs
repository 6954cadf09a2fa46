/*
 * Reply body holding a 16-bit _result followed by the string _name, written and read in that
 * order.
 */
using System.Text;

namespace NetClient
{
    public class ConfirmInvitationOk : IProtoBody
    {
        public ushort _result;
        public string _name;
        
        public ConfirmInvitationOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                if (_name != null) size += Encoding.UTF8.GetByteCount(_name);
                // Two bytes for _result plus one extra byte for _name beyond its UTF-8 length. For
                // example, the name "Ann" gives 3 + 3 = 6.
                size += 3;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_result);
            ps.WriteUtf8StringZ(_name);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _result = ps.ReadUInt16();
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

/*
 * Carries one string, _code, as a message body. Pack writes it, Unpack reads it back, and Size
 * predicts its length.
 */
using System.Text;

namespace NetClient
{
    public class ConfirmInvitation : IProtoBody
    {
        public string _code;
        
        public ConfirmInvitation()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                if (_code != null) size += Encoding.UTF8.GetByteCount(_code);
                // Adds one byte beyond the UTF-8 length of _code; a null _code counts only this
                // byte.
                size += 1;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_code);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _code = ps.ReadUtf8StringZ();
            }
            catch (ProtoBodyStream.EosException)
            {
                // Running out of bytes while reading the string yields false.
                return false;
            }

            return true;
        }
    }
}

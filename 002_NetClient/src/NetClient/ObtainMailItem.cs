/*
 * Sends one mail id as a zero-terminated UTF-8 string; Size, Pack and Unpack each handle only that
 * field.
 */
using System.Text;
namespace NetClient {
    public class ObtainMailItem
        : IProtoBody {
        public string _mail_id;
        internal override int
        Size {
            get {
                int s = 0;
                if (_mail_id != null) s += UTF8Encoding.UTF8.GetByteCount(_mail_id);
                // One byte for the terminator. A null id adds only this, so Size is then 1.
                s += 1;
                return s;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ps.WriteUtf8StringZ(_mail_id);
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            try {
                _mail_id = ps.ReadUtf8StringZ();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

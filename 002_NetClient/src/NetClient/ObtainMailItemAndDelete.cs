/*
 * Encodes a single mail id as zero-terminated UTF-8. Size, Pack and Unpack each touch only that
 * one field.
 */
using System.Text;
namespace NetClient {
    public class ObtainMailItemAndDelete
        : IProtoBody {
        public string _mail_id;
        internal override int
        Size {
            get {
                int s = 0;
                if (_mail_id != null) s += UTF8Encoding.UTF8.GetByteCount(_mail_id);
                // The terminator byte. For an id of 5 ASCII characters, Size is 5 + 1 = 6.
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

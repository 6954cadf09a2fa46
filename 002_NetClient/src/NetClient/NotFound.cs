/*
 * Represents a message with no payload: encoding writes no bytes, and decoding reads none and
 * returns true every time.
 */
namespace NetClient {
    public class NotFound
        : IProtoBody {
        internal override int
        Size {
            get {
                return 0;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            return true;
        }
    }
}

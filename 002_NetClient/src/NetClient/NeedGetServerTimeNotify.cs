/*
 * Defines a bodiless message: Size is zero, Pack leaves the stream untouched and Unpack succeeds
 * without consuming any bytes.
 */
namespace NetClient {
    public class NeedGetServerTimeNotify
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

/*
 * Carries an empty body: Size reports zero bytes, Pack writes nothing, and Unpack reads nothing
 * and always reports success.
 */
namespace NetClient {
    public class MyPlayerInfoNotify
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

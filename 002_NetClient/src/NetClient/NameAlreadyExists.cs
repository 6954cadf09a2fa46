/*
 * A message body with no fields: it has zero encoded size, packs to nothing and unpacks
 * successfully without touching the stream.
 */
namespace NetClient {
    public class NameAlreadyExists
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

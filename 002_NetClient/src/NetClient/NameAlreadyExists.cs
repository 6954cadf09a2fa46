namespace NetClient {
    /// <summary>
    /// A reply with an empty body that carries no data.
    /// </summary>
    public class NameAlreadyExists
        : IProtoBody {
        internal override int
        Size {
            get {
                int s = 0;
                return s;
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

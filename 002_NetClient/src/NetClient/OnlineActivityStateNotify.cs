/*
 * Carries one state byte. Size is always 1, and Unpack returns false when the stream has no byte
 * left to read.
 */
namespace NetClient {
    public class OnlineActivityStateNotify
        : IProtoBody {
        public byte _state;
        internal override int
        Size {
            get {
                int s = 0;
                s += 1;
                return s;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ps.WriteByte(_state);
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            try {
                // A short stream raises EosException here, which the catch below turns into false.
                _state = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

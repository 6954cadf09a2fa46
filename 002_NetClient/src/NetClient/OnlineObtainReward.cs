/*
 * Carries a single 16-bit id, so the body is always two bytes; Pack writes it and Unpack reads it
 * back.
 */
namespace NetClient {
    public class OnlineObtainReward
        : IProtoBody {
        public ushort _id;
        internal override int
        Size {
            get {
                int s = 0;
                // A fixed two bytes for _id regardless of its value, even when it is 0.
                s += 2;
                return s;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ps.WriteUInt16(_id);
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            try {
                _id = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

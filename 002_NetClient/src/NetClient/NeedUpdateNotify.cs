/*
 * Holds a single unsigned 32-bit value that packs to exactly four bytes. Unpack returns false when
 * the stream ends before those bytes are read.
 */
namespace NetClient {
    public class NeedUpdateNotify
        : IProtoBody {
        public uint _value;
        internal override int
        Size {
            get {
                int s = 0;
                // The value's four bytes are the whole body, with no count or terminator.
                s += 4;
                return s;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ps.WriteUInt32(_value);
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            try {
                _value = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

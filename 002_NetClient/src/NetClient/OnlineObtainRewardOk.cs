/*
 * Wraps one GainItemBatch body with no extra framing: Size, Pack and Unpack all delegate to that
 * nested object.
 */
namespace NetClient {
    public class OnlineObtainRewardOk
        : IProtoBody {
        public GainItemBatch _reward = new GainItemBatch();
        internal override int
        Size {
            get {
                int s = 0;
                s += (_reward).Size;
                return s;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ((_reward)).Pack(ps);
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            try {
                {
                    // Decodes into the batch created with the object. If that decode returns
                    // false, or the stream ends and raises an exception, this Unpack returns
                    // false.
                    if (!(_reward).Unpack(ps)) return false;
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

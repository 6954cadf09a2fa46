/*
 * Pairs a GainItemBatch of rewards with a byte _times. The batch is encoded first and the byte
 * follows, so Pack and Unpack must keep that order even though the fields are declared the other
 * way round.
 */
namespace NetClient
{
    public class TrialQuerySweep2Ok : IProtoBody
    {
        public byte _times;
        
        public GainItemBatch _rewards;
        
        public TrialQuerySweep2Ok()
        {
            this._rewards = new GainItemBatch();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += this._rewards.Size;
                // The 1 is the trailing _times byte. The batch's variable length comes from its
                // own Size.
                return size + 1;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            this._rewards.Pack(ps);
            ps.WriteByte(this._times);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                // A batch that fails to unpack ends the read at once with false, and _times is
                // never read.
                if (!this._rewards.Unpack(ps))
                {
                    result = false;
                    return result;
                }
                this._times = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                result = false;
                return result;
            }
            result = true;
            return result;
        }
    }
}

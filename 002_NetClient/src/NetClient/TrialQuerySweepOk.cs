/*
 * Pairs a GainItemBatch of rewards with a byte _times. The batch comes first on the wire and the
 * byte last, the reverse of the declaration order, and Unpack must follow Pack exactly.
 */
namespace NetClient
{
    public class TrialQuerySweepOk : IProtoBody
    {
        public byte _times;
        
        public GainItemBatch _rewards;
        
        public TrialQuerySweepOk()
        {
            this._rewards = new GainItemBatch();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += this._rewards.Size;
                // 1 byte for _times plus whatever the batch reports. An empty batch contributes
                // only its own minimum.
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
                // If the batch reports failure, the method returns false before _times is read, so
                // _times keeps its previous value.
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

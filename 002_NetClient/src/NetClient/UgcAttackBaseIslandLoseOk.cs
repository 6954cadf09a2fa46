/*
 * Pairs a uint _add_exp with a GainItemBatch. Here the uint is written before the batch, the
 * reverse of UgcAttackBaseIslandWinOk, so Pack and Unpack in this class must stay in step with
 * each other.
 */
namespace NetClient
{
    public class UgcAttackBaseIslandLoseOk : IProtoBody
    {
        public uint _add_exp;
        
        public GainItemBatch _gain_item_batch;
        
        public UgcAttackBaseIslandLoseOk()
        {
            this._gain_item_batch = new GainItemBatch();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += this._gain_item_batch.Size;
                // 4 bytes for _add_exp plus the batch's own Size.
                return size + 4;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(this._add_exp);
            this._gain_item_batch.Pack(ps);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._add_exp = ps.ReadUInt32();
                // If the batch reports failure, _add_exp has already been overwritten and the
                // batch may be only partly filled.
                if (!this._gain_item_batch.Unpack(ps))
                {
                    result = false;
                    return result;
                }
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

/*
 * Holds experience and score gains alongside a GainItemBatch. The batch is written and read first,
 * then _add_exp and _add_score as two uints. Unpack stops with false if the batch fails or the
 * stream raises EosException.
 */
namespace NetClient
{
    public class UgcAttackBaseIslandWinOk : IProtoBody
    {
        public uint _add_exp;
        
        public uint _add_score;
        
        public GainItemBatch _gain_item_batch;
        
        public UgcAttackBaseIslandWinOk()
        {
            this._gain_item_batch = new GainItemBatch();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += this._gain_item_batch.Size;
                // 8 = two 4-byte uints. The batch adds its own variable length.
                return size + 8;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            this._gain_item_batch.Pack(ps);
            ps.WriteUInt32(this._add_exp);
            ps.WriteUInt32(this._add_score);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                // A failed batch returns before either uint is read, so both keep their earlier
                // values.
                if (!this._gain_item_batch.Unpack(ps))
                {
                    result = false;
                    return result;
                }
                this._add_exp = ps.ReadUInt32();
                this._add_score = ps.ReadUInt32();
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

/*
 * Pairs a GainItemBatch with a uint _add_exp, batch first. This puts _add_exp at the end of the
 * body, unlike UgcAttackResIslandLoseOk, which writes the uint before the batch.
 */
namespace NetClient
{
    public class UgcAttackResIslandWinOk : IProtoBody
    {
        public uint _add_exp;
        
        public GainItemBatch _gain_item_batch;
        
        public UgcAttackResIslandWinOk()
        {
            this._gain_item_batch = new GainItemBatch();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += this._gain_item_batch.Size;
                // 4 for _add_exp plus the batch's own length.
                return size + 4;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            this._gain_item_batch.Pack(ps);
            ps.WriteUInt32(this._add_exp);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                // A failing batch returns false before _add_exp is read, so _add_exp keeps its
                // previous value.
                if (!this._gain_item_batch.Unpack(ps))
                {
                    result = false;
                    return result;
                }
                this._add_exp = ps.ReadUInt32();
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

/*
 * Combines a byte _base_id with a nested UgcOpponentDefendForm. The byte goes first and the form's
 * own encoding follows. Unpack fails with false if the form rejects its data or the stream raises
 * EosException.
 */
namespace NetClient
{
    public class UgcAttackBaseIsland : IProtoBody
    {
        public byte _base_id;
        
        public UgcOpponentDefendForm _oppo_defender_form;
        
        public UgcAttackBaseIsland()
        {
            // The form is created up front so Size, Pack and Unpack can use it without a null
            // check. Unpack fills this instance in place.
            this._oppo_defender_form = new UgcOpponentDefendForm();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += this._oppo_defender_form.Size;
                // 1 for _base_id plus whatever the nested form reports.
                return size + 1;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(this._base_id);
            this._oppo_defender_form.Pack(ps);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._base_id = ps.ReadByte();
                if (!this._oppo_defender_form.Unpack(ps))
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

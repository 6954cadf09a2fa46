/*
 * Holds a fixed eight-byte body: a signed _gain_gold followed by an unsigned _final_gold, packed
 * and unpacked in that order.
 */
namespace NetClient
{
    public class UgcAttackOpponentLoseOk : IProtoBody
    {
        public int _gain_gold;
        
        public uint _final_gold;
        
        public UgcAttackOpponentLoseOk()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                return size + 8;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            // _gain_gold uses the signed writer, so it can carry a negative change. _final_gold
            // uses the unsigned one.
            ps.WriteInt32(this._gain_gold);
            ps.WriteUInt32(this._final_gold);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._gain_gold = ps.ReadInt32();
                this._final_gold = ps.ReadUInt32();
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

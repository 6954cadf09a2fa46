/*
 * Holds a fixed twenty-byte body of six numbers: a ushort _score, signed _gain_iron, _final_iron
 * and _gain_gold, an unsigned _final_gold and a ushort _box_id. They are packed and unpacked
 * strictly in that order.
 */
namespace NetClient
{
    public class UgcAttackOpponentWinOk : IProtoBody
    {
        public ushort _score;
        
        public int _gain_iron;
        
        public int _final_iron;
        
        public int _gain_gold;
        
        public uint _final_gold;
        
        public ushort _box_id;
        
        public UgcAttackOpponentWinOk()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // 20 = 2 + 4 + 4 + 4 + 4 + 2. Adding, removing or retyping a field means updating
                // this total to match Pack.
                return size + 20;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._score);
            ps.WriteInt32(this._gain_iron);
            ps.WriteInt32(this._final_iron);
            ps.WriteInt32(this._gain_gold);
            ps.WriteUInt32(this._final_gold);
            ps.WriteUInt16(this._box_id);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._score = ps.ReadUInt16();
                this._gain_iron = ps.ReadInt32();
                this._final_iron = ps.ReadInt32();
                // _gain_gold is read signed and _final_gold unsigned, matching the write calls in
                // Pack.
                this._gain_gold = ps.ReadInt32();
                this._final_gold = ps.ReadUInt32();
                this._box_id = ps.ReadUInt16();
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

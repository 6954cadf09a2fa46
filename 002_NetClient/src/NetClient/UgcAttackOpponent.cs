/*
 * Carries a ushort _pos_id followed by an _attacker_form string, written and read in that order.
 * Unpack reports a short stream as false.
 */
using System.Text;

namespace NetClient
{
    public class UgcAttackOpponent : IProtoBody
    {
        public ushort _pos_id;
        
        public string _attacker_form;
        
        public UgcAttackOpponent()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                if (this._attacker_form != null)
                {
                    size += Encoding.UTF8.GetByteCount(this._attacker_form);
                }
                // 3 = 2 for _pos_id + 1 extra byte for the string. A null _attacker_form counts as
                // that fixed part alone, and "abc" gives 3 + 3 = 6.
                return size + 3;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._pos_id);
            ps.WriteUtf8StringZ(this._attacker_form);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._pos_id = ps.ReadUInt16();
                this._attacker_form = ps.ReadUtf8StringZ();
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

/*
 * Has the same layout as UgcAttackOpponentLose: one _fight_record string, written and read with
 * the UTF-8 Z calls. Size counts its UTF-8 bytes plus one.
 */
using System.Text;

namespace NetClient
{
    public class UgcAttackOpponentWin : IProtoBody
    {
        public string _fight_record;
        
        public UgcAttackOpponentWin()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                if (this._fight_record != null)
                {
                    size += Encoding.UTF8.GetByteCount(this._fight_record);
                }
                return size + 1;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(this._fight_record);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                // An EosException here leaves _fight_record unchanged and turns into a false
                // result.
                this._fight_record = ps.ReadUtf8StringZ();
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

/*
 * Result body that follows the fight id and win flag with a string, _record, written after them.
 */
using System.Text;

namespace NetClient
{
    public class ArenaFightResult3 : IProtoBody
    {
        public uint _fight_id;
        public bool _win;
        public string _record;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                if (_record != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_record);
                }

                // 6 is 4 for _fight_id, 1 for _win and 1 extra byte for _record. Example: a record
                // of 10 UTF-8 bytes gives 16.
                __ret += 6;
                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_fight_id);
            ps.WriteBool(_win);
            ps.WriteUtf8StringZ(_record);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _fight_id = ps.ReadUInt32();
                _win = ps.ReadBool();
                _record = ps.ReadUtf8StringZ();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // Fields read before the stream ran out keep their new values.
                return false;
            }
            return true;
        }
    }
}

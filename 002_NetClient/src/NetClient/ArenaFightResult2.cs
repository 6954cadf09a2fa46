/*
 * Same wire layout as ArenaFightResult: a uint _fight_id followed by a bool _win, written and read
 * in that order.
 */
namespace NetClient
{
    public class ArenaFightResult2 : IProtoBody
    {
        public uint _fight_id;
        public bool _win;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                // 4 for the uint and 1 for the bool.
                __ret += 5;

                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_fight_id);
            ps.WriteBool(_win);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _fight_id = ps.ReadUInt32();
                _win = ps.ReadBool();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // _fight_id may already be updated when the bool read fails.
                return false;
            }
            return true;
        }
    }
}

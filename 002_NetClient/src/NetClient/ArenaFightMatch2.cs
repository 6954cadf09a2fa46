/*
 * Same layout as ArenaFightMatch with one more byte, _group_idx, written after the two uints.
 */
namespace NetClient
{
    public class ArenaFightMatch2 : IProtoBody
    {
        public uint _target_rank;
        public uint _target_id;
        public byte _group_idx;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                // 9 is 4 + 4 for the two uints and 1 for _group_idx.
                __ret += 9;

                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_target_rank);
            ps.WriteUInt32(_target_id);
            ps.WriteByte(_group_idx);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _target_rank = ps.ReadUInt32();
                _target_id = ps.ReadUInt32();
                _group_idx = ps.ReadByte();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // Fields read before the stream ran out keep their new values; the rest keep their
                // old ones.
                return false;
            }
            return true;
        }
    }
}

/*
 * Request body of two uints, _target_rank followed by _target_id; Pack and Unpack must keep that
 * order.
 */
namespace NetClient
{
    public class ArenaFightMatch : IProtoBody
    {
        public uint _target_rank;
        public uint _target_id;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                // 8 is 4 bytes for each uint.
                __ret += 8;

                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_target_rank);
            ps.WriteUInt32(_target_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _target_rank = ps.ReadUInt32();
                _target_id = ps.ReadUInt32();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // A failure after the first read leaves _target_rank updated and _target_id
                // unchanged.
                return false;
            }
            return true;
        }
    }
}

/*
 * Body of one ushort, _buy_times, packed as 2 bytes, so Size is fixed at 2 and the value ranges
 * from 0 to 65535.
 */
namespace NetClient
{
    public class ArenaBuyFightTimes : IProtoBody
    {
        public ushort _buy_times;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                __ret += 2;

                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_buy_times);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _buy_times = ps.ReadUInt16();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // A stream without enough bytes left leaves _buy_times as it was.
                return false;
            }
            return true;
        }
    }
}

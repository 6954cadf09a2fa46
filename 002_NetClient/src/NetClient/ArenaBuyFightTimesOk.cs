/*
 * Reply body of two ushorts, _cost then _buy_times, in that order on the wire.
 */
namespace NetClient
{
    public class ArenaBuyFightTimesOk : IProtoBody
    {
        public ushort _cost;
        public ushort _buy_times;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                // 4 is 2 bytes for each ushort.
                __ret += 4;

                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_cost);
            ps.WriteUInt16(_buy_times);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _cost = ps.ReadUInt16();
                _buy_times = ps.ReadUInt16();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // If only _cost could be read, it keeps its new value while _buy_times stays as
                // before.
                return false;
            }
            return true;
        }
    }
}

/*
 * Carries two step bytes, _res_island_step then _base_island_step, written by Pack and read by
 * Unpack in that order.
 */
namespace NetClient
{
    public class UgcUpdatePrefabStepNotify: IProtoBody
    {
        public byte _res_island_step;
        public byte _base_island_step;
        public UgcUpdatePrefabStepNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // 2 = one byte per step value, so Size is fixed.
                sz += 2;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_res_island_step);
            ps.WriteByte(_base_island_step);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _res_island_step = ps.ReadByte();
                _base_island_step = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                // If the second read throws EosException, _res_island_step is already updated when
                // false is returned.
                return false;
            }
            return true;
        }
    }
}

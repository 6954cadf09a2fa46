/*
 * Carries two flags, _res_island_resource_gainable then _castle_resource_gainable, written and
 * read in that order.
 */
namespace NetClient
{
    public class UgcResourceGainableNotify: IProtoBody
    {
        public bool _res_island_resource_gainable;
        public bool _castle_resource_gainable;
        public UgcResourceGainableNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // Size counts one byte per flag, 2 in all.
                sz += 2;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteBool(_res_island_resource_gainable);
            ps.WriteBool(_castle_resource_gainable);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _res_island_resource_gainable = ps.ReadBool();
                _castle_resource_gainable = ps.ReadBool();
            } catch (ProtoBodyStream.EosException) {
                // If the second read throws EosException, the first flag is already updated when
                // false is returned.
                return false;
            }
            return true;
        }
    }
}

/*
 * Single-field request body carrying a 32-bit instance id; Unpack returns false if the read raises
 * EosException.
 */
using NetClient;

namespace NetClient
{
    public class EquipAddSoul : IProtoBody
    {

        public uint _inst_id;

        public EquipAddSoul()
        {

        }


        /// <summary>
        /// Fixed at the 4 bytes of _inst_id.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 4;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}

/*
 * Carries a single 32-bit guild id, with a constant Size of 4 and Pack and Unpack that write and
 * read just that value.
 */
using UnityEngine;

namespace NetClient
{
    public class GuildCancelJoinRequest : IProtoBody
    {
        public uint _guild_id;
        public GuildCancelJoinRequest()
        {
        }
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
            ps.WriteUInt32(_guild_id);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // If ReadUInt32 raises EosException, Unpack returns false and _guild_id keeps its
                // old value.
                _guild_id = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

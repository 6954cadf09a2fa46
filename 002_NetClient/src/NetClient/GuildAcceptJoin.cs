/*
 * Carries one 32-bit player id; Size is a constant 4, Pack writes the id, and Unpack reads it,
 * returning false when the stream raises EosException.
 */
using UnityEngine;

namespace NetClient
{
    public class GuildAcceptJoin : IProtoBody
    {
        public uint _player_id;
        public GuildAcceptJoin()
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
            ps.WriteUInt32(_player_id);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // This is the only read, so a false result leaves _player_id unchanged.
                _player_id = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

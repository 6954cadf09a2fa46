/*
 * Body with no content: Size is 0, Pack adds nothing to the stream, and Unpack returns true
 * without reading any bytes.
 */
using UnityEngine;

namespace NetClient
{
    public class GuildAccuseLeader : IProtoBody
    {
        public GuildAccuseLeader()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }

}

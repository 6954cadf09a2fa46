/*
 * Empty notification body whose Size is zero; Pack and Unpack neither write nor read, and Unpack
 * always succeeds.
 */
using UnityEngine;

namespace NetClient
{
    public class GmPlayerBannedNotify : IProtoBody
    {
        public GmPlayerBannedNotify()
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

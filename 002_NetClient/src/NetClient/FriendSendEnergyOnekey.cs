/*
 * Body with no fields: Size is 0, Pack writes nothing, and Unpack consumes nothing and always
 * returns true, so the body adds zero bytes.
 */
using UnityEngine;

namespace NetClient
{
    public class FriendSendEnergyOnekey : IProtoBody
    {
        public FriendSendEnergyOnekey()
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

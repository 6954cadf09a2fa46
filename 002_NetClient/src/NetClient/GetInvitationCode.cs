/*
 * Request body with no content: Size returns 0, Pack is empty, and Unpack returns true immediately
 * without reading from the stream.
 */
using UnityEngine;

namespace NetClient
{
    public class GetInvitationCode : IProtoBody
    {
        public GetInvitationCode()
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

/*
 * Request body without fields, so its Size is 0, Pack writes nothing, and Unpack succeeds
 * immediately with no bytes read.
 */
using UnityEngine;

namespace NetClient
{
    public class GetServerTime : IProtoBody
    {
        public GetServerTime()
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

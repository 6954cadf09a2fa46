using UnityEngine;

namespace NetClient
{
    /// <summary>
    /// Empty request; the reply is GetServerTimeOk.
    /// </summary>
    public class GetServerTime : IProtoBody
    {
        public GetServerTime()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                return size;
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

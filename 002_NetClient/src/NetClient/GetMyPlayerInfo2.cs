using UnityEngine;

namespace NetClient
{
    /// <summary>
    /// Empty request body; Unpack always succeeds.
    /// </summary>
    public class GetMyPlayerInfo2 : IProtoBody
    {
        public GetMyPlayerInfo2()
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

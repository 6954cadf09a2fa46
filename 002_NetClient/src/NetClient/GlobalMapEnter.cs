using UnityEngine;

namespace NetClient
{
    public class GlobalMapEnter : IProtoBody
    {
        public GlobalMapEnter()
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

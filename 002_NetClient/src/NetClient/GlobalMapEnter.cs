/*
 * Signal-only body: no fields, a Size of 0, an empty Pack, and an Unpack that returns true without
 * reading.
 */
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

/*
 * Delegates every operation to one nested GuildUgcBoxHelp, so this body's encoding and Size are
 * exactly that record's.
 */
using UnityEngine;

namespace NetClient
{
    public class GuildAddUgcBoxHelpNotify : IProtoBody
    {
        /// <summary>
        /// Allocated at construction, so Size, Pack and Unpack can always call into it.
        /// </summary>
        public GuildUgcBoxHelp _help = new GuildUgcBoxHelp ();
        public GuildAddUgcBoxHelpNotify()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                size += _help.Size;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            _help.Pack(ps);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // A failure in the nested record surfaces as false from this Unpack.
                if (!_help.Unpack(ps))
                {
                    return false;
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

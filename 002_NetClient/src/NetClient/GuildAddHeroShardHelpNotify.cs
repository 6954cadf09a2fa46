/*
 * Wraps a single GuildHeroShardHelp and delegates Size, Pack and Unpack to it, so the body's bytes
 * are exactly those of the nested record.
 */
using UnityEngine;

namespace NetClient
{
    public class GuildAddHeroShardHelpNotify : IProtoBody
    {
        /// <summary>
        /// Created up front so Unpack can fill it in place without a null check.
        /// </summary>
        public GuildHeroShardHelp _help = new GuildHeroShardHelp ();
        public GuildAddHeroShardHelpNotify()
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
                // A false from the nested record is passed up unchanged.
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

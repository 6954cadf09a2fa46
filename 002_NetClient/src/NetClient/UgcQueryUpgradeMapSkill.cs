/*
 * Single-byte body carrying _id. Size is 1, Pack writes the byte, and Unpack reads it back,
 * returning false if the stream is exhausted.
 */
using System;

namespace NetClient
{
    public class UgcQueryUpgradeMapSkill : IProtoBody
    {
        /// <summary>
        /// Has no initializer, so an instance that is never set packs as 0.
        /// </summary>
        public Byte _id;

        public UgcQueryUpgradeMapSkill()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size++;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}

/*
 * Single-byte body: Size is 1, Pack writes _progress, and Unpack reads it, returning false when no
 * byte is left.
 */
using System;

namespace NetClient
{
    public class UgcQuerySceneOkWithGuide : IProtoBody
    {
        /// <summary>
        /// Any value from 0 to 255 passes through as is; no range is enforced here.
        /// </summary>
        public Byte _progress;

        public UgcQuerySceneOkWithGuide()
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
            ps.WriteByte(_progress);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _progress = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}

/*
 * Sends one byte of loading progress. Size is fixed at 1, and the byte is written and read
 * unchanged.
 */
namespace NetClient
{
    public class FSSetLoadingProgress : IProtoBody
    {
        public byte _progress;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                bodySize += 1;

                return bodySize;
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
                // Fails only if the stream is already at its end.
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

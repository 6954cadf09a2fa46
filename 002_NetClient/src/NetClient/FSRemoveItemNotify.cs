/*
 * Body made of one byte id, so Size is fixed at 1, and Unpack fails only when the stream has no
 * byte left to read.
 */
namespace NetClient
{
    public class FSRemoveItemNotify : IProtoBody
    {
        public byte _id;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // No variable part, so the length never changes.
                bodySize += 1;

                return bodySize;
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

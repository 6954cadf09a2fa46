/*
 * Encodes a UTF-8 message string followed by a 16-bit type, in that order for both Pack and
 * Unpack.
 */
using UnityEngine;

namespace NetClient
{
    //推送GM后台发来的消息

    public class GmScrollerMessageNotify : IProtoBody
    {
        public string _message_content;
        public ushort _type;
        public GmScrollerMessageNotify()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                if (_message_content != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_message_content);
                }
                // Two bytes for _type plus one byte beyond the string; a null message adds no
                // UTF-8 bytes, so Size is then 3.
                size += 3;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_message_content);
            ps.WriteUInt16(_type);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _message_content = ps.ReadUtf8StringZ();
                // _type comes after the variable-length string, so it can only be read once the
                // string has been consumed.
                _type = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

/*
 * Wraps one UTF-8 chat content string, which Pack writes and Unpack reads back, with Size derived
 * from its encoded length.
 */
using UnityEngine;

namespace NetClient
{
    public class GuildAddChat : IProtoBody
    {
        public string _content;
        public GuildAddChat()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                if (_content != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_content);
                }
                // One byte on top of the UTF-8 length; a null content counts as no text bytes,
                // giving 1.
                size += 1;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_content);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _content = ps.ReadUtf8StringZ();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

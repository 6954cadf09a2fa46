/*
 * Carries one UTF-8 code string; Pack writes it with WriteUtf8StringZ and Unpack reads it back,
 * returning false if the stream raises EosException.
 */
using UnityEngine;

namespace NetClient
{
    public class GetInvitationCodeOk : IProtoBody
    {
        public string _code;
        public GetInvitationCodeOk()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                if (_code != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_code);
                }
                // One byte beyond the string's UTF-8 length; for a six-character ASCII code, Size
                // is 6 + 1 = 7.
                size += 1;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_code);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _code = ps.ReadUtf8StringZ();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

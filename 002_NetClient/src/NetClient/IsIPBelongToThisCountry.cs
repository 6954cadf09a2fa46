/*
 * Sends one UTF-8 IP string as the whole body. Size counts its encoded bytes plus one more byte,
 * which is what WriteUtf8StringZ is counted to take.
 */
using System;
using System.Text;

namespace NetClient
{
	public class IsIPBelongToThisCountry : IProtoBody
    {
		public String _ip;

        public IsIPBelongToThisCountry()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_ip != null) {
                    size += Encoding.UTF8.GetByteCount(_ip);
                }
                size += 1;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_ip);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _ip = ps.ReadUtf8StringZ();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

/*
 * Body for an enter-world message: a class byte followed by five strings, written one after
 * another with the stream's Utf8StringZ calls. Size, Pack and Unpack all follow that order.
 */
using NetClient;

namespace NetClient
{
    public class EnterWorld : IProtoBody
    {

        public byte _class;
        public string _login_ip;
        public string _login_mac;
        public string _adfrom;
        public string _adfrom2;
        public string _platform;

        public EnterWorld()
        {

        }


        /// <summary>
        /// Sums the UTF-8 byte counts of the non-null strings and adds 6: one for _class and one
        /// per string. With a 7-character ASCII _platform and the other four strings null, the
        /// result is 7 + 6 = 13.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                if (_login_ip != null) {
                    size += System.Text.Encoding.UTF8.GetByteCount(_login_ip);
                }
                if (_login_mac != null) {
                    size += System.Text.Encoding.UTF8.GetByteCount(_login_mac);
                }
                if (_adfrom != null) {
                    size += System.Text.Encoding.UTF8.GetByteCount(_adfrom);
                }
                if (_adfrom2 != null) {
                    size += System.Text.Encoding.UTF8.GetByteCount(_adfrom2);
                }
                if (_platform != null) {
                    size += System.Text.Encoding.UTF8.GetByteCount(_platform);
                }

                size += 6;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_class);
            ps.WriteUtf8StringZ(_login_ip);
            ps.WriteUtf8StringZ(_login_mac);
            ps.WriteUtf8StringZ(_adfrom);
            ps.WriteUtf8StringZ(_adfrom2);
            ps.WriteUtf8StringZ(_platform);
        }

        /// <summary>
        /// The five strings have no length fields, so each read relies on the previous one ending
        /// where Pack's matching write ended. Returns false on EosException.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _class = ps.ReadByte();
                _login_ip = ps.ReadUtf8StringZ();
                _login_mac = ps.ReadUtf8StringZ();
                _adfrom = ps.ReadUtf8StringZ();
                _adfrom2 = ps.ReadUtf8StringZ();
                _platform = ps.ReadUtf8StringZ();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}

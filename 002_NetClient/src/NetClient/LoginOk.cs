/*
 * Holds a login reply: a login string, an IP string, a UInt16 port, and a list of extra UTF-8
 * strings preceded by a UInt16 count. Pack writes them in that order and Unpack mirrors it.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    public class LoginOk : IProtoBody
    {
        public String _login_str;
        public String _ip;
        public UInt16 _port;
        public List<String> _extra_datas;

        public LoginOk()
        {
            // Created here so Size, Pack and Unpack can use the list without null checks.
            _extra_datas = new List<String>();
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_login_str != null) {
                    size += Encoding.UTF8.GetByteCount(_login_str);
                }
                if (_ip != null) {
                    size += Encoding.UTF8.GetByteCount(_ip);
                }
                for (int i = 0; i < _extra_datas.Count; i++) {
                    size += Encoding.UTF8.GetByteCount(_extra_datas[i]);
                }
                // One byte per extra string, beyond the UTF-8 bytes summed above.
                size += _extra_datas.Count;
                size += 6;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_login_str);
            ps.WriteUtf8StringZ(_ip);
            ps.WriteUInt16(_port);
            // Only the low 16 bits of the count are written, so the list must hold at most 65535
            // entries for Unpack to read them all back.
            ps.WriteUInt16((UInt16)_extra_datas.Count);
            for (int i = 0; i < _extra_datas.Count; i++) {
                ps.WriteUtf8StringZ(_extra_datas[i]);
            }
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _login_str = ps.ReadUtf8StringZ();
                _ip = ps.ReadUtf8StringZ();
                _port = ps.ReadUInt16();
                UInt16 _extra_datas_count = ps.ReadUInt16();
                for (int i = 0; i < _extra_datas_count; i++) {
                    // Appends rather than replaces, so entries already in the list stay ahead of
                    // the decoded ones.
                    _extra_datas.Add(ps.ReadUtf8StringZ());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

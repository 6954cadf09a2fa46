/*
 * Carries a list of ClientMail bodies as a 16-bit count followed by each mail's own encoding.
 * Size, Pack and Unpack walk the same list in the same order.
 */
using System;
using System.Collections.Generic;
namespace NetClient {
    public class NewMailsNotify
        : IProtoBody {
        public List<ClientMail> _mails = new List<ClientMail>();
        internal override int
        Size {
            get {
                int s = 0;
                for (int i = 0; i < _mails.Count; ++i) s += _mails[i].Size;
                // Two bytes for the count prefix, so an empty list still costs 2.
                s += 2;
                return s;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ps.WriteUInt16((ushort)_mails.Count);
            for (int i = 0; i < _mails.Count; ++i) _mails[i].Pack(ps);
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            try {
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        ClientMail v = new ClientMail();
                        // Any mail that fails to unpack aborts the whole read; earlier mails
                        // remain in _mails.
                        if (!v.Unpack(ps)) return false;
                        _mails.Add(v);
                    }
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

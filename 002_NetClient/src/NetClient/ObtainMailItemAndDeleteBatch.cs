/*
 * Encodes a list of mail ids as a 16-bit count followed by each id as zero-terminated UTF-8.
 */
using System;
using System.Text;
using System.Collections.Generic;
namespace NetClient {
    public class ObtainMailItemAndDeleteBatch
        : IProtoBody {
        public List<string> _mail_ids = new List<string>();
        internal override int
        Size {
            get {
                int s = 0;
                // GetByteCount throws on a null string, so the list must hold only non-null ids.
                for (int i = 0; i < _mail_ids.Count; ++i) s += UTF8Encoding.UTF8.GetByteCount(_mail_ids[i]);
                // Adds one terminator per id, and the 2 below is the count prefix. Example: ids
                // "a1" and "b22" give 5 + 2 + 2 = 9 bytes.
                s += _mail_ids.Count;
                s += 2;
                return s;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ps.WriteUInt16((ushort)_mail_ids.Count);
            for (int i = 0; i < _mail_ids.Count; ++i) ps.WriteUtf8StringZ(_mail_ids[i]);
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            try {
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) _mail_ids.Add(ps.ReadUtf8StringZ());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

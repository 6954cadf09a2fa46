/*
 * Encodes a reply made of a count-prefixed list of zero-terminated mail ids, followed by one
 * nested GainItemBatch body. The batch has no count prefix and always appears exactly once.
 */
using System;
using System.Text;
using System.Collections.Generic;
namespace NetClient {
    public class ObtainMailItemAndDeleteBatchOk
        : IProtoBody {
        public List<string> _delete_mail_ids = new List<string>();
        public GainItemBatch _gain_item_batch = new GainItemBatch();
        internal override int
        Size {
            get {
                int s = 0;
                for (int i = 0; i < _delete_mail_ids.Count; ++i) s += UTF8Encoding.UTF8.GetByteCount(_delete_mail_ids[i]);
                // One terminator byte per id. The 2 added below is the list's count prefix, and
                // the nested batch reports its own size.
                s += _delete_mail_ids.Count;
                s += (_gain_item_batch).Size;
                s += 2;
                return s;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ps.WriteUInt16((ushort)_delete_mail_ids.Count);
            for (int i = 0; i < _delete_mail_ids.Count; ++i) ps.WriteUtf8StringZ(_delete_mail_ids[i]);
            ((_gain_item_batch)).Pack(ps);
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            try {
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) _delete_mail_ids.Add(ps.ReadUtf8StringZ());
                }
                {
                    // The batch is decoded into the instance created with the object. Its failure
                    // makes the whole body fail, and any ids already added stay in the list.
                    if (!(_gain_item_batch).Unpack(ps)) return false;
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

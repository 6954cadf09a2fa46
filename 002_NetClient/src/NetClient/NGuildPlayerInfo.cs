/*
 * Encodes a player id, a 16-bit icon, a zero-terminated name and a count-prefixed list of UGCTBSet
 * bodies, in that order. Unpack reads back exactly what Pack writes.
 */
using System;
using System.Text;
using System.Collections.Generic;
namespace NetClient {
    public class NGuildPlayerInfo
        : IProtoBody {
        public uint _player_id;
        public ushort _icon;
        public string _name;
        public List<UGCTBSet> _box_set = new List<UGCTBSet>();
        internal override int
        Size {
            get {
                int s = 0;
                if (_name != null) s += UTF8Encoding.UTF8.GetByteCount(_name);
                for (int i = 0; i < _box_set.Count; ++i) s += _box_set[i].Size;
                // The fixed part is 4 for _player_id, 2 for _icon, 1 for the name terminator and 2
                // for the list count. Example: the name "Ann" and no boxes give 3 + 9 = 12 bytes.
                s += (4 + 2 + 1 + 2);
                return s;
            }
        }
        internal override void
        Pack(ProtoBodyStream
             ps) {
            ps.WriteUInt32(_player_id);
            ps.WriteUInt16(_icon);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16((ushort)_box_set.Count);
            for (int i = 0; i < _box_set.Count; ++i) _box_set[i].Pack(ps);
        }
        internal override bool
        Unpack(ProtoBodyStream
               ps) {
            try {
                _player_id = ps.ReadUInt32();
                _icon = ps.ReadUInt16();
                _name = ps.ReadUtf8StringZ();
                {
                    ushort count = ps.ReadUInt16();
                    for (int i = 0; i < count; ++i) {
                        UGCTBSet v = new UGCTBSet();
                        // A failing box stops decoding with false; boxes read before it stay in
                        // _box_set.
                        if (!v.Unpack(ps)) return false;
                        _box_set.Add(v);
                    }
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

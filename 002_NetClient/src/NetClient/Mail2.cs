/*
 * Encodes one mail entry: a UTF-8 id, type and icon bytes, two UInt32 times, read and obtained
 * flags, four more UTF-8 strings, then a UInt16 count followed by that many MailItem2 bodies. Pack
 * writes these in declaration order and Unpack reads them back the same way, handing each item to
 * its own Pack or Unpack. Size sums the strings, each item's Size and a fixed 19 bytes, so any new
 * field must be added to all three.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
	public class Mail2 : IProtoBody
    {
		public String _mail_id;
		public byte _type;
		public byte _icon;
		public UInt32 _stime;
		public UInt32 _etime;
		public Boolean _read;
		public Boolean _obtained;
		public String _sname;
		public String _sgname;
		public String _title;
		public String _content;
		public List<MailItem2> _items;

        public Mail2()
        {
            // Built here so an empty mail packs a count of zero and Unpack has a list to append
            // to.
            _items = new List<MailItem2>();
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_mail_id != null) {
                    size += Encoding.UTF8.GetByteCount(_mail_id);
                }
                if (_sname != null) {
                    size += Encoding.UTF8.GetByteCount(_sname);
                }
                if (_sgname != null) {
                    size += Encoding.UTF8.GetByteCount(_sgname);
                }
                if (_title != null) {
                    size += Encoding.UTF8.GetByteCount(_title);
                }
                if (_content != null) {
                    size += Encoding.UTF8.GetByteCount(_content);
                }
                for (int i = 0; i < _items.Count; i++) {
                    size += _items[i].Size;
                }
                // 19 = 5 extra bytes for the five strings + 1 + 1 (type, icon) + 4 + 4 (two times)
                // + 1 + 1 (two flags) + 2 (item count).
                size += 19;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_mail_id);
            ps.WriteByte(_type);
            ps.WriteByte(_icon);
            ps.WriteUInt32(_stime);
            ps.WriteUInt32(_etime);
            ps.WriteBool(_read);
            ps.WriteBool(_obtained);
            ps.WriteUtf8StringZ(_sname);
            ps.WriteUtf8StringZ(_sgname);
            ps.WriteUtf8StringZ(_title);
            ps.WriteUtf8StringZ(_content);
            // Only the low 16 bits of the count go out, so the item list must stay at 65535
            // entries or fewer to round-trip.
            ps.WriteUInt16((UInt16)_items.Count);
            for (int i = 0; i < _items.Count; i++) {
                _items[i].Pack(ps);
            }
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _mail_id = ps.ReadUtf8StringZ();
                _type = ps.ReadByte();
                _icon = ps.ReadByte();
                _stime = ps.ReadUInt32();
                _etime = ps.ReadUInt32();
                _read = ps.ReadBool();
                _obtained = ps.ReadBool();
                _sname = ps.ReadUtf8StringZ();
                _sgname = ps.ReadUtf8StringZ();
                _title = ps.ReadUtf8StringZ();
                _content = ps.ReadUtf8StringZ();
                UInt16 _items_count = ps.ReadUInt16();
                for (int i = 0; i < _items_count; i++) {
                    MailItem2 v = new MailItem2();
                    // An item that fails to decode ends the whole mail with false, and items
                    // decoded before it remain in _items.
                    if (!v.Unpack(ps)) {
                        return false;
                    }
                    _items.Add(v);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

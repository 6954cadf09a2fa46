/*
 * Serializes one mail record as a message body: five strings, two 32-bit numbers and a flag, in a
 * fixed order, then a 16-bit count and that many MailItem entries. Size predicts the byte length
 * from the same fields, Pack writes them, and Unpack reads them back in the identical order. Any
 * change to one of the three must be mirrored in the other two.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace NetClient
{
    public class ClientMail : IProtoBody
    {
        public string _id;
        public string _sender;
        public uint _sender_id;
        public uint _send_time;
        public bool _auto_del;
        public string _title;
        public string _content;
        public string _json_items;
        public List<MailItem> _items = new List<MailItem>();
        
        public ClientMail()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                if (_id != null) size += Encoding.UTF8.GetByteCount(_id);
                if (_sender != null) size += Encoding.UTF8.GetByteCount(_sender);
                if (_title != null) size += Encoding.UTF8.GetByteCount(_title);
                if (_content != null) size += Encoding.UTF8.GetByteCount(_content);
                if (_json_items != null) size += Encoding.UTF8.GetByteCount(_json_items);
                for (int i = 0; i < _items.Count; i++)
                    size += _items[i].Size;
                // Seven fixed bytes: one extra byte for each of the five strings beyond its UTF-8
                // length, plus two for the item count.
                size += 7;
                // Nine more: four each for _sender_id and _send_time and one for _auto_del.
                size += 9;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_id);
            ps.WriteUtf8StringZ(_sender);
            ps.WriteUInt32(_sender_id);
            ps.WriteUInt32(_send_time);
            ps.WriteBool(_auto_del);
            ps.WriteUtf8StringZ(_title);
            ps.WriteUtf8StringZ(_content);
            ps.WriteUtf8StringZ(_json_items);
            // The count is cast to 16 bits, so the list must hold at most 65535 items for the
            // reader to find them all.
            ps.WriteUInt16((ushort)_items.Count);
            for (int i = 0; i < _items.Count; i++)
                _items[i].Pack(ps);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadUtf8StringZ();
                _sender = ps.ReadUtf8StringZ();
                _sender_id = ps.ReadUInt32();
                _send_time = ps.ReadUInt32();
                _auto_del = ps.ReadBool();
                _title = ps.ReadUtf8StringZ();
                _content = ps.ReadUtf8StringZ();
                _json_items = ps.ReadUtf8StringZ();
                int count_of_items = ps.ReadUInt16();
                for (int i = 0; i < count_of_items; i++)
                {
                    MailItem object_item = new MailItem();
                    // A failing item aborts the whole decode with false; the fields and items read
                    // before it stay set.
                    if (!object_item.Unpack(ps))
                        return false;
                    // Items are appended to whatever _items already holds; nothing clears the list
                    // first.
                    _items.Add(object_item);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

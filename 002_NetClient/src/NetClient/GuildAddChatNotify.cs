/*
 * Serializes a chat entry as a 32-bit player id, level and icon bytes, name and content strings,
 * and a 32-bit _ts, handled in that order by Pack and Unpack.
 */
using UnityEngine;

namespace NetClient
{
    //通知公会内聊天记录

    public class GuildAddChatNotify : IProtoBody
    {
        public uint _player_id;
        public byte _level;
        public byte _icon;
        public string _name;
        public string _content;
        public uint _ts;
        public GuildAddChatNotify()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                if (_name != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_name);
                }
                if (_content != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_content);
                }
                // The numeric fields take 4 + 1 + 1 + 4 = 10 bytes, and one extra byte per string
                // makes 12; a 3-byte name and 5-byte content then total 20.
                size += 12;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_player_id);
            ps.WriteByte(_level);
            ps.WriteByte(_icon);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUtf8StringZ(_content);
            ps.WriteUInt32(_ts);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _player_id = ps.ReadUInt32();
                _level = ps.ReadByte();
                _icon = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                _content = ps.ReadUtf8StringZ();
                // _ts follows both variable-length strings, so it is read only after both have
                // been consumed.
                _ts = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

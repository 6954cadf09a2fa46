/*
 * Encodes a log-type byte, a UTF-8 name and a 32-bit _ts in that order, with Size adding the
 * name's UTF-8 length to a fixed part.
 */
using UnityEngine;

namespace NetClient
{
    //通知公会大事件(活动)

    public class GuildAddLogNotify : IProtoBody
    {
        public byte _log_type;
        public string _name;
        public uint _ts;
        public GuildAddLogNotify()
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
                // 1 for the type, 4 for _ts and 1 extra for the string gives 6; a four-byte name
                // makes 6 + 4 = 10.
                size += 6;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_log_type);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt32(_ts);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _log_type = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                // _ts sits after the variable-length name, so a truncated name also prevents it
                // from being read.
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

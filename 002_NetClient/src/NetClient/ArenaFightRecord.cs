/*
 * Arena record body: two names first, then four single-byte fields, the uint _ts, the ushort
 * _rank_up and the bool _win, all read back in the same order.
 */
using System.Text;

namespace NetClient
{
    public class ArenaFightRecord : IProtoBody
    {
        public string _attacker_name;
        public string _defender_name;
        public byte _attacker_icon;
        public byte _defender_icon;
        public byte _attacker_level;
        public byte _defender_level;
        public uint _ts;
        public ushort _rank_up;
        public bool _win;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                if (_attacker_name != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_attacker_name);
                }
                if (_defender_name != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_defender_name);
                }

                // 13 is 1 + 1 for the two strings' extra bytes, 4 for the icon and level bytes, 4
                // for _ts, 2 for _rank_up and 1 for _win. Example: names "a" and "bc" give 1 + 2 +
                // 13 = 16.
                __ret += 13;
                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_attacker_name);
            ps.WriteUtf8StringZ(_defender_name);
            ps.WriteByte(_attacker_icon);
            ps.WriteByte(_defender_icon);
            ps.WriteByte(_attacker_level);
            ps.WriteByte(_defender_level);
            ps.WriteUInt32(_ts);
            ps.WriteUInt16(_rank_up);
            // Size counts _win as one byte.
            ps.WriteBool(_win);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _attacker_name = ps.ReadUtf8StringZ();
                _defender_name = ps.ReadUtf8StringZ();
                _attacker_icon = ps.ReadByte();
                _defender_icon = ps.ReadByte();
                _attacker_level = ps.ReadByte();
                _defender_level = ps.ReadByte();
                _ts = ps.ReadUInt32();
                _rank_up = ps.ReadUInt16();
                _win = ps.ReadBool();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // A short stream leaves earlier fields with their new values and later ones
                // unchanged.
                return false;
            }
            return true;
        }
    }
}

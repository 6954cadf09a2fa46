/*
 * EnterBattleFieldNotify carries a server address, a port, a fight id, a token string and a
 * one-byte player id. EnterFight carries a single ready flag. Strings go through the stream's
 * Utf8StringZ calls and carry no length field, so the field order in Pack and Unpack is what keeps
 * the two sides aligned.
 */
using NetClient;

namespace NetClient
{
    public class EnterBattleFieldNotify : IProtoBody
    {

        public string _fight_server_addr;
        public ushort _fight_server_port;
        public uint _fight_id;
        public string _token;
        public byte _player_id;

        public EnterBattleFieldNotify()
        {

        }


        /// <summary>
        /// Adds the UTF-8 byte count of each non-null string, then 9: 2 for the port, 4 for the
        /// fight id, 1 for the player id, and one more byte per string. A 9-character ASCII address
        /// and a 32-byte token give 9 + 32 + 9 = 50.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                if (_fight_server_addr != null) {
                    size += System.Text.Encoding.UTF8.GetByteCount(_fight_server_addr);
                }
                if (_token != null) {
                    size += System.Text.Encoding.UTF8.GetByteCount(_token);
                }

                size += 9;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_fight_server_addr);
            ps.WriteUInt16(_fight_server_port);
            ps.WriteUInt32(_fight_id);
            ps.WriteUtf8StringZ(_token);
            ps.WriteByte(_player_id);
        }

        /// <summary>
        /// Reads in exactly Pack's order; any EosException yields false, with earlier fields
        /// already assigned.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _fight_server_addr = ps.ReadUtf8StringZ();
                _fight_server_port = ps.ReadUInt16();
                _fight_id = ps.ReadUInt32();
                _token = ps.ReadUtf8StringZ();
                _player_id = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EnterFight : IProtoBody
    {

        public bool _ready;

        public EnterFight()
        {

        }


        internal override int Size
        {
            get
            {
                int size = 0;

                size += 1;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteBool(_ready);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _ready = ps.ReadBool();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}

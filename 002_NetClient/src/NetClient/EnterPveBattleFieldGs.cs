/*
 * Two bodies for entering a PvE fight: an empty failure notice and a success notice whose layout
 * matches EnterBattleFieldNotify field for field. The empty body has zero size, writes nothing and
 * unpacks successfully without touching the stream.
 */
using NetClient;

namespace NetClient
{
    public class EnterPvEBattleFieldFailedNotify : IProtoBody
    {


        public EnterPvEBattleFieldFailedNotify()
        {

        }


        internal override int Size
        {
            get
            {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {

            return true;
        }
    }


    public class EnterPvEBattleFieldNotify : IProtoBody
    {

        public string _fight_server_addr;
        public ushort _fight_server_port;
        public uint _fight_id;
        public string _token;
        public byte _player_id;

        public EnterPvEBattleFieldNotify()
        {

        }


        /// <summary>
        /// UTF-8 bytes of each non-null string plus 9 fixed bytes: 2 for the port, 4 for the fight
        /// id, 1 for the player id and one per string.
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
        /// The strings are read before and after the numeric fields exactly as Pack wrote them; an
        /// EosException at any point returns false.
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
}

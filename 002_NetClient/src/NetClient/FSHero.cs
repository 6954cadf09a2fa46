/*
 * Encodes one hero's identity, level, armor, HP, leader flag, camp and state as a fixed 23-byte
 * protocol body. Size, Pack and Unpack all depend on the same field order and widths. A field
 * added to one of them must be added to the other two at the same position.
 */
namespace NetClient
{
    public class FSHero : IProtoBody
    {
        public ushort _hero_inst_id;
        public ushort _hero_id;
        public byte _level;
        public ushort _super_armor;
        public ushort _super_armor_max;
        public uint _hp;
        public uint _hp_max;
        public bool _is_leader;
        public byte _camp;
        public uint _special_state;


        public FSHero()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 23 is 2+2+1+2+2+4+4+1+1+4, the field widths in write order, with the bool
				// counted as one byte.
				size += 23;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_level);
			ps.WriteUInt16(_super_armor);
			ps.WriteUInt16(_super_armor_max);
			ps.WriteUInt32(_hp);
			ps.WriteUInt32(_hp_max);
			ps.WriteBool(_is_leader);
			ps.WriteByte(_camp);
			ps.WriteUInt32(_special_state);
        }

        /// <summary>
        /// On a truncated stream the EosException is caught and false is returned, and fields read
        /// before it are already overwritten.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _hero_inst_id = ps.ReadUInt16();
            _hero_id = ps.ReadUInt16();
            _level = ps.ReadByte();
            _super_armor = ps.ReadUInt16();
            _super_armor_max = ps.ReadUInt16();
            _hp = ps.ReadUInt32();
            _hp_max = ps.ReadUInt32();
            _is_leader = ps.ReadBool();
            _camp = ps.ReadByte();
            _special_state = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}

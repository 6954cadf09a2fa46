/*
 * Extends the hero record with star, rank, breach level, power and a float cool-down, giving a
 * fixed 35-byte protocol body. The four progression bytes and power are inserted after _level.
 * Unlike FSHero2, this layout therefore shares only its first five bytes with FSHero. Pack and
 * Unpack walk the fields in the same order, and Size must match their total.
 */
namespace NetClient
{
    public class FSHero3 : IProtoBody
    {
        public ushort _hero_inst_id;
        public ushort _hero_id;
        public byte _level;
        public byte _star;
        public byte _rank;
        public byte _breach_level;
        public uint _power;
        public ushort _super_armor;
        public ushort _super_armor_max;
        public uint _hp; // 总allhp
        public uint _hp_max; // 最大hp
        public bool _is_leader;
        public byte _camp;
        public uint _special_state;
        public byte _drag_back_sn;
        public float _cool_down;


        public FSHero3()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 35 = 2+2+1+1+1+1+4+2+2+4+4+1+1+4+1+4, counting the bool as one byte and the
				// float as four.
				size += 35;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_level);
			ps.WriteByte(_star);
			ps.WriteByte(_rank);
			ps.WriteByte(_breach_level);
			ps.WriteUInt32(_power);
			ps.WriteUInt16(_super_armor);
			ps.WriteUInt16(_super_armor_max);
			ps.WriteUInt32(_hp);
			ps.WriteUInt32(_hp_max);
			ps.WriteBool(_is_leader);
			ps.WriteByte(_camp);
			ps.WriteUInt32(_special_state);
			ps.WriteByte(_drag_back_sn);
			ps.WriteFloat(_cool_down);
        }

        /// <summary>
        /// Any EosException ends the read with false, and fields already read stay assigned.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _hero_inst_id = ps.ReadUInt16();
            _hero_id = ps.ReadUInt16();
            _level = ps.ReadByte();
            _star = ps.ReadByte();
            _rank = ps.ReadByte();
            _breach_level = ps.ReadByte();
            _power = ps.ReadUInt32();
            _super_armor = ps.ReadUInt16();
            _super_armor_max = ps.ReadUInt16();
            _hp = ps.ReadUInt32();
            _hp_max = ps.ReadUInt32();
            _is_leader = ps.ReadBool();
            _camp = ps.ReadByte();
            _special_state = ps.ReadUInt32();
            _drag_back_sn = ps.ReadByte();
            _cool_down = ps.ReadFloat();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}

/*
 * Holds the same hero fields as FSHero, in the same order, with one more byte, _drag_back_sn,
 * appended at the end of the encoded body. Because the extra byte comes last, the first 23 bytes
 * match the FSHero layout byte for byte. Size, Pack and Unpack must keep that order together.
 */
namespace NetClient
{
    public class FSHero2 : IProtoBody
    {
        public ushort _hero_inst_id;
        public ushort _hero_id;
        public byte _level;
        public ushort _super_armor;
        public ushort _super_armor_max;
        public uint _hp; // 总allhp
        public uint _hp_max; // 最大hp
        public bool _is_leader;
        public byte _camp;
        public uint _special_state;
        public byte _drag_back_sn;


        public FSHero2()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 24 is FSHero's 23 bytes plus the trailing one-byte _drag_back_sn.
				size += 24;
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
			ps.WriteByte(_drag_back_sn);
        }

        /// <summary>
        /// Returns false when the stream runs out before all eleven fields are read.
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
            _drag_back_sn = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}

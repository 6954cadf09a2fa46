/*
 * Encodes the starting state of a summoned hero as a fixed 28-byte protocol body, including the
 * instance id of its owner and its remaining lifetime. Its fields resemble FSHero, but the owner
 * id and lifetime sit after _hero_id and there is no leader flag. The two layouts are therefore
 * not interchangeable. Pack and Unpack share one field order, and Size must agree with it.
 */
namespace NetClient
{
    public class FSInitSummonHero : IProtoBody
    {
        public ushort _hero_inst_id;
        public ushort _hero_id;
        public ushort _owner_inst_id;
        public uint _life_time_left;
        public byte _level;
        public ushort _super_armor;
        public ushort _super_armor_max;
        public uint _hp; // 总allhp
        public uint _hp_max; // 最大hp
        public byte _camp;
        public uint _special_state;


        public FSInitSummonHero()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 28 = 2+2+2+4+1+2+2+4+4+1+4 over the fields in write order.
				size += 28;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt16(_hero_id);
			ps.WriteUInt16(_owner_inst_id);
			ps.WriteUInt32(_life_time_left);
			ps.WriteByte(_level);
			ps.WriteUInt16(_super_armor);
			ps.WriteUInt16(_super_armor_max);
			ps.WriteUInt32(_hp);
			ps.WriteUInt32(_hp_max);
			ps.WriteByte(_camp);
			ps.WriteUInt32(_special_state);
        }

        /// <summary>
        /// Returns false on a truncated stream, with earlier fields left as read.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _hero_inst_id = ps.ReadUInt16();
            _hero_id = ps.ReadUInt16();
            _owner_inst_id = ps.ReadUInt16();
            _life_time_left = ps.ReadUInt32();
            _level = ps.ReadByte();
            _super_armor = ps.ReadUInt16();
            _super_armor_max = ps.ReadUInt16();
            _hp = ps.ReadUInt32();
            _hp_max = ps.ReadUInt32();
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

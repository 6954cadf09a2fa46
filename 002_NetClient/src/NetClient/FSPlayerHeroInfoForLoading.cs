/*
 * Carries a hero id with level, star, rank, breach level and power as a fixed 10-byte protocol
 * body. The same five progression values appear in FSHero3, but here they follow only the hero id.
 */
namespace NetClient
{
    public class FSPlayerHeroInfoForLoading : IProtoBody
    {
        public ushort _hero_id;
        public byte _level;
        public byte _star;
        public byte _rank;
        public byte _breach_level;
        public uint _power;


        public FSPlayerHeroInfoForLoading()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 10 = 2-byte hero id + four 1-byte values + 4-byte power.
				size += 10;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_level);
			ps.WriteByte(_star);
			ps.WriteByte(_rank);
			ps.WriteByte(_breach_level);
			ps.WriteUInt32(_power);
        }

        /// <summary>
        /// Returns false on a truncated stream, and earlier fields stay assigned.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _hero_id = ps.ReadUInt16();
            _level = ps.ReadByte();
            _star = ps.ReadByte();
            _rank = ps.ReadByte();
            _breach_level = ps.ReadByte();
            _power = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}

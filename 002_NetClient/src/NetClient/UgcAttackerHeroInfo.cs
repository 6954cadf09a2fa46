/*
 * Holds a fixed five-byte record: a ushort _hero_id followed by three single bytes, _level, _star
 * and _rune_level, written and read in that sequence.
 */
namespace NetClient
{
    public class UgcAttackerHeroInfo : IProtoBody
    {
        public ushort _hero_id;
        
        public byte _level;
        
        public byte _star;
        
        public byte _rune_level;
        
        public UgcAttackerHeroInfo()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // 2 + 1 + 1 + 1 = 5. UgcCastleDefenseWinRecord adds this per entry of its hero
                // list.
                return size + 5;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._hero_id);
            ps.WriteByte(this._level);
            ps.WriteByte(this._star);
            ps.WriteByte(this._rune_level);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                // A short stream can leave _hero_id updated while the byte fields keep their older
                // values.
                this._hero_id = ps.ReadUInt16();
                this._level = ps.ReadByte();
                this._star = ps.ReadByte();
                this._rune_level = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                result = false;
                return result;
            }
            result = true;
            return result;
        }
    }
}

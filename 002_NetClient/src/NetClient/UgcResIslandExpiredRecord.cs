namespace NetClient
{
    /// <summary>
    /// Fixed 16-byte body with no variable parts.
    /// </summary>
    public class UgcResIslandExpiredRecord: IProtoBody
    {
        public uint _sn;
        public uint _ts;
        public byte _island_level;
        public byte _res_type;
        public uint _res_val;
        public bool _got;
        public bool _read;
        public UgcResIslandExpiredRecord()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // 16 = sn 4, ts 4, island level 1, res type 1, res value 4, got flag 1, read flag
                // 1.
                sz += 16;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_sn);
            ps.WriteUInt32(_ts);
            ps.WriteByte(_island_level);
            ps.WriteByte(_res_type);
            ps.WriteUInt32(_res_val);
            ps.WriteBool(_got);
            ps.WriteBool(_read);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _sn = ps.ReadUInt32();
                _ts = ps.ReadUInt32();
                _island_level = ps.ReadByte();
                _res_type = ps.ReadByte();
                _res_val = ps.ReadUInt32();
                _got = ps.ReadBool();
                _read = ps.ReadBool();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

/*
 * Describes one island record, including its hero fields, as fixed-width fields with a single
 * UTF-8 string, _name. Pack and Unpack walk the fields in declaration order, and Size totals the
 * same fields, so adding or moving a field means editing all three. UgcUpdateResIslandNotify
 * carries this record as its whole body.
 */
using System.Text;

namespace NetClient
{
    public class UgcResIsland: IProtoBody
    {
        public byte _base_id;
        public byte _prefab_id;
        public byte _res_type;
        public byte _form_id;
        public byte _island_level;
        public byte _owner_type;
        public int _server_id;
        public string _name;
        public byte _icon;
        public ushort _score;
        public bool _with_garrison_hero;
        public ushort _hero_id;
        public byte _hero_level;
        public byte _hero_star;
        public byte _hero_breach_level;
        public byte _hero_rune_level;
        public byte _hero_x;
        public byte _hero_z;
        public uint _fight_seconds_left;
        public uint _seconds_left;
        public UgcResIsland()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // A null name adds no text bytes, which leaves only the one extra string byte
                // counted in the constant below.
                if (_name != null) {
                    sz += UTF8Encoding.UTF8.GetByteCount(_name);
                }
                // 31 = six leading bytes (6) + _server_id (4) + the extra string byte (1) + _icon
                // (1) + _score (2) + the flag (1) + _hero_id (2) + six hero bytes (6) + the two
                // uint fields (8). A name of 5 UTF-8 bytes therefore gives 36.
                sz += 31;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_base_id);
            ps.WriteByte(_prefab_id);
            ps.WriteByte(_res_type);
            ps.WriteByte(_form_id);
            ps.WriteByte(_island_level);
            ps.WriteByte(_owner_type);
            ps.WriteInt32(_server_id);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_icon);
            ps.WriteUInt16(_score);
            ps.WriteBool(_with_garrison_hero);
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(_hero_level);
            ps.WriteByte(_hero_star);
            ps.WriteByte(_hero_breach_level);
            ps.WriteByte(_hero_rune_level);
            ps.WriteByte(_hero_x);
            ps.WriteByte(_hero_z);
            ps.WriteUInt32(_fight_seconds_left);
            ps.WriteUInt32(_seconds_left);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _base_id = ps.ReadByte();
                _prefab_id = ps.ReadByte();
                _res_type = ps.ReadByte();
                _form_id = ps.ReadByte();
                _island_level = ps.ReadByte();
                _owner_type = ps.ReadByte();
                _server_id = ps.ReadInt32();
                _name = ps.ReadUtf8StringZ();
                _icon = ps.ReadByte();
                _score = ps.ReadUInt16();
                // The hero fields follow whether or not _with_garrison_hero is set, so they always
                // occupy their bytes.
                _with_garrison_hero = ps.ReadBool();
                _hero_id = ps.ReadUInt16();
                _hero_level = ps.ReadByte();
                _hero_star = ps.ReadByte();
                _hero_breach_level = ps.ReadByte();
                _hero_rune_level = ps.ReadByte();
                _hero_x = ps.ReadByte();
                _hero_z = ps.ReadByte();
                _fight_seconds_left = ps.ReadUInt32();
                _seconds_left = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                // When EosException ends decoding, fields read before it keep their new values.
                return false;
            }
            return true;
        }
    }
}

/*
 * Encodes a ten-field record mixing bytes, a signed _server_id, a _name string, a ushort _score
 * and two uints. The string sits in the middle, after _server_id, so every later field's position
 * depends on its encoded length. Pack and Unpack walk the fields in the same fixed order, and
 * Unpack returns false when the stream raises EosException.
 */
using System.Text;

namespace NetClient
{
    public class UgcBaseIsland : IProtoBody
    {
        public byte _base_id;
        
        public byte _prefab_id;

        public int _server_id;

        public string _name;

        public byte _level;

        public byte _icon;

        public byte _castle_level;

        public ushort _score;
        
        public uint _cloud_iron;

        public uint _seconds_left;

        public UgcBaseIsland()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                if (this._name != null)
                {
                    size += Encoding.UTF8.GetByteCount(this._name);
                }
                // 20 = 1+1+4 before the name, 1 extra byte for the name, 1+1+1+2 after it, and 4+4
                // for the two uints. A 6-byte UTF-8 name gives 26.
                return size + 20;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(this._base_id);
            ps.WriteByte(this._prefab_id);
            // _server_id is signed and written with WriteInt32, while _cloud_iron and
            // _seconds_left use the unsigned writer.
            ps.WriteInt32(this._server_id);
            ps.WriteUtf8StringZ(this._name);
            ps.WriteByte(this._level);
            ps.WriteByte(this._icon);
            ps.WriteByte(this._castle_level);
            ps.WriteUInt16(this._score);
            ps.WriteUInt32(this._cloud_iron);
            ps.WriteUInt32(this._seconds_left);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._base_id = ps.ReadByte();
                this._prefab_id = ps.ReadByte();
                this._server_id = ps.ReadInt32();
                this._name = ps.ReadUtf8StringZ();
                this._level = ps.ReadByte();
                this._icon = ps.ReadByte();
                this._castle_level = ps.ReadByte();
                this._score = ps.ReadUInt16();
                this._cloud_iron = ps.ReadUInt32();
                this._seconds_left = ps.ReadUInt32();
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

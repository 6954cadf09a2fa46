/*
 * Carries one ranking entry: a rank, a zero-terminated UTF-8 name and two 32-bit hurt fields. Pack
 * writes them in that order and Unpack reads them in the same order. Size counts the name's UTF-8
 * bytes on top of a fixed 13.
 */
using System.Text;


namespace NetClient
{
    public class WorldBossRankInfo : IProtoBody
    {
        public uint _rank;
        public string _name;
        public uint _hurt_high32;
        public uint _hurt_low32;

        public WorldBossRankInfo()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                if (_name != null)
                {
                    size += Encoding.UTF8.GetByteCount(_name);
                }
                // The fixed 13 is 4 + 1 terminator byte + 4 + 4. For example, the name "abc" has 3
                // UTF-8 bytes and gives 3 + 13 = 16. A null _name adds no name bytes.
                size += 13; // (_rank,_name,_hurt_high32,_hurt_low32)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_rank);
            // The name has a variable length, so both hurt fields sit at an offset that depends on
            // it.
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt32(_hurt_high32);
            ps.WriteUInt32(_hurt_low32);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _rank = ps.ReadUInt32();
                _name = ps.ReadUtf8StringZ();
                _hurt_high32 = ps.ReadUInt32();
                _hurt_low32 = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                // If the stream ends partway, the fields read before that point keep their new
                // values.
                return false;
            }
            return true;
        }
    }
}

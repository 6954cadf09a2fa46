/*
 * Request body with a fixed wire order: two single bytes, _class and _sex, then the string _name,
 * then a 16-bit _hero_id. Pack and Unpack walk the fields identically.
 */
using System.Text;

namespace NetClient
{
    public class CreatePlayerRole : IProtoBody
    {
        public byte _class;
        public byte _sex;
        public string _name;
        public ushort _hero_id;
        
        public CreatePlayerRole()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                // Size is the UTF-8 length of the name plus five fixed bytes: one extra for the
                // name, one each for the two byte fields and two for the hero id. For example,
                // "Kai" gives 3 + 5 = 8.
                if (_name != null) size += Encoding.UTF8.GetByteCount(_name);
                size += 1;
                size += 1;
                size += 1;
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_class);
            ps.WriteByte(_sex);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16(_hero_id);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _class = ps.ReadByte();
                _sex = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                _hero_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

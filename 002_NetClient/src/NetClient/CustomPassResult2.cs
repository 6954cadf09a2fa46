/*
 * Request body of a boolean _win, a one-byte _star and the string _record, in that wire order.
 * Size, Pack and Unpack all follow the same three fields.
 */
using System.Text;

namespace NetClient
{
    public class CustomPassResult2 : IProtoBody
    {
        public bool _win;
        public byte _star;
        public string _record;
        
        public CustomPassResult2()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                // The UTF-8 length of _record plus three: one byte each for _win and _star and one
                // extra for _record. A null record counts only the extra byte.
                if (_record != null) size += Encoding.UTF8.GetByteCount(_record);
                size += 1;
                size += 1;
                size += 1;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteBool(_win);
            ps.WriteByte(_star);
            ps.WriteUtf8StringZ(_record);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _win = ps.ReadBool();
                _star = ps.ReadByte();
                _record = ps.ReadUtf8StringZ();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

/*
 * Request body holding a single string, _jdata, written and read as the only field.
 */
using System.Text;

namespace NetClient
{
    public class ActivityQuery : IProtoBody
    {
        public string _jdata;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                if (_jdata != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_jdata);
                }

                // One byte is added on top of the UTF-8 byte count; for example "abc" gives 4 and
                // null gives 1.
                __ret += 1;
                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_jdata);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _jdata = ps.ReadUtf8StringZ();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // _jdata keeps its old value when the read fails.
                return false;
            }
            return true;
        }
    }
}

/*
 * Carries a single UTF-8 string, _defender_form, which Pack writes with WriteUtf8StringZ and
 * Unpack reads back.
 */
using System.Text;

namespace NetClient
{
    public class UgcSetDefenderForm: IProtoBody
    {
        public string _defender_form;
        public UgcSetDefenderForm()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                if (_defender_form != null) {
                    sz += UTF8Encoding.UTF8.GetByteCount(_defender_form);
                }
                // Size is the UTF-8 byte count plus one extra byte, so a null string gives 1 and
                // "ab" gives 3.
                sz += 1;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_defender_form);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _defender_form = ps.ReadUtf8StringZ();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

/*
 * Wraps one UgcAttackForm as the whole message body, and Size, Pack and Unpack all delegate to
 * that field.
 */
namespace NetClient
{
    public class UgcSetAttackerForm2: IProtoBody
    {
        public UgcAttackForm _form = new UgcAttackForm();
        public UgcSetAttackerForm2()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                sz += _form.Size;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            _form.Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                // A false from the nested Unpack is passed straight up, the same result as an
                // EosException.
                if (!_form.Unpack(ps)) {
                    return false;
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}

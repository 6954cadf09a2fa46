/*
 * Carries a 16-bit building id and a UTF-8 hero id string. Pack and Unpack handle them in that
 * order, and Size adds the string's UTF-8 byte count to a fixed part.
 */
using UnityEngine;

namespace NetClient
{
    //广播驻守信息

    public class Garrison : IProtoBody
    {
        public ushort _bldg_id;
        public string _hero_ids;
        public Garrison()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                if (_hero_ids != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_hero_ids);
                }
                // Three fixed bytes: two for the building id and one extra byte alongside the
                // string; a null string counts as zero UTF-8 bytes, giving 3.
                size += 3;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_bldg_id);
            ps.WriteUtf8StringZ(_hero_ids);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _bldg_id = ps.ReadUInt16();
                _hero_ids = ps.ReadUtf8StringZ();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

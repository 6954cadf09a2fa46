/*
 * Login request body: _sg_id as a uint, then three strings. Pack and Unpack use the same field
 * order, so any field change must be made in Size, Pack and Unpack together.
 */
using System.Text;

namespace NetClient
{
    public class AccLogin : IProtoBody
    {
        public uint _sg_id;
        public string _acc_name;
        public string _password;
        public string _extra;

        internal override int Size
        {
            get
            {
                int __ret = 0;

                if (_acc_name != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_acc_name);
                }
                if (_password != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_password);
                }
                if (_extra != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_extra);
                }

                // 7 is the 4 bytes of _sg_id plus one byte per string on top of its UTF-8 bytes; a
                // null string adds only that byte. Example: "ab", "cd" and null give 2 + 2 + 7 =
                // 11.
                __ret += 7;
                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_sg_id);
            ps.WriteUtf8StringZ(_acc_name);
            ps.WriteUtf8StringZ(_password);
            ps.WriteUtf8StringZ(_extra);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _sg_id = ps.ReadUInt32();
                _acc_name = ps.ReadUtf8StringZ();
                _password = ps.ReadUtf8StringZ();
                _extra = ps.ReadUtf8StringZ();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // Fields read before the stream ran out keep their new values.
                return false;
            }
            return true;
        }
    }
}

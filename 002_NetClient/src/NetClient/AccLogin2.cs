/*
 * Extended login request body: _sg_id as a uint followed by five strings, the last two being
 * _apk_channel and _apk_sign. Pack and Unpack walk the fields in the same order, and Size must
 * match what Pack writes.
 */
using System.Text;

namespace NetClient
{
    public class AccLogin2 : IProtoBody
    {
        public uint _sg_id;
        public string _acc_name;
        public string _password;
        public string _extra;
        public string _apk_channel;
        public string _apk_sign;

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
                if (_apk_channel != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_apk_channel);
                }
                if (_apk_sign != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_apk_sign);
                }

                // 9 is 4 bytes for _sg_id plus one byte for each of the five strings beyond its
                // UTF-8 bytes. Example: five empty strings give 9, and setting _acc_name to "user"
                // gives 13.
                __ret += 9;
                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_sg_id);
            ps.WriteUtf8StringZ(_acc_name);
            ps.WriteUtf8StringZ(_password);
            ps.WriteUtf8StringZ(_extra);
            ps.WriteUtf8StringZ(_apk_channel);
            ps.WriteUtf8StringZ(_apk_sign);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _sg_id = ps.ReadUInt32();
                _acc_name = ps.ReadUtf8StringZ();
                _password = ps.ReadUtf8StringZ();
                _extra = ps.ReadUtf8StringZ();
                _apk_channel = ps.ReadUtf8StringZ();
                _apk_sign = ps.ReadUtf8StringZ();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                // A short stream ends reading here; fields assigned before the failure keep their
                // new values and the rest keep their old ones.
                return false;
            }
            return true;
        }
    }
}

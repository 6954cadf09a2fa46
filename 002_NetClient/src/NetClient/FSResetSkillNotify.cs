/*
 * Fixed 6-byte body: a 16-bit hero instance id followed by a 32-bit skill id.
 */
using System;

namespace NetClient
{
    public class FSResetSkillNotify : IProtoBody
    {
        public UInt16 _hero_inst_id;
        public UInt32 _skill_id;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // 2 bytes for the UInt16 plus 4 for the UInt32.
                bodySize += 6;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_inst_id);
            ps.WriteUInt32(_skill_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _hero_inst_id = ps.ReadUInt16();
                // An EosException from either read becomes a false return instead of escaping
                // Unpack.
                _skill_id = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}

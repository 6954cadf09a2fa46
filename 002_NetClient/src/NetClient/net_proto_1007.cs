/*
 * Carries a hero id, a skill index byte and a UInt16 _expect_level in a five-byte request, and a
 * reply whose only field is the UTF-8 string _skills_level. Pack and Unpack on each type walk the
 * fields in the same order.
 */
using System;
using System.Text;

namespace NetClient
{
	public class HeroSkillLevelUpOnekey : IProtoBody
    {
		public UInt16 _hero_id;
		public byte _skill_idx;
		public UInt16 _expect_level;

        public HeroSkillLevelUpOnekey()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // 5 = 2 (hero id) + 1 (skill index) + 2 (_expect_level).
                size += 5;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(_skill_idx);
            // Written last and read last, after the one-byte index, so the fields start at byte
            // offsets 0, 2 and 3.
            ps.WriteUInt16(_expect_level);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _hero_id = ps.ReadUInt16();
                _skill_idx = ps.ReadByte();
                _expect_level = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

    public class HeroSkillLevelUpOnekeyOk : IProtoBody
    {
        public String _skills_level;

        public HeroSkillLevelUpOnekeyOk()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_skills_level != null) {
                    size += Encoding.UTF8.GetByteCount(_skills_level);
                }
                // A null string still yields a one-byte body, and "1,2,3" sizes to 6.
                size += 1;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_skills_level);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _skills_level = ps.ReadUtf8StringZ();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

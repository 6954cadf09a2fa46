/*
 * Pairs a request holding a UInt16 hero id and a one-byte skill_idx with a reply holding one UTF-8
 * string, _skills_level. The request packs to three bytes, and the reply sizes to its encoded
 * string bytes plus one.
 */
using System;
using System.Text;

namespace NetClient
{
	public class HeroSkillLevelUp : IProtoBody
    {
		public UInt16 _hero_id;
		public byte skill_idx;

        public HeroSkillLevelUp()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // 2 for _hero_id plus 1 for skill_idx.
                size += 3;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(skill_idx);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _hero_id = ps.ReadUInt16();
                skill_idx = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

    public class HeroSkillLevelUpOk : IProtoBody
    {
        public String _skills_level;

        public HeroSkillLevelUpOk()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_skills_level != null) {
                    size += Encoding.UTF8.GetByteCount(_skills_level);
                }
                // Counted even when _skills_level is null, so the reply is never smaller than 1
                // byte.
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
                // Unpack returns false only on EosException; the string's contents are not checked
                // here.
                _skills_level = ps.ReadUtf8StringZ();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

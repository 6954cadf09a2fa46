/*
 * Describes one invitation entry: an id, a UTF-8 name, an icon byte, a diamond count, and old and
 * new values of level and hero count. Pack writes these fields in declaration order and Unpack
 * reads them back in that same order, so the two must be changed together along with Size.
 */
using System;
using System.Text;

namespace NetClient
{
	public class InvitationInfo : IProtoBody
    {
		public UInt32 _sg_id;
		public String _name;
		public byte _icon;
		public UInt32 _diamond;
        public UInt16 _old_level;
		public UInt16 _new_level;
        public UInt16 _old_hero_num;
		public UInt16 _new_hero_num;

        public InvitationInfo()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_name != null) {
                    // A null name adds nothing here; the one extra byte every string takes is
                    // already part of the 18 below.
                    size += Encoding.UTF8.GetByteCount(_name);
                }
                // 18 = 4 (id) + 1 (the string's extra byte) + 1 (icon) + 4 (diamond) + 4 × 2 for
                // the four UInt16 counters, so a four-character ASCII name gives 22.
                size += 18;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_sg_id);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_icon);
            ps.WriteUInt32(_diamond);
            ps.WriteUInt16(_old_level);
            ps.WriteUInt16(_new_level);
            ps.WriteUInt16(_old_hero_num);
            ps.WriteUInt16(_new_hero_num);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _sg_id = ps.ReadUInt32();
                _name = ps.ReadUtf8StringZ();
                _icon = ps.ReadByte();
                 _diamond = ps.ReadUInt32();
                _old_level = ps.ReadUInt16();
                _new_level = ps.ReadUInt16();
                _old_hero_num = ps.ReadUInt16();
                _new_hero_num = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

/*
 * Requests a hero upgrade with a hero id, an item id and a quantity, all UInt16. The reply carries
 * a level byte, a UInt32 _exp and a UInt16 _cost_quantity. Both bodies are fixed-size, six and
 * seven bytes, and each Unpack mirrors its Pack field by field.
 */
using System;

namespace NetClient
{
	public class HeroUpgrade : IProtoBody
    {
		public UInt16 _hero_id;
		public UInt16 _item_id;
        public UInt16 _quantity;
        

        public HeroUpgrade()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // Three UInt16 fields at two bytes each.
                size += 6;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
            ps.WriteUInt16(_item_id);
            ps.WriteUInt16(_quantity);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _hero_id = ps.ReadUInt16();
                _item_id = ps.ReadUInt16();
                _quantity = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

	public class HeroUpgradeOk : IProtoBody
    {
		public byte _level;
		public UInt32 _exp;
		public UInt16 _cost_quantity;

        public HeroUpgradeOk()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // 7 = 1 (level) + 4 (_exp) + 2 (_cost_quantity), and because the widths differ,
                // the field order must match Pack exactly.
                size += 7;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_level);
            ps.WriteUInt32(_exp);
            ps.WriteUInt16(_cost_quantity);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _level = ps.ReadByte();
                _exp = ps.ReadUInt32();
                _cost_quantity = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                // Fields read before the stream ended keep their new values.
                return false;
            }
            return true;
        }
    };

}

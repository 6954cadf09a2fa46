/*
 * Holds a slot byte, a level byte and a UInt16 hero id, packed in that order into four bytes.
 */
using System;

namespace NetClient
{
	//英雄增加槽
	public class MagicArray : IProtoBody
    {
		public byte _slot;
		public byte _level;
		public UInt16 _hero_id;

        public MagicArray()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // 1 + 1 for the two single bytes and 2 for the hero id.
                size += 4;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_slot);
            ps.WriteByte(_level);
            ps.WriteUInt16(_hero_id);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _slot = ps.ReadByte();
                _level = ps.ReadByte();
                // The hero id is read last, so Pack must keep writing it after the two single
                // bytes for the offsets to line up.
                _hero_id = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

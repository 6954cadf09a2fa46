/*
 * Request and reply bodies for glyph operations on an item instance. Each Size returns a constant
 * equal to the sum of its field widths (4 for a uint, 2 for a ushort, 1 for a byte), and each Pack
 * writes fields in the order its Unpack reads them. Several classes share a layout.
 * EquipGlyphsDelete, EquipGlyphsTemporary and EquipGlyphsUp hold an instance id, a slot byte and a
 * 16-bit glyph id. EquipGlyphsInlay and EquipGlyphsReplace hold an instance id and two slot bytes.
 * EquipGlyphsQuickRandom, EquipGlyphsSlotUnlock and EquipGlyphsTakeout hold an instance id and one
 * byte.
 */
using NetClient;

namespace NetClient
{
    public class EquipGlyphsDelete : IProtoBody
    {

        public uint _inst_id;
        public byte _slot;
        public ushort _glyphs_id;

        public EquipGlyphsDelete()
        {

        }


        /// <summary>
        /// 4 for _inst_id + 1 for _slot + 2 for _glyphs_id = 7.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 7;

                return size;
            }
        }

        /// <summary>
        /// The slot is written between the instance id and the glyph id, and Unpack reads the same
        /// sequence.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteByte(_slot);
            ps.WriteUInt16(_glyphs_id);
        }

        /// <summary>
        /// Returns false if any of the three reads raises EosException, possibly after earlier
        /// fields were set.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                _slot = ps.ReadByte();
                _glyphs_id = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsInlay : IProtoBody
    {

        public uint _inst_id;
        public byte _on_slot;
        public byte _off_slot;

        public EquipGlyphsInlay()
        {

        }


        /// <summary>
        /// 4 for _inst_id plus one byte each for _on_slot and _off_slot: 6.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 6;

                return size;
            }
        }

        /// <summary>
        /// _on_slot precedes _off_slot. Both are single bytes, so reversing the order on one side
        /// would swap them silently.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteByte(_on_slot);
            ps.WriteByte(_off_slot);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                _on_slot = ps.ReadByte();
                _off_slot = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsQuickRandom : IProtoBody
    {

        public uint _inst_id;
        public byte _times;

        public EquipGlyphsQuickRandom()
        {

        }


        /// <summary>
        /// 4 + 1 for the instance id and the _times byte, so _times can carry at most 255.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 5;

                return size;
            }
        }

        /// <summary>
        /// Instance id first, then _times; Unpack follows the same order.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteByte(_times);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                _times = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsRandom : IProtoBody
    {

        public uint _inst_id;

        public EquipGlyphsRandom()
        {

        }


        /// <summary>
        /// Only the 4-byte instance id.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 4;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsRandomOk : IProtoBody
    {

        public ushort _slot_glyphs_id;
        public ushort _shard_quantity;
        public byte _free_tms;
        public byte _stone_tms;
        public byte _dia_tms;

        public EquipGlyphsRandomOk()
        {

        }


        /// <summary>
        /// 2 + 2 for the two ushort fields and 1 each for _free_tms, _stone_tms and _dia_tms: 7.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 7;

                return size;
            }
        }

        /// <summary>
        /// The two 16-bit fields are written first, then the three single bytes.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_slot_glyphs_id);
            ps.WriteUInt16(_shard_quantity);
            ps.WriteByte(_free_tms);
            ps.WriteByte(_stone_tms);
            ps.WriteByte(_dia_tms);
        }

        /// <summary>
        /// The three byte fields are read in the order _free_tms, _stone_tms, _dia_tms, matching
        /// Pack; an EosException returns false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _slot_glyphs_id = ps.ReadUInt16();
                _shard_quantity = ps.ReadUInt16();
                _free_tms = ps.ReadByte();
                _stone_tms = ps.ReadByte();
                _dia_tms = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsReplace : IProtoBody
    {

        public uint _inst_id;
        public byte _on_slot;
        public byte _off_slot;

        public EquipGlyphsReplace()
        {

        }


        /// <summary>
        /// Same 6-byte layout as EquipGlyphsInlay: instance id, then _on_slot, then _off_slot.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 6;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteByte(_on_slot);
            ps.WriteByte(_off_slot);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                _on_slot = ps.ReadByte();
                _off_slot = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsShardAdd : IProtoBody
    {

        public uint _quantity;

        public EquipGlyphsShardAdd()
        {

        }


        /// <summary>
        /// A single 4-byte quantity, so any value up to uint.MaxValue fits.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 4;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_quantity);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _quantity = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsSlotUnlock : IProtoBody
    {

        public uint _inst_id;
        public byte _slot;

        public EquipGlyphsSlotUnlock()
        {

        }


        /// <summary>
        /// Instance id plus the slot byte: 5.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 5;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteByte(_slot);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                _slot = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsTakeout : IProtoBody
    {

        public uint _inst_id;
        public byte _slot;

        public EquipGlyphsTakeout()
        {

        }


        /// <summary>
        /// Same 5-byte layout as EquipGlyphsSlotUnlock.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 5;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteByte(_slot);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                _slot = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsTemporary : IProtoBody
    {

        public uint _inst_id;
        public byte _slot;
        public ushort _glyphs_id;

        public EquipGlyphsTemporary()
        {

        }


        /// <summary>
        /// Same 7-byte layout as EquipGlyphsDelete and EquipGlyphsUp.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 7;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteByte(_slot);
            ps.WriteUInt16(_glyphs_id);
        }

        /// <summary>
        /// Returns false on EosException from any of the three reads.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                _slot = ps.ReadByte();
                _glyphs_id = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsUp : IProtoBody
    {

        public uint _inst_id;
        public byte _slot;
        public ushort _glyphs_id;

        public EquipGlyphsUp()
        {

        }


        /// <summary>
        /// Instance id, slot and glyph id again: 4 + 1 + 2 = 7.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 7;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteByte(_slot);
            ps.WriteUInt16(_glyphs_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                _slot = ps.ReadByte();
                _glyphs_id = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipGlyphsUpOk : IProtoBody
    {

        public byte _level;
        public uint _cost_quantity;

        public EquipGlyphsUpOk()
        {

        }


        /// <summary>
        /// 1 for _level plus 4 for _cost_quantity.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 5;

                return size;
            }
        }

        /// <summary>
        /// Writes _level before _cost_quantity, and Unpack reads them back in that order.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_level);
            ps.WriteUInt32(_cost_quantity);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _level = ps.ReadByte();
                _cost_quantity = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}

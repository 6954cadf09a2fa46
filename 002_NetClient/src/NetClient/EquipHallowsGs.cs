/*
 * Request and reply bodies for operations on an item instance. EquipHallowsBreak and
 * EquipHallowsUp carry the instance id plus one or two counted lists of 32-bit ids, each list
 * written as a 16-bit count followed by its values. EquipHallowsBreakOk is empty,
 * EquipHallowsRebirth is a bare id, and EquipHallowsRebirthOk places a nested GainItemBatch after
 * three fixed fields. In each class Size, Pack and Unpack must agree on field order and width.
 */
using System;
using System.Collections.Generic;
using NetClient;

namespace NetClient
{
    public class EquipHallowsBreak : IProtoBody
    {

        public uint _inst_id;
        public List<uint> _cost_inst_ids = new List<uint>();

        public EquipHallowsBreak()
        {

        }


        /// <summary>
        /// 4 for _inst_id, 2 for the count and 4 per cost id; three ids give 3 × 4 + 6 = 18.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += _cost_inst_ids.Count * 4;

                size += 6;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteUInt16((ushort)_cost_inst_ids.Count);
            for (int i = 0; i < _cost_inst_ids.Count; i++) {
                ps.WriteUInt32(_cost_inst_ids[i]);
            }
        }

        /// <summary>
        /// Cost ids are appended to the existing list, and any EosException yields false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                ushort _cost_inst_ids_count = ps.ReadUInt16();
                for (int i = 0; i < _cost_inst_ids_count; i++) {
                    _cost_inst_ids.Add(ps.ReadUInt32());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipHallowsBreakOk : IProtoBody
    {


        public EquipHallowsBreakOk()
        {

        }


        /// <summary>
        /// The empty body measures zero, writes nothing in Pack and succeeds in Unpack without
        /// reading.
        /// </summary>
        internal override int Size
        {
            get
            {
                return 0;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {

            return true;
        }
    }


    public class EquipHallowsRebirth : IProtoBody
    {

        public uint _inst_id;

        public EquipHallowsRebirth()
        {

        }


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


    public class EquipHallowsRebirthOk : IProtoBody
    {

        public byte _level;
        public uint _exp;
        public byte _breakLv;
        public GainItemBatch _gain = new GainItemBatch();

        public EquipHallowsRebirthOk()
        {

        }


        /// <summary>
        /// _gain's own size plus 6 fixed bytes: 1 for _level, 4 for _exp and 1 for _breakLv.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += _gain.Size;

                size += 6;

                return size;
            }
        }

        /// <summary>
        /// _gain goes last, after the three fixed fields, so its variable length does not shift
        /// their positions.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_level);
            ps.WriteUInt32(_exp);
            ps.WriteByte(_breakLv);
            _gain.Pack(ps);
        }

        /// <summary>
        /// The fixed fields are read first; a false from _gain.Unpack returns false with them
        /// already set.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _level = ps.ReadByte();
                _exp = ps.ReadUInt32();
                _breakLv = ps.ReadByte();
                if (false == _gain.Unpack(ps)) return false;
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipHallowsUp : IProtoBody
    {

        public uint _inst_id;
        public List<uint> _cost_stone_ids = new List<uint>();
        public List<uint> _cost_inst_ids = new List<uint>();

        public EquipHallowsUp()
        {

        }


        /// <summary>
        /// 8 fixed bytes for the id and the two counts, plus 4 per entry in each list. Two stone
        /// ids and one instance id give 8 + 8 + 4 = 20.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += _cost_stone_ids.Count * 4;
                size += _cost_inst_ids.Count * 4;

                size += 8;

                return size;
            }
        }

        /// <summary>
        /// Stone ids come before instance ids, and each list is preceded by its own 16-bit count.
        /// Both counts are cast from int, so each list must stay at 65535 entries or fewer.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteUInt16((ushort)_cost_stone_ids.Count);
            for (int i = 0; i < _cost_stone_ids.Count; i++) {
                ps.WriteUInt32(_cost_stone_ids[i]);
            }
            ps.WriteUInt16((ushort)_cost_inst_ids.Count);
            for (int i = 0; i < _cost_inst_ids.Count; i++) {
                ps.WriteUInt32(_cost_inst_ids[i]);
            }
        }

        /// <summary>
        /// The two loops read their lists in Pack's order. The second count is read only after the
        /// whole first list, so a wrong first count misplaces every byte after it.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                ushort _cost_stone_ids_count = ps.ReadUInt16();
                for (int i = 0; i < _cost_stone_ids_count; i++) {
                    _cost_stone_ids.Add(ps.ReadUInt32());
                }
                ushort _cost_inst_ids_count = ps.ReadUInt16();
                for (int i = 0; i < _cost_inst_ids_count; i++) {
                    _cost_inst_ids.Add(ps.ReadUInt32());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}

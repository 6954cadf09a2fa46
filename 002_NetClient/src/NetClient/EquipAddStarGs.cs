/*
 * Request and reply for adding a star to an item. The request carries an instance id and a 16-bit
 * counted list of 16-bit stone values. The reply carries a success flag and two byte values, and
 * each size follows directly from the field widths.
 */
using System;
using System.Collections.Generic;
using NetClient;

namespace NetClient
{
    public class EquipAddStar : IProtoBody
    {

        public uint _inst_id;
        public List<ushort> _star_stone = new List<ushort>();

        public EquipAddStar()
        {

        }


        /// <summary>
        /// 4 for _inst_id, 2 for the count and 2 per stone; two stones give 2 × 2 + 6 = 10.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += _star_stone.Count * 2;

                size += 6;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_inst_id);
            ps.WriteUInt16((ushort)_star_stone.Count);
            for (int i = 0; i < _star_stone.Count; i++) {
                ps.WriteUInt16(_star_stone[i]);
            }
        }

        /// <summary>
        /// Stone values are appended to _star_stone, so the list should start empty. The 16-bit
        /// count read first caps the loop at 65535 iterations.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _inst_id = ps.ReadUInt32();
                ushort _star_stone_count = ps.ReadUInt16();
                for (int i = 0; i < _star_stone_count; i++) {
                    _star_stone.Add(ps.ReadUInt16());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipAddStarOk : IProtoBody
    {

        public bool _success;
        public byte _star;
        public byte _star_phase;

        public EquipAddStarOk()
        {

        }


        /// <summary>
        /// One byte each for the flag, _star and _star_phase.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += 3;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteBool(_success);
            ps.WriteByte(_star);
            ps.WriteByte(_star_phase);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _success = ps.ReadBool();
                _star = ps.ReadByte();
                _star_phase = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}

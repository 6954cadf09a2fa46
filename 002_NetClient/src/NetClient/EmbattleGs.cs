/*
 * Message bodies for querying and saving an ordered queue of EmbattleInfo entries. EmbattleInfo is
 * a fixed 5-byte record. EmbattleQueueQueryOk and EmbattleQueueSave each carry a 16-bit count
 * followed by that many records, handing each entry to EmbattleInfo.Pack and Unpack.
 * EmbattleQueueQuery holds a flag and a 32-bit player id. In each class Pack and Unpack must keep
 * the same field order, and Size must match what Pack writes.
 */
using System;
using System.Collections.Generic;
using NetClient;

namespace NetClient
{
    public class EmbattleInfo : IProtoBody
    {

        public byte _idx;
        public ushort _uints_id;
        public ushort _hero_id;

        public EmbattleInfo()
        {

        }


        /// <summary>
        /// 1 byte for _idx plus two 16-bit ids: 1 + 2 + 2 = 5.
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
            ps.WriteByte(_idx);
            ps.WriteUInt16(_uints_id);
            ps.WriteUInt16(_hero_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _idx = ps.ReadByte();
                _uints_id = ps.ReadUInt16();
                _hero_id = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EmbattleQueueQuery : IProtoBody
    {

        public bool _self;
        public uint _player_id;

        public EmbattleQueueQuery()
        {

        }


        /// <summary>
        /// Size counts the bool as one byte, plus 4 for the player id.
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
            ps.WriteBool(_self);
            ps.WriteUInt32(_player_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _self = ps.ReadBool();
                _player_id = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EmbattleQueueQueryOk : IProtoBody
    {

        public List<EmbattleInfo> _queue = new List<EmbattleInfo>();

        public EmbattleQueueQueryOk()
        {

        }


        /// <summary>
        /// Sums each entry's own Size plus 2 for the count; three entries give 3 × 5 + 2 = 17.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                foreach (var item in _queue) {
                    size += item.Size;
                }

                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The count is narrowed to 16 bits, so the queue must hold no more than 65535 entries
            // for the reader to see all of them.
            ps.WriteUInt16((ushort)_queue.Count);
            for (int i = 0; i < _queue.Count; i++) {
                _queue[i].Pack(ps);
            }
        }

        /// <summary>
        /// Creates a new EmbattleInfo for each declared entry and returns false on the first one
        /// that fails; entries decoded before the failure stay in _queue. Entries are appended, so
        /// the list should be empty beforehand.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                ushort _queue_count = ps.ReadUInt16();
                for (int i = 0; i < _queue_count; i++) {
                    var value = new EmbattleInfo();
                    if (false == value.Unpack(ps)) return false;
                    _queue.Add(value);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    /// <summary>
    /// Same layout as EmbattleQueueQueryOk: a count, then packed EmbattleInfo records, with the
    /// same Size rule.
    /// </summary>
    public class EmbattleQueueSave : IProtoBody
    {

        public List<EmbattleInfo> _queue = new List<EmbattleInfo>();

        public EmbattleQueueSave()
        {

        }


        internal override int Size
        {
            get
            {
                int size = 0;

                foreach (var item in _queue) {
                    size += item.Size;
                }

                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_queue.Count);
            for (int i = 0; i < _queue.Count; i++) {
                _queue[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                ushort _queue_count = ps.ReadUInt16();
                for (int i = 0; i < _queue_count; i++) {
                    var value = new EmbattleInfo();
                    if (false == value.Unpack(ps)) return false;
                    _queue.Add(value);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}

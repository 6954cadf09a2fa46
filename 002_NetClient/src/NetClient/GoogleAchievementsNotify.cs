/*
 * Defines three bodies built around lists of byte ids: a notification carrying ids, an empty
 * query, and a query reply carrying ids. Both list-bearing bodies write a UInt16 count followed by
 * one byte per id. Their Size is the id count plus two, and their Unpack reads the count and then
 * that many bytes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetClient
{

    public class GoogleAchievementsNotify : IProtoBody
    {
        public List<byte> _ids = new List<byte> ();
        public GoogleAchievementsNotify()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                // Each id is a single byte, so Size grows by one per id; four ids give 4 + 2 = 6.
                size += _ids.Count;
                size += 2;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_ids.Count);
            for (int index = 0; index < _ids.Count; index++)
            {
                ps.WriteByte(_ids[index]);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Ids are appended to the existing list, and a stream that ends early yields false
                // while keeping the ids read so far.
                ushort _ids_size = ps.ReadUInt16();
                for (int index = 0; index < _ids_size; index++)
                {
                    _ids.Add(ps.ReadByte());
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Query request without fields; it writes and reads nothing.
    /// </summary>
    public class GoogleQueryAchievements : IProtoBody
    {
        public GoogleQueryAchievements()
        {
        }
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

    /// <summary>
    /// Shares the notification's layout: a UInt16 count, then one byte per id.
    /// </summary>
    public class GoogleQueryAchievementsOk : IProtoBody
    {
        public List<byte> _ids = new List<byte> ();
        public GoogleQueryAchievementsOk()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                size += _ids.Count;
                size += 2;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            // Casting the count to ushort keeps the prefix at two bytes, matching the two bytes
            // Size adds.
            ps.WriteUInt16((ushort)_ids.Count);
            for (int index = 0; index < _ids.Count; index++)
            {
                ps.WriteByte(_ids[index]);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                ushort _ids_size = ps.ReadUInt16();
                for (int index = 0; index < _ids_size; index++)
                {
                    _ids.Add(ps.ReadByte());
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}

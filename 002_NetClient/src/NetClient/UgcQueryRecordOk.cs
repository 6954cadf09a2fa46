/*
 * Carries five record lists, each written as a UInt16 count followed by its elements. In order
 * they hold UgcCastleLoseRecord, UgcResIslandLoseRecord, UgcResIslandExpiredRecord,
 * UgcCastleDefenseWinRecord and UgcResIslandDefenseWinRecord entries. Pack and Unpack walk the
 * lists in that fixed order, which is the wire layout. Size sums all element sizes plus the five
 * counts. Unpack returns false at the first element that fails or when the stream ends, leaving
 * the lists decoded before that point filled.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQueryRecordOk : IProtoBody
    {
        /// <summary>
        /// First list on the wire; its elements are UgcCastleLoseRecord.
        /// </summary>
        public List<UgcCastleLoseRecord> _base_island_record_set = new List<UgcCastleLoseRecord>();
        public List<UgcResIslandLoseRecord> _res_island_record_set = new List<UgcResIslandLoseRecord>();
        public List<UgcResIslandExpiredRecord> _res_island_expired_record_set = new List<UgcResIslandExpiredRecord>();
        public List<UgcCastleDefenseWinRecord> _castle_defense_win_record_set = new List<UgcCastleDefenseWinRecord>();
        public List<UgcResIslandDefenseWinRecord> _res_island_defense_win_record_set = new List<UgcResIslandDefenseWinRecord>();

        public UgcQueryRecordOk()
        {
        }

        /// <summary>
        /// Size must equal the number of bytes Pack writes, so a new list needs matching changes
        /// here, in Pack and in Unpack.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _base_island_record_set.Count; i++)
                {
                    size += _base_island_record_set[i].Size;
                }
                for (int i = 0; i < _res_island_record_set.Count; i++)
                {
                    size += _res_island_record_set[i].Size;
                }
                for (int i = 0; i < _res_island_expired_record_set.Count; i++)
                {
                    size += _res_island_expired_record_set[i].Size;
                }
                for (int i = 0; i < _castle_defense_win_record_set.Count; i++)
                {
                    size += _castle_defense_win_record_set[i].Size;
                }
                for (int i = 0; i < _res_island_defense_win_record_set.Count; i++)
                {
                    size += _res_island_defense_win_record_set[i].Size;
                }
                // The 10 bytes are the five UInt16 counts, 2 each. With every list empty Size is
                // 10, and adding one 12-byte record makes it 22.
                size += 10;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // Every list gets its count even when it is empty, so an empty body still packs to 10
            // bytes.
            ps.WriteUInt16((UInt16)_base_island_record_set.Count);
            for (int i = 0; i < _base_island_record_set.Count; i++)
            {
                _base_island_record_set[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_res_island_record_set.Count);
            for (int i = 0; i < _res_island_record_set.Count; i++)
            {
                _res_island_record_set[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_res_island_expired_record_set.Count);
            for (int i = 0; i < _res_island_expired_record_set.Count; i++)
            {
                _res_island_expired_record_set[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_castle_defense_win_record_set.Count);
            for (int i = 0; i < _castle_defense_win_record_set.Count; i++)
            {
                _castle_defense_win_record_set[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_res_island_defense_win_record_set.Count);
            for (int i = 0; i < _res_island_defense_win_record_set.Count; i++)
            {
                _res_island_defense_win_record_set[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 cnt0;
                // Each count is read just before its own list's elements, as Pack writes them;
                // reading all the counts first would misread the stream.
                cnt0 = ps.ReadUInt16();
                for (int i = 0; i < cnt0; i++)
                {
                    UgcCastleLoseRecord info = new UgcCastleLoseRecord();
                    // A false here abandons the rest of the stream: later lists stay empty, while
                    // this list keeps the entries it has already decoded.
                    if (!info.Unpack(ps))
                        return false;
                    _base_island_record_set.Add(info);
                }
                UInt16 cnt1;
                cnt1 = ps.ReadUInt16();
                for (int i = 0; i < cnt1; i++)
                {
                    UgcResIslandLoseRecord info = new UgcResIslandLoseRecord();
                    if (!info.Unpack(ps))
                        return false;
                    _res_island_record_set.Add(info);
                }
                UInt16 cnt2;
                cnt2 = ps.ReadUInt16();
                for (int i = 0; i < cnt2; i++)
                {
                    UgcResIslandExpiredRecord info = new UgcResIslandExpiredRecord();
                    if (!info.Unpack(ps))
                        return false;
                    _res_island_expired_record_set.Add(info);
                }
                UInt16 cnt3;
                cnt3 = ps.ReadUInt16();
                for (int i = 0; i < cnt3; i++)
                {
                    UgcCastleDefenseWinRecord info = new UgcCastleDefenseWinRecord();
                    if (!info.Unpack(ps))
                        return false;
                    _castle_defense_win_record_set.Add(info);
                }
                UInt16 cnt4;
                cnt4 = ps.ReadUInt16();
                for (int i = 0; i < cnt4; i++)
                {
                    // Last list on the wire; nothing follows it in this body.
                    UgcResIslandDefenseWinRecord info = new UgcResIslandDefenseWinRecord();
                    if (!info.Unpack(ps))
                        return false;
                    _res_island_defense_win_record_set.Add(info);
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

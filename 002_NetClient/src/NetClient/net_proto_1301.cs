/*
 * Defines the empty request LevelQueryRankList, its reply, and LevelRankInfo, the per-entry record
 * the reply holds. The reply packs _my_rank, a UInt16 count and each LevelRankInfo in turn. Each
 * LevelRankInfo packs rank, UTF-8 name, level and icon. Unpack in each type reads in the same
 * order Pack writes, and returns false at the first EosException or failed entry.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
	public class LevelQueryRankList : IProtoBody
    {

        public LevelQueryRankList()
        {
        }

        override internal int Size
        {
            get {
                // No fields, so nothing is written or read.
                return 0;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    };

	public class LevelQueryRankListOk : IProtoBody
    {
		public UInt16 _my_rank;
		public List<LevelRankInfo> _rank_infos;

        public LevelQueryRankListOk()
        {
            _rank_infos = new List<LevelRankInfo>();
        }

        override internal int Size
        {
            get {
                int size = 0;
                for (int i = 0; i < _rank_infos.Count; i++) {
                    size += _rank_infos[i].Size;
                }
                // 2 for _my_rank and 2 for the count, and the entries add their own Size.
                size += 4;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_my_rank);
            // Only the low 16 bits of the count are written, so the list must stay at 65535
            // entries or fewer.
            ps.WriteUInt16((UInt16)_rank_infos.Count);
            for (int i = 0; i < _rank_infos.Count; i++) {
                _rank_infos[i].Pack(ps);
            }
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _my_rank = ps.ReadUInt16();
                UInt16 _rank_infos_count = ps.ReadUInt16();
                for (int i = 0; i < _rank_infos_count; i++) {
                    LevelRankInfo v = new LevelRankInfo();
                    // A failed entry stops decoding, and entries already added stay in
                    // _rank_infos.
                    if (!v.Unpack(ps)) {
                        return false;
                    }
                    _rank_infos.Add(v);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

	public class LevelRankInfo : IProtoBody
    {
		public UInt16 _rank;
		public String _name;
		public UInt16 _level;
		public byte _icon;

        public LevelRankInfo()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_name != null) {
                    size += Encoding.UTF8.GetByteCount(_name);
                }
                // 6 = 2 (rank) + 1 extra byte for the name string + 2 (level) + 1 (icon), so the
                // name "Ann" gives 9.
                size += 6;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_rank);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16(_level);
            ps.WriteByte(_icon);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _rank = ps.ReadUInt16();
                // The name sits between two fixed fields, so its variable length shifts where
                // _level and _icon are read.
                _name = ps.ReadUtf8StringZ();
                _level = ps.ReadUInt16();
                _icon = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

/*
 * Carries the same attacker layout as UgcResIslandDefenseWinRecord: uint values, name, level,
 * icon, score, hero list and card list. After that come island level, resource type, a 32-bit
 * _res_val, and the _got and _read flags. Pack writes this order, Unpack reads it back the same
 * way, and Size adds the name's UTF-8 length and every nested entry's Size to the fixed part.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    public class UgcResIslandLoseRecord: IProtoBody
    {
        public uint _sn;
        public uint _ts;
        public uint _atk_sg_id;
        public string _atk_name;
        public ushort _atk_level;
        public byte _atk_icon;
        public ushort _atk_score;
        public List<UgcAttackerHeroInfo> _atk_hero_info = new List<UgcAttackerHeroInfo>();
        public List<UgcAttackerCardInfo> _atk_card_info = new List<UgcAttackerCardInfo>();
        public byte _island_level;
        public byte _res_type;
        public uint _res_val;
        public bool _got;
        public bool _read;
        public UgcResIslandLoseRecord()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                if (_atk_name != null) {
                    sz += UTF8Encoding.UTF8.GetByteCount(_atk_name);
                }
                for (int i = 0; i < _atk_hero_info.Count; ++i) {
                    sz += _atk_hero_info[i].Size;
                }
                for (int i = 0; i < _atk_card_info.Count; ++i) {
                    sz += _atk_card_info[i].Size;
                }
                // 30 = three uints (12) + the extra string byte (1) + _atk_level (2) + _atk_icon
                // (1) + _atk_score (2) + two list counts (4) + _island_level and _res_type (2) +
                // _res_val (4) + two flags (2). That is 5 more than the defense win record,
                // because of _res_val and _got.
                sz += 30;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_sn);
            ps.WriteUInt32(_ts);
            ps.WriteUInt32(_atk_sg_id);
            ps.WriteUtf8StringZ(_atk_name);
            ps.WriteUInt16(_atk_level);
            ps.WriteByte(_atk_icon);
            ps.WriteUInt16(_atk_score);
            // Each list is written as a 16-bit count followed by its entries, so each list must
            // stay at or below 65535 entries for the count to match.
            ps.WriteUInt16((ushort)_atk_hero_info.Count);
            for (int i = 0; i < _atk_hero_info.Count; ++i) {
                _atk_hero_info[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_atk_card_info.Count);
            for (int i = 0; i < _atk_card_info.Count; ++i) {
                _atk_card_info[i].Pack(ps);
            }
            ps.WriteByte(_island_level);
            ps.WriteByte(_res_type);
            ps.WriteUInt32(_res_val);
            ps.WriteBool(_got);
            ps.WriteBool(_read);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _sn = ps.ReadUInt32();
                _ts = ps.ReadUInt32();
                _atk_sg_id = ps.ReadUInt32();
                _atk_name = ps.ReadUtf8StringZ();
                _atk_level = ps.ReadUInt16();
                _atk_icon = ps.ReadByte();
                _atk_score = ps.ReadUInt16();
                var _atk_hero_info_size = ps.ReadUInt16();
                for (int i = 0; i < _atk_hero_info_size; ++i) {
                    UgcAttackerHeroInfo heroInfo = new UgcAttackerHeroInfo();
                    if (!heroInfo.Unpack(ps)) {
                        // A failing hero entry ends decoding with false, and entries already
                        // decoded stay in _atk_hero_info.
                        return false;
                    }
                    _atk_hero_info.Add(heroInfo);
                }
                var _atk_card_info_size = ps.ReadUInt16();
                for (int i = 0; i < _atk_card_info_size; ++i) {
                    UgcAttackerCardInfo cardInfo = new UgcAttackerCardInfo();
                    if (!cardInfo.Unpack(ps)) {
                        return false;
                    }
                    _atk_card_info.Add(cardInfo);
                }
                _island_level = ps.ReadByte();
                _res_type = ps.ReadByte();
                _res_val = ps.ReadUInt32();
                _got = ps.ReadBool();
                _read = ps.ReadBool();
            } catch (ProtoBodyStream.EosException) {
                // Fields read before the EosException keep their new values when false is
                // returned.
                return false;
            }
            return true;
        }
    }
}

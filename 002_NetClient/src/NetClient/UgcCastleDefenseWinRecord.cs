/*
 * Encodes a record with three uints (_sn, _ts, _atk_sg_id), an _atk_name string, the _atk_level,
 * _atk_icon and _atk_score numbers, two lists of UgcAttackerHeroInfo and UgcAttackerCardInfo, and
 * a _read flag. Pack writes each list as a 16-bit count followed by each entry's encoding, and
 * puts _read last, after both lists, though it is declared before them. Unpack mirrors that order,
 * building and appending each entry, and returns false at the first entry that fails or when the
 * stream raises EosException.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    public class UgcCastleDefenseWinRecord : IProtoBody
    {
        public uint _sn;
        
        public uint _ts;
        
        public uint _atk_sg_id;
        
        public string _atk_name;
        
        public ushort _atk_level;
        
        public byte _atk_icon;
        
        public ushort _atk_score;
        
        public bool _read;
        
        public List<UgcAttackerHeroInfo> _atk_hero_info;
        
        public List<UgcAttackerCardInfo> _atk_card_info;
        
        public UgcCastleDefenseWinRecord()
        {
            this._atk_hero_info = new List<UgcAttackerHeroInfo>();
            this._atk_card_info = new List<UgcAttackerCardInfo>();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                if (this._atk_name != null)
                {
                    size += Encoding.UTF8.GetByteCount(this._atk_name);
                }
                for (int i = 0; i < this._atk_hero_info.Count; i++)
                {
                    size += this._atk_hero_info[i].Size;
                }
                for (int i = 0; i < this._atk_card_info.Count; i++)
                {
                    size += this._atk_card_info[i].Size;
                }
                // 23 = 12 for the three uints + 1 extra string byte + 2 + 1 + 2 for level, icon
                // and score + 4 for the two counts + 1 for _read. A 5-byte name, 2 heroes of Size
                // 5 and 3 cards of Size 2 give 5 + 10 + 6 + 23 = 44.
                return size + 23;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(this._sn);
            ps.WriteUInt32(this._ts);
            ps.WriteUInt32(this._atk_sg_id);
            ps.WriteUtf8StringZ(this._atk_name);
            ps.WriteUInt16(this._atk_level);
            ps.WriteByte(this._atk_icon);
            ps.WriteUInt16(this._atk_score);
            // Each count is cast to ushort, so each list must hold at most 65535 entries to be
            // read back intact.
            ps.WriteUInt16((ushort)this._atk_hero_info.Count);
            for (int i = 0; i < this._atk_hero_info.Count; i++)
            {
                this._atk_hero_info[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)this._atk_card_info.Count);
            for (int i = 0; i < this._atk_card_info.Count; i++)
            {
                this._atk_card_info[i].Pack(ps);
            }
            // _read is written after the card list, and Unpack reads it last, so moving either
            // call without the other shifts the flag onto list bytes.
            ps.WriteBool(this._read);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._sn = ps.ReadUInt32();
                this._ts = ps.ReadUInt32();
                this._atk_sg_id = ps.ReadUInt32();
                this._atk_name = ps.ReadUtf8StringZ();
                this._atk_level = ps.ReadUInt16();
                this._atk_icon = ps.ReadByte();
                this._atk_score = ps.ReadUInt16();
                // Hero entries are appended to _atk_hero_info without clearing it, so unpacking
                // into a reused instance keeps its earlier entries.
                ushort heroCount = ps.ReadUInt16();
                for (ushort index = 0; index < heroCount; index += 1)
                {
                    UgcAttackerHeroInfo ugcAttackerHeroInfo = new UgcAttackerHeroInfo();
                    if (!ugcAttackerHeroInfo.Unpack(ps))
                    {
                        result = false;
                        return result;
                    }
                    this._atk_hero_info.Add(ugcAttackerHeroInfo);
                }
                // The card count is read only after every hero entry, so its position depends on
                // each hero entry consuming exactly its own bytes.
                ushort cardCount = ps.ReadUInt16();
                for (ushort index = 0; index < cardCount; index += 1)
                {
                    UgcAttackerCardInfo ugcAttackerCardInfo = new UgcAttackerCardInfo();
                    if (!ugcAttackerCardInfo.Unpack(ps))
                    {
                        result = false;
                        return result;
                    }
                    this._atk_card_info.Add(ugcAttackerCardInfo);
                }
                // Reached only when both lists parse. On an early false return, _read keeps its
                // previous value.
                this._read = ps.ReadBool();
            }
            catch (ProtoBodyStream.EosException)
            {
                result = false;
                return result;
            }
            result = true;
            return result;
        }
    }
}

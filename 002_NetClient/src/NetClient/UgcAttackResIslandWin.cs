/*
 * Encodes a _base_id byte, a _record string and a list of FightDataCheatCheck entries. Pack writes
 * them in that order, with a 16-bit count ahead of the list. Unpack reads them back, constructing
 * and appending each entry, and returns false at the first entry that fails or when the stream
 * raises EosException. Size adds the string bytes and entry sizes to a four-byte fixed part.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    public class UgcAttackResIslandWin : IProtoBody
    {
        public byte _base_id;
        
        public string _record;
        
        public List<FightDataCheatCheck> _fight_data_check;
        
        public UgcAttackResIslandWin()
        {
            this._fight_data_check = new List<FightDataCheatCheck>();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // A null _record contributes nothing here beyond the fixed part.
                if (this._record != null)
                {
                    size += Encoding.UTF8.GetByteCount(this._record);
                }
                for (int i = 0; i < this._fight_data_check.Count; i++)
                {
                    size += this._fight_data_check[i].Size;
                }
                // 4 = 1 (_base_id) + 1 extra string byte + 2 (count). An 8-byte record with three
                // entries of Size 4 gives 8 + 12 + 4 = 24.
                return size + 4;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(this._base_id);
            ps.WriteUtf8StringZ(this._record);
            // The count is cast to ushort, so the list must hold at most 65535 entries to be read
            // back intact.
            ps.WriteUInt16((ushort)this._fight_data_check.Count);
            for (int i = 0; i < this._fight_data_check.Count; i++)
            {
                this._fight_data_check[i].Pack(ps);
            }
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._base_id = ps.ReadByte();
                this._record = ps.ReadUtf8StringZ();
                ushort count = ps.ReadUInt16();
                // Entries are appended to _fight_data_check without clearing it, so a reused
                // instance keeps its earlier entries.
                for (ushort index = 0; index < count; index += 1)
                {
                    FightDataCheatCheck fightDataCheatCheck = new FightDataCheatCheck();
                    if (!fightDataCheatCheck.Unpack(ps))
                    {
                        result = false;
                        return result;
                    }
                    this._fight_data_check.Add(fightDataCheatCheck);
                }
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

/*
 * Uses the same leading layout as CustomPassResult2, namely _win, _star and _record. After the
 * string comes a list of FightDataCheatCheck records, sent as a 16-bit count and its entries. Pack
 * and Unpack handle the four parts in the same order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    public class CustomPassResult3 : IProtoBody
    {
        public bool _win;
        public byte _star;
        public string _record;
        public List<FightDataCheatCheck> _fight_data_check = new List<FightDataCheatCheck>();
        
        public CustomPassResult3()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                if (_record != null) size += Encoding.UTF8.GetByteCount(_record);
                for (int i = 0; i < _fight_data_check.Count; i++)
                    size += _fight_data_check[i].Size;
                // Five fixed bytes: _win, _star, one extra for _record and two for the list count.
                // A null record and no checks give exactly 5.
                size += 1;
                size += 1;
                size += 1;
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteBool(_win);
            ps.WriteByte(_star);
            ps.WriteUtf8StringZ(_record);
            // The count is cast to 16 bits, so the list must stay within 65535 entries.
            ps.WriteUInt16((ushort)_fight_data_check.Count);
            for (int i = 0; i < _fight_data_check.Count; i++)
                _fight_data_check[i].Pack(ps);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _win = ps.ReadBool();
                _star = ps.ReadByte();
                _record = ps.ReadUtf8StringZ();
                int count_of__fight_data_check = ps.ReadUInt16();
                for (int i = 0; i < count_of__fight_data_check; i++)
                {
                    FightDataCheatCheck object__fight_data_check = new FightDataCheatCheck();
                    // A check record that fails to decode returns false, leaving _win, _star and
                    // _record already set.
                    if (!object__fight_data_check.Unpack(ps))
                        return false;
                    _fight_data_check.Add(object__fight_data_check);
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

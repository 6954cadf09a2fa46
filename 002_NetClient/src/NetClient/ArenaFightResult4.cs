/*
 * Result body: _fight_id, _win and _record, then a ushort count and that many FightDataCheatCheck
 * items, each packed and unpacked by the item itself.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace NetClient
{
    public class ArenaFightResult4 : IProtoBody
    {
        public uint _fight_id;
        public bool _win;
        public string _record;
        public List<FightDataCheatCheck> _fight_data_check = new List<FightDataCheatCheck>();

        internal override int Size
        {
            get
            {
                int __ret = 0;

                if (_record != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_record);
                }
                for (int i = 0; i < _fight_data_check.Count; ++i)
                {
                    __ret += _fight_data_check[i].Size;
                }

                // 8 is 4 for _fight_id, 1 for _win, 1 extra byte for _record and 2 for the list
                // count; each item then adds its own Size. Example: an empty record and no items
                // give 8.
                __ret += 8;
                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_fight_id);
            ps.WriteBool(_win);
            ps.WriteUtf8StringZ(_record);
            // The count goes out as a ushort, so the list must hold at most 65535 items for the
            // count to match.
            ps.WriteUInt16((ushort)_fight_data_check.Count);
            for (int i = 0; i < _fight_data_check.Count; ++i)
            {
                _fight_data_check[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _fight_id = ps.ReadUInt32();
                _win = ps.ReadBool();
                _record = ps.ReadUtf8StringZ();
                ushort _fight_data_check_size = ps.ReadUInt16();
                for (int i = 0; i < _fight_data_check_size; ++i)
                {
                    FightDataCheatCheck _fight_data_check_item = new FightDataCheatCheck();
                    if (!_fight_data_check_item.Unpack(ps))
                    {
                        // Stops at the first item that fails; items already added remain in the
                        // list.
                        return false;
                    }
                    // Appended to whatever the list already holds.
                    _fight_data_check.Add(_fight_data_check_item);
                }
            } 
            catch (ProtoBodyStream.EosException e)
            {
                return false;
            }
            return true;
        }
    }
}

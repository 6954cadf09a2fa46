/*
 * Encodes a player's loading record: progress, id, camp, name, level and a list of 16-bit hero
 * ids. Pack and Unpack walk the fields in the same order. Size adds the name's UTF-8 length and
 * two bytes per hero id to a fixed part.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    public class FSPlayerInfoForLoading : IProtoBody
    {
        public byte _loading_progress;
        public byte _player_id;
        public byte _camp;
        public string _name;
        public byte _level;
        public List<UInt16> _hero_ids = new List<UInt16>();

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                if (null != _name)
                    bodySize += Encoding.UTF8.GetByteCount(_name);

                bodySize += _hero_ids.Count * 2;

                // Fixed part: four single bytes plus the 2-byte count make 6, and one more byte
                // goes with the name. For example, name "Ann" with 2 hero ids gives 3 + 4 + 7 =
                // 14.
                bodySize += 7;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_loading_progress);
            ps.WriteByte(_player_id);
            ps.WriteByte(_camp);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_level);
            ps.WriteUInt16((UInt16)_hero_ids.Count);
            for (int i = 0; i<_hero_ids.Count; ++i)
                ps.WriteUInt16(_hero_ids[i]);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _loading_progress = ps.ReadByte();
                _player_id = ps.ReadByte();
                _camp = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                _level = ps.ReadByte();
                UInt16 _hero_ids_count = ps.ReadUInt16();
                // Ids are appended to the list this object already holds, so unpacking into a
                // fresh instance keeps the list equal to what was read.
                for (int i = 0; i < _hero_ids_count; ++i)
                {
                    UInt16 value_hero_ids = ps.ReadUInt16();
                    _hero_ids.Add(value_hero_ids);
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

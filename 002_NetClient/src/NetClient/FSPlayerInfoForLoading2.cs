/*
 * Encodes a player's loading record with nested hero records: progress, id, camp, name and level,
 * then a 16-bit count of FSPlayerHeroInfoForLoading entries. Pack and Unpack share one field
 * order, and each nested entry handles its own bytes. Size adds the name's UTF-8 length and each
 * entry's own Size to a fixed part.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    public class FSPlayerInfoForLoading2 : IProtoBody
    {
        public byte _loading_progress;
        public byte _player_id;
        public byte _camp;
        public string _name;
        public byte _level;
        public List<FSPlayerHeroInfoForLoading> _hero_infos = new List<FSPlayerHeroInfoForLoading>();

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                if (null != _name)
                    bodySize += Encoding.UTF8.GetByteCount(_name);

                for (int i = 0; i < _hero_infos.Count; ++i)
                {
                    bodySize += _hero_infos[i].Size;
                }

                // Four single bytes and the 2-byte count make 6, plus one byte that goes with the
                // name. For example, a 4-byte name and no hero infos give 4 + 7 = 11.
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
            ps.WriteUInt16((UInt16)_hero_infos.Count);
            for (int i = 0; i < _hero_infos.Count; ++i)
            {
                _hero_infos[i].Pack(ps);
            }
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
                UInt16 _hero_infos_count = ps.ReadUInt16();
                // Entries are added to the existing list, and the first one that fails to unpack
                // ends the call with false, keeping only the entries before it.
                for (int i = 0; i < _hero_infos_count; ++i)
                {
                    FSPlayerHeroInfoForLoading value_hero_infos = new FSPlayerHeroInfoForLoading();
                    if (!value_hero_infos.Unpack(ps))
                        return false;
                    _hero_infos.Add(value_hero_infos);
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

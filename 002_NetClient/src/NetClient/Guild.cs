/*
 * Serializes a guild as a name, a level byte, a 32-bit experience value, a notice text and a
 * count-prefixed list of GuildPlayerInfo members, in that order. Size combines both strings' UTF-8
 * byte counts, each member's Size and a fixed part. Unpack reads the fields back in the same order
 * and rebuilds the members one at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetClient
{
    //公会接口类

    public class Guild : IProtoBody
    {
        public string _name;
        public byte _level;
        public uint _exp;
        public string _notice;
        public List<GuildPlayerInfo> _players = new List<GuildPlayerInfo> ();
        public Guild()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                if (_name != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_name);
                }
                if (_notice != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_notice);
                }
                for (int index = 0; index < _players.Count; index++)
                {
                    size += _players[index].Size;
                }
                // Fixed part: one byte per string beyond its UTF-8 bytes, 1 for the level, 4 for
                // exp and 2 for the member count, so 2 + 1 + 4 + 2 = 9.
                size += 9;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_level);
            ps.WriteUInt32(_exp);
            ps.WriteUtf8StringZ(_notice);
            ps.WriteUInt16((ushort)_players.Count);
            for (int index = 0; index < _players.Count; index++)
            {
                _players[index].Pack(ps);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _name = ps.ReadUtf8StringZ();
                _level = ps.ReadByte();
                _exp = ps.ReadUInt32();
                _notice = ps.ReadUtf8StringZ();
                // The member count follows the notice, so a failed notice read leaves the list
                // untouched. A failing member ends the call with false after the earlier members
                // have already been added.
                ushort _players_size = ps.ReadUInt16();
                for (int index = 0; index < _players_size; index++)
                {
                    var tmp_Players = new GuildPlayerInfo ();
                    if (!tmp_Players.Unpack(ps))
                    {
                        return false;
                    }
                    _players.Add(tmp_Players);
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

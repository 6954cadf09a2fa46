/*
 * Covers three bodies. The first is a request with a room type, a room id, a counted list of
 * UInt16 hero ids and a combo byte. The second is a reply listing FMSPlayer entries in
 * _other_players, and the third is a notice carrying a single FMSPlayer. Each type keeps the same
 * field order in Pack and Unpack. Lists are written as a UInt16 count followed by the entries, and
 * players are encoded by FMSPlayer's own Pack and Unpack.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class JoinFightRoom : IProtoBody
    {
		public UInt16 _room_type_id;
		public UInt32 _room_id;
		public List<UInt16> _hero_ids;
		public byte _combo_idx;

        public JoinFightRoom()
        {
            // Made here so a request with no heroes still packs a zero count.
            _hero_ids = new List<UInt16>();
        }

        override internal int Size
        {
            get {
                int size = 0;
                size += 2 * _hero_ids.Count;
                // 9 = 2 (room type) + 4 (room id) + 2 (count) + 1 (combo byte), and three heroes
                // add 6, giving 15.
                size += 9;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_room_type_id);
            ps.WriteUInt32(_room_id);
            ps.WriteUInt16((UInt16)_hero_ids.Count);
            for (int i = 0; i < _hero_ids.Count; i++) {
                ps.WriteUInt16(_hero_ids[i]);
            }
            // The combo byte follows the hero list, so Unpack finds it only after reading exactly
            // the counted heroes.
            ps.WriteByte(_combo_idx);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _room_type_id = ps.ReadUInt16();
                _room_id = ps.ReadUInt32();
                UInt16 _hero_ids_count = ps.ReadUInt16();
                for (int i = 0; i < _hero_ids_count; i++) {
                    // Appends to the list, so reusing an instance keeps hero ids from the earlier
                    // call.
                    _hero_ids.Add(ps.ReadUInt16());
                }
                _combo_idx = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

	public class JoinFightRoomOk : IProtoBody
    {
		public List<FMSPlayer> _other_players;

        public JoinFightRoomOk()
        {
            _other_players = new List<FMSPlayer>();
        }

        override internal int Size
        {
            get {
                int size = 0;
                for (int i = 0; i < _other_players.Count; i++) {
                    size += _other_players[i].Size;
                }
                // The 2 is the UInt16 player count that Pack writes first.
                size += 2;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((UInt16)_other_players.Count);
            for (int i = 0; i < _other_players.Count; i++) {
                _other_players[i].Pack(ps);
            }
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                UInt16 _other_players_count = ps.ReadUInt16();
                for (int i = 0; i < _other_players_count; i++) {
                    FMSPlayer v = new FMSPlayer();
                    // A player that fails to decode ends Unpack with false, and players decoded
                    // before it stay in the list.
                    if (!v.Unpack(ps)) {
                        return false;
                    }
                    _other_players.Add(v);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };


	public class JoinRoomNotifyOthers : IProtoBody
    {
		public FMSPlayer _change_player;

        public JoinRoomNotifyOthers()
        {
            // Allocated here so Unpack can fill this instance in place and Size never reads a
            // null.
            _change_player = new FMSPlayer();
        }

        override internal int Size
        {
            get {
                int size = 0;
                // The body is exactly one FMSPlayer, so its size is the player's own Size with no
                // count or prefix.
                size += _change_player.Size;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            _change_player.Pack(ps);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                if (!_change_player.Unpack(ps)) {
                    return false;
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}

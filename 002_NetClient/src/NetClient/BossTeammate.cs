/*
 * Describes one teammate: id, two strings, level, relation, power, a ready flag, assists left and
 * a counted list of BossHero records. Pack writes these in declaration order and Unpack reads them
 * back the same way, handing each hero to BossHero's own Unpack. Size sums the fixed part, the
 * string bytes and every hero's Size.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace NetClient {
	public class BossTeammate : IProtoBody {

		public uint _player_id;
		public string _name;
		public string _guild_name;
		public ushort _level;
		public byte _relation;
		public uint _power;
		public bool _ready;
		public byte _assist_times_left;
		public List<BossHero> _heros = new List<BossHero>();



		public BossTeammate() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				if(_name != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
				if(_guild_name != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_guild_name);
				}
				for(int i = 0; i < _heros.Count; i++) {
					body_size += _heros[i].Size;
				}
				// 17 fixed bytes: id 4, level 2, relation 1, power 4, ready 1, assists 1 and hero
				// count 2, plus one extra byte for each of the two strings. With names "A" and ""
				// and no heroes, Size is 1 + 0 + 17 = 18.
				body_size += 17;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
			ps.WriteUtf8StringZ(_name);
			ps.WriteUtf8StringZ(_guild_name);
			ps.WriteUInt16(_level);
			ps.WriteByte(_relation);
			ps.WriteUInt32(_power);
			ps.WriteBool(_ready);
			ps.WriteByte(_assist_times_left);
			ps.WriteUInt16((ushort)_heros.Count);
			for(int i = 0; i < _heros.Count; i++) {
				_heros[i].Pack(ps);
			}
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
				_name = ps.ReadUtf8StringZ();
				_guild_name = ps.ReadUtf8StringZ();
				_level = ps.ReadUInt16();
				_relation = ps.ReadByte();
				_power = ps.ReadUInt32();
				_ready = ps.ReadBool();
				_assist_times_left = ps.ReadByte();
				ushort _heros_count = ps.ReadUInt16();
				for(int i = 0; i < _heros_count; i++) {
					BossHero val = new BossHero();
					// Stopping here leaves the scalar fields already set and earlier heroes still
					// in _heros.
					if(!val.Unpack(ps)) {
						return false;
					}
					_heros.Add(val);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}

/*
 * Encodes and decodes the message bodies for boss fights, boss teams and invitations, each class
 * deriving from IProtoBody and overriding Size, Pack and Unpack against a ProtoBodyStream. Pack
 * writes fields in a fixed order and Unpack reads them back in that same order, so the two must
 * always change together. Size predicts the bytes Pack emits by adding fixed field widths, the
 * UTF-8 byte counts of strings and the Size of nested bodies. Lists go on the wire as a 16-bit
 * count followed by each item's own Pack, so nested types such as BossTeammate, Boss2HeroInfo and
 * GainItemBatch are encoded by recursion.
 */
using System;
using System.Collections.Generic;
using System.Text;
//SERVERENV
namespace NetClient {
//END
	public class Boss2UpdateAssistNotify : IProtoBody {
		/// <summary>
		/// Written with WriteUInt32, so it takes 4 bytes. Together with the 1-byte flag this gives
		/// the 5 that Size reports.
		/// </summary>
		public uint _player_id;
		public bool _assist;

		public Boss2UpdateAssistNotify() {
		}

		//SERVERENV
		internal override int Size {
			// The size is fixed: 4 bytes for the id plus 1 for the bool, so it is 5 whatever the
			// field values are.
			get {
				int __size = 0;
				__size += 5;
				return __size;
			}
		}

		/// <summary>
		/// The id is written before the flag, and Unpack reads them in that same order. Swapping
		/// the order in only one of the two methods would shift every byte that follows.
		/// </summary>
		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
			ps.WriteBool(_assist);
		}

		/// <summary>
		/// Returns false when the stream runs out partway through. A field read before that point
		/// keeps its new value, so a failed call can leave the object partly overwritten.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
				_assist = ps.ReadBool();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// Same wire layout as Boss2UpdateAssistNotify: a 4-byte player id followed by a 1-byte bool, 5
	/// bytes in all.
	/// </summary>
	public class Boss2UpdateReadyStateNotify : IProtoBody {
		public uint _player_id;
		public bool _ready;

		public Boss2UpdateReadyStateNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 5;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
			ps.WriteBool(_ready);
		}

		/// <summary>
		/// A short stream gives false through the caught EosException. Other exception types from
		/// the stream are not caught here.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
				_ready = ps.ReadBool();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class Boss2UpdateRewardIdNotify : IProtoBody {
		/// <summary>
		/// A single byte, so the values it can carry run from 0 to 255.
		/// </summary>
		public byte _reward_id;

		public Boss2UpdateRewardIdNotify() {
		}

		//SERVERENV
		internal override int Size {
			// A single byte field, so the size is always 1.
			get {
				int __size = 0;
				__size += 1;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_reward_id);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_reward_id = ps.ReadByte();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// On the wire _power comes before the hero list, even though the list is declared first. The
	/// byte order is set by Pack and Unpack, not by the order of the declarations.
	/// </summary>
	public class Boss2UpdateTeammateNotify : IProtoBody {
		public uint _player_id;
		public List<Boss2HeroInfo> _hero_infos = new List<Boss2HeroInfo>();
		public uint _power;

		public Boss2UpdateTeammateNotify() {
		}

		//SERVERENV
		internal override int Size {
			// The 10 covers 4 bytes for the id, 4 for the power and 2 for the list count. For
			// example, three hero infos of 7 bytes each would give 21 + 10 = 31.
			get {
				int __size = 0;
				for (int __i = 0; __i < _hero_infos.Count; __i++) {
					__size += _hero_infos[__i].Size;
				}
				__size += 10;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
			ps.WriteUInt32(_power);
			// The count is sent as a ushort ahead of the items, so Unpack knows how many
			// Boss2HeroInfo bodies to read before it stops.
			ps.WriteUInt16((ushort)_hero_infos.Count);
			for (int __i = 0; __i < _hero_infos.Count; __i++) {
				_hero_infos[__i].Pack(ps);
			}
		}

		/// <summary>
		/// Decoded heroes are added to the existing list, so the list holds only this message's
		/// items when it starts empty, as it does after construction.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
				_power = ps.ReadUInt32();

				ushort __num_hero_infos = ps.ReadUInt16();
				for (int __i = 0; __i < __num_hero_infos; __i++) {
					Boss2HeroInfo __v = new Boss2HeroInfo();
					// A nested decode failure stops the loop at once. Heroes decoded before it
					// stay in the list.
					if (!__v.Unpack(ps)) {
						return false;
					}
					_hero_infos.Add(__v);
				}
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// Carries no fields: nothing is written, Unpack reads nothing and always succeeds, and Size is
	/// 0.
	/// </summary>
	public class Boss2WorldInviteJoin : IProtoBody {

		public Boss2WorldInviteJoin() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	public class Boss2WorldInviteJoinNotify : IProtoBody {
		public uint _team_id;
		public uint _inviter_player_id;
		public string _inviter_name;
		public byte _inviter_icon;
		public byte _inviter_level;
		public byte _boss_id;
		public byte _boss_level;

		public Boss2WorldInviteJoinNotify() {
		}

		//SERVERENV
		internal override int Size {
			// The 13 is 4 for the team id, 4 for the inviter id, 4 single-byte fields and 1 more
			// byte for the string on top of its UTF-8 byte count. A null name adds no string
			// bytes. For example, "Ann" gives 3 + 13 = 16.
			get {
				int __size = 0;
				if (_inviter_name != null) {
					__size += System.Text.Encoding.UTF8.GetByteCount(_inviter_name);
				}
				__size += 13;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_team_id);
			ps.WriteUInt32(_inviter_player_id);
			// The name sits between fixed-width fields, so the four byte fields after it start at
			// an offset that depends on the name's encoded length.
			ps.WriteUtf8StringZ(_inviter_name);
			ps.WriteByte(_inviter_icon);
			ps.WriteByte(_inviter_level);
			ps.WriteByte(_boss_id);
			ps.WriteByte(_boss_level);
		}

		/// <summary>
		/// ReadUtf8StringZ consumes a variable number of bytes. The icon, level and boss fields are
		/// found correctly only if it stops exactly where the matching write ended.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_team_id = ps.ReadUInt32();
				_inviter_player_id = ps.ReadUInt32();
				_inviter_name = ps.ReadUtf8StringZ();
				_inviter_icon = ps.ReadByte();
				_inviter_level = ps.ReadByte();
				_boss_id = ps.ReadByte();
				_boss_level = ps.ReadByte();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossAcceptJoin : IProtoBody {
		public uint _player_id;
		public string _token;

		public BossAcceptJoin() {
		}

		//SERVERENV
		internal override int Size {
			// The 5 is 4 bytes for the player id plus the 1 extra byte counted for the token
			// string, added to the token's UTF-8 length.
			get {
				int __size = 0;
				if (_token != null) {
					__size += System.Text.Encoding.UTF8.GetByteCount(_token);
				}
				__size += 5;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
			ps.WriteUtf8StringZ(_token);
		}

		/// <summary>
		/// The id is read first and the token after it, mirroring Pack. A stream that ends inside
		/// the token makes the method return false.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
				_token = ps.ReadUtf8StringZ();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// The boss id here is 2 bytes wide, while the Boss2 notify types carry their boss id in a
	/// single byte.
	/// </summary>
	public class BossAcceptJoinOk : IProtoBody {
		public ushort _boss_id;
		public byte _boss_level;
		public uint _seconds_left;
		public List<BossTeammate> _teammates = new List<BossTeammate>();

		public BossAcceptJoinOk() {
		}

		//SERVERENV
		internal override int Size {
			// The 9 is 2 bytes for the boss id, 1 for the level, 4 for the seconds and 2 for the
			// teammate count. Each teammate then adds its own Size.
			get {
				int __size = 0;
				for (int __i = 0; __i < _teammates.Count; __i++) {
					__size += _teammates[__i].Size;
				}
				__size += 9;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_boss_id);
			ps.WriteByte(_boss_level);
			ps.WriteUInt32(_seconds_left);
			ps.WriteUInt16((ushort)_teammates.Count);
			for (int __i = 0; __i < _teammates.Count; __i++) {
				_teammates[__i].Pack(ps);
			}
		}

		/// <summary>
		/// Teammates are added to the list created at construction, so unpacking twice into the
		/// same object would accumulate entries.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_id = ps.ReadUInt16();
				_boss_level = ps.ReadByte();
				_seconds_left = ps.ReadUInt32();

				ushort __num_teammates = ps.ReadUInt16();
				for (int __i = 0; __i < __num_teammates; __i++) {
					BossTeammate __v = new BossTeammate();
					if (!__v.Unpack(ps)) {
						return false;
					}
					_teammates.Add(__v);
				}
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// Wraps exactly one BossTeammate and adds no bytes of its own. Size, Pack and Unpack all hand
	/// straight off to that instance.
	/// </summary>
	public class BossAddTeammateNotify : IProtoBody {
		public BossTeammate _teammate = new BossTeammate();

		public BossAddTeammateNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += _teammate.Size;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			_teammate.Pack(ps);
		}

		/// <summary>
		/// Decodes into the instance made at construction rather than a new one. The nested
		/// method's false result is passed straight up.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				if (!_teammate.Unpack(ps)) {
					return false;
				}
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// An empty body: Size is 0 and Unpack always returns true without reading anything.
	/// </summary>
	public class BossBeginFight : IProtoBody {

		public BossBeginFight() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	public class BossBeginFightNotify : IProtoBody {

		public BossBeginFightNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	public class BossBuyRewardTimes : IProtoBody {

		public BossBuyRewardTimes() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	/// <summary>
	/// Two single-byte counters, written reward times first, for a fixed size of 2.
	/// </summary>
	public class BossBuyRewardTimesOk : IProtoBody {
		public byte _boss_reward_times;
		public byte _boss_buy_times;

		public BossBuyRewardTimesOk() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 2;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_boss_reward_times);
			ps.WriteByte(_boss_buy_times);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_reward_times = ps.ReadByte();
				_boss_buy_times = ps.ReadByte();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossCancelFightNotify : IProtoBody {

		public BossCancelFightNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	public class BossCancelReady : IProtoBody {

		public BossCancelReady() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	/// <summary>
	/// Carries only a 4-byte player id, for a fixed size of 4.
	/// </summary>
	public class BossCancelReadyNotify : IProtoBody {
		public uint _player_id;

		public BossCancelReadyNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 4;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// Same layout as Boss2UpdateTeammateNotify, with BossHero items: id, then power, then the
	/// counted hero list.
	/// </summary>
	public class BossChangeFormNotify : IProtoBody {
		public uint _player_id;
		public uint _power;
		public List<BossHero> _heros = new List<BossHero>();

		public BossChangeFormNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				// Each BossHero is a fixed 5 bytes, so four heroes give 20 + 10 = 30.
				for (int __i = 0; __i < _heros.Count; __i++) {
					__size += _heros[__i].Size;
				}
				__size += 10;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
			ps.WriteUInt32(_power);
			ps.WriteUInt16((ushort)_heros.Count);
			for (int __i = 0; __i < _heros.Count; __i++) {
				_heros[__i].Pack(ps);
			}
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
				_power = ps.ReadUInt32();

				ushort __num_heros = ps.ReadUInt16();
				for (int __i = 0; __i < __num_heros; __i++) {
					BossHero __v = new BossHero();
					if (!__v.Unpack(ps)) {
						return false;
					}
					_heros.Add(__v);
				}
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossCreateTeam : IProtoBody {

		public BossCreateTeam() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	public class BossDestroyAdvancingBoss : IProtoBody {

		public BossDestroyAdvancingBoss() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	public class BossDestroyTeam : IProtoBody {

		public BossDestroyTeam() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	public class BossDestroyTeamNotify : IProtoBody {

		public BossDestroyTeamNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	public class BossDowngrade : IProtoBody {
		/// <summary>
		/// A ushort boss id, 2 bytes, matching the width used in BossAcceptJoinOk and
		/// BossFightResult.
		/// </summary>
		public ushort _boss_id;

		public BossDowngrade() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 2;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_boss_id);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_id = ps.ReadUInt16();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossDowngradeOk : IProtoBody {
		/// <summary>
		/// One byte, so the reported count wraps past 255.
		/// </summary>
		public byte _boss_downgrade_times;

		public BossDowngradeOk() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 1;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_boss_downgrade_times);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_downgrade_times = ps.ReadByte();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// Mixes fixed fields, a counted list, a nested GainItemBatch and a trailing byte. The decoder
	/// finds that trailing byte only after it has read both variable parts in full.
	/// </summary>
	public class BossFightResult : IProtoBody {
		public ushort _boss_id;
		public byte _boss_level;
		public byte _new_boss_level;
		public bool _win;
		public ushort _fight_duration;
		public uint _my_boss_hurt;
		public bool _today_max;
		public bool _his_max;
		public List<BossPlayerStat> _player_stats = new List<BossPlayerStat>();
		public GainItemBatch _rewards = new GainItemBatch();
		public byte _boss_reward_times;

		public BossFightResult() {
		}

		//SERVERENV
		internal override int Size {
			// The 16 fixed bytes are 2 id + 1 level + 1 new level + 1 win + 2 duration + 4 hurt +
			// 1 + 1 for the two max flags + 2 for the stats count + 1 for the trailing reward
			// times. To this are added each stat's Size and the rewards' Size.
			get {
				int __size = 0;
				for (int __i = 0; __i < _player_stats.Count; __i++) {
					__size += _player_stats[__i].Size;
				}
				__size += _rewards.Size;
				__size += 16;
				return __size;
			}
		}

		/// <summary>
		/// The write order is the eight fixed fields, the stats count and items, the rewards, then
		/// _boss_reward_times. Unpack must follow exactly this sequence.
		/// </summary>
		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_boss_id);
			ps.WriteByte(_boss_level);
			ps.WriteByte(_new_boss_level);
			ps.WriteBool(_win);
			ps.WriteUInt16(_fight_duration);
			ps.WriteUInt32(_my_boss_hurt);
			ps.WriteBool(_today_max);
			ps.WriteBool(_his_max);
			ps.WriteUInt16((ushort)_player_stats.Count);
			for (int __i = 0; __i < _player_stats.Count; __i++) {
				_player_stats[__i].Pack(ps);
			}
			_rewards.Pack(ps);
			ps.WriteByte(_boss_reward_times);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_id = ps.ReadUInt16();
				_boss_level = ps.ReadByte();
				_new_boss_level = ps.ReadByte();
				_win = ps.ReadBool();
				_fight_duration = ps.ReadUInt16();
				_my_boss_hurt = ps.ReadUInt32();
				_today_max = ps.ReadBool();
				_his_max = ps.ReadBool();

				// The count read here is the only thing that tells the decoder where the stats end
				// and the rewards begin.
				ushort __num_player_stats = ps.ReadUInt16();
				for (int __i = 0; __i < __num_player_stats; __i++) {
					BossPlayerStat __v = new BossPlayerStat();
					if (!__v.Unpack(ps)) {
						return false;
					}
					_player_stats.Add(__v);
				}

				// The rewards are decoded into the GainItemBatch created at construction. If that
				// fails the method returns false before it reads the last byte.
				if (!_rewards.Unpack(ps)) {
					return false;
				}
				_boss_reward_times = ps.ReadByte();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossGainNotify : IProtoBody {
		public ushort _boss_id;

		public BossGainNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 2;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_boss_id);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_id = ps.ReadUInt16();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossGlobalInviteJoin : IProtoBody {

		public BossGlobalInviteJoin() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	/// <summary>
	/// A fixed 5-byte item: a 2-byte hero id followed by three single bytes. It is used as a list
	/// element in BossChangeFormNotify.
	/// </summary>
	public class BossHero : IProtoBody {
		public ushort _hero_id;
		public byte _level;
		public byte _star;
		public byte _rank;

		public BossHero() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 5;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_level);
			ps.WriteByte(_star);
			ps.WriteByte(_rank);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_hero_id = ps.ReadUInt16();
				_level = ps.ReadByte();
				_star = ps.ReadByte();
				_rank = ps.ReadByte();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossInviteJoin : IProtoBody {
		public uint _player_id;

		public BossInviteJoin() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 4;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// Carries two strings, so the offset of every field after the name depends on the name's
	/// length, and the icon and level offsets also depend on the token's length.
	/// </summary>
	public class BossInviteJoinNotify : IProtoBody {
		public uint _inviter_player_id;
		public string _inviter_name;
		public ushort _boss_id;
		public byte _boss_level;
		public string _token;
		public byte _inviter_icon;
		public ushort _inviter_level;

		public BossInviteJoinNotify() {
		}

		//SERVERENV
		internal override int Size {
			// The 12 is 4 id + 2 boss id + 1 boss level + 1 icon + 2 level = 10, plus 1 extra byte
			// for each of the two strings. For example, name "Bo" and token "xyz" give 2 + 3 + 12
			// = 17.
			get {
				int __size = 0;
				if (_inviter_name != null) {
					__size += System.Text.Encoding.UTF8.GetByteCount(_inviter_name);
				}
				if (_token != null) {
					__size += System.Text.Encoding.UTF8.GetByteCount(_token);
				}
				__size += 12;
				return __size;
			}
		}

		/// <summary>
		/// Unlike Boss2WorldInviteJoinNotify, the inviter level here is written as a 2-byte ushort.
		/// </summary>
		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_inviter_player_id);
			ps.WriteUtf8StringZ(_inviter_name);
			ps.WriteUInt16(_boss_id);
			ps.WriteByte(_boss_level);
			ps.WriteUtf8StringZ(_token);
			ps.WriteByte(_inviter_icon);
			ps.WriteUInt16(_inviter_level);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_inviter_player_id = ps.ReadUInt32();
				_inviter_name = ps.ReadUtf8StringZ();
				_boss_id = ps.ReadUInt16();
				_boss_level = ps.ReadByte();
				_token = ps.ReadUtf8StringZ();
				_inviter_icon = ps.ReadByte();
				_inviter_level = ps.ReadUInt16();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// An item of BossQueryInviteeList2Ok, with one variable-length name among five fixed fields.
	/// </summary>
	public class BossInvitee2 : IProtoBody {
		public uint _player_id;
		public ushort _level;
		public string _name;
		public byte _icon;
		public uint _power;
		public byte _relation;

		public BossInvitee2() {
		}

		//SERVERENV
		internal override int Size {
			// The 13 is 4 id + 2 level + 1 icon + 4 power + 1 relation = 12, plus 1 for the name
			// string on top of its UTF-8 length.
			get {
				int __size = 0;
				if (_name != null) {
					__size += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
				__size += 13;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
			ps.WriteUInt16(_level);
			ps.WriteUtf8StringZ(_name);
			ps.WriteByte(_icon);
			ps.WriteUInt32(_power);
			ps.WriteByte(_relation);
		}

		/// <summary>
		/// The icon, power and relation follow the name, so they are read correctly only after the
		/// name read has consumed exactly its own bytes.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
				_level = ps.ReadUInt16();
				_name = ps.ReadUtf8StringZ();
				_icon = ps.ReadByte();
				_power = ps.ReadUInt32();
				_relation = ps.ReadByte();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossKickTeammate : IProtoBody {
		public uint _player_id;

		public BossKickTeammate() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 4;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossKickTeammateNotify : IProtoBody {
		public uint _kicked_player_id;

		public BossKickTeammateNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 4;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_kicked_player_id);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_kicked_player_id = ps.ReadUInt32();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossLeaveTeam : IProtoBody {

		public BossLeaveTeam() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	public class BossLeaveTeamNotify : IProtoBody {
		public uint _player_id;

		public BossLeaveTeamNotify() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 4;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossLuckyHero : IProtoBody {
		public ushort _hero_id;
		/// <summary>
		/// Sent with WriteFloat. The 6 in Size counts it as 4 bytes beside the 2-byte hero id.
		/// </summary>
		public float _atk_fix;

		public BossLuckyHero() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 6;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_hero_id);
			ps.WriteFloat(_atk_fix);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_hero_id = ps.ReadUInt16();
				_atk_fix = ps.ReadFloat();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossPlayerHeroStat : IProtoBody {
		public ushort _hero_id;
		public byte _level;
		public byte _star;
		public byte _rank;
		public byte _breach_level;
		/// <summary>
		/// The widest field of the item: 4 bytes, which together with the 2-byte id and four single
		/// bytes makes up its fixed 10.
		/// </summary>
		public uint _hurt;

		public BossPlayerHeroStat() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 10;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_level);
			ps.WriteByte(_star);
			ps.WriteByte(_rank);
			ps.WriteByte(_breach_level);
			ps.WriteUInt32(_hurt);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_hero_id = ps.ReadUInt16();
				_level = ps.ReadByte();
				_star = ps.ReadByte();
				_rank = ps.ReadByte();
				_breach_level = ps.ReadByte();
				_hurt = ps.ReadUInt32();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// A per-player block in BossFightResult: ids, a name, and a counted list of fixed 10-byte hero
	/// stats.
	/// </summary>
	public class BossPlayerStat : IProtoBody {
		public uint _gid;
		public uint _player_id;
		public string _name;
		public List<BossPlayerHeroStat> _hero_stats = new List<BossPlayerHeroStat>();

		public BossPlayerStat() {
		}

		//SERVERENV
		internal override int Size {
			// The 11 is 4 gid + 4 player id + 2 list count + 1 for the name. For example, name
			// "Kai" with two hero stats gives 3 + 20 + 11 = 34.
			get {
				int __size = 0;
				if (_name != null) {
					__size += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
				for (int __i = 0; __i < _hero_stats.Count; __i++) {
					__size += _hero_stats[__i].Size;
				}
				__size += 11;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_gid);
			ps.WriteUInt32(_player_id);
			ps.WriteUtf8StringZ(_name);
			ps.WriteUInt16((ushort)_hero_stats.Count);
			for (int __i = 0; __i < _hero_stats.Count; __i++) {
				_hero_stats[__i].Pack(ps);
			}
		}

		/// <summary>
		/// The hero stat count is read only after the name, so a name that decodes to the wrong
		/// length misplaces the count and every stat after it.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_gid = ps.ReadUInt32();
				_player_id = ps.ReadUInt32();
				_name = ps.ReadUtf8StringZ();

				ushort __num_hero_stats = ps.ReadUInt16();
				for (int __i = 0; __i < __num_hero_stats; __i++) {
					BossPlayerHeroStat __v = new BossPlayerHeroStat();
					if (!__v.Unpack(ps)) {
						return false;
					}
					_hero_stats.Add(__v);
				}
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	/// <summary>
	/// A fixed 4 bytes: 2 for the boss id, 1 for the level, 1 for the flag.
	/// </summary>
	public class BossProgress : IProtoBody {
		public ushort _boss_id;
		public byte _boss_level;
		public bool _available;

		public BossProgress() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 4;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_boss_id);
			ps.WriteByte(_boss_level);
			ps.WriteBool(_available);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_id = ps.ReadUInt16();
				_boss_level = ps.ReadByte();
				_available = ps.ReadBool();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossQueryBossProgress : IProtoBody {

		public BossQueryBossProgress() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	/// <summary>
	/// Holds four byte counters and then two separately counted lists. The lucky heroes come first
	/// on the wire, then the progress entries.
	/// </summary>
	public class BossQueryBossProgressOk : IProtoBody {
		public byte _boss_reward_times;
		public byte _boss_summon_times;
		public byte _boss_downgrade_times;
		public byte _boss_buy_times;
		public List<BossLuckyHero> _lucky_heroes = new List<BossLuckyHero>();
		public List<BossProgress> _boss_progresses = new List<BossProgress>();

		public BossQueryBossProgressOk() {
		}

		//SERVERENV
		internal override int Size {
			// The 8 is the four counter bytes plus two 2-byte list counts. For example, one lucky
			// hero (6) and three progress entries (3 × 4) give 6 + 12 + 8 = 26.
			get {
				int __size = 0;
				for (int __i = 0; __i < _lucky_heroes.Count; __i++) {
					__size += _lucky_heroes[__i].Size;
				}
				for (int __i = 0; __i < _boss_progresses.Count; __i++) {
					__size += _boss_progresses[__i].Size;
				}
				__size += 8;
				return __size;
			}
		}

		/// <summary>
		/// The second count is written only after every lucky hero, so the decoder reaches it only
		/// after reading exactly that many 6-byte items.
		/// </summary>
		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_boss_reward_times);
			ps.WriteByte(_boss_summon_times);
			ps.WriteByte(_boss_downgrade_times);
			ps.WriteByte(_boss_buy_times);
			ps.WriteUInt16((ushort)_lucky_heroes.Count);
			for (int __i = 0; __i < _lucky_heroes.Count; __i++) {
				_lucky_heroes[__i].Pack(ps);
			}
			ps.WriteUInt16((ushort)_boss_progresses.Count);
			for (int __i = 0; __i < _boss_progresses.Count; __i++) {
				_boss_progresses[__i].Pack(ps);
			}
		}

		/// <summary>
		/// A failure in either list returns false at once. Entries already added to either list are
		/// left in place.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_reward_times = ps.ReadByte();
				_boss_summon_times = ps.ReadByte();
				_boss_downgrade_times = ps.ReadByte();
				_boss_buy_times = ps.ReadByte();

				ushort __num_lucky_heroes = ps.ReadUInt16();
				for (int __i = 0; __i < __num_lucky_heroes; __i++) {
					BossLuckyHero __v = new BossLuckyHero();
					if (!__v.Unpack(ps)) {
						return false;
					}
					_lucky_heroes.Add(__v);
				}

				ushort __num_boss_progresses = ps.ReadUInt16();
				for (int __i = 0; __i < __num_boss_progresses; __i++) {
					BossProgress __v = new BossProgress();
					if (!__v.Unpack(ps)) {
						return false;
					}
					_boss_progresses.Add(__v);
				}
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossQueryInviteeList2 : IProtoBody {

		public BossQueryInviteeList2() {
		}

		//SERVERENV
		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			return true;
		}
		//END
	}
	/// <summary>
	/// The body is just a counted list of BossInvitee2, so an empty list encodes as the 2-byte
	/// count alone.
	/// </summary>
	public class BossQueryInviteeList2Ok : IProtoBody {
		public List<BossInvitee2> _invitees = new List<BossInvitee2>();

		public BossQueryInviteeList2Ok() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				for (int __i = 0; __i < _invitees.Count; __i++) {
					__size += _invitees[__i].Size;
				}
				__size += 2;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_invitees.Count);
			for (int __i = 0; __i < _invitees.Count; __i++) {
				_invitees[__i].Pack(ps);
			}
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				ushort __num_invitees = ps.ReadUInt16();
				for (int __i = 0; __i < __num_invitees; __i++) {
					BossInvitee2 __v = new BossInvitee2();
					if (!__v.Unpack(ps)) {
						return false;
					}
					_invitees.Add(__v);
				}
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
	public class BossQueryRankDetail : IProtoBody {
		/// <summary>
		/// A ushort on the wire, so values from 0 to 65535 can be sent. It is the only field, which
		/// makes the size a fixed 2.
		/// </summary>
		public ushort _rank;

		public BossQueryRankDetail() {
		}

		//SERVERENV
		internal override int Size {
			get {
				int __size = 0;
				__size += 2;
				return __size;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_rank);
		}

		internal override bool Unpack(ProtoBodyStream ps) {
			try {
				_rank = ps.ReadUInt16();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
		//END
	}
//SERVERENV
}
//END

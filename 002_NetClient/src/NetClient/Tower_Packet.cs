/*
 * Defines fixed-layout binary message bodies: each class derives from IProtoBody and overrides
 * Size, Pack and Unpack so that all three walk the same fields in the same order. Size predicts
 * how many bytes Pack will write. Pack writes scalars through ProtoBodyStream, writes each list as
 * a 16-bit count followed by its elements, and lets nested bodies (OtherItem2, GainItemBatch,
 * TowerClient and others) pack themselves. Unpack reads that same sequence back and returns false
 * if a nested body fails or the stream raises its EosException. Strings use the "Z" UTF-8 calls,
 * and Size counts one byte beyond each string's UTF-8 length.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace NetClient {
	/// <summary>
	/// Star byte followed by a record string; _stars goes first on the wire.
	/// </summary>
	public class TowerFightWin2 : IProtoBody {
		public byte _stars;
		public string _record;

		public TowerFightWin2 () {}

		/// <summary>
		/// Counts one byte for _stars, the record's UTF-8 bytes, and one more byte for the string
		/// itself, so a null record sizes to 2 and a record "ab" sizes to 4.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				if (_record != null) {
					size += Encoding.UTF8.GetByteCount(_record);
				}
				size += 2;
				return size;
			}
		}

		/// <summary>
		/// The write order here must mirror Unpack exactly; swapping two writes on one side only
		/// would shift every later field the reader sees.
		/// </summary>
		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteByte(_stars);
			ps.WriteUtf8StringZ(_record);
		}

		/// <summary>
		/// Reads fields in Pack's order. The stream's EosException is caught and reported as false,
		/// and any field assigned before the exception keeps its new value.
		/// </summary>
		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_stars = ps.ReadByte();
				_record = ps.ReadUtf8StringZ();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Same leading layout as TowerFightWin2, with a counted list of FightDataCheatCheck entries
	/// after the record.
	/// </summary>
	public class TowerFightWin3 : IProtoBody {
		public byte _stars;
		public string _record;
		/// <summary>
		/// Starts as an empty list so Size and Pack can iterate without a null check; Unpack
		/// appends to it rather than replacing it, so unpacking into one instance twice accumulates
		/// entries.
		/// </summary>
		public List<FightDataCheatCheck> _check_info = new List<FightDataCheatCheck>();

		public TowerFightWin3 () {}

		/// <summary>
		/// Fixed part is 1 (_stars) + 1 (string's extra byte) + 2 (list count) = 4, plus the
		/// record's bytes and each entry's own Size; a record "ab" with no checks gives 6.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				if (_record != null) {
					size += Encoding.UTF8.GetByteCount(_record);
				}
				for (int i = 0; i < _check_info.Count; ++i) {
					size += _check_info[i].Size;
				}
				size += 4;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteByte(_stars);
			ps.WriteUtf8StringZ(_record);
			// The cast keeps only the low 16 bits of Count, so the count matches the entries
			// written after it only while the list holds 65535 items or fewer.
			ps.WriteUInt16((ushort)_check_info.Count);
			for (int i = 0; i < _check_info.Count; ++i) {
				_check_info[i].Pack(ps);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_stars = ps.ReadByte();
				_record = ps.ReadUtf8StringZ();
				// The count read here bounds the loop. A false from any entry's Unpack ends this
				// method with false, leaving the entries already added in _check_info.
				ushort _check_info_size = ps.ReadUInt16();
				for (int i = 0; i < _check_info_size; ++i) {
					FightDataCheatCheck checkInfo = new FightDataCheatCheck();
					if (!checkInfo.Unpack(ps)) {
						return false;
					}
					_check_info.Add(checkInfo);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Star byte followed by a counted list of OtherItem2 rewards.
	/// </summary>
	public class TowerFightWinOk : IProtoBody {
		public byte _stars;
		public List<OtherItem2> _rewards = new List<OtherItem2>();

		public TowerFightWinOk () {}

		/// <summary>
		/// 1 byte for _stars plus 2 for the count gives the fixed 3; if each of two rewards sized
		/// to 5, the total would be 13.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _rewards.Count; ++i) {
					size += _rewards[i].Size;
				}
				size += 3;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteByte(_stars);
			// The count is written before any reward so the reader knows how many OtherItem2
			// bodies follow.
			ps.WriteUInt16((ushort)_rewards.Count);
			for (int i = 0; i < _rewards.Count; ++i) {
				_rewards[i].Pack(ps);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_stars = ps.ReadByte();
				// Rewards are read one by one into fresh OtherItem2 instances and added only after
				// a successful Unpack.
				ushort _rewards_size = ps.ReadUInt16();
				for (int i = 0; i < _rewards_size; ++i) {
					OtherItem2 rewardItem = new OtherItem2();
					if (!rewardItem.Unpack(ps)) {
						return false;
					}
					_rewards.Add(rewardItem);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Star byte followed by an embedded GainItemBatch, which carries no count prefix of its own
	/// here.
	/// </summary>
	public class TowerFightWinOk2 : IProtoBody {
		public byte _stars;
		/// <summary>
		/// Initialised at construction, so Size, Pack and Unpack use it without a null check;
		/// Unpack fills this same instance.
		/// </summary>
		public GainItemBatch _rewards = new GainItemBatch();

		public TowerFightWinOk2 () {}

		/// <summary>
		/// The batch's own Size plus 1 for _stars.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				size += _rewards.Size;
				size += 1;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteByte(_stars);
			_rewards.Pack(ps);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_stars = ps.ReadByte();
				// A false from the batch is passed straight up as the result of this Unpack.
				if (!_rewards.Unpack(ps)) {
					return false;
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Single 16-bit _stars value; Size is always 2.
	/// </summary>
	public class TowerQueryGainStarReward : IProtoBody {
		public ushort _stars;

		public TowerQueryGainStarReward () {}

		internal override int Size {
			get {
				int size = 0;
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16(_stars);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_stars = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Same two-byte layout as TowerQueryGainStarReward, so nothing in the bytes tells the two
	/// bodies apart.
	/// </summary>
	public class TowerQueryGainStarReward2 : IProtoBody {
		public ushort _stars;

		public TowerQueryGainStarReward2 () {}

		internal override int Size {
			get {
				int size = 0;
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16(_stars);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_stars = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Only a counted list of OtherItem2 rewards; an empty list packs to the 2-byte count alone.
	/// </summary>
	public class TowerQueryGainStarRewardOk : IProtoBody {
		public List<OtherItem2> _rewards = new List<OtherItem2>();

		public TowerQueryGainStarRewardOk () {}

		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _rewards.Count; ++i) {
					size += _rewards[i].Size;
				}
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_rewards.Count);
			for (int i = 0; i < _rewards.Count; ++i) {
				_rewards[i].Pack(ps);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				// The count comes first and decides how many OtherItem2 bodies are read.
				ushort _rewards_size = ps.ReadUInt16();
				for (int i = 0; i < _rewards_size; ++i) {
					OtherItem2 rewardItem = new OtherItem2();
					if (!rewardItem.Unpack(ps)) {
						return false;
					}
					_rewards.Add(rewardItem);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// The body is just the embedded batch, so Size and the bytes written both come entirely from
	/// GainItemBatch.
	/// </summary>
	public class TowerQueryGainStarRewardOk2 : IProtoBody {
		public GainItemBatch _rewards = new GainItemBatch();

		public TowerQueryGainStarRewardOk2 () {}

		internal override int Size {
			get {
				int size = 0;
				size += _rewards.Size;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			_rewards.Pack(ps);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				if (!_rewards.Unpack(ps)) {
					return false;
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Empty body: Size is 0, Pack writes nothing and Unpack reads nothing and returns true, so
	/// only the message type carries meaning.
	/// </summary>
	public class TowerQueryProgress : IProtoBody {

		public TowerQueryProgress () {}

		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			return true;
		}
	}

	/// <summary>
	/// Empty body with the same behaviour as TowerQueryProgress.
	/// </summary>
	public class TowerQueryProgress2 : IProtoBody {

		public TowerQueryProgress2 () {}

		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			return true;
		}
	}

	/// <summary>
	/// Four scalar fields followed by a counted list of TowerClient2 entries.
	/// </summary>
	public class TowerQueryProgress2Ok : IProtoBody {
		public uint _coin;
		public uint _history_max_star;
		public bool _flag;
		public byte _reset_count;
		public List<TowerClient2> _tower_set = new List<TowerClient2>();

		public TowerQueryProgress2Ok () {}

		/// <summary>
		/// Fixed part is 4 (_coin) + 4 (_history_max_star) + 1 (_flag) + 1 (_reset_count) + 2
		/// (count) = 12, which counts WriteBool as one byte.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _tower_set.Count; ++i) {
					size += _tower_set[i].Size;
				}
				size += 12;
				return size;
			}
		}

		/// <summary>
		/// Wire order is _coin, _history_max_star, _flag, _reset_count, then the tower list; Unpack
		/// reads in that same order.
		/// </summary>
		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt32(_coin);
			ps.WriteUInt32(_history_max_star);
			ps.WriteBool(_flag);
			ps.WriteByte(_reset_count);
			ps.WriteUInt16((ushort)_tower_set.Count);
			for (int i = 0; i < _tower_set.Count; ++i) {
				_tower_set[i].Pack(ps);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_coin = ps.ReadUInt32();
				_history_max_star = ps.ReadUInt32();
				_flag = ps.ReadBool();
				_reset_count = ps.ReadByte();
				// Each TowerClient2 is unpacked into a new instance; the first failure returns
				// false with earlier towers already in _tower_set.
				ushort _tower_set_size = ps.ReadUInt16();
				for (int i = 0; i < _tower_set_size; ++i) {
					TowerClient2 tower = new TowerClient2();
					if (!tower.Unpack(ps)) {
						return false;
					}
					_tower_set.Add(tower);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Three counted lists in a row: daily rewards, _tmr_rewards, then TowerClient entries.
	/// </summary>
	public class TowerQueryProgressOk : IProtoBody {
		public List<OtherItem2> _daily_rewards = new List<OtherItem2>();
		public List<OtherItem2> _tmr_rewards = new List<OtherItem2>();
		public List<TowerClient> _tower_set = new List<TowerClient>();

		public TowerQueryProgressOk () {}

		/// <summary>
		/// Each list has its own 2-byte count, giving the fixed 6; with all three lists empty the
		/// body is three zero counts, 6 bytes.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _daily_rewards.Count; ++i) {
					size += _daily_rewards[i].Size;
				}
				for (int i = 0; i < _tmr_rewards.Count; ++i) {
					size += _tmr_rewards[i].Size;
				}
				for (int i = 0; i < _tower_set.Count; ++i) {
					size += _tower_set[i].Size;
				}
				size += 6;
				return size;
			}
		}

		/// <summary>
		/// Each list is written as count then elements before the next list begins, so the reader
		/// can find where the next count starts.
		/// </summary>
		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_daily_rewards.Count);
			for (int i = 0; i < _daily_rewards.Count; ++i) {
				_daily_rewards[i].Pack(ps);
			}
			ps.WriteUInt16((ushort)_tmr_rewards.Count);
			for (int i = 0; i < _tmr_rewards.Count; ++i) {
				_tmr_rewards[i].Pack(ps);
			}
			ps.WriteUInt16((ushort)_tower_set.Count);
			for (int i = 0; i < _tower_set.Count; ++i) {
				_tower_set[i].Pack(ps);
			}
		}

		/// <summary>
		/// Reads the three lists in Pack's order. A failure in an earlier list returns false before
		/// later counts are read, leaving those lists unchanged.
		/// </summary>
		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				ushort _daily_rewards_size = ps.ReadUInt16();
				for (int i = 0; i < _daily_rewards_size; ++i) {
					OtherItem2 dailyReward = new OtherItem2();
					if (!dailyReward.Unpack(ps)) {
						return false;
					}
					_daily_rewards.Add(dailyReward);
				}
				ushort _tmr_rewards_size = ps.ReadUInt16();
				for (int i = 0; i < _tmr_rewards_size; ++i) {
					OtherItem2 tmrReward = new OtherItem2();
					if (!tmrReward.Unpack(ps)) {
						return false;
					}
					_tmr_rewards.Add(tmrReward);
				}
				ushort _tower_set_size = ps.ReadUInt16();
				for (int i = 0; i < _tower_set_size; ++i) {
					TowerClient tower = new TowerClient();
					if (!tower.Unpack(ps)) {
						return false;
					}
					_tower_set.Add(tower);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Single 16-bit _rank; Size is always 2.
	/// </summary>
	public class TowerQueryRankDetail : IProtoBody {
		public ushort _rank;

		public TowerQueryRankDetail () {}

		internal override int Size {
			get {
				int size = 0;
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16(_rank);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_rank = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Counted list of HeroInfo3 entries, each packed by its own Pack.
	/// </summary>
	public class TowerQueryRankDetailOk : IProtoBody {
		public List<HeroInfo3> _heros = new List<HeroInfo3>();

		public TowerQueryRankDetailOk () {}

		/// <summary>
		/// 2 bytes for the count plus each hero's Size.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _heros.Count; ++i) {
					size += _heros[i].Size;
				}
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_heros.Count);
			for (int i = 0; i < _heros.Count; ++i) {
				_heros[i].Pack(ps);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				ushort _heros_size = ps.ReadUInt16();
				for (int i = 0; i < _heros_size; ++i) {
					HeroInfo3 hero = new HeroInfo3();
					if (!hero.Unpack(ps)) {
						return false;
					}
					_heros.Add(hero);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Empty body: no bytes in either direction, and Unpack always succeeds.
	/// </summary>
	public class TowerQueryRankList : IProtoBody {

		public TowerQueryRankList () {}

		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			return true;
		}
	}

	/// <summary>
	/// Two 16-bit scalars followed by a counted list of TowerRankInfo rows.
	/// </summary>
	public class TowerQueryRankListOk : IProtoBody {
		public ushort _my_rank;
		public ushort _my_layer;
		public List<TowerRankInfo> _rank_infos = new List<TowerRankInfo>();

		public TowerQueryRankListOk () {}

		/// <summary>
		/// _my_rank, _my_layer and the list count take 2 bytes each, giving the fixed 6.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _rank_infos.Count; ++i) {
					size += _rank_infos[i].Size;
				}
				size += 6;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16(_my_rank);
			ps.WriteUInt16(_my_layer);
			ps.WriteUInt16((ushort)_rank_infos.Count);
			for (int i = 0; i < _rank_infos.Count; ++i) {
				_rank_infos[i].Pack(ps);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_my_rank = ps.ReadUInt16();
				_my_layer = ps.ReadUInt16();
				// Rows are unpacked in order into new TowerRankInfo instances; a failing row stops
				// the read with false.
				ushort _rank_infos_size = ps.ReadUInt16();
				for (int i = 0; i < _rank_infos_size; ++i) {
					TowerRankInfo rankInfo = new TowerRankInfo();
					if (!rankInfo.Unpack(ps)) {
						return false;
					}
					_rank_infos.Add(rankInfo);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Empty body: no bytes in either direction, and Unpack always succeeds.
	/// </summary>
	public class TowerQueryStarRewards : IProtoBody {

		public TowerQueryStarRewards () {}

		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			return true;
		}
	}

	/// <summary>
	/// Counted list of raw 16-bit values rather than nested bodies.
	/// </summary>
	public class TowerQueryStarRewardsOk : IProtoBody {
		public List<ushort> _list = new List<ushort>();

		public TowerQueryStarRewardsOk () {}

		internal override int Size {
			get {
				int size = 0;
				// Every element is exactly 2 bytes, so three entries give 3 × 2 + 2 = 8.
				size += _list.Count * 2;
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_list.Count);
			for (int i = 0; i < _list.Count; ++i) {
				ps.WriteUInt16(_list[i]);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				ushort _list_size = ps.ReadUInt16();
				for (int i = 0; i < _list_size; ++i) {
					// Elements are read directly with ReadUInt16, so running out of data surfaces
					// only as EosException, which becomes false.
					_list.Add(ps.ReadUInt16());
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Rank row: _rank, a name string, _level, _icon and _layer, in that wire order.
	/// </summary>
	public class TowerRankInfo : IProtoBody {
		public ushort _rank;
		public string _name;
		public ushort _level;
		public byte _icon;
		public ushort _layer;

		public TowerRankInfo () {}

		/// <summary>
		/// Fixed bytes are 2 (_rank) + 1 (string's extra byte) + 2 (_level) + 1 (_icon) + 2
		/// (_layer) = 8; a name "abc" makes it 11.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				if (_name != null) {
					size += Encoding.UTF8.GetByteCount(_name);
				}
				size += 8;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16(_rank);
			// The name sits between _rank and _level, so the reader must consume the whole string
			// before it can reach _level.
			ps.WriteUtf8StringZ(_name);
			ps.WriteUInt16(_level);
			ps.WriteByte(_icon);
			ps.WriteUInt16(_layer);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_rank = ps.ReadUInt16();
				_name = ps.ReadUtf8StringZ();
				_level = ps.ReadUInt16();
				_icon = ps.ReadByte();
				_layer = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Empty body: no bytes in either direction, and Unpack always succeeds.
	/// </summary>
	public class TowerRequireReset : IProtoBody {

		public TowerRequireReset () {}

		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			return true;
		}
	}

	/// <summary>
	/// Empty body: no bytes in either direction, and Unpack always succeeds.
	/// </summary>
	public class TowerRequireSweep : IProtoBody {

		public TowerRequireSweep () {}

		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			return true;
		}
	}

	/// <summary>
	/// Counted list of TowerSweepClient results.
	/// </summary>
	public class TowerRequireSweepOk : IProtoBody {
		public List<TowerSweepClient> _res = new List<TowerSweepClient>();

		public TowerRequireSweepOk () {}

		/// <summary>
		/// 2 bytes for the count plus each result's Size, which is its batch's Size plus one byte.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _res.Count; ++i) {
					size += _res[i].Size;
				}
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_res.Count);
			for (int i = 0; i < _res.Count; ++i) {
				_res[i].Pack(ps);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				ushort _res_size = ps.ReadUInt16();
				for (int i = 0; i < _res_size; ++i) {
					TowerSweepClient sweepResult = new TowerSweepClient();
					if (!sweepResult.Unpack(ps)) {
						return false;
					}
					_res.Add(sweepResult);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Tower id byte followed by an embedded GainItemBatch; used as the element type of
	/// TowerRequireSweepOk's list.
	/// </summary>
	public class TowerSweepClient : IProtoBody {
		public byte _tower_id;
		public GainItemBatch _rewards = new GainItemBatch();

		public TowerSweepClient () {}

		/// <summary>
		/// The batch's Size plus 1 for _tower_id.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				size += _rewards.Size;
				size += 1;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteByte(_tower_id);
			_rewards.Pack(ps);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_tower_id = ps.ReadByte();
				// A false from the batch ends this Unpack with false after _tower_id has already
				// been set.
				if (!_rewards.Unpack(ps)) {
					return false;
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Two single-byte fields, so Size is always 2; used as the list element in TrialFightWin2 and
	/// TrialFightWin3.
	/// </summary>
	public class TriaResult : IProtoBody {
		public byte _type;
		public byte _num;

		public TriaResult () {}

		internal override int Size {
			get {
				int size = 0;
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteByte(_type);
			ps.WriteByte(_num);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_type = ps.ReadByte();
				_num = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Single 16-bit _trial_id; Size is always 2.
	/// </summary>
	public class TrialBeginFight : IProtoBody {
		public ushort _trial_id;

		public TrialBeginFight () {}

		internal override int Size {
			get {
				int size = 0;
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16(_trial_id);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_trial_id = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Two bytes, _type then _times; used as the element of TrialQueryDailyActivityOk's list.
	/// </summary>
	public class TrialClient : IProtoBody {
		public byte _type;
		public byte _times;

		public TrialClient () {}

		internal override int Size {
			get {
				int size = 0;
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteByte(_type);
			ps.WriteByte(_times);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_type = ps.ReadByte();
				_times = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Empty body: no bytes in either direction, and Unpack always succeeds.
	/// </summary>
	public class TrialFightLose : IProtoBody {

		public TrialFightLose () {}

		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			return true;
		}
	}

	/// <summary>
	/// Only a record string on the wire.
	/// </summary>
	public class TrialFightLose2 : IProtoBody {
		public string _record;

		public TrialFightLose2 () {}

		/// <summary>
		/// The record's UTF-8 bytes plus one, so a null or empty record sizes to 1.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				if (_record != null) {
					size += Encoding.UTF8.GetByteCount(_record);
				}
				size += 1;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUtf8StringZ(_record);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_record = ps.ReadUtf8StringZ();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Single byte _num; Size is always 1.
	/// </summary>
	public class TrialFightWin : IProtoBody {
		public byte _num;

		public TrialFightWin () {}

		internal override int Size {
			get {
				int size = 0;
				size += 1;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteByte(_num);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_num = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Counted TriaResult list followed by a record string, which is the reverse of TowerFightWin2,
	/// where the scalar comes before the string.
	/// </summary>
	public class TrialFightWin2 : IProtoBody {
		public string _record;
		public List<TriaResult> _res = new List<TriaResult>();

		public TrialFightWin2 () {}

		/// <summary>
		/// Fixed 3 is the 2-byte count plus the string's extra byte; two results (2 bytes each)
		/// with record "ab" give 3 + 4 + 2 = 9.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _res.Count; ++i) {
					size += _res[i].Size;
				}
				if (_record != null) {
					size += Encoding.UTF8.GetByteCount(_record);
				}
				size += 3;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_res.Count);
			for (int i = 0; i < _res.Count; ++i) {
				_res[i].Pack(ps);
			}
			// The record follows the last result, so Unpack can read it only after the whole list
			// has been read.
			ps.WriteUtf8StringZ(_record);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				ushort _res_size = ps.ReadUInt16();
				for (int i = 0; i < _res_size; ++i) {
					TriaResult trialResult = new TriaResult();
					if (!trialResult.Unpack(ps)) {
						return false;
					}
					_res.Add(trialResult);
				}
				_record = ps.ReadUtf8StringZ();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Wire order is the batch first and then _left_time, which is the reverse of the field
	/// declarations; Pack and Unpack both keep the batch-first order.
	/// </summary>
	public class TrialFightWin2Ok : IProtoBody {
		public byte _left_time;
		public GainItemBatch _rewards = new GainItemBatch();

		public TrialFightWin2Ok () {}

		/// <summary>
		/// The batch's Size plus 1 for _left_time.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				size += _rewards.Size;
				size += 1;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			_rewards.Pack(ps);
			ps.WriteByte(_left_time);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				// _left_time is read only when the batch unpacks successfully, so on failure it
				// keeps its previous value.
				if (!_rewards.Unpack(ps)) {
					return false;
				}
				_left_time = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// TrialFightWin2's layout with a counted FightDataCheatCheck list appended after the record.
	/// </summary>
	public class TrialFightWin3 : IProtoBody {
		public string _record;
		public List<TriaResult> _res = new List<TriaResult>();
		public List<FightDataCheatCheck> _check_info = new List<FightDataCheatCheck>();

		public TrialFightWin3 () {}

		/// <summary>
		/// Fixed 5 = 2 (result count) + 1 (string's extra byte) + 2 (check count); one result, a
		/// null record and no checks give 5 + 2 = 7.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _res.Count; ++i) {
					size += _res[i].Size;
				}
				if (_record != null) {
					size += Encoding.UTF8.GetByteCount(_record);
				}
				for (int i = 0; i < _check_info.Count; ++i) {
					size += _check_info[i].Size;
				}
				size += 5;
				return size;
			}
		}

		/// <summary>
		/// Order is the result list, the record, then the check list; both counts are written just
		/// before their own elements.
		/// </summary>
		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_res.Count);
			for (int i = 0; i < _res.Count; ++i) {
				_res[i].Pack(ps);
			}
			ps.WriteUtf8StringZ(_record);
			ps.WriteUInt16((ushort)_check_info.Count);
			for (int i = 0; i < _check_info.Count; ++i) {
				_check_info[i].Pack(ps);
			}
		}

		/// <summary>
		/// Mirrors Pack. A failure in the result list returns before _record and the check count
		/// are read.
		/// </summary>
		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				ushort _res_size = ps.ReadUInt16();
				for (int i = 0; i < _res_size; ++i) {
					TriaResult trialResult = new TriaResult();
					if (!trialResult.Unpack(ps)) {
						return false;
					}
					_res.Add(trialResult);
				}
				_record = ps.ReadUtf8StringZ();
				ushort _check_info_size = ps.ReadUInt16();
				for (int i = 0; i < _check_info_size; ++i) {
					FightDataCheatCheck checkInfo = new FightDataCheatCheck();
					if (!checkInfo.Unpack(ps)) {
						return false;
					}
					_check_info.Add(checkInfo);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Same layout as TrialFightWin2Ok: the batch, then one _left_time byte.
	/// </summary>
	public class TrialFightWinOk : IProtoBody {
		public byte _left_time;
		public GainItemBatch _rewards = new GainItemBatch();

		public TrialFightWinOk () {}

		internal override int Size {
			get {
				int size = 0;
				size += _rewards.Size;
				size += 1;
				return size;
			}
		}

		/// <summary>
		/// The batch is written before _left_time; Unpack depends on that order.
		/// </summary>
		internal override void Pack (ProtoBodyStream ps) {
			_rewards.Pack(ps);
			ps.WriteByte(_left_time);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				if (!_rewards.Unpack(ps)) {
					return false;
				}
				_left_time = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Fixed seven-byte entry used in TrialQueryGradeKillsProgressOk's list.
	/// </summary>
	public class TrialGradeKillsClient : IProtoBody {
		public ushort _trial_id;
		public byte _kills;
		public uint _power;

		public TrialGradeKillsClient () {}

		/// <summary>
		/// 2 (_trial_id) + 1 (_kills) + 4 (_power) = 7, with no variable part.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				size += 7;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16(_trial_id);
			ps.WriteByte(_kills);
			ps.WriteUInt32(_power);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_trial_id = ps.ReadUInt16();
				_kills = ps.ReadByte();
				_power = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Fixed three-byte entry: 2 for _trial_id and 1 for _star.
	/// </summary>
	public class TrialGradeStarClient : IProtoBody {
		public ushort _trial_id;
		public byte _star;

		public TrialGradeStarClient () {}

		internal override int Size {
			get {
				int size = 0;
				size += 3;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16(_trial_id);
			ps.WriteByte(_star);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_trial_id = ps.ReadUInt16();
				_star = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Empty body: no bytes in either direction, and Unpack always succeeds.
	/// </summary>
	public class TrialQueryDailyActivity : IProtoBody {

		public TrialQueryDailyActivity () {}

		internal override int Size {
			get {
				return 0;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			return true;
		}
	}

	/// <summary>
	/// Counted list of TrialClient entries, each exactly 2 bytes.
	/// </summary>
	public class TrialQueryDailyActivityOk : IProtoBody {
		public List<TrialClient> _trials = new List<TrialClient>();

		public TrialQueryDailyActivityOk () {}

		/// <summary>
		/// With TrialClient fixed at 2 bytes, n entries give 2n + 2; four entries give 10.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _trials.Count; ++i) {
					size += _trials[i].Size;
				}
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_trials.Count);
			for (int i = 0; i < _trials.Count; ++i) {
				_trials[i].Pack(ps);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				// Each TrialClient is read into a new instance and added only after its Unpack
				// succeeds.
				ushort _trials_size = ps.ReadUInt16();
				for (int i = 0; i < _trials_size; ++i) {
					TrialClient trial = new TrialClient();
					if (!trial.Unpack(ps)) {
						return false;
					}
					_trials.Add(trial);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// _type here is 16 bits, while TrialQueryGradeStarProgress uses a single byte for its _type,
	/// so their bodies differ in length.
	/// </summary>
	public class TrialQueryGradeKillsProgress : IProtoBody {
		public ushort _type;

		public TrialQueryGradeKillsProgress () {}

		internal override int Size {
			get {
				int size = 0;
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16(_type);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_type = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Counted list of seven-byte TrialGradeKillsClient entries.
	/// </summary>
	public class TrialQueryGradeKillsProgressOk : IProtoBody {
		public List<TrialGradeKillsClient> _grades = new List<TrialGradeKillsClient>();

		public TrialQueryGradeKillsProgressOk () {}

		/// <summary>
		/// 2 for the count plus 7 per entry, so three grades give 23.
		/// </summary>
		internal override int Size {
			get {
				int size = 0;
				for (int i = 0; i < _grades.Count; ++i) {
					size += _grades[i].Size;
				}
				size += 2;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_grades.Count);
			for (int i = 0; i < _grades.Count; ++i) {
				_grades[i].Pack(ps);
			}
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				// A failing grade returns false, with the grades read before it still in _grades.
				ushort _grades_size = ps.ReadUInt16();
				for (int i = 0; i < _grades_size; ++i) {
					TrialGradeKillsClient grade = new TrialGradeKillsClient();
					if (!grade.Unpack(ps)) {
						return false;
					}
					_grades.Add(grade);
				}
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Single byte _type; Size is always 1.
	/// </summary>
	public class TrialQueryGradeStarProgress : IProtoBody {
		public byte _type;

		public TrialQueryGradeStarProgress () {}

		internal override int Size {
			get {
				int size = 0;
				size += 1;
				return size;
			}
		}

		internal override void Pack (ProtoBodyStream ps) {
			ps.WriteByte(_type);
		}

		internal override bool Unpack (ProtoBodyStream ps) {
			try {
				_type = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	}
}

/*
 * Defines guild message bodies that are written to and read from a ProtoBodyStream. Each class
 * derives from IProtoBody and overrides three members that must agree. Size reports how many bytes
 * Pack will write. Pack writes the fields in a fixed order. Unpack reads them back in that same
 * order, returning false when the stream throws EosException or a nested element fails. Size
 * counts each string as its UTF-8 bytes plus one extra byte, and each list as a ushort count
 * followed by its elements' own bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace NetClient {
/// <summary>
/// Empty body: Size is 0, Pack writes nothing, and Unpack succeeds without reading, so it cannot
/// fail even when no bytes remain.
/// </summary>
public class GuildQueryJoinRequestList : IProtoBody {
	internal override int Size {
		get { return 0; }
	}
	internal override void Pack(ProtoBodyStream ps) {
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		return true;
	}
}
/// <summary>
/// Reply carrying a list of GuildJoinRequestInfo elements, laid out as a 2-byte count followed by
/// each element's own bytes.
/// </summary>
public class GuildQueryJoinRequestListOk : IProtoBody {
	/// <summary>
	/// Unpack appends to this list without clearing it, so decoding into a reused instance keeps
	/// any entries already present.
	/// </summary>
	public List<GuildJoinRequestInfo> _req_list = new List<GuildJoinRequestInfo>();
	internal override int Size {
		get {
			// The 2 covers the ushort count and each element adds its own Size, so an empty list
			// gives 2 and three 10-byte elements would give 32.
			int size = 2;
			foreach (GuildJoinRequestInfo info in _req_list) size += info.Size;
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		// The count is cast to ushort, so the list must hold at most 65535 entries for the written
		// count to match the number of elements packed after it.
		ps.WriteUInt16((ushort)_req_list.Count);
		foreach (GuildJoinRequestInfo info in _req_list) info.Pack(ps);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			// This count bounds the loop; a count larger than the remaining data ends in
			// EosException or a failed element Unpack, and both are reported as false.
			ushort count = ps.ReadUInt16();
			for (int i = 0; i < count; i++) {
				GuildJoinRequestInfo info = new GuildJoinRequestInfo();
				// Stops at the first element that fails to decode; entries already added stay in
				// the list, so a false result can leave a partly filled object.
				if (!info.Unpack(ps)) return false;
				_req_list.Add(info);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Empty body, handled the same way as GuildQueryJoinRequestList.
/// </summary>
public class GuildQueryLogList : IProtoBody {
	internal override int Size {
		get { return 0; }
	}
	internal override void Pack(ProtoBodyStream ps) {
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		return true;
	}
}
/// <summary>
/// Same count-then-elements layout as GuildQueryJoinRequestListOk, here with GuildLog entries; the
/// same 65535 limit and append-on-Unpack behaviour apply.
/// </summary>
public class GuildQueryLogListOk : IProtoBody {
	public List<GuildLog> _logs = new List<GuildLog>();
	internal override int Size {
		get {
			int size = 2;
			foreach (GuildLog log in _logs) size += log.Size;
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16((ushort)_logs.Count);
		foreach (GuildLog log in _logs) log.Pack(ps);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			ushort count = ps.ReadUInt16();
			for (int i = 0; i < count; i++) {
				GuildLog log = new GuildLog();
				if (!log.Unpack(ps)) return false;
				_logs.Add(log);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Empty body: nothing is written and Unpack always returns true.
/// </summary>
public class GuildQueryManageInfo : IProtoBody {
	internal override int Size {
		get { return 0; }
	}
	internal override void Pack(ProtoBodyStream ps) {
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		return true;
	}
}
/// <summary>
/// Carries the declaration text followed by the level and power join requirements.
/// </summary>
public class GuildQueryManageInfoOk : IProtoBody {
	public string _declaration;
	public byte _level_require;
	public uint _power_require;
	internal override int Size {
		get {
			// 6 = 1 extra byte for the declaration string + 1 for _level_require + 4 for
			// _power_require; a three-byte UTF-8 declaration makes the total 9.
			int size = 6;
			// A null declaration adds no text bytes here, leaving only the string's extra byte in
			// the fixed 6.
			if (_declaration != null) size += Encoding.UTF8.GetByteCount(_declaration);
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		// Fields carry no tags, so this write order must stay identical to the read order in
		// Unpack.
		ps.WriteUtf8StringZ(_declaration);
		ps.WriteByte(_level_require);
		ps.WriteUInt32(_power_require);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_declaration = ps.ReadUtf8StringZ();
			_level_require = ps.ReadByte();
			_power_require = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Empty body: nothing is written and Unpack always returns true.
/// </summary>
public class GuildQueryMyGuildInfo : IProtoBody {
	internal override int Size {
		get { return 0; }
	}
	internal override void Pack(ProtoBodyStream ps) {
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		return true;
	}
}
/// <summary>
/// Full guild snapshot. The wire order differs from the field declaration order: the member list
/// follows _max_members, the skill list follows _skill_medal, and _skill_medal_exchange_count comes
/// last.
/// </summary>
public class GuildQueryMyGuildInfoOk : IProtoBody {
	public uint _guild_id;
	public byte _icon;
	public string _name;
	public uint _exp;
	public byte _level;
	public string _notice;
	public string _leader_name;
	public string _vice_leader_name;
	public string _elite_name;
	public string _normal_name;
	public ushort _max_members;
	public uint _fund;
	public uint _skill_medal;
	public uint _skill_medal_exchange_count;
	public List<GuildMemberInfo> _members = new List<GuildMemberInfo>();
	public List<GuildSkillInfo> _skill_infos = new List<GuildSkillInfo>();
	internal override int Size {
		get {
			// 34 fixed bytes: 28 for numbers and counts (4 id, 1 icon, 4 exp, 1 level, 2 max
			// members, 2 member count, 4 fund, 4 medal, 2 skill count, 4 exchange count) plus one
			// extra byte for each of the six strings.
			int size = 34;
			// Each non-null string adds its UTF-8 byte count, so a name with three ASCII letters
			// adds 3, and a null one adds nothing.
			if (_name != null) size += Encoding.UTF8.GetByteCount(_name);
			if (_notice != null) size += Encoding.UTF8.GetByteCount(_notice);
			if (_leader_name != null) size += Encoding.UTF8.GetByteCount(_leader_name);
			if (_vice_leader_name != null) size += Encoding.UTF8.GetByteCount(_vice_leader_name);
			if (_elite_name != null) size += Encoding.UTF8.GetByteCount(_elite_name);
			if (_normal_name != null) size += Encoding.UTF8.GetByteCount(_normal_name);
			foreach (GuildMemberInfo member in _members) size += member.Size;
			foreach (GuildSkillInfo skill in _skill_infos) size += skill.Size;
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_guild_id);
		ps.WriteByte(_icon);
		ps.WriteUtf8StringZ(_name);
		ps.WriteUInt32(_exp);
		ps.WriteByte(_level);
		ps.WriteUtf8StringZ(_notice);
		ps.WriteUtf8StringZ(_leader_name);
		ps.WriteUtf8StringZ(_vice_leader_name);
		ps.WriteUtf8StringZ(_elite_name);
		ps.WriteUtf8StringZ(_normal_name);
		ps.WriteUInt16(_max_members);
		// Member count goes between _max_members and the members themselves; it is cast to ushort,
		// so more than 65535 members would not match the elements written.
		ps.WriteUInt16((ushort)_members.Count);
		foreach (GuildMemberInfo member in _members) member.Pack(ps);
		ps.WriteUInt32(_fund);
		ps.WriteUInt32(_skill_medal);
		ps.WriteUInt16((ushort)_skill_infos.Count);
		foreach (GuildSkillInfo skill in _skill_infos) skill.Pack(ps);
		// Written after the skill list so that it lines up with the final read in Unpack.
		ps.WriteUInt32(_skill_medal_exchange_count);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_guild_id = ps.ReadUInt32();
			_icon = ps.ReadByte();
			_name = ps.ReadUtf8StringZ();
			_exp = ps.ReadUInt32();
			_level = ps.ReadByte();
			_notice = ps.ReadUtf8StringZ();
			_leader_name = ps.ReadUtf8StringZ();
			_vice_leader_name = ps.ReadUtf8StringZ();
			_elite_name = ps.ReadUtf8StringZ();
			_normal_name = ps.ReadUtf8StringZ();
			_max_members = ps.ReadUInt16();
			// Each list is read with its own count; a failure inside either loop returns false at
			// once, leaving every later field at its previous value.
			ushort memberCount = ps.ReadUInt16();
			for (int i = 0; i < memberCount; i++) {
				GuildMemberInfo member = new GuildMemberInfo();
				if (!member.Unpack(ps)) return false;
				_members.Add(member);
			}
			// _fund is read only after every member has been decoded, so any change to
			// GuildMemberInfo's layout shifts every field read after it.
			_fund = ps.ReadUInt32();
			_skill_medal = ps.ReadUInt32();
			ushort skillCount = ps.ReadUInt16();
			for (int i = 0; i < skillCount; i++) {
				GuildSkillInfo skill = new GuildSkillInfo();
				if (!skill.Unpack(ps)) return false;
				_skill_infos.Add(skill);
			}
			_skill_medal_exchange_count = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Empty body: nothing is written and Unpack always returns true.
/// </summary>
public class GuildQueryMyJoinRequestList : IProtoBody {
	internal override int Size {
		get { return 0; }
	}
	internal override void Pack(ProtoBodyStream ps) {
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		return true;
	}
}
/// <summary>
/// List of GuildJoinRequest entries using the same 2-byte count prefix; Unpack appends and stops at
/// the first failed element.
/// </summary>
public class GuildQueryMyJoinRequestListOk : IProtoBody {
	public List<GuildJoinRequest> _request_list = new List<GuildJoinRequest>();
	internal override int Size {
		get {
			int size = 2;
			foreach (GuildJoinRequest request in _request_list) size += request.Size;
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16((ushort)_request_list.Count);
		foreach (GuildJoinRequest request in _request_list) request.Pack(ps);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			ushort count = ps.ReadUInt16();
			for (int i = 0; i < count; i++) {
				GuildJoinRequest request = new GuildJoinRequest();
				if (!request.Unpack(ps)) return false;
				_request_list.Add(request);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Paged query whose only field is the 2-byte _page_idx, so Size is fixed at 2.
/// </summary>
public class GuildQueryRecommendList : IProtoBody {
	public ushort _page_idx;
	internal override int Size {
		get { return 2; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16(_page_idx);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_page_idx = ps.ReadUInt16();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// List of GuildInfo entries behind a 2-byte count; the same 65535 limit and append-on-Unpack
/// behaviour apply.
/// </summary>
public class GuildQueryRecommendListOk : IProtoBody {
	public List<GuildInfo> _guild_infos = new List<GuildInfo>();
	internal override int Size {
		get {
			int size = 2;
			foreach (GuildInfo info in _guild_infos) size += info.Size;
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16((ushort)_guild_infos.Count);
		foreach (GuildInfo info in _guild_infos) info.Pack(ps);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			ushort count = ps.ReadUInt16();
			for (int i = 0; i < count; i++) {
				GuildInfo info = new GuildInfo();
				if (!info.Unpack(ps)) return false;
				_guild_infos.Add(info);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Empty body: nothing is written and Unpack always returns true.
/// </summary>
public class GuildQueryUgcBoxHelpList : IProtoBody {
	internal override int Size {
		get { return 0; }
	}
	internal override void Pack(ProtoBodyStream ps) {
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		return true;
	}
}
public class GuildQueryUgcBoxHelpListOk : IProtoBody {
	public byte _today_help_times;
	public uint _request_help_seconds_left;
	public List<GuildUgcBoxHelp> _help_list = new List<GuildUgcBoxHelp>();
	internal override int Size {
		get {
			// 7 = 1 for _today_help_times + 4 for _request_help_seconds_left + 2 for the list
			// count, before any element bytes are added.
			int size = 7;
			foreach (GuildUgcBoxHelp help in _help_list) size += help.Size;
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteByte(_today_help_times);
		ps.WriteUInt32(_request_help_seconds_left);
		ps.WriteUInt16((ushort)_help_list.Count);
		foreach (GuildUgcBoxHelp help in _help_list) help.Pack(ps);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			// The two scalars come before the list count on the wire, so they are already set if a
			// later element fails to decode.
			_today_help_times = ps.ReadByte();
			_request_help_seconds_left = ps.ReadUInt32();
			ushort count = ps.ReadUInt16();
			for (int i = 0; i < count; i++) {
				GuildUgcBoxHelp help = new GuildUgcBoxHelp();
				if (!help.Unpack(ps)) return false;
				_help_list.Add(help);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 9-byte body: two 4-byte ids followed by a 1-byte slot, read back in the same order.
/// </summary>
public class GuildQuickenTBCD : IProtoBody {
	public uint _recive_id;
	public uint _box_id;
	public byte _box_slot;
	internal override int Size {
		get { return 9; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_recive_id);
		ps.WriteUInt32(_box_id);
		ps.WriteByte(_box_slot);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_recive_id = ps.ReadUInt32();
			_box_id = ps.ReadUInt32();
			_box_slot = ps.ReadByte();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
public class GuildRedPointInfoNotify : IProtoBody {
	public uint _ugc_box_req_help_seconds_left;
	public uint _ugc_box_unlock_seconds_left;
	public uint _hero_shard_req_help_seconds_left;
	public bool _exists_new_ugc_box_help;
	public bool _exists_new_hero_shard_help;
	public bool _exists_join_request;
	public bool _exists_bless;
	public bool _exists_bless_reward;
	public bool _exists_gifts_reward;
	internal override int Size {
		// 18 = three 4-byte timers plus six flags, so Size assumes WriteBool and ReadBool use
		// exactly one byte per flag.
		get { return 18; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_ugc_box_req_help_seconds_left);
		ps.WriteUInt32(_ugc_box_unlock_seconds_left);
		ps.WriteUInt32(_hero_shard_req_help_seconds_left);
		// The six flags follow the three timers in this fixed order; reordering them only in Pack
		// or only in Unpack would hand each flag to the wrong field.
		ps.WriteBool(_exists_new_ugc_box_help);
		ps.WriteBool(_exists_new_hero_shard_help);
		ps.WriteBool(_exists_join_request);
		ps.WriteBool(_exists_bless);
		ps.WriteBool(_exists_bless_reward);
		ps.WriteBool(_exists_gifts_reward);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_ugc_box_req_help_seconds_left = ps.ReadUInt32();
			_ugc_box_unlock_seconds_left = ps.ReadUInt32();
			_hero_shard_req_help_seconds_left = ps.ReadUInt32();
			_exists_new_ugc_box_help = ps.ReadBool();
			_exists_new_hero_shard_help = ps.ReadBool();
			_exists_join_request = ps.ReadBool();
			_exists_bless = ps.ReadBool();
			_exists_bless_reward = ps.ReadBool();
			_exists_gifts_reward = ps.ReadBool();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 4-byte body holding only _player_id.
/// </summary>
public class GuildRefuseJoin : IProtoBody {
	public uint _player_id;
	internal override int Size {
		get { return 4; }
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
}
/// <summary>
/// Empty body: nothing is written and Unpack always returns true.
/// </summary>
public class GuildRefuseJoinAll : IProtoBody {
	internal override int Size {
		get { return 0; }
	}
	internal override void Pack(ProtoBodyStream ps) {
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		return true;
	}
}
public class GuildRefuseJoinNotify : IProtoBody {
	public uint _guild_id;
	public string _guild_name;
	internal override int Size {
		get {
			// 5 = 4 for _guild_id + 1 extra byte for the name; a five-byte UTF-8 name makes the
			// total 10.
			int size = 5;
			if (_guild_name != null) size += Encoding.UTF8.GetByteCount(_guild_name);
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_guild_id);
		ps.WriteUtf8StringZ(_guild_name);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_guild_id = ps.ReadUInt32();
			_guild_name = ps.ReadUtf8StringZ();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 4-byte body holding only _help_id; it has the same layout as GuildRemoveUgcBoxHelpNotify,
/// and only the type tells the two apart.
/// </summary>
public class GuildRemoveHeroShardHelpNotify : IProtoBody {
	public uint _help_id;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_help_id);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_help_id = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Same 4-byte layout as GuildRemoveHeroShardHelpNotify.
/// </summary>
public class GuildRemoveUgcBoxHelpNotify : IProtoBody {
	public uint _help_id;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_help_id);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_help_id = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 2-byte body holding only _hero_id as a ushort.
/// </summary>
public class GuildRequestHeroShardHelp : IProtoBody {
	public ushort _hero_id;
	internal override int Size {
		get { return 2; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16(_hero_id);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_hero_id = ps.ReadUInt16();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 4-byte body holding the remaining seconds as a uint.
/// </summary>
public class GuildRequestHeroShardHelpOk : IProtoBody {
	public uint _request_help_seconds_left;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_request_help_seconds_left);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_request_help_seconds_left = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 4-byte body holding only the target _guild_id.
/// </summary>
public class GuildRequestJoin : IProtoBody {
	public uint _guild_id;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_guild_id);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_guild_id = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 1-byte body holding only _slot.
/// </summary>
public class GuildRequestUgcBoxHelp : IProtoBody {
	public byte _slot;
	internal override int Size {
		get { return 1; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteByte(_slot);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_slot = ps.ReadByte();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Same 4-byte layout as GuildRequestHeroShardHelpOk.
/// </summary>
public class GuildRequestUgcBoxHelpOk : IProtoBody {
	public uint _request_help_seconds_left;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_request_help_seconds_left);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_request_help_seconds_left = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
public class GuildSearchByNameOrId : IProtoBody {
	public string _name_or_id;
	internal override int Size {
		get {
			// The search key is always sent as a string, so a numeric key such as "12345" costs 5
			// text bytes plus the extra byte, 6 in all.
			int size = 1;
			if (_name_or_id != null) size += Encoding.UTF8.GetByteCount(_name_or_id);
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUtf8StringZ(_name_or_id);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_name_or_id = ps.ReadUtf8StringZ();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Wraps a single GuildInfo, with Size and Pack delegating to it; the field is created at
/// construction, so it is non-null unless something reassigns it.
/// </summary>
public class GuildSearchByNameOrIdOk : IProtoBody {
	public GuildInfo _guild_info = new GuildInfo();
	internal override int Size {
		get { return _guild_info.Size; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		_guild_info.Pack(ps);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			// The nested result is passed straight through, and this catch also handles an
			// EosException that escapes from inside GuildInfo.Unpack.
			if (!_guild_info.Unpack(ps)) return false;
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
public class GuildSetDeclaration : IProtoBody {
	public string _declaration;
	internal override int Size {
		get {
			// 1 extra byte for the string plus its UTF-8 bytes; a null declaration counts as 1.
			int size = 1;
			if (_declaration != null) size += Encoding.UTF8.GetByteCount(_declaration);
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUtf8StringZ(_declaration);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_declaration = ps.ReadUtf8StringZ();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
public class GuildSetJobName : IProtoBody {
	public string _leader_name;
	public string _vice_leader_name;
	public string _elite_name;
	public string _normal_name;
	internal override int Size {
		get {
			// 4 = one extra byte for each of the four names. The leader, vice leader, elite,
			// normal order matches how these names appear in GuildQueryMyGuildInfoOk.
			int size = 4;
			if (_leader_name != null) size += Encoding.UTF8.GetByteCount(_leader_name);
			if (_vice_leader_name != null) size += Encoding.UTF8.GetByteCount(_vice_leader_name);
			if (_elite_name != null) size += Encoding.UTF8.GetByteCount(_elite_name);
			if (_normal_name != null) size += Encoding.UTF8.GetByteCount(_normal_name);
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUtf8StringZ(_leader_name);
		ps.WriteUtf8StringZ(_vice_leader_name);
		ps.WriteUtf8StringZ(_elite_name);
		ps.WriteUtf8StringZ(_normal_name);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_leader_name = ps.ReadUtf8StringZ();
			_vice_leader_name = ps.ReadUtf8StringZ();
			_elite_name = ps.ReadUtf8StringZ();
			_normal_name = ps.ReadUtf8StringZ();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 5-byte body: 1 for _level_require then 4 for _power_require, the same pair and order that
/// follow the declaration in GuildQueryManageInfoOk.
/// </summary>
public class GuildSetJoinCondition : IProtoBody {
	public byte _level_require;
	public uint _power_require;
	internal override int Size {
		get { return 5; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteByte(_level_require);
		ps.WriteUInt32(_power_require);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_level_require = ps.ReadByte();
			_power_require = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
public class GuildSetNotice : IProtoBody {
	public string _notice;
	internal override int Size {
		get {
			// 1 extra byte for the string plus its UTF-8 bytes; a null notice counts as 1.
			int size = 1;
			if (_notice != null) size += Encoding.UTF8.GetByteCount(_notice);
			return size;
		}
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUtf8StringZ(_notice);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_notice = ps.ReadUtf8StringZ();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Element type of GuildQueryMyGuildInfoOk's skill list, with a fixed 4 bytes per skill, so ten
/// skills add 40 to that reply's Size.
/// </summary>
public class GuildSkillInfo : IProtoBody {
	public ushort _id;
	public ushort _level;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16(_id);
		ps.WriteUInt16(_level);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_id = ps.ReadUInt16();
			_level = ps.ReadUInt16();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Same 4-byte id-then-level layout as GuildSkillInfo.
/// </summary>
public class GuildSkillLevelChangeNotify : IProtoBody {
	public ushort _id;
	public ushort _level;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16(_id);
		ps.WriteUInt16(_level);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_id = ps.ReadUInt16();
			_level = ps.ReadUInt16();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 4-byte body holding only _value.
/// </summary>
public class GuildSkillMedalChangeNotify : IProtoBody {
	public uint _value;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_value);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_value = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 4-byte body holding the requested _quantity.
/// </summary>
public class GuildSkillMedalExchange : IProtoBody {
	public uint _quantity;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_quantity);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_quantity = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 4-byte body holding _final_quantity.
/// </summary>
public class GuildSkillMedalExchangeOk : IProtoBody {
	public uint _final_quantity;
	internal override int Size {
		get { return 4; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt32(_final_quantity);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_final_quantity = ps.ReadUInt32();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 2-byte body holding only the skill _id; GuildSkillStudyByPlayer has the same layout.
/// </summary>
public class GuildSkillStudyByGuild : IProtoBody {
	public ushort _id;
	internal override int Size {
		get { return 2; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16(_id);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_id = ps.ReadUInt16();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Fixed 2-byte body holding the resulting _level; GuildSkillStudyByPlayerOk has the same layout.
/// </summary>
public class GuildSkillStudyByGuildOk : IProtoBody {
	public ushort _level;
	internal override int Size {
		get { return 2; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16(_level);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_level = ps.ReadUInt16();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Same 2-byte layout as GuildSkillStudyByGuild.
/// </summary>
public class GuildSkillStudyByPlayer : IProtoBody {
	public ushort _id;
	internal override int Size {
		get { return 2; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16(_id);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_id = ps.ReadUInt16();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
/// <summary>
/// Same 2-byte layout as GuildSkillStudyByGuildOk.
/// </summary>
public class GuildSkillStudyByPlayerOk : IProtoBody {
	public ushort _level;
	internal override int Size {
		get { return 2; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16(_level);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_level = ps.ReadUInt16();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
public class GuildStartTBCD : IProtoBody {
	public ushort _id;
	public byte _slot;
	internal override int Size {
		// 3 = 2 for the ushort _id + 1 for the byte _slot, written and read in that order.
		get { return 3; }
	}
	internal override void Pack(ProtoBodyStream ps) {
		ps.WriteUInt16(_id);
		ps.WriteByte(_slot);
	}
	internal override bool Unpack(ProtoBodyStream ps) {
		try {
			_id = ps.ReadUInt16();
			_slot = ps.ReadByte();
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
}

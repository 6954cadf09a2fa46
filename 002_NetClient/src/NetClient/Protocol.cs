/*
 * Message bodies for a binary wire protocol, each a class deriving from IProtoBody that overrides
 * Size, Pack and Unpack over a ProtoBodyStream. Pack writes the fields in a fixed order, and
 * Unpack reads them back in that same order. Size adds up the bytes Pack would emit, so the three
 * members must be changed together. Lists go out as a 16-bit count followed by their elements,
 * strings as UTF-8 with a zero terminator, and nested bodies through their own Pack and Unpack.
 * Unpack turns an EosException from the stream, or a false from a nested body, into a false
 * return, leaving any fields already read in place.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace NetClient
{
/// <summary>
/// Carries a slot byte followed by a nested StarSoul2 body, so its size is one byte plus whatever
/// StarSoul2 reports.
/// </summary>
public class StarSoulGainInfo : IProtoBody {
    public byte _slot;
    /// <summary>
    /// Created up front so Size, Pack and Unpack can call into it without a null check; setting it
    /// to null would make all three throw.
    /// </summary>
    public StarSoul2 _star_souls = new StarSoul2();
    public StarSoulGainInfo() { }
    internal override int Size {
        get {
            int s = 0;
            // Size adds the parts in a different order than Pack writes them, which does not
            // change the total, but each field must appear in both.
            s += _star_souls.Size;
            s += 1; // _slot;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        // The slot byte has to precede the StarSoul2 data, because Unpack reads it first.
        ps.WriteByte(_slot);
        _star_souls.Pack(ps);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _slot = ps.ReadByte();
            // A false from the nested body is passed up at once, so a half-read record is never
            // reported as success.
            if (!_star_souls.Unpack(ps)) return false;
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Holds a list of StarSoulGainInfo records followed by a next-slot byte and a 16-bit counter;
/// element sizes vary with their StarSoul2 content, so Size has to walk the list.
/// </summary>
public class StarSoulGainOk : IProtoBody {
    /// <summary>
    /// Initialized so Size and Pack work on an empty list and Unpack has a list to append to.
    /// </summary>
    public List<StarSoulGainInfo> _result = new List<StarSoulGainInfo>();
    public byte _next_slot;
    public ushort _dia_buy_times;
    public StarSoulGainOk() { }
    internal override int Size {
        get {
            int s = 0;
            // Each entry contributes its own Size: two entries of 10 bytes each give 20 + 2 + 1 +
            // 2 = 25.
            for (int i=0; i<_result.Count; ++i) s += _result[i].Size;
            s += 2; // _result count
            s += 1; // _next_slot;
            s += 2; // _dia_buy_times;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        // The count is cast to ushort, so the list must hold at most 65535 entries for the prefix
        // to match the entries written after it.
        ps.WriteUInt16((ushort)_result.Count);
        for (int i=0; i<_result.Count; ++i) _result[i].Pack(ps);
        ps.WriteByte(_next_slot);
        ps.WriteUInt16(_dia_buy_times);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            // The loop bound comes from the stream, and entries are appended to _result, so
            // unpacking into an instance whose list is already filled adds to it rather than
            // replacing it.
            ushort _result_count = ps.ReadUInt16();
            for (int i=0; i<_result_count; ++i) {
                StarSoulGainInfo gainInfo = new StarSoulGainInfo();
                // Stops at the first entry that fails; entries added before it stay in _result.
                if (!gainInfo.Unpack(ps)) return false;
                _result.Add(gainInfo);
            }
            _next_slot = ps.ReadByte();
            _dia_buy_times = ps.ReadUInt16();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Fixed 6-byte body: a 16-bit hero id followed by a 32-bit instance id.
/// </summary>
public class StarSoulUnfix : IProtoBody {
    public ushort _hero_id;
    public uint _inst_id;
    public StarSoulUnfix() { }
    internal override int Size {
        get {
            int s = 0;
            s += 2; // _hero_id;
            s += 4; // _inst_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        // The 2-byte field must go first and the 4-byte one second, matching the read order in
        // Unpack.
        ps.WriteUInt16(_hero_id);
        ps.WriteUInt32(_inst_id);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _hero_id = ps.ReadUInt16();
            _inst_id = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Carries the target instance id and hero id plus a counted list of 32-bit cost instance ids.
/// </summary>
public class StarSoulUpgrade : IProtoBody {
    public List<uint> _cost_inst_ids = new List<uint>();
    public uint _upgrade_inst_id;
    public ushort _upgrade_hero_id;
    public StarSoulUpgrade() { }
    internal override int Size {
        get {
            int s = 0;
            // Every cost id is a fixed 4 bytes, so no loop is needed; three ids give 12 + 2 + 4 +
            // 2 = 20 bytes.
            s += _cost_inst_ids.Count * 4;
            s += 2; // _cost_inst_ids count
            s += 4; // _upgrade_inst_id;
            s += 2; // _upgrade_hero_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        // On the wire the two scalar fields come before the list, even though Size lists them
        // after; Unpack reads them in this same order.
        ps.WriteUInt32(_upgrade_inst_id);
        ps.WriteUInt16(_upgrade_hero_id);
        ps.WriteUInt16((ushort)_cost_inst_ids.Count);
        for (int i=0; i<_cost_inst_ids.Count; ++i) ps.WriteUInt32(_cost_inst_ids[i]);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _upgrade_inst_id = ps.ReadUInt32();
            _upgrade_hero_id = ps.ReadUInt16();
            ushort _cost_inst_ids_count = ps.ReadUInt16();
            // Ids are appended in stream order; an EosException partway through leaves the ids
            // read so far in the list.
            for (int i=0; i<_cost_inst_ids_count; ++i) _cost_inst_ids.Add(ps.ReadUInt32());
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Holds a level byte and a 32-bit experience value, followed by two separate StarSoulAttr lists,
/// each with its own 16-bit count.
/// </summary>
public class StarSoulUpgradeOk : IProtoBody {
    public byte _level;
    public uint _exp;
    public List<StarSoulAttr> _main_attr = new List<StarSoulAttr>();
    public List<StarSoulAttr> _extra_attr = new List<StarSoulAttr>();
    public StarSoulUpgradeOk() { }
    internal override int Size {
        get {
            int s = 0;
            // Both attribute lists are summed element by element because StarSoulAttr reports its
            // own size; with both lists empty only the 9 fixed bytes remain.
            for (int i=0; i<_main_attr.Count; ++i) s += _main_attr[i].Size;
            for (int i=0; i<_extra_attr.Count; ++i) s += _extra_attr[i].Size;
            s += 1; // _level;
            s += 4; // _exp;
            s += 2; // _main_attr count
            s += 2; // _extra_attr count
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_level);
        ps.WriteUInt32(_exp);
        // Each list is written as a count and then its entries, and _main_attr must be written
        // completely before the _extra_attr count begins.
        ps.WriteUInt16((ushort)_main_attr.Count);
        for (int i=0; i<_main_attr.Count; ++i) _main_attr[i].Pack(ps);
        ps.WriteUInt16((ushort)_extra_attr.Count);
        for (int i=0; i<_extra_attr.Count; ++i) _extra_attr[i].Pack(ps);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _level = ps.ReadByte();
            _exp = ps.ReadUInt32();
            ushort _main_attr_count = ps.ReadUInt16();
            for (int i=0; i<_main_attr_count; ++i) {
                StarSoulAttr mainAttr = new StarSoulAttr();
                if (!mainAttr.Unpack(ps)) return false;
                _main_attr.Add(mainAttr);
            }
            // The second count is read only after every main entry has been consumed, so a size
            // mismatch in one StarSoulAttr shifts everything read after it.
            ushort _extra_attr_count = ps.ReadUInt16();
            for (int i=0; i<_extra_attr_count; ++i) {
                StarSoulAttr extraAttr = new StarSoulAttr();
                if (!extraAttr.Unpack(ps)) return false;
                _extra_attr.Add(extraAttr);
            }
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Same 6-byte layout as StarSoulUnfix: a 16-bit hero id, then a 32-bit instance id.
/// </summary>
public class StarSoulWear : IProtoBody {
    public ushort _hero_id;
    public uint _inst_id;
    public StarSoulWear() { }
    internal override int Size {
        get {
            int s = 0;
            s += 2; // _hero_id;
            s += 4; // _inst_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16(_hero_id);
        ps.WriteUInt32(_inst_id);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _hero_id = ps.ReadUInt16();
            _inst_id = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// A 32-bit value followed by a zero-terminated UTF-8 string; Test uses it as a list element.
/// </summary>
public class SubTest : IProtoBody {
    public uint _u32;
    public string _str;
    public SubTest() { }
    internal override int Size {
        get {
            int s = 0;
            // A null string adds nothing here, leaving only the terminator counted below; for
            // "abc" the body is 3 + 4 + 1 = 8 bytes.
            if (_str != null) s += Encoding.UTF8.GetByteCount(_str);
            s += 4; // _u32;
            s++; // '\0'
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        // _u32
        ps.WriteUInt32(_u32);
        // _str
        ps.WriteUtf8StringZ(_str);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _u32 = ps.ReadUInt32();
            // The string is read after the integer because Pack writes the integer first.
            _str = ps.ReadUtf8StringZ();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Fixed 5-byte record of a type byte and a 32-bit value; TaskQueryAchievementPandectOk carries a
/// list of these.
/// </summary>
public class TaskAchievement : IProtoBody {
    public byte _type;
    public uint _val;
    public TaskAchievement() { }
    internal override int Size {
        get {
            int s = 0;
            s += 1; // _type;
            s += 4; // _val;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_type);
        ps.WriteUInt32(_val);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _type = ps.ReadByte();
            _val = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// A single 32-bit task id, 4 bytes on the wire.
/// </summary>
public class TaskFinishBind : IProtoBody {
    public uint _task_id;
    public TaskFinishBind() { }
    internal override int Size {
        get {
            int s = 0;
            s += 4; // _task_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_task_id);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _task_id = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Fixed 5-byte body: a byte-sized _etype followed by a 32-bit _value.
/// </summary>
public class TaskGlobalCountNotify : IProtoBody {
    public byte _etype;
    public uint _value;
    public TaskGlobalCountNotify() { }
    internal override int Size {
        get {
            int s = 0;
            s += 1; // _etype;
            s += 4; // _value;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_etype);
        ps.WriteUInt32(_value);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _etype = ps.ReadByte();
            _value = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Fixed 5-byte record of a type byte and a 32-bit task id; TaskQueryMainLineOk carries a list of
/// these.
/// </summary>
public class TaskMainLine : IProtoBody {
    public byte _type;
    public uint _task_id;
    public TaskMainLine() { }
    internal override int Size {
        get {
            int s = 0;
            s += 1; // _type;
            s += 4; // _task_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_type);
        ps.WriteUInt32(_task_id);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _type = ps.ReadByte();
            _task_id = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Body with no fields: Size is 0, Pack writes nothing, and Unpack returns true without touching
/// the stream, even when the stream is already at its end.
/// </summary>
public class TaskQueryAchievement : IProtoBody {
    public TaskQueryAchievement() { }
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
}

/// <summary>
/// Holds a counted list of 32-bit ids followed by a zero-terminated UTF-8 string.
/// </summary>
public class TaskQueryAchievementOk : IProtoBody {
    public List<uint> _completes = new List<uint>();
    public string _show_info;
    public TaskQueryAchievementOk() { }
    internal override int Size {
        get {
            int s = 0;
            // With 5 ids and _show_info set to "ok", this comes to 20 + 2 + 2 + 1 = 25 bytes.
            s += _completes.Count * 4;
            if (_show_info != null) s += Encoding.UTF8.GetByteCount(_show_info);
            s += 2; // _completes count
            s++; // '\0'
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16((ushort)_completes.Count);
        for (int i=0; i<_completes.Count; ++i) ps.WriteUInt32(_completes[i]);
        // The string goes last, after all the ids, matching the read order in Unpack.
        ps.WriteUtf8StringZ(_show_info);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            ushort _completes_count = ps.ReadUInt16();
            for (int i=0; i<_completes_count; ++i) _completes.Add(ps.ReadUInt32());
            _show_info = ps.ReadUtf8StringZ();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Another field-less body: zero bytes in both directions, and Unpack always succeeds.
/// </summary>
public class TaskQueryAchievementPandect : IProtoBody {
    public TaskQueryAchievementPandect() { }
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
}

/// <summary>
/// A counted list of TaskAchievement records followed by a 32-bit _point.
/// </summary>
public class TaskQueryAchievementPandectOk : IProtoBody {
    public List<TaskAchievement> _achievements = new List<TaskAchievement>();
    public uint _point;
    public TaskQueryAchievementPandectOk() { }
    internal override int Size {
        get {
            int s = 0;
            // Each TaskAchievement is 5 bytes, so four entries give 20 + 2 + 4 = 26.
            for (int i=0; i<_achievements.Count; ++i) s += _achievements[i].Size;
            s += 2; // _achievements count
            s += 4; // _point;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16((ushort)_achievements.Count);
        for (int i=0; i<_achievements.Count; ++i) _achievements[i].Pack(ps);
        ps.WriteUInt32(_point);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            ushort _achievements_count = ps.ReadUInt16();
            for (int i=0; i<_achievements_count; ++i) {
                TaskAchievement achievement = new TaskAchievement();
                // TaskAchievement.Unpack returns false only when it catches an EosException, so a
                // false here means the stream ran short.
                if (!achievement.Unpack(ps)) return false;
                _achievements.Add(achievement);
            }
            _point = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Field-less request body; it packs to zero bytes.
/// </summary>
public class TaskQueryAchievementScoreRewards : IProtoBody {
    public TaskQueryAchievementScoreRewards() { }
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
}

/// <summary>
/// Same zero-byte layout as TaskQueryAchievementScoreRewards.
/// </summary>
public class TaskQueryAchievementScoreRewards2 : IProtoBody {
    public TaskQueryAchievementScoreRewards2() { }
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
}

/// <summary>
/// A counted list of OtherItem2 rewards followed by a 32-bit _point; OtherItem2 supplies its own
/// size and layout.
/// </summary>
public class TaskQueryAchievementScoreRewardsOk : IProtoBody {
    public List<OtherItem2> _box_reward = new List<OtherItem2>();
    public uint _point;
    public TaskQueryAchievementScoreRewardsOk() { }
    internal override int Size {
        get {
            int s = 0;
            for (int i=0; i<_box_reward.Count; ++i) s += _box_reward[i].Size;
            s += 2; // _box_reward count
            s += 4; // _point;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16((ushort)_box_reward.Count);
        for (int i=0; i<_box_reward.Count; ++i) _box_reward[i].Pack(ps);
        ps.WriteUInt32(_point);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            ushort _box_reward_count = ps.ReadUInt16();
            for (int i=0; i<_box_reward_count; ++i) {
                OtherItem2 rewardItem = new OtherItem2();
                if (!rewardItem.Unpack(ps)) return false;
                _box_reward.Add(rewardItem);
            }
            _point = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Ends with the same _point as TaskQueryAchievementScoreRewardsOk, but the rewards are one nested
/// GainItemBatch instead of a counted list, so no count prefix is written here.
/// </summary>
public class TaskQueryAchievementScoreRewardsOk2 : IProtoBody {
    /// <summary>
    /// Created up front so Size, Pack and Unpack can call into it directly.
    /// </summary>
    public GainItemBatch _box_reward = new GainItemBatch();
    public uint _point;
    public TaskQueryAchievementScoreRewardsOk2() { }
    internal override int Size {
        get {
            int s = 0;
            s += _box_reward.Size;
            s += 4; // _point;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        _box_reward.Pack(ps);
        ps.WriteUInt32(_point);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            // The batch must be consumed completely before _point can be read at the right offset.
            if (!_box_reward.Unpack(ps)) return false;
            _point = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// A single 32-bit task id.
/// </summary>
public class TaskQueryComplete : IProtoBody {
    public uint _task_id;
    public TaskQueryComplete() { }
    internal override int Size {
        get {
            int s = 0;
            s += 4; // _task_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_task_id);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _task_id = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// A nested GainItemBatch followed by a 16-bit _guide_id.
/// </summary>
public class TaskQueryCompleteOk : IProtoBody {
    public GainItemBatch _rewards = new GainItemBatch();
    public ushort _guide_id;
    public TaskQueryCompleteOk() { }
    internal override int Size {
        get {
            int s = 0;
            s += _rewards.Size;
            s += 2; // _guide_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        _rewards.Pack(ps);
        ps.WriteUInt16(_guide_id);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            // _guide_id is read only after the batch, so its offset depends on how many bytes
            // GainItemBatch consumes.
            if (!_rewards.Unpack(ps)) return false;
            _guide_id = ps.ReadUInt16();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Field-less request body, zero bytes on the wire.
/// </summary>
public class TaskQueryDaily : IProtoBody {
    public TaskQueryDaily() { }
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
}

/// <summary>
/// A counted list of 32-bit ids followed by a 16-bit _progress; Size is 4 bytes per id plus 4 fixed
/// bytes, so 3 ids give 16.
/// </summary>
public class TaskQueryDailyOk : IProtoBody {
    public List<uint> _completes = new List<uint>();
    public ushort _progress;
    public TaskQueryDailyOk() { }
    internal override int Size {
        get {
            int s = 0;
            s += _completes.Count * 4;
            s += 2; // _completes count
            s += 2; // _progress;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16((ushort)_completes.Count);
        for (int i=0; i<_completes.Count; ++i) ps.WriteUInt32(_completes[i]);
        ps.WriteUInt16(_progress);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            ushort _completes_count = ps.ReadUInt16();
            for (int i=0; i<_completes_count; ++i) _completes.Add(ps.ReadUInt32());
            _progress = ps.ReadUInt16();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Field-less body; Unpack succeeds without reading.
/// </summary>
public class TaskQueryDailyVitalityRewards : IProtoBody {
    public TaskQueryDailyVitalityRewards() { }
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
}

/// <summary>
/// Same empty layout as TaskQueryDailyVitalityRewards.
/// </summary>
public class TaskQueryDailyVitalityRewards2 : IProtoBody {
    public TaskQueryDailyVitalityRewards2() { }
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
}

/// <summary>
/// Holds only a counted list of OtherItem2, so an empty list packs to just the 2-byte count.
/// </summary>
public class TaskQueryDailyVitalityRewardsOk : IProtoBody {
    public List<OtherItem2> _rewards = new List<OtherItem2>();
    public TaskQueryDailyVitalityRewardsOk() { }
    internal override int Size {
        get {
            int s = 0;
            for (int i=0; i<_rewards.Count; ++i) s += _rewards[i].Size;
            s += 2; // _rewards count
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16((ushort)_rewards.Count);
        for (int i=0; i<_rewards.Count; ++i) _rewards[i].Pack(ps);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            ushort _rewards_count = ps.ReadUInt16();
            for (int i=0; i<_rewards_count; ++i) {
                OtherItem2 rewardItem = new OtherItem2();
                if (!rewardItem.Unpack(ps)) return false;
                _rewards.Add(rewardItem);
            }
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Wraps a single GainItemBatch and adds nothing of its own, so its size and layout are exactly
/// those of the batch.
/// </summary>
public class TaskQueryDailyVitalityRewardsOk2 : IProtoBody {
    public GainItemBatch _rewards = new GainItemBatch();
    public TaskQueryDailyVitalityRewardsOk2() { }
    internal override int Size {
        get {
            int s = 0;
            s += _rewards.Size;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        _rewards.Pack(ps);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            if (!_rewards.Unpack(ps)) return false;
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Field-less request body, zero bytes on the wire.
/// </summary>
public class TaskQueryMainLine : IProtoBody {
    public TaskQueryMainLine() { }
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
}

/// <summary>
/// A counted list of TaskMainLine records at 5 bytes each, so two records take 2 + 10 = 12 bytes.
/// </summary>
public class TaskQueryMainLineOk : IProtoBody {
    public List<TaskMainLine> _main_line = new List<TaskMainLine>();
    public TaskQueryMainLineOk() { }
    internal override int Size {
        get {
            int s = 0;
            for (int i=0; i<_main_line.Count; ++i) s += _main_line[i].Size;
            s += 2; // _main_line count
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16((ushort)_main_line.Count);
        for (int i=0; i<_main_line.Count; ++i) _main_line[i].Pack(ps);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            ushort _main_line_count = ps.ReadUInt16();
            for (int i=0; i<_main_line_count; ++i) {
                TaskMainLine mainLine = new TaskMainLine();
                if (!mainLine.Unpack(ps)) return false;
                _main_line.Add(mainLine);
            }
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Body of one zero-terminated UTF-8 string; by Size, a null or empty _show_info still takes the
/// 1-byte terminator.
/// </summary>
public class TaskQueryStoreAchievementShow : IProtoBody {
    public string _show_info;
    public TaskQueryStoreAchievementShow() { }
    internal override int Size {
        get {
            int s = 0;
            if (_show_info != null) s += Encoding.UTF8.GetByteCount(_show_info);
            s++; // '\0'
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        // _show_info
        ps.WriteUtf8StringZ(_show_info);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _show_info = ps.ReadUtf8StringZ();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Field-less request body; Unpack returns true without reading.
/// </summary>
public class TaskRequireGuideData : IProtoBody {
    public TaskRequireGuideData() { }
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
}

/// <summary>
/// 5 bytes: a _ver byte followed by a 32-bit _guide_id.
/// </summary>
public class TaskRequireGuideDataOk : IProtoBody {
    public byte _ver;
    public uint _guide_id;
    public TaskRequireGuideDataOk() { }
    internal override int Size {
        get {
            int s = 0;
            s += 1; // _ver;
            s += 4; // _guide_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_ver);
        ps.WriteUInt32(_guide_id);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _ver = ps.ReadByte();
            _guide_id = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Same 5-byte layout as TaskRequireGuideDataOk, so bytes packed by either class unpack field for
/// field into the other.
/// </summary>
public class TaskSetGuideData : IProtoBody {
    public byte _ver;
    public uint _guide_id;
    public TaskSetGuideData() { }
    internal override int Size {
        get {
            int s = 0;
            s += 1; // _ver;
            s += 4; // _guide_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_ver);
        ps.WriteUInt32(_guide_id);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _ver = ps.ReadByte();
            _guide_id = ps.ReadUInt32();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Covers every field kind the stream methods here offer: strings, string lists, nested bodies,
/// signed and unsigned integers of 1, 2 and 4 bytes, byte lists, bool, float, double and double
/// lists.
/// </summary>
public class Test : IProtoBody {
    public List<string> _strs = new List<string>();
    public string _str;
    public List<SubTest> _subs = new List<SubTest>();
    public byte _u8;
    public ushort _u16;
    public uint _u32;
    public List<byte> _u8s = new List<byte>();
    public sbyte _i8;
    public short _i16;
    public int _i32;
    public bool _b;
    public float _f;
    public double _d;
    public List<double> _ds = new List<double>();
    public Test() { }
    internal override int Size {
        get {
            int s = 0;
            // Variable parts are added first and fixed parts after; with every string null and
            // every list empty, the fixed parts total 36 bytes.
            if (_str != null) s += Encoding.UTF8.GetByteCount(_str);
            // Unlike _str, list elements are not null-checked here, and Encoding.UTF8.GetByteCount
            // throws on a null string, so every entry in _strs must be non-null for Size to work.
            for (int i=0; i<_strs.Count; ++i) s += Encoding.UTF8.GetByteCount(_strs[i]);
            // Adds one terminator per list entry: strings "a" and "bc" give 3 bytes of text plus 2
            // terminators.
            s += _strs.Count; // '\0' of each string
            for (int i=0; i<_subs.Count; ++i) s += _subs[i].Size;
            // Each element of _u8s takes exactly one byte, so the list count equals its payload
            // size.
            s += _u8s.Count;
            s += _ds.Count * 8;
            s += 2; // _strs count
            s++; // '\0'
            s += 1; // _u8;
            s += 2; // _u16;
            s += 4; // _u32;
            s += 2; // _subs count
            s += 1; // _i8;
            s += 2; // _i16;
            s += 4; // _i32;
            s += 2; // _u8s count
            // The bool counts as a single byte, matching the one WriteBool call in Pack.
            s += 1; // _b;
            s += 4; // _f;
            s += 8; // _d;
            s += 2; // _ds count
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        // _str
        ps.WriteUtf8StringZ(_str);
        // The string list follows _str directly: a 16-bit count, then each string with its own
        // terminator.
        ps.WriteUInt16((ushort)_strs.Count);
        for (int i=0; i<_strs.Count; ++i) ps.WriteUtf8StringZ(_strs[i]);
        ps.WriteByte(_u8);
        ps.WriteUInt16(_u16);
        ps.WriteUInt32(_u32);
        // The SubTest list sits between the unsigned and signed scalars, so any change to
        // SubTest's layout shifts every field after it.
        ps.WriteUInt16((ushort)_subs.Count);
        for (int i=0; i<_subs.Count; ++i) _subs[i].Pack(ps);
        ps.WriteSByte(_i8);
        ps.WriteInt16(_i16);
        ps.WriteInt32(_i32);
        ps.WriteUInt16((ushort)_u8s.Count);
        for (int i=0; i<_u8s.Count; ++i) ps.WriteByte(_u8s[i]);
        ps.WriteBool(_b);
        ps.WriteFloat(_f);
        ps.WriteDouble(_d);
        ps.WriteUInt16((ushort)_ds.Count);
        for (int i=0; i<_ds.Count; ++i) ps.WriteDouble(_ds[i]);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _str = ps.ReadUtf8StringZ();
            ushort _strs_count = ps.ReadUInt16();
            for (int i=0; i<_strs_count; ++i) _strs.Add(ps.ReadUtf8StringZ());
            _u8 = ps.ReadByte();
            _u16 = ps.ReadUInt16();
            _u32 = ps.ReadUInt32();
            ushort _subs_count = ps.ReadUInt16();
            for (int i=0; i<_subs_count; ++i) {
                SubTest sub = new SubTest();
                // A failing SubTest stops the whole read; the fields after it keep whatever values
                // they had before.
                if (!sub.Unpack(ps)) return false;
                _subs.Add(sub);
            }
            _i8 = ps.ReadSByte();
            _i16 = ps.ReadInt16();
            _i32 = ps.ReadInt32();
            ushort _u8s_count = ps.ReadUInt16();
            for (int i=0; i<_u8s_count; ++i) _u8s.Add(ps.ReadByte());
            _b = ps.ReadBool();
            _f = ps.ReadFloat();
            _d = ps.ReadDouble();
            ushort _ds_count = ps.ReadUInt16();
            // Each double is read as 8 bytes, matching _ds.Count * 8 in Size.
            for (int i=0; i<_ds_count; ++i) _ds.Add(ps.ReadDouble());
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// A string followed by a nested Test; an instance with everything null or empty takes 1 + 36 = 37
/// bytes.
/// </summary>
public class TestOk : IProtoBody {
    public string _str;
    public Test _test = new Test();
    public TestOk() { }
    internal override int Size {
        get {
            int s = 0;
            if (_str != null) s += Encoding.UTF8.GetByteCount(_str);
            s += _test.Size;
            s++; // '\0'
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        // _str
        ps.WriteUtf8StringZ(_str);
        // Test is written in place with no length prefix, so reading it back depends on
        // Test.Unpack consuming exactly what Test.Pack produced.
        _test.Pack(ps);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _str = ps.ReadUtf8StringZ();
            if (!_test.Unpack(ps)) return false;
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// A single byte, _tower_id; the s++ in Size counts it.
/// </summary>
public class TowerBeginFight : IProtoBody {
    public byte _tower_id;
    public TowerBeginFight() { }
    internal override int Size {
        get {
            int s = 0;
            s++; // _tower_id;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_tower_id);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _tower_id = ps.ReadByte();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Two bytes: _tower_id, then _stars.
/// </summary>
public class TowerClient : IProtoBody {
    public byte _tower_id;
    public byte _stars;
    public TowerClient() { }
    internal override int Size {
        get {
            int s = 0;
            s += 1; // _tower_id;
            s += 1; // _stars;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_tower_id);
        ps.WriteByte(_stars);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _tower_id = ps.ReadByte();
            _stars = ps.ReadByte();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Three bytes: _tower_id, _star and _history_star, in that order.
/// </summary>
public class TowerClient2 : IProtoBody {
    public byte _tower_id;
    public byte _star;
    public byte _history_star;
    public TowerClient2() { }
    internal override int Size {
        get {
            int s = 0;
            s += 1; // _tower_id;
            s += 1; // _star;
            s += 1; // _history_star;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_tower_id);
        ps.WriteByte(_star);
        ps.WriteByte(_history_star);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _tower_id = ps.ReadByte();
            _star = ps.ReadByte();
            _history_star = ps.ReadByte();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// Field-less body; it packs to zero bytes.
/// </summary>
public class TowerFightLose : IProtoBody {
    public TowerFightLose() { }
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
}

/// <summary>
/// One zero-terminated UTF-8 string; Size counts UTF-8 bytes rather than characters, so "né" takes
/// 3 + 1 = 4 bytes.
/// </summary>
public class TowerFightLose2 : IProtoBody {
    public string _record;
    public TowerFightLose2() { }
    internal override int Size {
        get {
            int s = 0;
            if (_record != null) s += Encoding.UTF8.GetByteCount(_record);
            s++; // '\0'
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        // _record
        ps.WriteUtf8StringZ(_record);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _record = ps.ReadUtf8StringZ();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

/// <summary>
/// A single byte, _stars.
/// </summary>
public class TowerFightWin : IProtoBody {
    public byte _stars;
    public TowerFightWin() { }
    internal override int Size {
        get {
            int s = 0;
            s++; // _stars;
            return s;
        }
    }
    internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_stars);
    }
    internal override bool Unpack(ProtoBodyStream ps) {
        try {
            _stars = ps.ReadByte();
        } catch (ProtoBodyStream.EosException) { return false; }
        return true;
    }
}

} // namespace NetClient

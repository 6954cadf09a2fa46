/*
 * Defines guild message bodies that convert between public fields and a ProtoBodyStream. For every
 * class, Size gives the encoded length, Pack writes the fields in a fixed order, and Unpack reads
 * them back in that same order. Strings go through WriteUtf8StringZ and are counted as their UTF-8
 * bytes plus one byte. Lists are written as a 16-bit count followed by their elements, and nested
 * bodies such as GuildHeroShardHelp use their own Size, Pack and Unpack. Unpack turns a
 * ProtoBodyStream.EosException into a false return, and the field-less bodies encode to zero
 * bytes.
 */
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    /// <summary>
    /// Body holding a single 4-byte help id; with no variable-length field its encoded size is the
    /// constant 4 no matter what value it holds.
    /// </summary>
    public class GuildHelpUgcBox : IProtoBody
    {
        public uint _help_id;
        public GuildHelpUgcBox()
        {
        }
        internal override int Size
        {
            get
            {
                int __size = 0;
                __size += 4;
                return __size;
            }
        }
        /// <summary>
        /// Writes exactly the 4 bytes that Size reports, so a caller sizing a buffer from Size gets
        /// a precise fit.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_help_id);
        }
        /// <summary>
        /// An EosException thrown by ReadUInt32 becomes a false return, so callers test the bool
        /// instead of catching. Because the exception fires before the assignment, _help_id keeps
        /// whatever value it had before the call.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _help_id = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// One entry of GuildQueryHeroShardHelpListOk._help_list: a help id, the requesting player id
    /// and name, a 2-byte hero id, two 1-byte donate counters and a 4-byte timestamp.
    /// </summary>
    public class GuildHeroShardHelp : IProtoBody
    {
        public uint _help_id;
        public uint _player_id;
        public string _name;
        public ushort _hero_id;
        /// <summary>
        /// Single bytes, so these counters range from 0 to 255 on the wire.
        /// </summary>
        public byte _donate_times;
        public byte _my_donate_times;
        public uint _help_ts;
        public GuildHeroShardHelp()
        {
        }
        /// <summary>
        /// The constant 17 is the fixed fields (4+4+2+1+1+4 = 16 bytes) plus one byte for the name
        /// string. GetByteCount counts UTF-8 bytes, not characters: the name "Ann" gives 3 + 17 =
        /// 20, and a name with one two-byte character like "é" gives 2 + 17 = 19. A null name adds
        /// only the constant.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_name);
                }
                __size += 17;
                return __size;
            }
        }
        /// <summary>
        /// This order is the wire layout: Unpack reads the same seven fields in the same sequence.
        /// Moving a line on one side only would shift every later field, for example reading part
        /// of _hero_id as _donate_times.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_help_id);
            ps.WriteUInt32(_player_id);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(_donate_times);
            ps.WriteByte(_my_donate_times);
            ps.WriteUInt32(_help_ts);
        }
        /// <summary>
        /// If the stream ends partway, the fields already read keep their new values and the rest
        /// keep their old ones, then the method returns false. Callers should not rely on a
        /// half-filled instance.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _help_id = ps.ReadUInt32();
                _player_id = ps.ReadUInt32();
                _name = ps.ReadUtf8StringZ();
                _hero_id = ps.ReadUInt16();
                _donate_times = ps.ReadByte();
                _my_donate_times = ps.ReadByte();
                _help_ts = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Guild summary with two strings, _name and _declaration, placed among fixed-width fields,
    /// with _rank as the second field.
    /// </summary>
    public class GuildInfo : IProtoBody
    {
        public uint _id;
        public uint _rank;
        public byte _icon;
        public string _name;
        public ushort _num_members;
        public ushort _max_members;
        public byte _level;
        public byte _level_require;
        public uint _power_require;
        public string _declaration;
        public GuildInfo()
        {
        }
        /// <summary>
        /// The constant 21 is 19 bytes of fixed fields (4+4+1+2+2+1+1+4) plus one byte for each of
        /// the two strings. With _name "Ab" and _declaration "Hi!" the total is 2 + 3 + 21 = 26. If
        /// both are null, only 21 is counted.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_name);
                }
                if (_declaration != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_declaration);
                }
                __size += 21;
                return __size;
            }
        }
        /// <summary>
        /// _name comes between _icon and _num_members, so the byte offsets of everything after it
        /// depend on the name's length. Only a field-by-field read in this order, as Unpack does,
        /// recovers the values.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_id);
            ps.WriteUInt32(_rank);
            ps.WriteByte(_icon);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16(_num_members);
            ps.WriteUInt16(_max_members);
            ps.WriteByte(_level);
            ps.WriteByte(_level_require);
            ps.WriteUInt32(_power_require);
            ps.WriteUtf8StringZ(_declaration);
        }
        /// <summary>
        /// Mirrors Pack exactly, ten reads in the same order. A stream that runs out while reading
        /// _declaration still leaves every earlier field populated before returning false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadUInt32();
                _rank = ps.ReadUInt32();
                _icon = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                _num_members = ps.ReadUInt16();
                _max_members = ps.ReadUInt16();
                _level = ps.ReadByte();
                _level_require = ps.ReadByte();
                _power_require = ps.ReadUInt32();
                _declaration = ps.ReadUtf8StringZ();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Guild id followed by guild name; Size's constant 5 is the 4-byte id plus the one byte
    /// counted for the name.
    /// </summary>
    public class GuildJoinNotify : IProtoBody
    {
        public uint _guild_id;
        public string _guild_name;
        public GuildJoinNotify()
        {
        }
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_guild_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_guild_name);
                }
                __size += 5;
                return __size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_guild_id);
            ps.WriteUtf8StringZ(_guild_name);
        }
        /// <summary>
        /// Reads the id before the name; a stream holding only the 4 id bytes sets _guild_id and
        /// then returns false when the name read fails.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _guild_id = ps.ReadUInt32();
                _guild_name = ps.ReadUtf8StringZ();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Carries many of the same guild fields as GuildInfo, but in a different order. The id comes
    /// first, _rank follows _declaration, and a 4-byte _req_ts is appended, so bytes packed by one
    /// class can't be unpacked by the other.
    /// </summary>
    public class GuildJoinRequest : IProtoBody
    {
        public uint _guild_id;
        public byte _icon;
        public string _name;
        public ushort _num_members;
        public ushort _max_members;
        public byte _level;
        public byte _level_require;
        public uint _power_require;
        public string _declaration;
        public uint _rank;
        public uint _req_ts;
        public GuildJoinRequest()
        {
        }
        /// <summary>
        /// The constant 25 is 23 bytes of fixed fields (4+1+2+2+1+1+4+4+4) plus one byte each for
        /// _name and _declaration. For example, _name "Guild" (5 bytes) and an empty _declaration
        /// (0 bytes) give 5 + 0 + 25 = 30.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_name);
                }
                if (_declaration != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_declaration);
                }
                __size += 25;
                return __size;
            }
        }
        /// <summary>
        /// _rank and _req_ts are written last, after the second string, so their positions depend
        /// on both string lengths.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_guild_id);
            ps.WriteByte(_icon);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16(_num_members);
            ps.WriteUInt16(_max_members);
            ps.WriteByte(_level);
            ps.WriteByte(_level_require);
            ps.WriteUInt32(_power_require);
            ps.WriteUtf8StringZ(_declaration);
            ps.WriteUInt32(_rank);
            ps.WriteUInt32(_req_ts);
        }
        /// <summary>
        /// Same eleven-field order as Pack; an EosException at any step returns false with the
        /// earlier fields already overwritten.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _guild_id = ps.ReadUInt32();
                _icon = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                _num_members = ps.ReadUInt16();
                _max_members = ps.ReadUInt16();
                _level = ps.ReadByte();
                _level_require = ps.ReadByte();
                _power_require = ps.ReadUInt32();
                _declaration = ps.ReadUtf8StringZ();
                _rank = ps.ReadUInt32();
                _req_ts = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Applicant record: player id, name, icon, level, a 4-byte power value and a 4-byte request
    /// timestamp.
    /// </summary>
    public class GuildJoinRequestInfo : IProtoBody
    {
        public uint _player_id;
        public string _name;
        public byte _icon;
        public byte _level;
        public uint _power;
        public uint _req_ts;
        public GuildJoinRequestInfo()
        {
        }
        /// <summary>
        /// The constant 15 is 14 fixed bytes (4+1+1+4+4) plus one byte for _name. The name "Bob"
        /// gives 3 + 15 = 18.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_name);
                }
                __size += 15;
                return __size;
            }
        }
        /// <summary>
        /// The name sits right after _player_id, so _icon and everything after it move with the
        /// name's byte length.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_player_id);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_icon);
            ps.WriteByte(_level);
            ps.WriteUInt32(_power);
            ps.WriteUInt32(_req_ts);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _player_id = ps.ReadUInt32();
                _name = ps.ReadUtf8StringZ();
                _icon = ps.ReadByte();
                _level = ps.ReadByte();
                _power = ps.ReadUInt32();
                _req_ts = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Carries only the 4-byte player id; the layout is the same as GuildHelpUgcBox and
    /// GuildObtainHeroShard but with a different field meaning.
    /// </summary>
    public class GuildKick : IProtoBody
    {
        public uint _player_id;
        public GuildKick()
        {
        }
        internal override int Size
        {
            get
            {
                int __size = 0;
                __size += 4;
                return __size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_player_id);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _player_id = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Body with no fields: Size is 0, Pack writes nothing and Unpack reads nothing.
    /// </summary>
    public class GuildKickOutNotify : IProtoBody
    {
        public GuildKickOutNotify()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        /// <summary>
        /// Returns true without touching the stream, so it never fails and never consumes bytes,
        /// even from an empty stream.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Field-less body, encoded as zero bytes like GuildKickOutNotify.
    /// </summary>
    public class GuildLeave : IProtoBody
    {
        public GuildLeave()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Field-less body; the reply with content is GuildLoadOthersOk.
    /// </summary>
    public class GuildLoadOthers : IProtoBody
    {
        public GuildLoadOthers()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Reply holding a list of NGuildPlayerInfo entries, encoded as a 16-bit count followed by each
    /// entry's own packed bytes.
    /// </summary>
    public class GuildLoadOthersOk : IProtoBody
    {
        /// <summary>
        /// Starts empty and is only appended to by Unpack, so decoding into a reused instance adds
        /// the new entries after the ones already there.
        /// </summary>
        public List<NGuildPlayerInfo> _others = new List<NGuildPlayerInfo>
        {
        };
        public GuildLoadOthersOk()
        {
        }
        /// <summary>
        /// Adds each element's own Size and then 2 bytes for the count. An empty list is 2 bytes;
        /// three entries of sizes 10, 12 and 9 give 31 + 2 = 33.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                for (int __i = 0; __i < _others.Count; ++__i)
                {
                    __size += _others[__i].Size;
                }
                __size += 2;
                return __size;
            }
        }
        /// <summary>
        /// The count is cast to ushort, which keeps only the low 16 bits. 65,537 entries would be
        /// written as a count of 1 while the loop still packs every entry, so lists beyond 65,535
        /// don't fit this format.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_others.Count);
            for (int __i = 0; __i < _others.Count; ++__i)
            {
                _others[__i].Pack(ps);
            }
        }
        /// <summary>
        /// Reads the count, then creates and unpacks that many elements. A count of 0 yields no
        /// entries and returns true.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                ushort __n_others = ps.ReadUInt16();
                for (int __i = 0; __i < __n_others; ++__i)
                {
                    var __v = new NGuildPlayerInfo();
                    // A nested failure returns false right away from inside the try; entries
                    // decoded before it stay in _others.
                    if (!__v.Unpack(ps))
                    {
                        return false;
                    }
                    _others.Add(__v);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Field-less body; its reply is GuildLoadTBSetOk.
    /// </summary>
    public class GuildLoadTBSet : IProtoBody
    {
        public GuildLoadTBSet()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Reply holding a list of UGCTBSet entries, using the same count-then-elements layout as
    /// GuildLoadOthersOk.
    /// </summary>
    public class GuildLoadTBSetOk : IProtoBody
    {
        public List<UGCTBSet> _box_set = new List<UGCTBSet>
        {
        };
        public GuildLoadTBSetOk()
        {
        }
        /// <summary>
        /// The sum of the UGCTBSet sizes plus 2 for the count, so an empty list encodes to 2 bytes.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                for (int __i = 0; __i < _box_set.Count; ++__i)
                {
                    __size += _box_set[__i].Size;
                }
                __size += 2;
                return __size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_box_set.Count);
            for (int __i = 0; __i < _box_set.Count; ++__i)
            {
                _box_set[__i].Pack(ps);
            }
        }
        /// <summary>
        /// Decodes up to the stated count; the first UGCTBSet that fails to unpack stops the loop
        /// and returns false, keeping any earlier entries in _box_set.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                ushort __n_box_set = ps.ReadUInt16();
                for (int __i = 0; __i < __n_box_set; ++__i)
                {
                    var __v = new UGCTBSet();
                    if (!__v.Unpack(ps))
                    {
                        return false;
                    }
                    _box_set.Add(__v);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Log entry: a 1-byte type, a name and a 4-byte timestamp.
    /// </summary>
    public class GuildLog : IProtoBody
    {
        public byte _log_type;
        public string _name;
        public uint _ts;
        public GuildLog()
        {
        }
        /// <summary>
        /// The constant 6 is the 1-byte type, the 4-byte timestamp and one byte for _name. The name
        /// "Ann" gives 3 + 6 = 9.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_name);
                }
                __size += 6;
                return __size;
            }
        }
        /// <summary>
        /// The type byte comes before the name and the timestamp after it, so _ts can only be
        /// located once the whole name has been read.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_log_type);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt32(_ts);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _log_type = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                _ts = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Field-less body that encodes to zero bytes.
    /// </summary>
    public class GuildMapEnter : IProtoBody
    {
        public GuildMapEnter()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Member record with ten fields: player id, icon, name, level, job, power, leader hero id,
    /// logout timestamp, and daily and weekly contribution counters.
    /// </summary>
    public class GuildMemberInfo : IProtoBody
    {
        public uint _player_id;
        public byte _icon;
        public string _name;
        public byte _level;
        public byte _job;
        public uint _power;
        public ushort _leader_hero_id;
        public uint _logout_ts;
        public uint _daily_contrib;
        public uint _weekly_contrib;
        public GuildMemberInfo()
        {
        }
        /// <summary>
        /// The constant 26 is 25 fixed bytes (4+1+1+1+4+2+4+4+4) plus one byte for _name. The name
        /// "Kay" gives 3 + 26 = 29.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_name);
                }
                __size += 26;
                return __size;
            }
        }
        /// <summary>
        /// _name follows _icon, so the seven fields after it shift by the name's length; Unpack
        /// depends on this exact order.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_player_id);
            ps.WriteByte(_icon);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_level);
            ps.WriteByte(_job);
            ps.WriteUInt32(_power);
            ps.WriteUInt16(_leader_hero_id);
            ps.WriteUInt32(_logout_ts);
            ps.WriteUInt32(_daily_contrib);
            ps.WriteUInt32(_weekly_contrib);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _player_id = ps.ReadUInt32();
                _icon = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                _level = ps.ReadByte();
                _job = ps.ReadByte();
                _power = ps.ReadUInt32();
                _leader_hero_id = ps.ReadUInt16();
                _logout_ts = ps.ReadUInt32();
                _daily_contrib = ps.ReadUInt32();
                _weekly_contrib = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Carries just a 4-byte help id, the same layout as GuildHelpUgcBox.
    /// </summary>
    public class GuildObtainHeroShard : IProtoBody
    {
        public uint _help_id;
        public GuildObtainHeroShard()
        {
        }
        internal override int Size
        {
            get
            {
                int __size = 0;
                __size += 4;
                return __size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_help_id);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _help_id = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// List element of GuildObtainHeroShardOk: a name followed by a 1-byte quantity, so the
    /// quantity ranges from 0 to 255.
    /// </summary>
    public class GuildObtainHeroShardInfo : IProtoBody
    {
        public string _name;
        public byte _quantity;
        public GuildObtainHeroShardInfo()
        {
        }
        /// <summary>
        /// The constant 2 is the quantity byte plus one byte for _name. The name "Lia" gives 3 + 2
        /// = 5.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_name);
                }
                __size += 2;
                return __size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_quantity);
        }
        /// <summary>
        /// Name first, then quantity, matching Pack. If the stream ends after the name, _name is
        /// set, _quantity keeps its previous value, and the call returns false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _name = ps.ReadUtf8StringZ();
                _quantity = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Reply wrapping a list of GuildObtainHeroShardInfo entries behind a 16-bit count.
    /// </summary>
    public class GuildObtainHeroShardOk : IProtoBody
    {
        public List<GuildObtainHeroShardInfo> _list = new List<GuildObtainHeroShardInfo>
        {
        };
        public GuildObtainHeroShardOk()
        {
        }
        /// <summary>
        /// Sums the entry sizes and adds 2 for the count. Two entries named "A" and "Bo" give (1+2)
        /// + (2+2) + 2 = 9.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                for (int __i = 0; __i < _list.Count; ++__i)
                {
                    __size += _list[__i].Size;
                }
                __size += 2;
                return __size;
            }
        }
        /// <summary>
        /// Each entry packs its own name and quantity after the count, and the count is truncated
        /// to 16 bits by the cast.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_list.Count);
            for (int __i = 0; __i < _list.Count; ++__i)
            {
                _list[__i].Pack(ps);
            }
        }
        /// <summary>
        /// Entries are appended to _list, so a reused instance keeps its old entries ahead of the
        /// new ones. A failing entry returns false immediately.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                ushort __n_list = ps.ReadUInt16();
                for (int __i = 0; __i < __n_list; ++__i)
                {
                    var __v = new GuildObtainHeroShardInfo();
                    if (!__v.Unpack(ps))
                    {
                        return false;
                    }
                    _list.Add(__v);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Two fixed fields, a 2-byte _from_type and a 4-byte _from_value, giving the constant size of
    /// 6.
    /// </summary>
    public class GuildOpenGift : IProtoBody
    {
        public ushort _from_type;
        public uint _from_value;
        public GuildOpenGift()
        {
        }
        internal override int Size
        {
            get
            {
                int __size = 0;
                __size += 6;
                return __size;
            }
        }
        /// <summary>
        /// _from_type is written before _from_value; Unpack reads them in the same order.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_from_type);
            ps.WriteUInt32(_from_value);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _from_type = ps.ReadUInt16();
                _from_value = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Reply to opening a gift. On the wire the fields don't follow their declaration order: the
    /// item batch comes first and _fragment comes last, after the variable-length type list.
    /// </summary>
    public class GuildOpenGiftOk : IProtoBody
    {
        public byte _chest_level;
        public uint _chest_exp;
        public uint _chest_shard;
        public uint _curr_chest_id;
        public uint _fragment;
        /// <summary>
        /// Allocated up front because Size, Pack and Unpack all use it directly. Replacing it with
        /// null would make each of them throw.
        /// </summary>
        public GainItemBatch _gain_item_batch = new GainItemBatch
        {
        };
        /// <summary>
        /// Each entry is a 2-byte value, so the list adds Count*2 bytes to Size on top of its
        /// 2-byte count.
        /// </summary>
        public List<ushort> _new_gift_from_type_set = new List<ushort>
        {
        };
        public GuildOpenGiftOk()
        {
        }
        /// <summary>
        /// The constant 19 is 1+4+4+4 for the chest fields, 2 for the list count and 4 for
        /// _fragment. With a batch of B bytes and three type entries, the total is B + 6 + 19.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                __size += _gain_item_batch.Size;
                __size += _new_gift_from_type_set.Count*2;
                __size += 19;
                return __size;
            }
        }
        /// <summary>
        /// The order is batch, chest level, exp, shard, current chest id, type-list count and
        /// entries, then _fragment. Unpack follows this exactly, so _fragment's offset depends on
        /// the list length.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            _gain_item_batch.Pack(ps);
            ps.WriteByte(_chest_level);
            ps.WriteUInt32(_chest_exp);
            ps.WriteUInt32(_chest_shard);
            ps.WriteUInt32(_curr_chest_id);
            ps.WriteUInt16((ushort)_new_gift_from_type_set.Count);
            for (int __i = 0; __i < _new_gift_from_type_set.Count; ++__i)
            {
                ps.WriteUInt16(_new_gift_from_type_set[__i]);
            }
            ps.WriteUInt32(_fragment);
        }
        /// <summary>
        /// The batch is unpacked first. If it returns false, this method returns false before
        /// reading any chest field, leaving those fields untouched.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                if (!_gain_item_batch.Unpack(ps))
                {
                    return false;
                }
                _chest_level = ps.ReadByte();
                _chest_exp = ps.ReadUInt32();
                _chest_shard = ps.ReadUInt32();
                _curr_chest_id = ps.ReadUInt32();
                ushort __n_new_gift_from_type_set = ps.ReadUInt16();
                for (int __i = 0; __i < __n_new_gift_from_type_set; ++__i)
                {
                    // Each iteration reads one 2-byte value straight into the list, with no nested
                    // body; values are appended to any already present.
                    _new_gift_from_type_set.Add(ps.ReadUInt16());
                }
                // Read only after the whole type list, matching its position at the very end in
                // Pack.
                _fragment = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Field-less body; its reply is GuildOpenGiftsOneKeyOk.
    /// </summary>
    public class GuildOpenGiftsOneKey : IProtoBody
    {
        public GuildOpenGiftsOneKey()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Reply to opening gifts all at once: a list of reward groups, the chest fields and a list of
    /// 2-byte type values. Unlike GuildOpenGiftOk it carries no _fragment and no single item batch.
    /// </summary>
    public class GuildOpenGiftsOneKeyOk : IProtoBody
    {
        public byte _chest_level;
        public uint _chest_exp;
        public uint _chest_shard;
        public uint _curr_chest_id;
        /// <summary>
        /// Entries of type GuildGiftsRewadList, each sized, packed and unpacked by that class.
        /// </summary>
        public List<GuildGiftsRewadList> _gain_rewards = new List
            <GuildGiftsRewadList>
            {
            };
        public List<ushort> _new_gift_from_type_set = new List<ushort>
        {
        };
        public GuildOpenGiftsOneKeyOk()
        {
        }
        /// <summary>
        /// The constant 17 is 2 for the reward count, 1+4+4+4 for the chest fields and 2 for the
        /// type-list count. Reward sizes and Count*2 for the type values are added on top. Two
        /// rewards of 8 bytes each and one type value give 16 + 2 + 17 = 35.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                for (int __i = 0; __i < _gain_rewards.Count; ++__i)
                {
                    __size += _gain_rewards[__i].Size;
                }
                __size += _new_gift_from_type_set.Count*2;
                __size += 17;
                return __size;
            }
        }
        /// <summary>
        /// Writes the reward list first, then the chest fields, then the type list, each list with
        /// its own 16-bit count.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_gain_rewards.Count);
            for (int __i = 0; __i < _gain_rewards.Count; ++__i)
            {
                _gain_rewards[__i].Pack(ps);
            }
            ps.WriteByte(_chest_level);
            ps.WriteUInt32(_chest_exp);
            ps.WriteUInt32(_chest_shard);
            ps.WriteUInt32(_curr_chest_id);
            ps.WriteUInt16((ushort)_new_gift_from_type_set.Count);
            for (int __i = 0; __i < _new_gift_from_type_set.Count; ++__i)
            {
                ps.WriteUInt16(_new_gift_from_type_set[__i]);
            }
        }
        /// <summary>
        /// If one reward entry fails, the method returns false before the chest fields or the type
        /// list are read. Rewards decoded so far stay in _gain_rewards.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                ushort __n_gain_rewards = ps.ReadUInt16();
                for (int __i = 0; __i < __n_gain_rewards; ++__i)
                {
                    var __v = new GuildGiftsRewadList();
                    if (!__v.Unpack(ps))
                    {
                        return false;
                    }
                    _gain_rewards.Add(__v);
                }
                _chest_level = ps.ReadByte();
                _chest_exp = ps.ReadUInt32();
                _chest_shard = ps.ReadUInt32();
                _curr_chest_id = ps.ReadUInt32();
                ushort __n_new_gift_from_type_set = ps.ReadUInt16();
                for (int __i = 0; __i < __n_new_gift_from_type_set; ++__i)
                {
                    _new_gift_from_type_set.Add(ps.ReadUInt16());
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Player record with id, class, sex, level, name, job and join time; the name sits between
    /// _level and _job.
    /// </summary>
    public class GuildPlayerInfo : IProtoBody
    {
        public uint _player_id;
        public byte _class;
        public byte _sex;
        public byte _level;
        public string _name;
        public byte _job;
        public uint _jointime;
        public GuildPlayerInfo()
        {
        }
        /// <summary>
        /// The constant 13 is 12 fixed bytes (4+1+1+1+1+4) plus one byte for _name. The name "Max"
        /// gives 3 + 13 = 16.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_name);
                }
                __size += 13;
                return __size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_player_id);
            ps.WriteByte(_class);
            ps.WriteByte(_sex);
            ps.WriteByte(_level);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_job);
            ps.WriteUInt32(_jointime);
        }
        /// <summary>
        /// Reads the three single-byte fields before the name and _job and _jointime after it, the
        /// same order Pack writes them.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _player_id = ps.ReadUInt32();
                _class = ps.ReadByte();
                _sex = ps.ReadByte();
                _level = ps.ReadByte();
                _name = ps.ReadUtf8StringZ();
                _job = ps.ReadByte();
                _jointime = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Per-player stats: three 4-byte ids, a name, an icon byte, a 4-byte _total_hurt and a 2-byte
    /// _total_kill.
    /// </summary>
    public class GuildPlayerStat : IProtoBody
    {
        public uint _gid;
        public uint _guild_id;
        public uint _player_id;
        public string _name;
        public byte _icon;
        public uint _total_hurt;
        /// <summary>
        /// Two bytes on the wire, so kill totals range from 0 to 65,535.
        /// </summary>
        public ushort _total_kill;
        public GuildPlayerStat()
        {
        }
        /// <summary>
        /// The constant 20 is 19 fixed bytes (4+4+4+1+4+2) plus one byte for _name. The name "Zed"
        /// gives 3 + 20 = 23.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                if (_name != null)
                {
                    __size += Encoding.UTF8.GetByteCount(_name);
                }
                __size += 20;
                return __size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_gid);
            ps.WriteUInt32(_guild_id);
            ps.WriteUInt32(_player_id);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_icon);
            ps.WriteUInt32(_total_hurt);
            ps.WriteUInt16(_total_kill);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _gid = ps.ReadUInt32();
                _guild_id = ps.ReadUInt32();
                _player_id = ps.ReadUInt32();
                _name = ps.ReadUtf8StringZ();
                _icon = ps.ReadByte();
                _total_hurt = ps.ReadUInt32();
                _total_kill = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Field-less body; its reply is GuildQueryBlessOk.
    /// </summary>
    public class GuildQueryBless : IProtoBody
    {
        public GuildQueryBless()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Reply with six 4-byte counters, one bool and a list of single-byte states.
    /// </summary>
    public class GuildQueryBlessOk : IProtoBody
    {
        public uint _god_level;
        public uint _god_today_exp;
        public uint _god_exp;
        public uint _bless_times;
        /// <summary>
        /// Written with WriteBool, and Size counts it as a single byte.
        /// </summary>
        public bool _enable_get_bless_award;
        public uint _bless_award_progress;
        public uint _my_bless_times;
        /// <summary>
        /// One byte per entry, so the list adds exactly Count bytes to Size after its 2-byte count.
        /// </summary>
        public List<byte> _god_bless_state = new List<byte>
        {
        };
        public GuildQueryBlessOk()
        {
        }
        /// <summary>
        /// The constant 27 is six 4-byte values (24), the one-byte bool and the 2-byte list count.
        /// Five state entries give 5 + 27 = 32.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                __size += _god_bless_state.Count;
                __size += 27;
                return __size;
            }
        }
        /// <summary>
        /// The bool sits between _bless_times and _bless_award_progress. Unpack must read it at the
        /// same point, or every later counter is misaligned.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_god_level);
            ps.WriteUInt32(_god_today_exp);
            ps.WriteUInt32(_god_exp);
            ps.WriteUInt32(_bless_times);
            ps.WriteBool(_enable_get_bless_award);
            ps.WriteUInt32(_bless_award_progress);
            ps.WriteUInt32(_my_bless_times);
            ps.WriteUInt16((ushort)_god_bless_state.Count);
            for (int __i = 0; __i < _god_bless_state.Count; ++__i)
            {
                ps.WriteByte(_god_bless_state[__i]);
            }
        }
        /// <summary>
        /// State bytes are appended one by one. If the stream ends inside the list, the entries
        /// read so far remain and the method returns false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _god_level = ps.ReadUInt32();
                _god_today_exp = ps.ReadUInt32();
                _god_exp = ps.ReadUInt32();
                _bless_times = ps.ReadUInt32();
                _enable_get_bless_award = ps.ReadBool();
                _bless_award_progress = ps.ReadUInt32();
                _my_bless_times = ps.ReadUInt32();
                ushort __n_god_bless_state = ps.ReadUInt16();
                for (int __i = 0; __i < __n_god_bless_state; ++__i)
                {
                    _god_bless_state.Add(ps.ReadByte());
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Field-less body; its reply is GuildQueryChatListOk.
    /// </summary>
    public class GuildQueryChatList : IProtoBody
    {
        public GuildQueryChatList()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Reply holding a list of GuildChat entries behind a 16-bit count.
    /// </summary>
    public class GuildQueryChatListOk : IProtoBody
    {
        public List<GuildChat> _chats = new List<GuildChat>
        {
        };
        public GuildQueryChatListOk()
        {
        }
        /// <summary>
        /// The sum of each GuildChat's Size plus 2 for the count; an empty list is 2 bytes.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                for (int __i = 0; __i < _chats.Count; ++__i)
                {
                    __size += _chats[__i].Size;
                }
                __size += 2;
                return __size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_chats.Count);
            for (int __i = 0; __i < _chats.Count; ++__i)
            {
                _chats[__i].Pack(ps);
            }
        }
        /// <summary>
        /// Stops at the first GuildChat that fails to unpack, returning false and keeping the chats
        /// already added.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                ushort __n_chats = ps.ReadUInt16();
                for (int __i = 0; __i < __n_chats; ++__i)
                {
                    var __v = new GuildChat();
                    if (!__v.Unpack(ps))
                    {
                        return false;
                    }
                    _chats.Add(__v);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Field-less body; its reply is GuildQueryEnableJoinDelayOk.
    /// </summary>
    public class GuildQueryEnableJoinDelay : IProtoBody
    {
        public GuildQueryEnableJoinDelay()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Reply holding a single 4-byte unsigned count of seconds, so the value can't be negative.
    /// </summary>
    public class GuildQueryEnableJoinDelayOk : IProtoBody
    {
        public uint _seconds_left;
        public GuildQueryEnableJoinDelayOk()
        {
        }
        internal override int Size
        {
            get
            {
                int __size = 0;
                __size += 4;
                return __size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_seconds_left);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _seconds_left = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Field-less body; its reply is GuildQueryGiftsOk.
    /// </summary>
    public class GuildQueryGifts : IProtoBody
    {
        public GuildQueryGifts()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Gift-state reply: chest fields followed by a list of GuildGift entries.
    /// </summary>
    public class GuildQueryGiftsOk : IProtoBody
    {
        public byte _chest_level;
        public uint _chest_exp;
        public uint _chest_shard;
        /// <summary>
        /// Two bytes here, whereas GuildOpenGiftOk and GuildOpenGiftsOneKeyOk carry _curr_chest_id
        /// as 4 bytes, so the field's width depends on which message carries it.
        /// </summary>
        public ushort _curr_chest_id;
        public List<GuildGift> _gift_set = new List<GuildGift>
        {
        };
        public GuildQueryGiftsOk()
        {
        }
        /// <summary>
        /// The constant 13 is 1+4+4+2 for the chest fields plus 2 for the gift count. Each
        /// GuildGift's Size is added on top.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                for (int __i = 0; __i < _gift_set.Count; ++__i)
                {
                    __size += _gift_set[__i].Size;
                }
                __size += 13;
                return __size;
            }
        }
        /// <summary>
        /// The chest fields are written before the gift list, so the list count sits at byte offset
        /// 11 of this body.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_chest_level);
            ps.WriteUInt32(_chest_exp);
            ps.WriteUInt32(_chest_shard);
            ps.WriteUInt16(_curr_chest_id);
            ps.WriteUInt16((ushort)_gift_set.Count);
            for (int __i = 0; __i < _gift_set.Count; ++__i)
            {
                _gift_set[__i].Pack(ps);
            }
        }
        /// <summary>
        /// If any GuildGift fails, the method returns false with the chest fields already set and
        /// the earlier gifts kept in _gift_set.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _chest_level = ps.ReadByte();
                _chest_exp = ps.ReadUInt32();
                _chest_shard = ps.ReadUInt32();
                _curr_chest_id = ps.ReadUInt16();
                ushort __n_gift_set = ps.ReadUInt16();
                for (int __i = 0; __i < __n_gift_set; ++__i)
                {
                    var __v = new GuildGift();
                    if (!__v.Unpack(ps))
                    {
                        return false;
                    }
                    _gift_set.Add(__v);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Field-less body; its reply is GuildQueryHeroShardHelpListOk.
    /// </summary>
    public class GuildQueryHeroShardHelpList : IProtoBody
    {
        public GuildQueryHeroShardHelpList()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
    /// <summary>
    /// Reply with a 1-byte daily donate count, a 4-byte seconds value, then the GuildHeroShardHelp
    /// entries.
    /// </summary>
    public class GuildQueryHeroShardHelpListOk : IProtoBody
    {
        public byte _today_donate_times;
        public uint _request_help_seconds_left;
        public List<GuildHeroShardHelp> _help_list = new List
            <GuildHeroShardHelp>
            {
            };
        public GuildQueryHeroShardHelpListOk()
        {
        }
        /// <summary>
        /// The constant 7 is 1+4 for the two leading fields plus 2 for the count. Two help entries
        /// named "Al" and "Bo" each take 2 + 17 = 19 bytes, giving 38 + 7 = 45.
        /// </summary>
        internal override int Size
        {
            get
            {
                int __size = 0;
                for (int __i = 0; __i < _help_list.Count; ++__i)
                {
                    __size += _help_list[__i].Size;
                }
                __size += 7;
                return __size;
            }
        }
        /// <summary>
        /// The two scalar fields come before the count, so the list starts at byte offset 5 of the
        /// body.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_today_donate_times);
            ps.WriteUInt32(_request_help_seconds_left);
            ps.WriteUInt16((ushort)_help_list.Count);
            for (int __i = 0; __i < _help_list.Count; ++__i)
            {
                _help_list[__i].Pack(ps);
            }
        }
        /// <summary>
        /// Reads the two leading fields, then the count, then that many GuildHeroShardHelp entries.
        /// An entry that fails to unpack makes the method return false, keeping the entries decoded
        /// before it.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _today_donate_times = ps.ReadByte();
                _request_help_seconds_left = ps.ReadUInt32();
                ushort __n_help_list = ps.ReadUInt16();
                for (int __i = 0; __i < __n_help_list; ++__i)
                {
                    var __v = new GuildHeroShardHelp();
                    if (!__v.Unpack(ps))
                    {
                        return false;
                    }
                    _help_list.Add(__v);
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

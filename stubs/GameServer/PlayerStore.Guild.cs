// Stand-in for the game's servers: the guild area's data. Guilds are server-wide (Data.Guilds):
// their name, badge, level and exp, notice, declaration, join condition, job names, fund and skill
// medals, members (by player id, with their job and contribution), the join requests waiting, the
// log, the chat, the goddess prayer, the gift chest, the day's skill badge exchanges and the hero shard help
// requests; a member its gifts. The guild war's fights are kept as its records. A role keeps what is its own:
// when it may join a guild again, its guild skill levels and the day's prayer and donation counts.
// The few numbers the server's rules need (costs, level thresholds) are the server's copy of the
// config rows the client shows them from (RefGeneral, RefGuildLevel, RefGuildSkill,
// RefGuildHeroesShard in 002_NetClient/data); the prayer's are read from those rows themselves.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        /// <summary>RefGuildLevel: the exp a guild needs to leave each level (level 1 first) and its member cap.</summary>
        public static readonly int[] GuildLevelExp = { 1000, 3000, 6000, 10000 };
        public static readonly int[] GuildLevelMaxMembers = { 20, 25, 30, 35, 40 };
        /// <summary>RefGeneral GuildCreateCost (diamonds).</summary>
        public const int GuildCreateCost = 50;
        /// <summary>RefGeneral GuildHeroShardGiveTimesMax and RefGuildHeroesShard's shards per request.</summary>
        public const int GuildShardGiveTimesMax = 5;
        public const int GuildShardsPerHelp = 5;
        /// <summary>RefGuildSkill: the skills' max level, the fund a guild level costs, the gold and guild medals a member's level costs.</summary>
        public const int GuildSkillMaxLevel = 2;
        public const int GuildSkillFundCost = 10;
        public const int GuildSkillGoldCost = 100;
        public const uint GuildSkillMedalCost = 10;
        /// <summary>The fragments an opened gift puts in the guild's chest.</summary>
        public const int GuildGiftFragments = 1;
        /// <summary>Guild log types (RefGuildLog rows).</summary>
        public const int LogCreate = 1, LogJoin = 2, LogLeave = 3, LogKick = 4, LogVice = 5, LogElite = 6, LogNormal = 7, LogLeader = 8, LogPray = 9;

        public class Guild
        {
            public uint Id;
            public string Name = string.Empty;
            public int Icon;
            public int Level = 1;
            public uint Exp;
            public string Notice = string.Empty;
            public string Declaration = string.Empty;
            public int LevelRequire;
            public uint PowerRequire;
            /// <summary>The job names the leader set (empty: the game's own).</summary>
            public string LeaderName = string.Empty;
            public string ViceLeaderName = string.Empty;
            public string EliteName = string.Empty;
            public string NormalName = string.Empty;
            public uint Fund;
            public uint SkillMedal;
            /// <summary>Guild skill id to the level the guild studied.</summary>
            public Dictionary<int, int> Skills = new Dictionary<int, int>();
            public List<GuildMember> Members = new List<GuildMember>();
            public List<GuildRequest> Requests = new List<GuildRequest>();
            public List<GuildLogLine> Logs = new List<GuildLogLine>();
            public List<GuildChatLine> Chats = new List<GuildChatLine>();
            public List<ShardHelp> Helps = new List<ShardHelp>();
            /// <summary>The goddess: its level and exp, the day's exp and prayers (Day: the day they count for).</summary>
            public int GodLevel;
            public uint GodExp;
            public uint GodTodayExp;
            public int BlessTimes;
            public int BlessDay;
            public long CreateTime;
            /// <summary>The guild's gift chest (RefGuildChestLevel) and the chest it is opening (RefGuildChest).</summary>
            public int ChestLevel = 1;
            public uint ChestExp;
            public int ChestId = 1;
            public uint ChestShard;
            /// <summary>The skill badges the leader bought with the fund on the day BlessDay counts for.</summary>
            public int MedalExchanges;
            /// <summary>The week the guild signed up for the guild war (the Unix second of its Monday).</summary>
            public long WarWeek;
        }

        public class GuildMember
        {
            public uint PlayerId;
            /// <summary>1 leader, 2 vice leader, 3 elite, 4 normal (GuildJob).</summary>
            public int Job = 4;
            public uint DailyContrib;
            public uint WeeklyContrib;
            public long JoinTime;
            /// <summary>The gifts the member got and has not opened.</summary>
            public List<GuildGiftEntry> Gifts = new List<GuildGiftEntry>();
        }

        /// <summary>A gift a member got: its source (RefGuildGiftEvent id), the source's value (the player id of the member whose deed gave it) and that member's name.</summary>
        public class GuildGiftEntry
        {
            public int FromType;
            public uint FromValue;
            public string PlayerName = string.Empty;
        }

        /// <summary>A guild war fight the server ran: its number, the war stage (RefGuildWarStage) and the two sides, and which side won.</summary>
        public class GuildWarRecord
        {
            public uint Id;
            public int Stage;
            public uint RedId;
            public uint BlueId;
            public string RedName = string.Empty;
            public string BlueName = string.Empty;
            public bool RedWon;
            public bool BlueWon;
        }

        public class GuildRequest
        {
            public uint PlayerId;
            public long Time;
        }

        public class GuildLogLine
        {
            public int Type;
            public string Name = string.Empty;
            public long Time;
        }

        public class GuildChatLine
        {
            public uint PlayerId;
            public string Content = string.Empty;
            public long Time;
        }

        /// <summary>A member's request for shards of a hero, and who gave them.</summary>
        public class ShardHelp
        {
            public uint Id;
            public uint PlayerId;
            public int HeroId;
            public List<uint> Donors = new List<uint>();
            public long Time;
        }

        public partial class Role
        {
            /// <summary>Unix seconds before which the role may not join or create a guild (after leaving one).</summary>
            public long GuildRejoinTime;
            /// <summary>Guild skill id to the level the role learned.</summary>
            public Dictionary<int, int> GuildSkills = new Dictionary<int, int>();
            /// <summary>The day's prayers, chests opened and shard gifts (GuildDay: the day they count for).</summary>
            public int GuildDay;
            public int MyBlessTimes;
            public List<int> BlessTypes = new List<int>();
            public int BlessAwardProgress;
            public int DonateTimes;
            /// <summary>The role's guild medals (a currency: prayers give them, member skills cost them).</summary>
            public uint GuildMedal;
            /// <summary>When the role last asked anything of its guild (Unix seconds).</summary>
            public long GuildLastSeen;
        }

        public partial class Data
        {
            public uint NextGuildId = 1;
            public uint NextGuildHelpId = 1;
            public List<Guild> Guilds = new List<Guild>();
            public List<GuildWarRecord> GuildWarRecords = new List<GuildWarRecord>();
        }

        public List<Guild> Guilds { get { return data.Guilds; } }

        public List<GuildWarRecord> GuildWarRecords { get { return data.GuildWarRecords; } }

        public Guild NewGuild(string _name, int _icon)
        {
            Guild guild = new Guild { Id = data.NextGuildId++, Name = _name, Icon = _icon, CreateTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            data.Guilds.Add(guild);
            return guild;
        }

        public uint NewGuildHelpId()
        {
            return data.NextGuildHelpId++;
        }

        /// <summary>The role of a player id on any server, or null.</summary>
        public Role FindRole(uint _playerId)
        {
            foreach (Account a in data.Accounts)
            {
                Role r = a.Roles.Find(x => x.PlayerId == _playerId);
                if (r != null)
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>The guild the role is a member of, or null.</summary>
        public Guild GuildOf(Role _role)
        {
            return data.Guilds.Find(g => g.Members.Exists(m => m.PlayerId == _role.PlayerId));
        }

        /// <summary>Today as a number (yyyymmdd, this machine's day): the daily counts start again when it changes.</summary>
        public static int Today()
        {
            DateTime now = DateTime.Now;
            return now.Year * 10000 + now.Month * 100 + now.Day;
        }
    }
}

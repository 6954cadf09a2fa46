// Stand-in for the game's servers: their settings. Every address and port the stand-ins use comes
// from here (the caller's values, a small JSON settings file, or key=value arguments); nothing is
// taken from an address written in the game's code. Defaults: loopback, ports chosen by the system.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace GameServer
{
    public class Settings
    {
        /// <summary>The address both servers listen on.</summary>
        public string Host = "127.0.0.1";
        /// <summary>The address the replies hand to the client (server list, PHP and CDN URLs); empty: Host.</summary>
        public string PublicHost = string.Empty;
        /// <summary>HTTP back end (PHP, jump URL, CDN); 0: a free port.</summary>
        public int HttpPort = 0;
        /// <summary>Logic server (TCP); 0: a free port.</summary>
        public int LogicPort = 0;
        /// <summary>Where players.json and the CDN files (cdn/...) live; empty: a folder in the temp folder.</summary>
        public string DataFolder = string.Empty;

        /// <summary>The path of the server-list jump URL (Config.formalJumperURL points at http://host:port + this).</summary>
        public string JumpPath = "/jump";
        /// <summary>The path of the PHP back end (ThirdPlatformConfig's version URL and the jump reply's PHP URL).</summary>
        public string PhpPath = "/php";
        /// <summary>The path the CDN files are served under (the asset version reply's cdnUrl).</summary>
        public string CdnPath = "/cdn";
        /// <summary>The platform number the jump reply hands to the client (ThirdPlatform_PlatformID).</summary>
        public int PlatformId = 30;

        /// <summary>The game server of the server list.</summary>
        public string ServerId = "1";
        public string ServerName = "Local";
        /// <summary>ServerState of the listed server: 1 maintain, 2 hot, 3 new.</summary>
        public int ServerState = 3;

        /// <summary>The newest client version ("V" + version with '_' for '.'); the game's own version is 0.1.7.</summary>
        public string NewestClientVersion = "V0_1_7";
        /// <summary>Whether a client older than NewestClientVersion must update.</summary>
        public bool ForceUpdate = false;
        public string UpdateUrl = string.Empty;
        /// <summary>The resource version of the asset version reply; the client then loads cdn/android/assetversion_&lt;it&gt;.txt (or assetversion.txt when empty).</summary>
        public string ResVersion = string.Empty;

        /// <summary>The login notices (/type/502), as the notice window shows them.</summary>
        public List<Notice> Notices = new List<Notice>();

        /// <summary>What a new role starts with.</summary>
        public uint StartGold = 0;
        public uint StartDiamond = 0;
        public uint StartEnergy = 0;
        public uint StartVigour = 0;
        /// <summary>The team level of a new role (most features open at level 10 or 20: RefFunctionOpen).</summary>
        public int StartLevel = 1;
        /// <summary>The VIP level of a new role.</summary>
        public int StartVipLevel = 0;
        /// <summary>The arena fights, boss challenge fights, tower resets and trial runs a role has a day.</summary>
        public int ArenaDailyFights = 5;
        public int BossDailyFights = 3;
        public int TowerDailyResets = 1;
        public int TrialDailyRuns = 3;
        /// <summary>The hours the timed challenges are open: "start,end|start,end;double reward hours", minutes of the day.</summary>
        public string DuelistHours = "0,1440;";
        public string WorldBossHours = "0,1440;";
        public string FreePvpHours = "0,1440;";
        public string VersionStatus = "true"; // the client version reply's status: "true", or "100100" when the client's region is refused
        /// <summary>The crystal of a new role.</summary>
        public uint StartCrystal = 0;
        /// <summary>The petroleum of a new role (the UGC raids' cost).</summary>
        public uint StartPetroleum = 0;
        /// <summary>The main-city buildings a new role has built, "id,level;id,level" (the Hero Hall of the first free draw).</summary>
        public string StartBuildings = "2,1";
        /// <summary>The UGC cards a new role has, "card id,level;..." (traps, barriers and turrets of RefUGCTrap, monsters of RefMosterCard).</summary>
        public string StartUgcCards = "1,1;2,1;3,1;11,1;12,1";
        /// <summary>Seconds a role that left a guild waits before it may join or create one.</summary>
        public int GuildRejoinDelay = 0;
        /// <summary>Fight server (TCP, the real-time battles); 0: a free port.</summary>
        public int FightPort = 0;
        /// <summary>How long a real-time fight lasts, in seconds, once its countdown is over.</summary>
        public int FightSeconds = 60;
        /// <summary>The world boss the fight server places (a RefActor id, the one in RefNetBattleSeting 16's dungeonHeroIds).</summary>
        public int WorldBossHeroId = 9001;
        /// <summary>The world boss fights a role has a day.</summary>
        public int WorldBossAttackTimes = 3;
        /// <summary>The heroes a new role has besides the one chosen at role creation, "hero id,hero id" (RefActor ids).</summary>
        public string StartHeroes = string.Empty;
        /// <summary>How long, in seconds, a queued real-time fight waits for more players before it opens.</summary>
        public int FightMatchSeconds = 10;
        /// <summary>The guild war's stage (GuildFightInfoQuery's type): 1 the sign-up; 3 its fight stage, the guilds signed up paired, their 5v5 squads.</summary>
        public int GuildWarStage = 1;

        public class Notice
        {
            public string title = string.Empty;
            public string content = string.Empty;
        }

        public string ReplyHost { get { return string.IsNullOrEmpty(PublicHost) ? Host : PublicHost; } }

        /// <summary>
        /// Settings from arguments: a path to a JSON settings file and/or Name=value pairs (later ones win).
        /// </summary>
        public static Settings FromArgs(string[] args)
        {
            Settings settings = new Settings();
            foreach (string arg in args ?? new string[0])
            {
                int eq = arg.IndexOf('=');
                if (eq > 0)
                {
                    settings.Set(arg.Substring(0, eq).Trim(), arg.Substring(eq + 1));
                }
                else if (arg.Length > 0)
                {
                    settings.LoadFile(arg);
                }
            }
            return settings;
        }

        /// <summary>Reads a JSON object of settings (the field names above) from a file.</summary>
        public void LoadFile(string _path)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(_path)))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    FieldInfo field = Field(p.Name);
                    if (p.Value.ValueKind == JsonValueKind.String && field.FieldType != typeof(string))
                    {
                        // A value given as text (Server.Name=value on the Player's command line) takes the setting's own type.
                        Set(p.Name, p.Value.GetString());
                        continue;
                    }
                    field.SetValue(this, JsonSerializer.Deserialize(p.Value.GetRawText(), field.FieldType, JsonOptions));
                }
            }
        }

        /// <summary>Sets one setting from text.</summary>
        public void Set(string _name, string _value)
        {
            FieldInfo field = Field(_name);
            if (field.FieldType == typeof(string))
            {
                field.SetValue(this, _value);
            }
            else
            {
                field.SetValue(this, Convert.ChangeType(_value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        private static FieldInfo Field(string _name)
        {
            FieldInfo field = typeof(Settings).GetField(_name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (field == null)
            {
                throw new ArgumentException("unknown setting " + _name);
            }
            return field;
        }

        internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
    }
}

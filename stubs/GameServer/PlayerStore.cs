// Stand-in for the game's servers: their player data (accounts as the PHP sign-in and AccLogin
// know them, and each account's role per game server: level, currencies, heroes, guide and quest
// progress as the logic server's replies carry them). Kept in memory and saved after each change
// to players.json in the data folder. Each area keeps its part of a role (or of the server's data) in
// a file of its own (PlayerStore.<Area>.cs), as more fields of these partial classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer
{
    public partial class PlayerStore
    {
        public partial class Hero
        {
            public int Id;
            public int Level = 1;
            public uint Exp;
            /// <summary>Tens are the star, units the phase (BizHero reads _star so): a new hero is star 1, phase 0.</summary>
            public int Star = 10;
            public int Rank;
        }

        public partial class Role
        {
            public string ServerId = string.Empty;
            public uint PlayerId;
            public string Name = string.Empty;
            public byte Class;
            public byte Sex;
            public int Level = 1;
            public uint Exp;
            public int VipLevel;
            public uint VipExp;
            public uint Gold;
            public uint Diamond;
            public uint Crystal;
            public uint Energy;
            public uint Vigour;
            public uint Petroleum;
            /// <summary>The hero chosen at role creation.</summary>
            public int RoleHeroId;
            public List<Hero> Heroes = new List<Hero>();
            /// <summary>The guide progress bits the client saves (SetGuideData).</summary>
            public List<byte> Guide = new List<byte>();
            /// <summary>The last completed main-line quest of each quest content type.</summary>
            public Dictionary<int, uint> MainLine = new Dictionary<int, uint>();
            /// <summary>Unix seconds.</summary>
            public long CreateTime;
        }

        public class Account
        {
            public int Id;
            public string Name = string.Empty;
            public string Password = string.Empty;
            /// <summary>The token of the last sign-in (PHP /Login/index); AccLogin accepts it as its extra.</summary>
            public string Token = string.Empty;
            public List<Role> Roles = new List<Role>();
        }

        public partial class Data
        {
            public int NextAccountId = 1;
            public uint NextPlayerId = 10001;
            /// <summary>When the game server opened (Unix seconds), for the server list.</summary>
            public long OpenTime;
            public List<Account> Accounts = new List<Account>();
        }

        private readonly string path;
        private readonly Data data;
        public readonly object Lock = new object();

        public PlayerStore(string _folder)
        {
            Directory.CreateDirectory(_folder);
            path = Path.Combine(_folder, "players.json");
            if (File.Exists(path))
            {
                data = JsonSerializer.Deserialize<Data>(File.ReadAllText(path), Settings.JsonOptions);
            }
            else
            {
                data = new Data { OpenTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                Save();
            }
        }

        public long OpenTime { get { return data.OpenTime; } }

        /// <summary>Writes the data file; callers hold Lock.</summary>
        public void Save()
        {
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(data, Settings.JsonOptions));
            File.Move(tmp, path, true);
        }

        public Account FindAccount(string _name)
        {
            return data.Accounts.Find(a => a.Name == _name);
        }

        /// <summary>A new account with no role.</summary>
        public Account CreateAccount(string _name, string _password)
        {
            Account account = new Account { Id = data.NextAccountId++, Name = _name, Password = _password ?? string.Empty };
            data.Accounts.Add(account);
            Save();
            return account;
        }

        public List<Role> RolesOn(Account _account, string _serverId)
        {
            return _account.Roles.FindAll(r => r.ServerId == _serverId);
        }

        /// <summary>Role names are unique on a game server (case does not tell two names apart).</summary>
        public bool NameTaken(string _serverId, string _name)
        {
            foreach (Account a in data.Accounts)
            {
                foreach (Role r in a.Roles)
                {
                    if (r.ServerId == _serverId && string.Equals(r.Name, _name, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public Role CreateRole(Account _account, string _serverId, string _name, byte _class, byte _sex, int _heroId, Settings _settings)
        {
            Role role = new Role
            {
                ServerId = _serverId,
                PlayerId = data.NextPlayerId++,
                Name = _name,
                Class = _class,
                Sex = _sex,
                RoleHeroId = _heroId,
                Gold = _settings.StartGold,
                Diamond = _settings.StartDiamond,
                Energy = _settings.StartEnergy,
                Vigour = _settings.StartVigour,
                Crystal = _settings.StartCrystal,
                Petroleum = _settings.StartPetroleum,
                Level = Math.Max(1, _settings.StartLevel),
                VipLevel = _settings.StartVipLevel,
                CreateTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            };
            if (_heroId > 0)
            {
                role.Heroes.Add(new Hero { Id = _heroId });
            }
            foreach (string id in _settings.StartHeroes.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.Parse(id) != _heroId)
                {
                    role.Heroes.Add(new Hero { Id = int.Parse(id) });
                }
            }
            role.Items = new Dictionary<int, int>(StartItems);
            Array.ForEach(StartEquips, item => role.Equips.Add(new Equip { InstId = role.NextEquipId++, ItemId = item }));
            Array.ForEach(StartStarSouls, item => role.StarSouls.Add(new StarSoul { InstId = role.NextEquipId++, ItemId = item }));
            _account.Roles.Add(role);
            Save();
            return role;
        }

        public static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }
    }
}

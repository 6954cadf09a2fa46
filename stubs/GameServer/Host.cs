// Stand-in for the game's servers: the one entry that starts and stops them together (the HTTP back
// end with the jump URL and CDN, the logic server and the fight server), in-process for the Player
// and the tests or alone through Program.
using System;
using System.IO;

namespace GameServer
{
    public static class Host
    {
        /// <summary>The ports the servers are bound to, and the URLs the client's settings point at.</summary>
        public class Ports
        {
            public int Http;
            public int Logic;
            public int Fight;
            /// <summary>Config.formalJumperURL: the server-list jump URL.</summary>
            public string JumpUrl;
            /// <summary>ThirdPlatformConfig's version URL (and the PHP URL the jump reply names).</summary>
            public string PhpUrl;
            /// <summary>The asset CDN (DebugAsset.Asset_Url / the asset version reply's cdnUrl).</summary>
            public string CdnUrl;
            public string DataFolder;
        }

        private static readonly object gate = new object();
        private static HttpBackEnd http;
        private static LogicServer logic;
        private static FightServer fight;

        /// <summary>The running HTTP back end (its telemetry), or null.</summary>
        public static HttpBackEnd Http { get { return http; } }

        /// <summary>The running fight server (the logic server sends players to it), or null.</summary>
        public static FightServer Fight { get { return fight; } }

        /// <summary>Starts both servers (stopping running ones first) and returns where they listen.</summary>
        public static Ports Start(Settings _settings)
        {
            lock (gate)
            {
                StopLocked();
                string folder = string.IsNullOrEmpty(_settings.DataFolder)
                    ? Path.Combine(Path.GetTempPath(), "GameServer")
                    : Path.GetFullPath(_settings.DataFolder);
                PlayerStore store = new PlayerStore(folder);
                fight = new FightServer(_settings);
                fight.Start();
                logic = new LogicServer(_settings, store);
                logic.Start();
                LogicServer started = logic;
                http = new HttpBackEnd(_settings, store, folder, () => started.Port);
                http.Start();
                string baseUrl = "http://" + _settings.ReplyHost + ":" + http.Port;
                return new Ports
                {
                    Http = http.Port,
                    Logic = logic.Port,
                    Fight = fight.Port,
                    JumpUrl = baseUrl + _settings.JumpPath,
                    PhpUrl = baseUrl + _settings.PhpPath,
                    CdnUrl = baseUrl + _settings.CdnPath,
                    DataFolder = folder,
                };
            }
        }

        public static void Stop()
        {
            lock (gate)
            {
                StopLocked();
            }
        }

        private static void StopLocked()
        {
            if (http != null)
            {
                http.Stop();
                http = null;
            }
            if (logic != null)
            {
                logic.Stop();
                logic = null;
            }
            if (fight != null)
            {
                fight.Stop();
                fight = null;
            }
        }
    }
}

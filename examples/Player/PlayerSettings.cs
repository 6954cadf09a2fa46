// The Player's settings: player.json beside the program, then the command line (a path to another
// settings file, and/or Name=value pairs; later ones win, e.g. Steps=my-steps.txt). Every address
// points at this machine: by default the stand-in servers start in-process on loopback and their
// URLs are handed to the game; with StartServers=false the URLs given here are used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace Player
{
    public class PlayerSettings
    {
        /// <summary>The data folder (Engine.DataRoot: the config data, PlayerPrefs, the saved files); empty: a folder in the temp folder.</summary>
        public string DataFolder = string.Empty;
        /// <summary>The release region (the Config asset's releaseRegion; the config database is CatConfigData_&lt;region&gt;).</summary>
        public string Region = "EN";
        /// <summary>The default language (the Config asset's LanguageType).</summary>
        public string Language = "EN";
        /// <summary>The platform build (the Config asset's thirdPlatform): the game's own login.</summary>
        public string ThirdPlatform = "ThirdPlatformAccessType_NORMAL";
        /// <summary>Starts the stand-in servers in-process (their settings: Server).</summary>
        public bool StartServers = true;
        /// <summary>Settings of the stand-in servers (GameServer.Settings field names); DataFolder empty: &lt;DataFolder&gt;/server.</summary>
        public Dictionary<string, JsonElement> Server = new Dictionary<string, JsonElement>();
        /// <summary>Without StartServers: the server-list jump URL (Config.formalJumperURL).</summary>
        public string JumpUrl = string.Empty;
        /// <summary>Without StartServers: the PHP back end (ThirdPlatform_VersionRequestPHPURL and ...PHPIP).</summary>
        public string PhpUrl = string.Empty;
        /// <summary>The steps file (relative: beside the program).</summary>
        public string Steps = "steps.txt";
        /// <summary>The prefab list (what a placeholder prefab carries).</summary>
        public string PrefabList = "prefabs.txt";
        /// <summary>The scene list (what a loaded scene holds).</summary>
        public string SceneList = "scenes.txt";
        /// <summary>Starts as a freshly installed client: the saved PlayerPrefs are dropped first.</summary>
        public bool FreshInstall = true;
        /// <summary>PlayerPrefs set before the start: the game's own switches kept there (DebugNet's, DebugAsset's ...), e.g. "CloseClientVersionUpdate": 0.</summary>
        public Dictionary<string, JsonElement> Prefs = new Dictionary<string, JsonElement>();
        /// <summary>Field values of ScriptableObject assets, by Resources path (what Unity's asset files hold), e.g. "Config/CDebug_Default": {"render_debug": true}.</summary>
        public Dictionary<string, Dictionary<string, JsonElement>> Assets = new Dictionary<string, Dictionary<string, JsonElement>>();
        /// <summary>Seconds of game time per frame.</summary>
        public float FrameStep = 1f / 30f;
        /// <summary>Paces the frames to the wall clock.</summary>
        public bool RealTime = false;
        /// <summary>Frames a waiting step runs at most before the run fails.</summary>
        public int WaitFrames = 3000;
        /// <summary>The config data script; empty: 002_NetClient/data/build_config_data.py above the program.</summary>
        public string ConfigScript = string.Empty;
        /// <summary>The Python that runs the config data script.</summary>
        public string Python = "python3";

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

        /// <summary>player.json beside the program (when there), then the arguments.</summary>
        public static PlayerSettings FromArgs(string[] _args)
        {
            PlayerSettings settings = new PlayerSettings();
            string beside = Path.Combine(AppContext.BaseDirectory, "player.json");
            if (File.Exists(beside))
            {
                settings.LoadFile(beside);
            }
            foreach (string arg in _args ?? new string[0])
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

        public void LoadFile(string _path)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(_path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    FieldInfo field = Field(p.Name);
                    field.SetValue(this, JsonSerializer.Deserialize(p.Value.GetRawText(), field.FieldType, Options));
                }
            }
        }

        /// <summary>One setting from text; "Server.Name=value" sets a server setting.</summary>
        public void Set(string _name, string _value)
        {
            if (_name.StartsWith("Server.", StringComparison.OrdinalIgnoreCase))
            {
                Server[_name.Substring(7)] = JsonSerializer.SerializeToElement(_value);
                return;
            }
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
            FieldInfo field = typeof(PlayerSettings).GetField(_name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (field == null)
            {
                throw new ArgumentException("unknown setting " + _name);
            }
            return field;
        }

        /// <summary>A path of the settings: relative ones are beside the program.</summary>
        public static string Beside(string _path)
        {
            return Path.IsPathRooted(_path) ? _path : Path.Combine(AppContext.BaseDirectory, _path);
        }
    }
}

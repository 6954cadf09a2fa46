// One run of the game, doing what Unity's player does and no more: it readies the data folder
// (the config data, the saved prefs), starts the stand-in servers, gives the assets the values
// Unity's asset files would hold (the Config asset points at the servers), creates the GameObject
// with Launch, runs the engine loop and delivers the taps of the steps file. After each step it
// prints the windows that are open and the texts they show; the game's log goes to the console.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StartPlayer
{
    public class PlayerRun
    {
        private readonly PlayerSettings settings;
        private readonly TextWriter output;
        private readonly string runId = DateTime.Now.ToString("MMddHHmmss");

        /// <summary>Where the stand-in servers listen (null when they were not started).</summary>
        public GameServer.Host.Ports Ports { get; private set; }

        /// <summary>The step that failed, or null.</summary>
        public string Failure { get; private set; }

        public PlayerRun(PlayerSettings _settings, TextWriter _output)
        {
            settings = _settings;
            output = _output;
        }

        /// <summary>Readies everything, launches the game, plays the steps file; 0 when every step went through.</summary>
        public int Run()
        {
            try
            {
                Prepare();
                Launch();
                PlaySteps(File.ReadAllLines(PlayerSettings.Beside(settings.Steps)));
            }
            finally
            {
                if (Ports != null)
                {
                    GameServer.Host.Stop();
                }
            }
            if (Failure != null)
            {
                output.WriteLine("FAILED: " + Failure);
                return 1;
            }
            output.WriteLine("All steps done.");
            return 0;
        }

        #region Before the start
        public void Prepare()
        {
            string folder = string.IsNullOrEmpty(settings.DataFolder) ? Path.Combine(Path.GetTempPath(), "NetClientPlayer") : Path.GetFullPath(settings.DataFolder);
            Directory.CreateDirectory(folder);
            Engine.DataRoot = folder;
            Engine.FrameStep = settings.FrameStep;
            Engine.RealTime = settings.RealTime;
            output.WriteLine("Data folder " + folder);
            BuildConfigData(folder);

            if (settings.FreshInstall)
            {
                PlayerPrefs.DeleteAll();
                if (Directory.Exists(Application.persistentDataPath))
                {
                    Directory.Delete(Application.persistentDataPath, true);
                }
            }
            foreach (KeyValuePair<string, JsonElement> pref in settings.Prefs)
            {
                SetPref(pref.Key, pref.Value);
            }
            PlayerPrefs.Save();

            string jumpUrl = settings.JumpUrl;
            string phpUrl = settings.PhpUrl;
            if (settings.StartServers)
            {
                Ports = StartServers(folder);
                jumpUrl = Ports.JumpUrl;
                phpUrl = Ports.PhpUrl;
            }
            if (string.IsNullOrEmpty(jumpUrl) || string.IsNullOrEmpty(phpUrl))
            {
                throw new InvalidOperationException("No server: set StartServers, or JumpUrl and PhpUrl");
            }
            output.WriteLine("Jump URL " + jumpUrl + ", PHP URL " + phpUrl);

            Engine.PrefabListFile = PlayerSettings.Beside(settings.PrefabList);
            Engine.SceneListFile = PlayerSettings.Beside(settings.SceneList);

            // What the Config asset holds: the platform build, the region, the language and the
            // server-list address; the version URLs of the platform config point at the same back end.
            // The game's classes are found by name once its assembly is loaded (without the
            // servers nothing has loaded it yet).
            GameType("Config");
            UnityEngine.Object config = Resources.Load("Config/Config");
            SetField(config, "thirdPlatform", settings.ThirdPlatform);
            SetField(config, "releaseRegion", settings.Region);
            SetField(config, "LanguageType", settings.Language);
            SetField(config, "formalJumperURL", jumpUrl);
            SetStatic("ThirdPlatformConfig", "ThirdPlatform_VersionRequestPHPURL", phpUrl);
            SetStatic("ThirdPlatformConfig", "ThirdPlatform_VersionRequestPHPIP", phpUrl);
            foreach (KeyValuePair<string, Dictionary<string, JsonElement>> asset in settings.Assets)
            {
                UnityEngine.Object loaded = Resources.Load(asset.Key);
                foreach (KeyValuePair<string, JsonElement> field in asset.Value)
                {
                    FieldInfo f = FieldOf(loaded, field.Key);
                    f.SetValue(loaded, JsonSerializer.Deserialize(field.Value.GetRawText(), f.FieldType, new JsonSerializerOptions { IncludeFields = true }));
                }
            }
        }

        /// <summary>The config data script writes the data folder when it has none or the data is newer.</summary>
        private void BuildConfigData(string _folder)
        {
            string script = string.IsNullOrEmpty(settings.ConfigScript) ? FindUp(Path.Combine("002_NetClient", "data", "build_config_data.py")) : settings.ConfigScript;
            string database = Path.Combine(_folder, "Data", "StreamingAssets", "CatConfigData_" + settings.Region + ".unity3d");
            if (script == null)
            {
                if (!File.Exists(database))
                {
                    throw new FileNotFoundException("No config data in " + _folder + " and no build_config_data.py to build it");
                }
                return;
            }
            DateTime newest = Directory.GetFiles(Path.GetDirectoryName(script), "*", SearchOption.AllDirectories).Max(f => File.GetLastWriteTimeUtc(f));
            if (File.Exists(database) && File.GetLastWriteTimeUtc(database) >= newest)
            {
                return;
            }
            output.WriteLine("Building the config data: " + settings.Python + " " + script);
            ProcessStartInfo start = new ProcessStartInfo(settings.Python) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(script);
            start.ArgumentList.Add("--out");
            start.ArgumentList.Add(_folder);
            start.ArgumentList.Add("--region");
            start.ArgumentList.Add(settings.Region);
            using (Process p = Process.Start(start))
            {
                string text = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                output.Write(text);
                if (p.ExitCode != 0)
                {
                    throw new InvalidOperationException("build_config_data.py failed");
                }
            }
        }

        private static string FindUp(string _relative)
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, _relative);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            return null;
        }

        /// <summary>
        /// The stand-in servers on loopback, with the Server settings; their CDN holds the same
        /// bundle list as the client installed (a current client, with nothing to download).
        /// </summary>
        private GameServer.Host.Ports StartServers(string _folder)
        {
            Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>(settings.Server, StringComparer.OrdinalIgnoreCase);
            if (!values.ContainsKey("DataFolder"))
            {
                values["DataFolder"] = JsonSerializer.SerializeToElement(Path.Combine(_folder, "server"));
            }
            string file = Path.Combine(_folder, "server-settings.json");
            File.WriteAllText(file, JsonSerializer.Serialize(values));
            GameServer.Settings serverSettings = new GameServer.Settings();
            serverSettings.LoadFile(file);
            GameServer.Host.Ports ports = GameServer.Host.Start(serverSettings);

            string cdnList = Path.Combine(ports.DataFolder, "cdn", "android", "assetversion.txt");
            string installed = Path.Combine(_folder, "Data", "StreamingAssets", "InstallAssetBundle", "android", "assetversion.txt");
            if (!File.Exists(cdnList) && File.Exists(installed))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(cdnList));
                File.Copy(installed, cdnList);
            }
            output.WriteLine("Servers: http " + ports.Http + ", logic " + ports.Logic + ", data " + ports.DataFolder);
            return ports;
        }

        private static void SetPref(string _key, JsonElement _value)
        {
            switch (_value.ValueKind)
            {
                case JsonValueKind.True:
                    PlayerPrefs.SetInt(_key, 1);
                    break;
                case JsonValueKind.False:
                    PlayerPrefs.SetInt(_key, 0);
                    break;
                case JsonValueKind.Number:
                    if (_value.TryGetInt32(out int i))
                    {
                        PlayerPrefs.SetInt(_key, i);
                    }
                    else
                    {
                        PlayerPrefs.SetFloat(_key, _value.GetSingle());
                    }
                    break;
                default:
                    PlayerPrefs.SetString(_key, _value.ToString());
                    break;
            }
        }

        private static FieldInfo FieldOf(object _target, string _name)
        {
            if (_target == null)
            {
                throw new InvalidOperationException("No asset to set " + _name + " on");
            }
            FieldInfo f = _target.GetType().GetField(_name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (f == null)
            {
                throw new ArgumentException(_target.GetType().Name + " has no field " + _name);
            }
            return f;
        }

        private static void SetField(object _target, string _name, object _value)
        {
            FieldOf(_target, _name).SetValue(_target, _value);
        }

        private static void SetStatic(string _type, string _name, object _value)
        {
            Type t = GameType(_type);
            FieldInfo f = t.GetField(_name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            if (f == null)
            {
                throw new ArgumentException(_type + " has no static field " + _name);
            }
            f.SetValue(null, _value);
        }

        /// <summary>A class of the game by name (the Player names them as a scene file does).</summary>
        private static Type GameType(string _name)
        {
            Type t = Type.GetType(_name + ", NetClient");
            if (t == null)
            {
                throw new InvalidOperationException("The game has no class " + _name + " in this build");
            }
            return t;
        }
        #endregion

        #region The game
        /// <summary>The first scene's one object: a GameObject with Launch.</summary>
        public void Launch()
        {
            output.WriteLine("Launch");
            GameObject launch = new GameObject("Launch");
            launch.AddComponent(GameType("Launch"));
        }

        /// <summary>
        /// Plays the steps, one a line ('#' comments; {run} in a line is this run's id):
        ///   wait N                 runs N frames
        ///   wait-seconds S         runs frames for S seconds of game time
        ///   wait-window NAME       runs frames until the window NAME is open
        ///   wait-closed NAME       runs frames until the window NAME is not open
        ///   click PATH             taps the object at PATH (a window's name or a root object, then
        ///                          the children's names, e.g. LoginWin/Go_Login/Btn_Login)
        ///   type PATH TEXT         types TEXT into the input field at PATH (the rest of the line)
        ///   expect-text TEXT       runs frames until an open window shows TEXT
        ///   slide PATH VALUE       drags the slider at PATH to VALUE
        ///   expect-shown PATH      runs frames until the object at PATH is shown
        ///   joystick X Y S         a finger on the on-screen joystick with the stick at X,Y (each
        ///                          -1..1; Y up), held for S seconds of game time, then lifted
        ///   touch X Y S            a finger pressed on the screen at X,Y (shares of its width and
        ///                          height from the lower left), held for S seconds, then lifted
        ///   drag PATH PATH ...     a finger pressed on the first object, moved over the others in
        ///                          order, then lifted, with the pointer events of Unity's input module
        ///   key NAME               the key NAME (a KeyCode, e.g. Escape) pressed for one frame
        /// In a path, NAME#N is the N-th child of that name (from 1).
        /// A tap waits (up to WaitFrames) until its object is there, shown and input is on; the
        /// joystick waits until a joystick control is shown and switched on.
        /// </summary>
        public bool PlaySteps(IEnumerable<string> _lines)
        {
            int number = 0;
            foreach (string raw in _lines)
            {
                number++;
                string line = raw.Trim().Replace("{run}", runId);
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                output.WriteLine();
                output.WriteLine("> " + line);
                string error = Play(line);
                PrintWindows();
                if (error != null)
                {
                    Failure = "step " + number + " (" + line + "): " + error;
                    return false;
                }
            }
            return true;
        }

        private string Play(string _line)
        {
            int space = _line.IndexOf(' ');
            string verb = space < 0 ? _line : _line.Substring(0, space);
            string rest = space < 0 ? string.Empty : _line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "wait":
                    Engine.Run(int.Parse(rest));
                    return null;
                case "wait-seconds":
                    Engine.RunSeconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    return null;
                case "wait-window":
                    return Engine.RunUntil(() => OpenWindows().Any(w => w.name == rest), settings.WaitFrames) ? null : "the window did not open";
                case "wait-closed":
                    return Engine.RunUntil(() => !OpenWindows().Any(w => w.name == rest), settings.WaitFrames) ? null : "the window did not close";
                case "click":
                    return Click(rest);
                case "type":
                    {
                        int split = rest.IndexOf(' ');
                        string path = split < 0 ? rest : rest.Substring(0, split);
                        return TypeInto(path, split < 0 ? string.Empty : rest.Substring(split + 1));
                    }
                case "expect-text":
                    return Engine.RunUntil(() => OpenWindows().Any(w => Texts(w).Any(t => t.Value.Contains(rest))), settings.WaitFrames) ? null : "no open window showed it";
                case "slide":
                    {
                        int split = rest.LastIndexOf(' ');
                        return split < 0 ? "no value" : SlideTo(rest.Substring(0, split), float.Parse(rest.Substring(split + 1), System.Globalization.CultureInfo.InvariantCulture));
                    }
                case "expect-shown":
                    return Engine.RunUntil(() => { GameObject go = Find(rest); return go != null && go.activeInHierarchy; }, settings.WaitFrames) ? null : "the object was not shown";
                case "joystick":
                    return Joystick(rest);
                case "touch":
                    return TouchScreen(rest);
                case "drag":
                    return Drag(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                case "key":
                    if (!Enum.IsDefined(typeof(KeyCode), rest))
                    {
                        return "expected: key NAME (a KeyCode)";
                    }
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                    Engine.Tick();
                    return null;
                case "hold":
                    {
                        int split = rest.LastIndexOf(' ');
                        float seconds;
                        if (split < 0 || !float.TryParse(rest.Substring(split + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                        {
                            return "expected: hold PATH SECONDS";
                        }
                        return Click(rest.Substring(0, split), seconds);
                    }
                default:
                    return "unknown step";
            }
        }

        /// <summary>
        /// Waits until the object at the path is shown and takes taps, then taps it as Unity's input
        /// module does (down, up, click); a hold keeps the finger down while _holdSeconds of frames
        /// run, and the release over the object still clicks it.
        /// </summary>
        private string Click(string _path, float _holdSeconds = 0f)
        {
            GameObject target = null;
            if (!Engine.RunUntil(() => (target = Find(_path)) != null && Tappable(target), settings.WaitFrames))
            {
                return target == null ? "no object at that path" : WhyNoTap(target);
            }
            PointerEventData data = new PointerEventData(EventSystem.current) { position = Vector2.zero };
            bool down = Deliver<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            if (_holdSeconds > 0f)
            {
                Engine.RunSeconds(_holdSeconds);
            }
            bool up = Deliver<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            if (!Deliver<IPointerClickHandler>(target, h => h.OnPointerClick(data)) && (_holdSeconds <= 0f || !(down || up)))
            {
                return "nothing there takes a tap";
            }
            Engine.Tick();
            return null;
        }

        /// <summary>
        /// Drags the on-screen joystick as a finger does (the control's Touch, held while frames run,
        /// then Lift): waits until a joystick control is shown and switched on.
        /// </summary>
        private string Joystick(string _args)
        {
            string[] parts = _args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
            float x, y, seconds;
            if (parts.Length != 3 || !float.TryParse(parts[0], System.Globalization.NumberStyles.Float, inv, out x)
                || !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, inv, out y)
                || !float.TryParse(parts[2], System.Globalization.NumberStyles.Float, inv, out seconds))
            {
                return "expected: joystick X Y SECONDS";
            }
            Type control = Type.GetType("CNAbstractController, Plugins");
            Behaviour stick = null;
            if (control == null || !Engine.RunUntil(() => (stick = UnityEngine.Object.FindObjectsOfType(control).Cast<Behaviour>()
                .FirstOrDefault(b => b != null && b.isActiveAndEnabled)) != null, settings.WaitFrames))
            {
                return "no joystick is shown and on";
            }
            if (!(bool)control.GetMethod("Touch").Invoke(stick, new object[] { new Vector3(x, y, 0f) }))
            {
                return "the joystick takes no touch";
            }
            Engine.RunSeconds(seconds);
            control.GetMethod("Lift").Invoke(stick, null);
            Engine.Tick();
            return null;
        }

        /// <summary>
        /// A finger on the screen at a point given as shares of its size, held while frames run, then
        /// lifted: the game reads it through Input (nothing raycasts, so no object takes it).
        /// </summary>
        private string TouchScreen(string _args)
        {
            string[] parts = _args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
            float x, y, seconds;
            if (parts.Length != 3 || !float.TryParse(parts[0], System.Globalization.NumberStyles.Float, inv, out x)
                || !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, inv, out y)
                || !float.TryParse(parts[2], System.Globalization.NumberStyles.Float, inv, out seconds))
            {
                return "expected: touch X Y SECONDS";
            }
            Engine.PressFinger(new Vector2(x * Screen.width, y * Screen.height));
            Engine.RunSeconds(seconds);
            Engine.LiftFinger();
            Engine.Tick();
            return null;
        }

        /// <summary>
        /// A finger pressed on the first object, moved over the others one frame each, then lifted,
        /// with the events Unity's input module sends for a touch: on the press, enter from the object
        /// up its parents and down to the nearest handler; on each move, exit and enter up to the
        /// parent the two objects share, and drag events to the nearest drag handler of the pressed
        /// object once the finger is 10 pixels away (a press taken by another object then ends with
        /// up and no click); on the lift, up to the pressed handler, click when the finger is over
        /// its click handler, end of drag, and exit to the nearest handler of the object under the
        /// finger. Each object must be shown and take taps; the finger stays down while the step
        /// waits for the next one.
        /// </summary>
        private string Drag(string[] _paths)
        {
            if (_paths.Length < 2)
            {
                return "expected: drag PATH PATH ...";
            }
            GameObject over = null;
            if (!Engine.RunUntil(() => (over = Find(_paths[0])) != null && Tappable(over), settings.WaitFrames))
            {
                return (over == null ? "no object at " : WhyNoTap(over) + ": ") + _paths[0];
            }
            Camera camera;
            Vector2 at = ScreenPoint(over, out camera);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = at, pressPosition = at, pressEventCamera = camera };
            Engine.PressFinger(at);
            GameObject entered = null;
            ExitAndEnter(data, ref entered, over);
            GameObject pressed = Deliver<IPointerDownHandler>(over, h => h.OnPointerDown(data)) ? HandlerOf<IPointerDownHandler>(over) : HandlerOf<IPointerClickHandler>(over);
            GameObject dragged = HandlerOf<IDragHandler>(over);
            bool dragging = false;
            Engine.Tick();
            for (int i = 1; i < _paths.Length; i++)
            {
                string path = _paths[i];
                if (!Engine.RunUntil(() => (over = Find(path)) != null && Tappable(over), settings.WaitFrames))
                {
                    Engine.LiftFinger();
                    Engine.Tick();
                    return (over == null ? "no object at " : WhyNoTap(over) + ": ") + path;
                }
                Vector2 to = ScreenPoint(over, out camera);
                data.delta = to - data.position;
                data.position = to;
                Engine.MoveFinger(to);
                ExitAndEnter(data, ref entered, over);
                if (dragged != null && data.delta.sqrMagnitude > 0f)
                {
                    if (!dragging && (data.pressPosition - to).sqrMagnitude >= 10f * 10f)
                    {
                        Execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
                        dragging = true;
                    }
                    if (dragging && pressed != dragged)
                    {
                        Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                        pressed = null;
                    }
                    if (dragging)
                    {
                        Execute<IDragHandler>(dragged, h => h.OnDrag(data));
                    }
                }
                Engine.Tick();
            }
            Engine.LiftFinger();
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (pressed != null && pressed == HandlerOf<IPointerClickHandler>(over))
            {
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
            if (dragging)
            {
                Execute<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
            }
            if (entered != null)
            {
                Deliver<IPointerExitHandler>(entered, h => h.OnPointerExit(data));
            }
            Engine.Tick();
            return null;
        }

        /// <summary>
        /// Unity's pointer exit and enter when the finger comes over another object: exit to the old
        /// object and its parents, enter to the new one and its parents, each up to the parent both share.
        /// </summary>
        private static void ExitAndEnter(PointerEventData _data, ref GameObject _entered, GameObject _target)
        {
            if (_entered == _target)
            {
                return;
            }
            Transform common = null;
            for (Transform t = _target.transform; t != null && common == null; t = t.parent)
            {
                for (Transform o = _entered != null ? _entered.transform : null; o != null; o = o.parent)
                {
                    if (o == t)
                    {
                        common = t;
                        break;
                    }
                }
            }
            for (Transform t = _entered != null ? _entered.transform : null; t != null && t != common; t = t.parent)
            {
                Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(_data));
            }
            _entered = _target;
            _data.pointerEnter = _target;
            for (Transform t = _target.transform; t != null && t != common; t = t.parent)
            {
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(_data));
            }
        }

        /// <summary>
        /// Where an object is on the screen: through the camera of the nearest canvas above it that has
        /// one, else its world position as pixels (an overlay canvas).
        /// </summary>
        private static Vector2 ScreenPoint(GameObject _go, out Camera _camera)
        {
            _camera = null;
            for (Transform t = _go.transform; t != null && _camera == null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.worldCamera != null)
                {
                    _camera = canvas.worldCamera;
                }
            }
            Vector3 position = _go.transform.position;
            return _camera != null ? (Vector2)_camera.WorldToScreenPoint(position) : new Vector2(position.x, position.y);
        }

        private string TypeInto(string _path, string _text)
        {
            GameObject target = null;
            if (!Engine.RunUntil(() => (target = Find(_path)) != null && Tappable(target), settings.WaitFrames))
            {
                return target == null ? "no object at that path" : WhyNoTap(target);
            }
            InputField field = target.GetComponent<InputField>();
            if (field == null || !field.IsInteractable())
            {
                return "no input field there";
            }
            field.text = _text;
            field.onEndEdit.Invoke(field.text);
            Engine.Tick();
            return null;
        }

        /// <summary>A drag of the slider's handle: its value changes and the slider tells its listeners.</summary>
        private string SlideTo(string _path, float _value)
        {
            GameObject target = null;
            if (!Engine.RunUntil(() => (target = Find(_path)) != null && Tappable(target), settings.WaitFrames))
            {
                return target == null ? "no object at that path" : WhyNoTap(target);
            }
            Slider slider = target.GetComponent<Slider>();
            if (slider == null || !slider.IsInteractable())
            {
                return "no slider there";
            }
            slider.value = _value;
            Engine.Tick();
            return null;
        }

        /// <summary>Unity hands a pointer event to the nearest object up the hierarchy that handles it.</summary>
        private static bool Deliver<T>(GameObject _target, Action<T> _call) where T : class
        {
            GameObject handler = HandlerOf<T>(_target);
            Execute(handler, _call);
            return handler != null;
        }

        /// <summary>The nearest object up the hierarchy with a handler of the event, or null.</summary>
        private static GameObject HandlerOf<T>(GameObject _target) where T : class
        {
            for (Transform t = _target != null ? _target.transform : null; t != null; t = t.parent)
            {
                if (t.GetComponents<Component>().OfType<T>().Any())
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>Calls the event's handlers on the object itself (none when it is null).</summary>
        private static void Execute<T>(GameObject _target, Action<T> _call) where T : class
        {
            if (_target == null)
            {
                return;
            }
            foreach (T h in _target.GetComponents<Component>().OfType<T>().ToArray())
            {
                // As Unity's event system does, a handler's exception is logged and the
                // game goes on.
                try
                {
                    _call(h);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        /// <summary>Shown, input on (the event system enabled), and no canvas group above lets taps through.</summary>
        private static bool Tappable(GameObject _go)
        {
            if (!_go.activeInHierarchy || EventSystem.current == null || !EventSystem.current.isActiveAndEnabled)
            {
                return false;
            }
            for (Transform t = _go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static string WhyNoTap(GameObject _go)
        {
            if (!_go.activeInHierarchy)
            {
                return "the object is hidden";
            }
            if (EventSystem.current == null || !EventSystem.current.isActiveAndEnabled)
            {
                return "input is off (no event system enabled)";
            }
            for (Transform t = _go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return "taps are blocked at " + t.name;
                    }
                }
            }
            return "the object takes no taps";
        }

        /// <summary>The object at a path: an open window's name or a root object's, then child names. Nothing is made.</summary>
        private GameObject Find(string _path)
        {
            string[] parts = _path.Split('/');
            GameObject start = OpenWindows().FirstOrDefault(w => w.name == parts[0]);
            if (start == null)
            {
                start = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
            }
            Transform current = start != null ? start.transform : null;
            for (int i = 1; current != null && i < parts.Length; i++)
            {
                Transform next = null;
                string name = parts[i];
                int nth = 1;
                int hash = name.LastIndexOf('#');
                if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
                {
                    nth = n;
                    name = name.Substring(0, hash);
                }
                for (int c = 0; c < current.childCount; c++)
                {
                    if (current.GetChild(c).name == name && --nth == 0)
                    {
                        next = current.GetChild(c);
                        break;
                    }
                }
                current = next;
            }
            return current != null ? current.gameObject : null;
        }
        #endregion

        #region What the screen shows
        /// <summary>The windows shown: objects with a window component (UIBaseWindow) that are active.</summary>
        public static List<GameObject> OpenWindows()
        {
            Type window = Type.GetType("UIBaseWindow, NetClient");
            if (window == null)
            {
                return new List<GameObject>();
            }
            return UnityEngine.Object.FindObjectsOfType(window).Cast<Component>()
                .Where(c => c != null && c.gameObject.activeInHierarchy)
                .Select(c => c.gameObject).Distinct().ToList();
        }

        /// <summary>The texts a window shows: its active labels and input fields that are not empty, and its sliders' values, by path.</summary>
        public static List<KeyValuePair<string, string>> Texts(GameObject _window)
        {
            List<KeyValuePair<string, string>> texts = new List<KeyValuePair<string, string>>();
            foreach (Text text in _window.GetComponentsInChildren<Text>(false))
            {
                if (!string.IsNullOrEmpty(text.text))
                {
                    texts.Add(new KeyValuePair<string, string>(PathOf(text.transform, _window.transform), text.text));
                }
            }
            foreach (InputField field in _window.GetComponentsInChildren<InputField>(false))
            {
                if (!string.IsNullOrEmpty(field.text))
                {
                    texts.Add(new KeyValuePair<string, string>(PathOf(field.transform, _window.transform) + " (input)", field.text));
                }
            }
            foreach (Slider slider in _window.GetComponentsInChildren<Slider>(false))
            {
                texts.Add(new KeyValuePair<string, string>(PathOf(slider.transform, _window.transform) + " (slider)", slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)));
            }
            return texts;
        }

        private static string PathOf(Transform _t, Transform _root)
        {
            List<string> names = new List<string>();
            for (Transform t = _t; t != null && t != _root; t = t.parent)
            {
                names.Insert(0, t.name);
            }
            return string.Join("/", names);
        }

        public void PrintWindows()
        {
            List<GameObject> windows = OpenWindows();
            output.WriteLine("  open windows: " + (windows.Count == 0 ? "none" : string.Join(", ", windows.Select(w => w.name))));
            foreach (GameObject window in windows)
            {
                foreach (KeyValuePair<string, string> text in Texts(window))
                {
                    output.WriteLine("    " + window.name + "/" + text.Key + ": " + text.Value.Replace("\n", " / "));
                }
            }
        }
        #endregion
    }
}

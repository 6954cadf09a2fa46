// Stand-in for the Unity engine (assembly UnityEngine): only the members the game calls.
//
// UnityEngine.Engine is NOT a Unity type. It is the loop that Unity's player would run, for the
// start program and the tests: Tick() runs one frame, Run(frames), RunUntil(condition) and
// RunSeconds(seconds) run several; PressFinger, MoveFinger and LiftFinger put one finger on the
// screen, moved and lifted, PressKey presses a key for the next frame (Input reports them). Time
// is simulated: each frame advances by FrameStep seconds (default 1/30 s) times Time.timeScale;
// with RealTime set, frames are also paced to the wall clock.
// Settings: DataRoot (the folder under which Application's data paths, PlayerPrefs and
// Resources text files live), the prefab list (PrefabListFile / AddPrefabRule) that says which
// component a placeholder prefab carries when its name differs from the type's name and which blank
// children (the rows of a list, say) it holds, and the scene list (SceneListFile) that says which
// objects a loaded scene holds.
//
// A frame: pending Starts, FixedUpdate steps, Update, Invoke timers,
// coroutines (yield null, WaitForSeconds, WaitUntil, AsyncOperation, WWW), LateUpdate,
// the frame's Destroy calls, WaitForEndOfFrame, then a scene load asked for during the frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        private static float s_FrameStep = 1f / 30f;
        private static string s_DataRoot;

        // Seconds of game time per frame (before Time.timeScale).
        public static float FrameStep
        {
            get => s_FrameStep;
            set
            {
                if (value <= 0f) throw new ArgumentOutOfRangeException(nameof(value));
                s_FrameStep = value;
            }
        }

        // When true, each frame waits until the wall clock has reached the frame's simulated time.
        public static bool RealTime { get; set; }

        // Root folder of Application.dataPath/persistentDataPath/streamingAssetsPath/temporaryCachePath,
        // the PlayerPrefs file and Resources text files (<DataRoot>/Resources/<path>.txt|.bytes).
        // Default: a folder "UnityStandIn" under the temp folder.
        public static string DataRoot
        {
            get => s_DataRoot ?? (s_DataRoot = Path.Combine(Path.GetTempPath(), "UnityStandIn"));
            set
            {
                s_DataRoot = string.IsNullOrEmpty(value) ? null : Path.GetFullPath(value);
                PlayerPrefs.Unload();
            }
        }

        // A plain-data list of lines "pattern=TypeName[,TypeName...]" ('*' wildcards, '#' comments,
        // the first matching line counts), e.g. "Win_*=*Win": a placeholder prefab named Win_Login
        // carries LoginWin (besides a MonoBehaviour named like the prefab); and child lines
        // "pattern/path[=TypeName[,...]]" (every matching line counts), the blank children a prefab
        // holds: a path part "Name[N]" is N children Name0..Name(N-1), the types go on the last part,
        // e.g. "Win_Quest/List/Content/Row[5]=QuestInfiniteItem". Setting it reads the file.
        public static string PrefabListFile
        {
            get => Placeholders.ListFile;
            set => Placeholders.LoadList(value);
        }

        // Adds one line (either kind) to the prefab list (checked before the file's lines).
        public static void AddPrefabRule(string line) => Placeholders.AddRule(line);

        // A plain-data list of what each scene holds: sections "[SceneName]" ('*' wildcards) with
        // lines "path=TypeName[,TypeName...]" (a path "A/B" is a child B of A). Loading a scene
        // creates its objects as placeholders with those components. Setting it reads the file.
        public static string SceneListFile
        {
            get => SceneLoader.ListFile;
            set => SceneLoader.LoadList(value);
        }

        // True once Application.Quit was called; Run/RunUntil/RunSeconds stop then.
        public static bool QuitRequested { get; internal set; }

        // ---- Loop ----

        private static readonly Stopwatch s_Clock = new Stopwatch();
        private static bool s_InFrame;

        public static void Tick()
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Tick called from inside a frame.");
            s_InFrame = true;
            try
            {
                Time.BeginFrame(s_FrameStep);
                RunStarts();
                while (Time.NextFixedStep())
                {
                    foreach (MonoBehaviour mb in LiveSnapshot())
                        if (mb.m_Live && mb.m_Started) Lifecycle.Call(mb, ScriptMethods.Of(mb.GetType()).FixedUpdate);
                    Time.EndFixedStep();
                }
                Physics.StepTriggers(); // the trigger messages (Physics.cs)
                RunStarts();
                foreach (MonoBehaviour mb in LiveSnapshot())
                    if (mb.m_Live && mb.m_Started) Lifecycle.Call(mb, ScriptMethods.Of(mb.GetType()).Update);
                Invoker.Run();
                Coroutines.Resume(Coroutines.Wait.NextFrame);
                Animator.StepAll(); // the animation step (Animator.cs)
                RunStarts();
                foreach (MonoBehaviour mb in LiveSnapshot())
                    if (mb.m_Live && mb.m_Started) Lifecycle.Call(mb, ScriptMethods.Of(mb.GetType()).LateUpdate);
                RunDestroys();
                Coroutines.Resume(Coroutines.Wait.EndOfFrame);
                RunDestroys();
                AsyncOperation.CompleteDue();
                SceneLoader.RunPending();
            }
            finally
            {
                s_InFrame = false;
            }
            if (RealTime) Pace();
        }

        private static void Pace()
        {
            if (!s_Clock.IsRunning) s_Clock.Start();
            double target = Time.realtimeSinceStartup;
            double ahead = target - s_Clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Tick();
        }

        // Runs frames until the condition holds (checked before each frame); false if maxFrames ran out first.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (QuitRequested) return false;
                Tick();
            }
            return condition();
        }

        // Runs frames until the given seconds of unscaled game time have passed.
        public static void RunSeconds(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup + s_FrameStep * 0.5f < end && !QuitRequested) Tick();
        }

        // A finger pressed on the screen at a point (in pixels, from the lower left), moved to another
        // and lifted; Input reports it from the next frame on.
        public static void PressFinger(Vector2 position) => Input.Press(position);

        public static void MoveFinger(Vector2 position) => Input.Move(position);

        public static void LiftFinger() => Input.Lift();

        // A key pressed on the next frame only: Input.GetKeyDown(key) is true on that frame.
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        // Destroys every object (persistent ones too) and resets time, timers, coroutines, the finger and
        // caches, so that a test starts from an empty world.
        public static void Reset()
        {
            foreach (GameObject go in SceneObjectsSnapshot())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) Lifecycle.DestroyGameObject(go);
            s_Objects.Clear();
            s_Live.Clear();
            s_StartQueue.Clear();
            s_PendingDestroy.Clear();
            Coroutines.Reset();
            Invoker.Reset();
            AsyncOperation.ResetPending();
            SceneLoader.Reset();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            QuitRequested = false;
            s_Clock.Reset();
        }

        // ---- Registries (internal) ----

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Live = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();

        internal static void RegisterObject(GameObject go) => s_Objects.Add(go);

        internal static void UnregisterObject(GameObject go) => s_Objects.Remove(go);

        internal static GameObject[] SceneObjectsSnapshot() => s_Objects.ToArray();

        internal static int RootSiblingIndex(Transform t)
        {
            int index = 0;
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Transform.m_Parent != null) continue;
                if (go.m_Transform == (object)t) return index;
                index++;
            }
            return -1;
        }

        internal static void AddLive(MonoBehaviour mb) => s_Live.Add(mb);

        internal static void RemoveLive(MonoBehaviour mb) => s_Live.Remove(mb);

        private static MonoBehaviour[] LiveSnapshot() => s_Live.ToArray();

        internal static void QueueStart(MonoBehaviour mb) => s_StartQueue.Add(mb);

        private static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                MonoBehaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Started || !mb.m_Live || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    Lifecycle.Call(mb, ScriptMethods.Of(mb.GetType()).Start);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        private static void RunDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            float now = Time.time;
            KeyValuePair<Object, float>[] batch = s_PendingDestroy.ToArray();
            s_PendingDestroy.RemoveAll(p => p.Value <= now);
            foreach (KeyValuePair<Object, float> p in batch)
                if (p.Value <= now && !p.Key.m_Destroyed) p.Key.DestroyNow();
        }

        // Application.Quit: OnApplicationQuit to every script, PlayerPrefs saved, the loop stops.
        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (GameObject go in SceneObjectsSnapshot())
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                        Lifecycle.Call(mb, ScriptMethods.Of(mb.GetType()).OnApplicationQuit);
            PlayerPrefs.Save();
        }
    }
}

// Stand-in for the Unity engine: scene loading (Application.LoadLevel*, SceneManager). No scene
// exists: loading one clears the scene's objects except those marked DontDestroyOnLoad (an
// additive load clears nothing) and completes its AsyncOperation. A synchronous load, like in
// Unity, takes effect at the end of the current frame.
// What a scene holds comes from a plain-data list (Engine.SceneListFile): sections "[SceneName]"
// ('*' wildcards; every matching section counts) with lines "path=TypeName[,TypeName...]" or just
// "path" ('#' comments); a type "TypeName(field=value;...)" also sets its serialized fields, as in
// the prefab list (Placeholders.SetValues). Loading the scene creates those objects (a path "A/B"
// makes B a child of A) as placeholders, so Find and GetComponent within them fill in blanks as in a prefab, and adds
// the components, which wake as the scene's objects do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal static class SceneLoader
    {
        private static string s_LoadedName = string.Empty;
        private static int s_LoadedIndex;
        private static readonly List<KeyValuePair<string, bool>> s_Pending = new List<KeyValuePair<string, bool>>();
        private static readonly List<string> s_Names = new List<string>();

        internal static string LoadedName => s_LoadedName;
        internal static int LoadedIndex => s_LoadedIndex;

        internal static void Request(string name, bool additive)
        {
            s_Pending.Add(new KeyValuePair<string, bool>(name, additive));
        }

        internal static AsyncOperation RequestAsync(string name, bool additive)
            => AsyncOperation.Begin(new AsyncOperation(), () => Load(name, additive));

        internal static string NameOf(int index)
        {
            if (index >= 0 && index < s_Names.Count) return s_Names[index];
            return "level" + index;
        }

        internal static int IndexOf(string name)
        {
            int i = s_Names.IndexOf(name);
            if (i >= 0) return i;
            s_Names.Add(name);
            return s_Names.Count - 1;
        }

        internal static void RunPending()
        {
            while (s_Pending.Count > 0)
            {
                KeyValuePair<string, bool> next = s_Pending[0];
                s_Pending.RemoveAt(0);
                Load(next.Key, next.Value);
            }
        }

        internal static void Load(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject go in Engine.SceneObjectsSnapshot())
                {
                    if (go.m_Destroyed || go.m_Transform.m_Parent != null || go.m_DontDestroyOnLoad) continue;
                    Lifecycle.DestroyGameObject(go);
                }
                s_LoadedName = name ?? string.Empty;
                s_LoadedIndex = IndexOf(s_LoadedName);
            }
            Debug.Log("Loaded level '" + name + "'" + (additive ? " (additive)" : string.Empty));
            CreateSceneObjects(name ?? string.Empty);
        }

        // ---- What the scenes hold ----

        private sealed class SceneEntry
        {
            public Regex Scene;
            public string Path;
            public string[] Types;
        }

        private static readonly List<SceneEntry> s_Entries = new List<SceneEntry>();
        private static string s_ListFile;

        internal static string ListFile => s_ListFile;

        internal static void LoadList(string path)
        {
            s_Entries.Clear();
            s_ListFile = path;
            if (string.IsNullOrEmpty(path)) return;
            Regex scene = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string pattern = line.Substring(1, line.Length - 2).Trim();
                    scene = new Regex("^" + string.Join(".*", Array.ConvertAll(pattern.Split('*'), Regex.Escape)) + "$", RegexOptions.CultureInvariant);
                    continue;
                }
                if (scene == null) throw new FormatException(path + ": \"" + line + "\" comes before any [SceneName]");
                int eq = line.IndexOf('=');
                string objectPath = (eq < 0 ? line : line.Substring(0, eq)).Trim();
                string[] types = eq < 0 ? new string[0] : Array.ConvertAll(line.Substring(eq + 1).Split(','), t => t.Trim());
                s_Entries.Add(new SceneEntry { Scene = scene, Path = objectPath, Types = types });
            }
        }

        private static void CreateSceneObjects(string scene)
        {
            foreach (SceneEntry entry in s_Entries.ToArray())
            {
                if (!entry.Scene.IsMatch(scene)) continue;
                GameObject go = SceneObject(entry.Path);
                foreach (string spec in entry.Types)
                {
                    // "TypeName(field=value;...)": the values the scene's component holds (Placeholders.SetValues).
                    string typeName = spec;
                    string values = typeName.EndsWith(")") && typeName.IndexOf('(') > 0 ? typeName.Substring(typeName.IndexOf('(') + 1).TrimEnd(')') : null;
                    if (values != null) typeName = typeName.Substring(0, typeName.IndexOf('('));
                    if (typeName.Length == 0) continue;
                    Type t = Placeholders.FindType(typeName);
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        Debug.LogWarning("Scene list: no component type " + typeName + " for " + entry.Path + " in " + scene);
                        continue;
                    }
                    Component added = go.m_Components.Find(c => t.IsInstanceOfType(c)) ?? go.AddComponentInternal(t, 0);
                    if (values != null) Placeholders.SetValues(added, values, "Scene list");
                }
            }
        }

        // The scene object at a path ("A/B"), made (as placeholders) where it does not exist yet.
        private static GameObject SceneObject(string path)
        {
            string[] parts = path.Split('/');
            GameObject root = null;
            foreach (GameObject go in Engine.SceneObjectsSnapshot())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad && go.name == parts[0])
                {
                    root = go;
                    break;
                }
            }
            if (root == null) root = new GameObject(parts[0], false, true) { m_Placeholder = true };
            if (parts.Length == 1) return root;
            return Placeholders.CreatePath(root.m_Transform, path.Substring(parts[0].Length + 1)).m_GameObject;
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            s_LoadedName = string.Empty;
            s_LoadedIndex = 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name => m_Name;
        public int buildIndex => m_BuildIndex;
        public bool isLoaded => m_Name != null;
        public bool IsValid() => m_Name != null;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { m_Name = SceneLoader.LoadedName, m_BuildIndex = SceneLoader.LoadedIndex };

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => SceneLoader.Request(sceneName, mode == LoadSceneMode.Additive);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(SceneLoader.NameOf(sceneBuildIndex), LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
            => SceneLoader.RequestAsync(sceneName, mode == LoadSceneMode.Additive);
    }
}

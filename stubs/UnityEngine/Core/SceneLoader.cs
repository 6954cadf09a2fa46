// Stand-in for the Unity engine: scene loading (Application.LoadLevel*, SceneManager). No scene
// exists: loading one clears the scene's objects except those marked DontDestroyOnLoad (an
// additive load clears nothing) and completes its AsyncOperation. A synchronous load, like in
// Unity, takes effect at the end of the current frame.
using System;
using System.Collections.Generic;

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

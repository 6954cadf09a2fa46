// Stand-in for the Unity engine (UnityEngine.Resources, AssetBundle). PLACEHOLDERS STAND IN FOR
// MISSING ASSETS: no asset exists, so loads return the blank placeholders that Placeholders.cs
// describes (a prefab carrying the component it would hold, or a blank instance of the asked type),
// cached so that the same path gives the same asset. A TextAsset whose file exists under
// <Engine.DataRoot>/Resources/<path>(.txt|.bytes|.json|.xml|.csv|.html|.yaml) carries that file; an
// asset with a data file (AssetData.cs) takes its data from it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Every load goes through LoadCached under a lock on s_Cache, keyed by a prefix, the path and
    /// a type name. A component request builds or reuses one prefab for each path and returns that
    /// prefab's component, and any other type gets one cached asset of its own. Synchronous loads
    /// first finish pending async loads through AsyncOperation.CompleteLoads.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { "", ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml" };
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static void ClearCache()
        {
            lock (s_Cache) s_Cache.Clear();
        }

        // The file for a text asset at a Resources path, or null.
        internal static string TextFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string root = Path.Combine(Engine.DataRoot, "Resources");
            foreach (string ext in s_TextExtensions)
            {
                string file = Path.Combine(root, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        internal static Object LoadCached(string key, string path, Type type, Func<string, Type, Object> make)
        {
            lock (s_Cache)
            {
                string prefabKey = key + "|" + typeof(GameObject).FullName;
                bool component = typeof(Component).IsAssignableFrom(type);
                if (component)
                {
                    if (!s_Cache.TryGetValue(prefabKey, out Object prefab) || prefab == null)
                    {
                        prefab = make(path, typeof(GameObject));
                        s_Cache[prefabKey] = prefab;
                    }
                    return ((GameObject)prefab).GetOrAddPlaceholderComponent(type);
                }
                string cacheKey = key + "|" + (type == typeof(Object) ? typeof(GameObject).FullName : type.FullName);
                if (s_Cache.TryGetValue(cacheKey, out Object cached) && cached != null) return cached;
                Object asset = make(path, type);
                if (asset != null) s_Cache[cacheKey] = asset;
                return asset;
            }
        }

        private static Object Make(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = TextFile(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { m_Name = Placeholders.AssetName(path) };
            }
            return AssetData.Fill(Placeholders.CreateAsset(path, type));
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            AsyncOperation.CompleteLoads();
            return LoadNow(path, systemTypeInstance);
        }

        private static Object LoadNow(string path, Type type) => LoadCached("res:" + path, path, type ?? typeof(Object), Make);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            return AsyncOperation.Begin(request, () => request.m_Asset = LoadNow(path, type));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        // Editor-era call with a file path: a text asset reads the file itself when it exists.
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            if (assetPath == null) return null;
            if ((type == typeof(TextAsset) || type == typeof(Object)) && File.Exists(assetPath))
                return new TextAsset(File.ReadAllBytes(assetPath)) { m_Name = Placeholders.AssetName(assetPath) };
            return LoadCached("path:" + assetPath, assetPath, type ?? typeof(Object), (p, t) => AssetData.Fill(Placeholders.CreateAsset(p, t)));
        }

        public static T LoadAssetAtPath<T>(string assetPath) where T : Object => LoadAssetAtPath(assetPath, typeof(T)) as T;

        public static void UnloadAsset(Object assetToUnload)
        {
            lock (s_Cache)
            {
                List<string> keys = new List<string>();
                foreach (KeyValuePair<string, Object> pair in s_Cache)
                    if (ReferenceEquals(pair.Value, assetToUnload)) keys.Add(pair.Key);
                foreach (string key in keys) s_Cache.Remove(key);
            }
        }

        /// <summary>
        /// Unity frees the assets that nothing references, but here the operation does nothing and
        /// every cached placeholder stays in s_Cache.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Begin(new AsyncOperation(), null);
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private Object m_MainAsset;

        private AssetBundle() { }

        internal static AssetBundle Create(string source)
        {
            return new AssetBundle { m_Name = Placeholders.AssetName(source) };
        }

        /// <summary>
        /// Unity gives null when the file cannot be loaded, but this stub always returns a bundle
        /// and never reads the path; the bundle takes only its name from it.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) => Create(path);
        public static AssetBundle CreateFromFile(string path) => Create(path);

        public Object mainAsset => m_MainAsset ?? (m_MainAsset = Placeholders.CreatePrefab(name));

        /// <summary>
        /// This is true for any name, whereas Unity answers whether the bundle really holds that
        /// asset.
        /// </summary>
        public bool Contains(string name) => true;

        /// <summary>
        /// Returns only the names loaded so far, each taken from before the '|' in its cache key,
        /// whereas Unity lists every asset in the bundle.
        /// </summary>
        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            foreach (string key in m_Loaded.Keys)
            {
                string n = key.Substring(0, key.IndexOf('|'));
                if (!names.Contains(n)) names.Add(n);
            }
            return names.ToArray();
        }

        private Object LoadOne(string name, Type type)
        {
            if (m_Destroyed) return null;
            type = type ?? typeof(Object);
            string key = name + "|" + (type == typeof(Object) ? typeof(GameObject).FullName : type.FullName);
            if (m_Loaded.TryGetValue(key, out Object cached) && cached != null) return cached;
            Object asset;
            string file = (type == typeof(TextAsset) || type == typeof(Object)) ? Resources.TextFile(name) : null;
            if (file != null) asset = new TextAsset(File.ReadAllBytes(file)) { m_Name = Placeholders.AssetName(name) };
            else asset = AssetData.Fill(Placeholders.CreateAsset(name, type));
            if (asset != null) m_Loaded[key] = asset;
            return asset;
        }

        public Object Load(string name) => LoadSync(name, typeof(Object));
        public Object Load(string name, Type type) => LoadSync(name, type);
        public Object LoadAsset(string name) => LoadSync(name, typeof(Object));
        public Object LoadAsset(string name, Type type) => LoadSync(name, type);
        public T LoadAsset<T>(string name) where T : Object => LoadSync(name, typeof(T)) as T;

        private Object LoadSync(string name, Type type)
        {
            AsyncOperation.CompleteLoads();
            return LoadOne(name, type);
        }

        public AssetBundleRequest LoadAsync(string name, Type type) => LoadAssetAsync(name, type);
        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            return AsyncOperation.Begin(request, () => request.m_Asset = LoadOne(name, type));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));

        // The assets loaded from the bundle so far (its contents are not known beyond them).
        public Object[] LoadAll() => LoadAllAssets(typeof(Object));
        public Object[] LoadAll(Type type) => LoadAllAssets(type);
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));

        public Object[] LoadAllAssets(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (Object o in m_Loaded.Values)
                if (type.IsInstanceOfType(o) && !list.Contains(o)) list.Add(o);
            return list.ToArray();
        }

        public T[] LoadAllAssets<T>() where T : Object => Array.ConvertAll(LoadAllAssets(typeof(T)), o => (T)o);

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Loaded.Values) o.m_Destroyed = true;
                if (m_MainAsset != null) m_MainAsset.m_Destroyed = true;
            }
            m_Loaded.Clear();
            m_Destroyed = true;
        }
    }
}

// Stand-in for the Unity engine (rendering/animation/audio/physics part): materials and shaders.
// Nothing is drawn: a material keeps the values set on it by property id and returns them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

        private Shader(string shaderName) { name = shaderName; }

        /// <summary>The one shader of that name (the same object on every call).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_Shaders)
            {
                // Any name gets a shader, created the first time it is asked for, so Find never
                // gives null for a non-null name. Unity's Shader.Find gives null for a name that
                // matches no shader.
                if (!s_Shaders.TryGetValue(name, out Shader shader))
                {
                    shader = new Shader(name);
                    s_Shaders.Add(name, shader);
                }
                return shader;
            }
        }

        /// <summary>A stable id per property name: the same name gives the same id for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            lock (s_PropertyIds)
            {
                if (!s_PropertyIds.TryGetValue(name, out int id))
                {
                    id = s_PropertyIds.Count + 1;
                    s_PropertyIds.Add(name, id);
                }
                return id;
            }
        }

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static void WarmupAllShaders() { }

        public static void SetGlobalColor(string name, Color value) => SetGlobal(PropertyToID(name), value);
        public static void SetGlobalColor(int nameID, Color value) => SetGlobal(nameID, value);
        public static void SetGlobalFloat(string name, float value) => SetGlobal(PropertyToID(name), value);
        public static void SetGlobalFloat(int nameID, float value) => SetGlobal(nameID, value);
        public static void SetGlobalVector(string name, Vector4 value) => SetGlobal(PropertyToID(name), value);
        public static void SetGlobalVector(int nameID, Vector4 value) => SetGlobal(nameID, value);
        public static void SetGlobalTexture(string name, Texture value) => SetGlobal(PropertyToID(name), value);
        public static void SetGlobalTexture(int nameID, Texture value) => SetGlobal(nameID, value);

        private static void SetGlobal(int id, object value)
        {
            lock (s_Globals) s_Globals[id] = value;
        }
    }

    public class Material : Object
    {
        private static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        private readonly Dictionary<int, Vector2> m_TextureOffsets = new Dictionary<int, Vector2>();
        private readonly Dictionary<int, Vector2> m_TextureScales = new Dictionary<int, Vector2>();
        private int m_RenderQueue = -1;

        // For blank placeholders made by the asset stand-in.
        internal Material() { }

        public Material(Shader shader) { this.shader = shader; }

        /// <summary>A copy of the source's shader, name and values.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_RenderQueue = source.m_RenderQueue;
            CopyValues(source);
        }

        public Shader shader { get; set; }

        /// <summary>The queue set, or the shader's default (2000, geometry) when none is.</summary>
        public int renderQueue
        {
            // Every shader counts as geometry here. Unity takes the default from the shader's own
            // Queue tag, so a transparent shader there reports 3000, not 2000.
            get => m_RenderQueue >= 0 ? m_RenderQueue : 2000;
            set => m_RenderQueue = value;
        }

        public Texture mainTexture { get => GetTexture(s_MainTex); set => SetTexture(s_MainTex, value); }

        /// <summary>True when a value of that name is kept (the stand-in knows no shader's property list).</summary>
        public bool HasProperty(string name) => m_Values.ContainsKey(Shader.PropertyToID(name));

        public void SetFloat(string name, float value) => m_Values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int nameID, float value) => m_Values[nameID] = value;

        public void SetColor(string name, Color value) => m_Values[Shader.PropertyToID(name)] = value;
        public void SetColor(int nameID, Color value) => m_Values[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => m_Values.TryGetValue(nameID, out object v) && v is Color c ? c : Color.clear;

        public void SetVector(string name, Vector4 value) => m_Values[Shader.PropertyToID(name)] = value;
        public void SetVector(int nameID, Vector4 value) => m_Values[nameID] = value;

        public void SetTexture(string name, Texture value) => m_Values[Shader.PropertyToID(name)] = value;
        public void SetTexture(int nameID, Texture value) => m_Values[nameID] = value;
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => m_Values.TryGetValue(nameID, out object v) ? v as Texture : null;

        public void SetTextureOffset(string name, Vector2 value) => m_TextureOffsets[Shader.PropertyToID(name)] = value;
        public void SetTextureScale(string name, Vector2 value) => m_TextureScales[Shader.PropertyToID(name)] = value;

        private void CopyValues(Material source)
        {
            foreach (KeyValuePair<int, object> pair in source.m_Values) m_Values[pair.Key] = pair.Value;
            foreach (KeyValuePair<int, Vector2> pair in source.m_TextureOffsets) m_TextureOffsets[pair.Key] = pair.Value;
            foreach (KeyValuePair<int, Vector2> pair in source.m_TextureScales) m_TextureScales[pair.Key] = pair.Value;
        }
    }
}

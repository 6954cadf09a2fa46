// Stand-in for the Unity engine (UnityEngine.LayerMask). Unity's built-in layers keep their
// numbers; a layer the project defines gets the next free user layer (8..31) the first time it is named.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>();
        private static int s_NextUser = 8;

        static LayerMask()
        {
            Define("Default", 0);
            Define("TransparentFX", 1);
            Define("Ignore Raycast", 2);
            Define("Water", 4);
            Define("UI", 5);
        }

        private static void Define(string name, int layer)
        {
            s_Layers[name] = layer;
        }

        private int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Layers)
            {
                if (s_Layers.TryGetValue(layerName, out int layer)) return layer;
                if (s_NextUser > 31) return -1;
                layer = s_NextUser++;
                Define(layerName, layer);
                return layer;
            }
        }
    }
}

// Stand-in for the Unity engine: what Object.Instantiate does. A GameObject (or a component's
// GameObject) is copied with its whole hierarchy: new objects, new components of the same types,
// and the serialized field values copied the way Unity's serializer would (public and
// [SerializeField] fields of serializable types, lists/arrays and [Serializable] classes deep-copied;
// for the engine's own types every field of a serializable type). References to objects inside the
// copied hierarchy are remapped to their copies. The copy then wakes (Awake/OnEnable) if active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Nested [Serializable] objects deeper than this are not copied, so at that depth the
        /// clone keeps a reference to the original's object (see TryCopy). Unity's serializer goes
        /// ten levels deep and never shares such objects between the original and the copy.
        /// </summary>
        private const int MaxDepth = 7;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, InstantiatePose? pose)
        {
            if (original is GameObject go) return CloneGameObject(go, parent, worldSpace, pose, null);
            if (original is Component c)
            {
                Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CloneGameObject(c.m_GameObject, parent, worldSpace, pose, map);
                return (Object)map[c];
            }
            return CloneAsset(original);
        }

        private static GameObject CloneGameObject(GameObject src, Transform parent, bool worldSpace, InstantiatePose? pose,
            Dictionary<object, object> map)
        {
            map = map ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Transform st = src.m_Transform;
            Vector3 worldPos = st.position;
            Quaternion worldRot = st.rotation;
            Vector3 worldScale = st.lossyScale;

            GameObject root = CopyTree(src, null, map);
            root.m_Name = src.m_Name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component from && !(from is Transform && !(from is RectTransform)))
                    CopyFields(from, pair.Value, map, 0);

            Transform rt = root.m_Transform;
            if (parent != null && !parent.m_GameObject.m_IsAsset)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            if (pose.HasValue)
            {
                rt.position = pose.Value.position;
                rt.rotation = pose.Value.rotation;
            }
            else if (parent == null || worldSpace)
            {
                rt.position = worldPos;
                rt.rotation = worldRot;
                if (parent != null)
                {
                    Vector3 ps = parent.lossyScale;
                    rt.m_LocalScale = new Vector3(
                        ps.x == 0f ? worldScale.x : worldScale.x / ps.x,
                        ps.y == 0f ? worldScale.y : worldScale.y / ps.y,
                        ps.z == 0f ? worldScale.z : worldScale.z / ps.z);
                }
                else rt.m_LocalScale = worldScale;
            }
            Lifecycle.RefreshActivation(root);
            return root;
        }

        private static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<object, object> map)
        {
            Transform st = src.m_Transform;
            GameObject go = new GameObject(src.m_Name, false, st is RectTransform);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Placeholder = src.m_Placeholder;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            Transform t = go.m_Transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = Component.Create(c.GetType());
                go.AttachRaw(copy);
                map[c] = copy;
            }
            if (parentCopy != null)
            {
                t.m_Parent = parentCopy;
                parentCopy.m_Children.Add(t);
            }
            foreach (Transform child in st.m_Children)
                CopyTree(child.m_GameObject, t, map);
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            Object copy = (Object)NewInstance(type);
            copy.EnsureInstanceId();
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            copy.m_Name = original.m_Name + "(Clone)";
            if (copy is ScriptableObject so)
            {
                so.Send("Awake");
                so.Send("OnEnable");
            }
            return copy;
        }

        internal static object NewInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        // The fields Unity would serialize: for the game's types public or [SerializeField] fields;
        // for the engine's types every field; never static, readonly or [NonSerialized] ones.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    yield return f;
                }
            }
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out object value))
                    f.SetValue(dst, value);
            }
        }

        private static bool IsPlain(Type t)
            => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);

        private static bool IsSerializableClass(Type t)
            => t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
               && t != typeof(object) && (t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t))
               && !typeof(IEnumerable).IsAssignableFrom(t);

        private static bool IsElementType(Type t)
            => IsPlain(t) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || IsSerializableClass(t);

        private static bool TryCopy(object value, Type declared, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            if (IsPlain(declared)) return true;
            if (typeof(Object).IsAssignableFrom(declared))
            {
                if (value != null && map.TryGetValue(value, out object mapped)) result = mapped;
                return true;
            }
            // Every struct field is copied as one whole value, whatever its type. A struct that is
            // not [Serializable] is copied too, and lists or class objects inside it stay shared
            // with the original. Unity serializes only [Serializable] structs and its own engine
            // structs, and it deep-copies their fields.
            if (declared.IsValueType) return true;
            if (declared.IsArray && declared.GetArrayRank() == 1)
            {
                Type element = declared.GetElementType();
                if (!IsElementType(element)) return false;
                if (value == null) return true;
                Array source = (Array)value;
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                    if (TryCopy(source.GetValue(i), element, map, depth + 1, out object item)) copy.SetValue(item, i);
                result = copy;
                return true;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = declared.GetGenericArguments()[0];
                if (!IsElementType(element)) return false;
                if (value == null) return true;
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(declared);
                foreach (object entry in source)
                    copy.Add(TryCopy(entry, element, map, depth + 1, out object item) ? item : null);
                result = copy;
                return true;
            }
            if (IsSerializableClass(declared))
            {
                // A null [Serializable] field stays null in the copy. Unity's serializer gives
                // such a field a new instance instead, unless the field is [SerializeReference].
                if (value == null || depth >= MaxDepth) return true;
                object copy = NewInstance(value.GetType());
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.ScriptableObject, TextAsset): data objects. CreateInstance
// gives the serialized arrays and lists empty (not null) and calls Awake and OnEnable like Unity. A
// TextAsset holds text and bytes.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// CreateInstance builds the object; when the type has no parameterless constructor, it makes
    /// an uninitialized one and gives it its own instance id. It then empties the null serialized
    /// collections and sends Awake and OnEnable through Send, which runs only the most derived
    /// parameterless method of that name. DestroyNow sends OnDisable and then OnDestroy.
    /// </summary>
    public class ScriptableObject : Object
    {
        public ScriptableObject() { }

        public static ScriptableObject CreateInstance(string className)
        {
            Type t = Placeholders.FindType(className);
            if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t))
            {
                Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
                return null;
            }
            return CreateInstance(t);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so;
            try
            {
                so = (ScriptableObject)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                so = (ScriptableObject)RuntimeHelpers.GetUninitializedObject(type);
                so.EnsureInstanceId();
            }
            EmptySerializedCollections(so);
            so.Send("Awake");
            so.Send("OnEnable");
            return so;
        }

        // As Unity's serializer leaves them, a new instance's serialized arrays and lists are
        // empty, never null (an asset's data with nothing in it).
        private static void EmptySerializedCollections(ScriptableObject so)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(so.GetType()))
            {
                if (f.GetValue(so) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray && t.GetArrayRank() == 1)
                    f.SetValue(so, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                    f.SetValue(so, Activator.CreateInstance(t));
            }
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        internal void Send(string message)
        {
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try
                {
                    m.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e, this);
                }
                return;
            }
        }

        internal override void DestroyNow()
        {
            Send("OnDisable");
            Send("OnDestroy");
            base.DestroyNow();
        }
    }

    public class TextAsset : Object
    {
        private byte[] m_Bytes;
        private string m_Text;

        internal TextAsset() : this(string.Empty) { }

        internal TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes ?? new byte[0];
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                    m_Text = Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
                }
                return m_Text;
            }
        }

        public byte[] bytes => m_Bytes ?? (m_Bytes = Encoding.UTF8.GetBytes(m_Text));

        public override string ToString() => text;
    }
}

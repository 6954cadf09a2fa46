// Stand-in for ToLua's ToLua class (namespace LuaInterface; the ToLua library is not in the project):
// reading and checking the arguments a wrap gets and pushing its results, on the managed stack of the
// LuaState (see LuaDLL). Values keep their C# form on this stack: an object, a Vector3 or a delegate
// is the object itself, a Lua function a LuaFunction.
using System;
using UnityEngine;

namespace LuaInterface
{
    public static class ToLua
    {
        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = LuaDLL.lua_gettop(L);
            if (n != count) throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
        }

        public static object ToObject(IntPtr L, int stackPos)
        {
            return LuaDLL.Value(L, stackPos);
        }

        /// <summary>nil gives null; any other value must be of the type.</summary>
        public static object CheckObject(IntPtr L, int stackPos, Type type)
        {
            object value = LuaDLL.Value(L, stackPos);
            if (value == null) return null;
            if (!type.IsInstanceOfType(value)) throw LuaDLL.ArgError(L, stackPos, LuaMisc.GetTypeName(type));
            return value;
        }

        /// <summary>As CheckObject, and a destroyed Unity object reads as nil.</summary>
        public static object CheckUnityObject(IntPtr L, int stackPos, Type type)
        {
            object value = CheckObject(L, stackPos, type);
            UnityEngine.Object unityObject = value as UnityEngine.Object;
            if (value is UnityEngine.Object && unityObject == null) return null;
            return value;
        }

        /// <summary>A string, a number as text, or null.</summary>
        public static string ToString(IntPtr L, int stackPos)
        {
            object value = LuaDLL.Value(L, stackPos);
            if (value is string) return (string)value;
            if (LuaDLL.IsNumber(value)) return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            return null;
        }

        public static string CheckString(IntPtr L, int stackPos)
        {
            object value = LuaDLL.Value(L, stackPos);
            if (value == null) return null;
            if (!(value is string) && !LuaDLL.IsNumber(value)) throw LuaDLL.ArgError(L, stackPos, "string");
            return ToString(L, stackPos);
        }

        public static LuaFunction ToLuaFunction(IntPtr L, int stackPos)
        {
            return LuaDLL.Value(L, stackPos) as LuaFunction;
        }

        public static LuaFunction CheckLuaFunction(IntPtr L, int stackPos)
        {
            object value = LuaDLL.Value(L, stackPos);
            if (value != null && !(value is LuaFunction)) throw LuaDLL.ArgError(L, stackPos, "function");
            return (LuaFunction)value;
        }

        public static Vector3 ToVector3(IntPtr L, int stackPos)
        {
            object value = LuaDLL.Value(L, stackPos);
            return value is Vector3 ? (Vector3)value : Vector3.zero;
        }

        public static object[] ToParamsObject(IntPtr L, int stackPos, int count)
        {
            object[] list = new object[count < 0 ? 0 : count];
            for (int i = 0; i < list.Length; i++) list[i] = LuaDLL.Value(L, stackPos + i);
            return list;
        }

        public static void Push(IntPtr L, Vector3 v3)
        {
            LuaDLL.Push(L, v3);
        }

        public static void Push(IntPtr L, Delegate ev)
        {
            LuaDLL.Push(L, ev);
        }

        public static void Push(IntPtr L, EventObject ev)
        {
            LuaDLL.Push(L, ev);
        }

        public static void PushObject(IntPtr L, object o)
        {
            LuaDLL.Push(L, o);
        }
    }

    /// <summary>Checks argument types before a wrap picks an overload.</summary>
    public static class TypeChecker
    {
        static bool CheckType(IntPtr L, Type t, int pos)
        {
            object value = LuaDLL.Value(L, pos);
            if (value == null) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
            if (LuaDLL.IsNumber(value) && (t.IsPrimitive && t != typeof(bool) && t != typeof(char) || t.IsEnum || t == typeof(decimal))) return true;
            if (t == typeof(object)) return true;
            if (value is LuaFunction && typeof(Delegate).IsAssignableFrom(t)) return true;
            return t.IsInstanceOfType(value);
        }

        public static bool CheckTypes(IntPtr L, int begin, params Type[] types)
        {
            for (int i = 0; i < types.Length; i++)
            {
                if (!CheckType(L, types[i], begin + i)) return false;
            }
            return true;
        }

        public static bool CheckTypes<T1>(IntPtr L, int pos)
        {
            return CheckTypes(L, pos, typeof(T1));
        }

        public static bool CheckTypes<T1, T2, T3>(IntPtr L, int pos)
        {
            return CheckTypes(L, pos, typeof(T1), typeof(T2), typeof(T3));
        }

        public static bool CheckTypes<T1, T2, T3, T4>(IntPtr L, int pos)
        {
            return CheckTypes(L, pos, typeof(T1), typeof(T2), typeof(T3), typeof(T4));
        }

        public static bool CheckTypes<T1, T2, T3, T4, T5, T6, T7>(IntPtr L, int pos)
        {
            return CheckTypes(L, pos, typeof(T1), typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7));
        }

        /// <summary>True when the count values from begin on all fit the type.</summary>
        public static bool CheckParamsType(IntPtr L, Type t, int begin, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (!CheckType(L, t, begin + i)) return false;
            }
            return true;
        }
    }

    public static class LuaMisc
    {
        /// <summary>A type's name as C# writes it: List&lt;int&gt;, int[], Outer.Inner.</summary>
        public static string GetTypeName(Type t)
        {
            if (t.IsArray) return GetTypeName(t.GetElementType()) + "[]";
            if (t.IsGenericType)
            {
                string name = t.GetGenericTypeDefinition().FullName;
                name = name.Substring(0, name.IndexOf('`')).Replace('+', '.');
                Type[] args = t.GetGenericArguments();
                string[] names = new string[args.Length];
                for (int i = 0; i < args.Length; i++) names[i] = GetTypeName(args[i]);
                return name + "<" + string.Join(", ", names) + ">";
            }
            return (t.FullName ?? t.Name).Replace('+', '.');
        }

        /// <summary>The delegate now held by an event (its backing field), or null.</summary>
        public static Delegate GetEventHandler(object obj, Type t, string eventName)
        {
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance;
            System.Reflection.FieldInfo field = t.GetField(eventName, flags);
            return field == null ? null : (Delegate)field.GetValue(obj);
        }
    }
}

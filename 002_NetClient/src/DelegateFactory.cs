/*
 * Maps delegate types to factories that wrap a LuaFunction as a .NET delegate. The static
 * constructor calls Register, which empties dict, so CreateDelegate throws LuaException for any
 * type that has not been added since.
 */
using System.Collections.Generic;
using System;
using LuaInterface;

public static class DelegateFactory
{
    public delegate System.Delegate DelegateValue(LuaFunction func);
    public static Dictionary<Type, DelegateValue> dict = new Dictionary<Type, DelegateValue>();

    static DelegateFactory()
    {
        Register();
    }

    [NoToLuaAttribute]
    public static void Register()
    {
        dict.Clear();
    }

    [NoToLuaAttribute]
    public static System.Delegate CreateDelegate(Type t, LuaFunction func = null)
    {
        DelegateValue del = null;

        if (!dict.TryGetValue(t, out del))
        {
            throw new LuaException(string.Format("Delegate {0} not register", LuaMisc.GetTypeName(t)));
        }

        return del(func);
    }

    /// <summary>
    /// Removes only the first invocation-list entry whose LuaDelegate target holds func, and queues
    /// that function for delayed disposal. It returns obj unchanged if nothing matches, and null if
    /// the removed entry was the last one.
    /// </summary>
    [NoToLuaAttribute]
    public static System.Delegate RemoveDelegate(System.Delegate obj, LuaFunction func)
    {
        LuaState l = func.GetLuaState();
        System.Delegate[] ds = obj.GetInvocationList();

        for (int i = 0; i < ds.Length; i++)
        {
            LuaDelegate ld = ds[i].Target as LuaDelegate;

            if (ld != null && ld.func == func)
            {
                obj = System.Delegate.Remove(obj, ds[i]);
                l.DelayDispose(ld.func);
                break;
            }
        }

        return obj;
    }   
}

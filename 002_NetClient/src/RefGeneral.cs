/*
 * Reads settings as text key–value pairs from a SQLite row and converts them on demand. Each typed
 * getter looks the key up in the general dictionary of the RefDataMgr singleton and parses the
 * stored string into the wanted type; on a missing key it logs a warning and returns the caller's
 * default. GetListValue and GetVector3 first split the value on ';'. Exceptions from the Parse
 * calls are not caught and reach the caller, while GetVector3 guards its own parsing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using SQLite4Unity3d;

public class RefGeneral : CatConfigDataBase<RefGeneral>, IDirectSQLiteData
{
    public string Key;


    public string Value;



    public RefGeneral() { }

    static public bool GetBoolValue(string key, bool defaultValue = false)
    {
        if (Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
        {
            string v = Singleton<RefDataMgr>.Instance.general[key].Value;
            // Boolean.Parse accepts "true" or "false" in any letter case, ignoring surrounding
            // spaces, and throws on anything else such as "1".
            return Boolean.Parse(v);
        }

        CatDebugger.LogWarning("RefGeneral.GetBoolValue: not find key = " + key);
        return defaultValue;
    }

    static public int GetIntValue(string key, int defaultValue = 0)
    {
        if (Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
        {
            string v = Singleton<RefDataMgr>.Instance.general[key].Value;
            // int.Parse throws on text that is not a whole number, such as "1.5" or an empty
            // value.
            return int.Parse(v);
        }

        CatDebugger.LogWarning("RefGeneral.GetIntValue: not find key = " + key);
        return defaultValue;
    }

    static public float GetFloatValue(string key, float defaultValue = 0f)
    {
        if (Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
        {
            string v = Singleton<RefDataMgr>.Instance.general[key].Value;
            // float.Parse uses the invariant culture, so a value like "1.5" parses the same on
            // systems that use a comma as the decimal mark.
            return float.Parse(v, CultureInfo.InvariantCulture);
        }

        CatDebugger.LogWarning("RefGeneral.GetFloatValue: not find key = " + key);
        return defaultValue;
    }

    static public string GetStringValue(string key, string defaultValue = "")
    {
        if (Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
        {
            return Singleton<RefDataMgr>.Instance.general[key].Value;
        }

        CatDebugger.LogWarning("RefGeneral.GetStringValue: not find key = " + key);
        return defaultValue;
    }

    /// <summary>
    /// A missing key returns null after a warning, not an empty list.
    /// </summary>
    public static List<T> GetListValue<T>(string key) where T : struct
    {
        List<T> list = null;
        Type type = typeof(T);
        if (Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
        {
            // The value is split on ';', so "3;5;8" read as int gives [3, 5, 8]; a T other than
            // int or float adds nothing and leaves an empty list.
            string[] tmpStrArray = Singleton<RefDataMgr>.Instance.general[key].Value.Split(new char[] { ';' });
            list = new List<T>();

            for (int i = 0; i < tmpStrArray.Length; i++)
            {
                if (type == typeof(int))
                {
                    object value = Convert.ChangeType(int.Parse(tmpStrArray[i]), type);
                    list.Add((T)value);
                }
                else if (type == typeof(float))
                {
                    // Each piece is parsed with the invariant culture, so "0.5;1.25" gives [0.5,
                    // 1.25].
                    object value = Convert.ChangeType(float.Parse(tmpStrArray[i], CultureInfo.InvariantCulture), type);
                    list.Add((T)value);
                }
                else if (type == typeof(string))
                {
                    object value = Convert.ChangeType(tmpStrArray[i], type);
                    list.Add((T)value);
                }
            }
        }
        else
        {
            CatDebugger.LogWarning("RefGeneral.GetStringValue: not find key = " + key);
        }


        return list;
    }

    static public Vector3 GetVector3(string key)
    {
        string value = string.Empty;
        if (!Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
        {
            CatDebugger.LogError(key + "配置错误");
            return Vector3.zero;
        }
        value = Singleton<RefDataMgr>.Instance.general[key].Value;
        string[] tmpStrings = value.Split(new char[] { ';' });
        // Exactly three parts are needed: "1;2.5;0" gives (1, 2.5, 0), while "1;2" logs an error
        // and gives Vector3.zero.
        if (tmpStrings.Length != 3)
        {
            CatDebugger.LogError(key + "配置错误");
            return Vector3.zero;
        }
        try
        {
            float x, y, z;
            // TryParse sets a component to 0 when its piece fails, so "1;x;3" yields (1, 0, 3)
            // with no error logged.
            float.TryParse(tmpStrings[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
            float.TryParse(tmpStrings[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
            float.TryParse(tmpStrings[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z);
            return new Vector3(x, y, z);
        }
        catch (Exception)
        {
            CatDebugger.LogError(key + "配置错误");
        }
        return Vector3.zero;
    }

    //---------------------------------------------------------
    //实现接口
    public void OnGetValue(System.IntPtr stmt)
    {
        // Column 0 is the setting's key and column 1 its raw text value; all typed conversion
        // happens later in the getters.
        Key = SQLite3.ColumnString(stmt, 0);
        Value = SQLite3.ColumnString(stmt, 1);
    }
}

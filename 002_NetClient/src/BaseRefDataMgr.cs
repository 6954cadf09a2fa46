using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 文本配置表管理基类
/// Loads the text tables (D2TableMgr form: notes, types, column names, rows)
/// through LocalAssetMgr. A table class RefXxx is read from the asset "xxx" (the class name less
/// "Ref", in lower case: RefGeneral -> "general", RefAI -> "ai"). The language text of a language
/// type is read from "language_&lt;type&gt;" (in game) and "prestage_language_&lt;type&gt;" (before the
/// stages), the blocked words from "blockedwords_&lt;type&gt;"; their first column is the key, their
/// "Content" column the text.
/// </summary>
public class BaseRefDataMgr<T> : Singleton<T> where T : class, new()
{
    const int NameLine = 2;
    const int DataLine = 3;
    const string ContentColumn = "Content";

    /// <summary>
    /// Loads the table of TValue into _table, keyed by each row's key column. Ends when the rows
    /// are in, or when the table could not be loaded (logged).
    /// </summary>
    public static IEnumerator Co_LoadGeneric<TKey, TValue>(Dictionary<TKey, TValue> _table, bool _fromLocal) where TValue : ConfigDataBase, new()
    {
        string tableName = GetTableName(typeof(TValue));
        bool loaded = false;
        TextAsset tableText = null;

        Singleton<LocalAssetMgr>.Instance.Load_RefData(tableName, (TextAsset _text) => {
            tableText = _text;
            loaded = true;
        }, _fromLocal);

        // With the local refdata folder in use, a missing file returns without calling back.
        if (!loaded && DebugAsset.Use_localRefdataAssets)
        {
            CatDebugger.LogError("配置表加载失败: " + tableName);
            yield break;
        }

        while (!loaded)
        {
            yield return null;
        }

        if (tableText == null)
        {
            CatDebugger.LogError("配置表加载失败: " + tableName);
            yield break;
        }

        LoadByTable(_table, D2TableMgr.LoadTableByText(tableName, tableText.text, NameLine, DataLine));
    }

    /// <summary>
    /// Makes one TValue a row (LoadByLine) and keys it by the text of its GetFirstKeyName column,
    /// converted to TKey. A later row with the same key replaces the earlier one.
    /// </summary>
    public static void LoadByTable<TKey, TValue>(Dictionary<TKey, TValue> _dict, Dictionary<string, Dictionary<string, string>> _table) where TValue : ConfigDataBase, new()
    {
        int line = 0;
        foreach (KeyValuePair<string, Dictionary<string, string>> row in _table)
        {
            TValue data = new TValue();
            data.LoadByLine(row.Value, line++);

            string keyText;
            if (!row.Value.TryGetValue(data.GetFirstKeyName(), out keyText))
            {
                keyText = row.Key;
            }

            TKey key;
            try
            {
                key = (TKey)Convert.ChangeType(keyText, typeof(TKey), CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                CatDebugger.LogError(string.Format("{0} 键 '{1}' 无法转换为 {2}: {3}", typeof(TValue).Name, keyText, typeof(TKey).Name, e.Message));
                continue;
            }
            _dict[key] = data;
        }
    }

    /// <summary>
    /// Adds the language text of _languageType to _dict (key to text), then calls _callBack.
    /// </summary>
    protected static void LoadLanguage(Dictionary<string, string> _dict, bool _inGame, string _languageType, Action _callBack)
    {
        string name = StringUtil.StringBuild(_inGame ? "language_" : "prestage_language_", _languageType);
        Singleton<LocalAssetMgr>.Instance.Load_LanguageData(name, (TextAsset _text) => {
            if (_text == null)
            {
                CatDebugger.LogError("语言表加载失败: " + name);
            }
            else
            {
                foreach (KeyValuePair<string, Dictionary<string, string>> row in D2TableMgr.LoadTableByText(name, _text.text, NameLine, DataLine))
                {
                    string content;
                    row.Value.TryGetValue(ContentColumn, out content);
                    _dict[row.Key] = content;
                }
            }

            if (_callBack != null)
            {
                _callBack();
            }
        });
    }

    /// <summary>
    /// Adds the blocked words of _languageType (the first column of each row) to _list.
    /// </summary>
    protected static void LoadBlockedWords(List<string> _list, string _languageType)
    {
        string name = StringUtil.StringBuild("blockedwords_", _languageType);
        Singleton<LocalAssetMgr>.Instance.Load_LanguageData(name, (TextAsset _text) => {
            if (_text == null)
            {
                CatDebugger.LogError("屏蔽字表加载失败: " + name);
                return;
            }
            _list.AddRange(D2TableMgr.LoadTableByText(name, _text.text, NameLine, DataLine).Keys);
        });
    }

    static string GetTableName(Type _type)
    {
        string name = _type.Name;
        if (name.StartsWith("Ref"))
        {
            name = name.Substring(3);
        }
        return name.ToLowerInvariant();
    }
}

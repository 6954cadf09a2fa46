/*
 * Declares a class-level marker attribute and a static store of named tables, each a two-level
 * string dictionary, kept for the life of the process.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


[AttributeUsage(AttributeTargets.Class)]
public class NeedToExportSqliteAttribute : Attribute
{
    public NeedToExportSqliteAttribute()
    {
    }
}

/// <summary>
/// 此类为自动生成 !非工具生成不自动实现
/// </summary>
public static class D2TableCacheMgr
{

    private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> caches = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

    public static Dictionary<string, Dictionary<string, string>> LoadTable(string tableName)
    {
        if (caches.ContainsKey(tableName))
        {
            return caches[tableName];
        }

        // On a miss, a new empty dictionary is returned without being stored, so a caller that
        // fills it must pass it to AddTable to keep it.
        Dictionary<string, Dictionary<string, string>> tdatas = new Dictionary<string, Dictionary<string, string>>();

        return tdatas;
    }

    public static void AddTable(string tableName, Dictionary<string, Dictionary<string, string>> table)
    {
        // The first table added under a name is kept; later calls with the same name are ignored.
        if (caches.ContainsKey(tableName))
        {
            return;
        }

        caches.Add(tableName, table);
    }
    
}

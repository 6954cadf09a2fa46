/*
 * Config row naming an asset to preload for dungeons and how to load it, filled from SQLite.
 * Lookups go by ID. A static list of all rows is built once and then cached.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefDungeonPreLoadEffect : CatConfigDataBase<RefDungeonPreLoadEffect>, IDirectSQLiteData
{
    /// <summary>
    /// ID
    /// </summary>
    [PrimaryKey]
    public int ID;
    /// <summary>
    /// 资源名
    /// </summary>
    public string Name;
    /// <summary>
    /// 加载类型
    /// </summary>
    public StageAdditiveAssetLoadType LoadType;

    private static List<RefDungeonPreLoadEffect> __preLoadEffectList;

    public RefDungeonPreLoadEffect()
    {

    }

    public static RefDungeonPreLoadEffect GetRefData(int _id)
    {

        RefDungeonPreLoadEffect reward = null;
        reward = CatConfigDataBase<RefDungeonPreLoadEffect>.GetDataByKey(_id);
        if (reward == null)
        {
            CatDebugger.LogError(string.Format("RefDungeonPreLoadEffect doesn't exist key : {0}", _id));
            // A missing ID is logged and answered with a new default instance instead of null.
            reward = new RefDungeonPreLoadEffect();
        }
        return reward;
    }


    public static List<RefDungeonPreLoadEffect> GetRefDataList()
    {

        // After the first call the same cached list is returned, so any change a caller makes to
        // it is seen by every later caller.
        if (__preLoadEffectList != null)
            return __preLoadEffectList;

        __preLoadEffectList = new List<RefDungeonPreLoadEffect>();
        var _arrayRefData = CatConfigDataBase<RefDungeonPreLoadEffect>.GetAll();

        for (int i = 0; i < _arrayRefData.Length; i++)
        {
            // IndexOf skips an entry that is already present, so a row appearing twice in GetAll
            // is added only once.
            if (__preLoadEffectList.IndexOf(_arrayRefData[i]) == -1)
            {
                __preLoadEffectList.Add(_arrayRefData[i]);
            }
        }
        return __preLoadEffectList;
    }

    public void OnGetValue(IntPtr stmt)
    {
        ID = SQLite3.ColumnInt(stmt, 0);
        Name = SQLite3.ColumnString(stmt, 1);
        // Column 2 holds the load type name. Enum.Parse ignores case and throws if the text
        // matches no member.
        LoadType = (StageAdditiveAssetLoadType)Enum.Parse(typeof(StageAdditiveAssetLoadType), SQLite3.ColumnString(stmt, 2), true);
    }
}

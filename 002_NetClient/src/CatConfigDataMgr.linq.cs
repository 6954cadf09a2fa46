/*
 * Keeps one SQLite configuration database per process and exposes lookups, counts and maintenance
 * commands over it. Init must run first: it opens the database, registers each config type once
 * with a cache size, and calls GetAll on a second group of types through CatConfigDataBase. The
 * query, count and execute methods all go through DS, which stays null until Init has loaded the
 * database.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using SQLite4Unity3d;

public class CatConfigDataMgr : Singleton<CatConfigDataMgr>
{

    bool __inited;
    DataService __ds;

    readonly string configDataFileName = string.Empty;

    /// <summary>
    /// Maps each registered config type to the cache size given at registration. Its keys also
    /// record which types have already been mapped.
    /// </summary>
    Dictionary<Type, int> CacheSizeDict = new Dictionary<Type, int>();

    /// <summary>
    /// Chooses the default database file once, for LoadDatabase to use. With local assets it uses a
    /// fixed name. Otherwise it appends the release region, so a region of "eu" gives
    /// "CatConfigData_eu.unity3d".
    /// </summary>
    public CatConfigDataMgr()
    {
        if (DebugAsset.Use_localRefdataAssets)
        {
            configDataFileName = "CatConfigData.unity3d";
        }
        else
        {
            string releaseRegion = Config.GetConfig().releaseRegion;
            configDataFileName = StringUtil.StringBuild("CatConfigData_", releaseRegion, ".unity3d");
        }
    }

    public int GetCacheSizeByType(Type _type)
    {
        int ret;
        if (CacheSizeDict.TryGetValue(_type, out ret))
        {
            return ret;
        }
        // Types that were never registered fall back to 16.
        return 16;
    }

    #region Base APIs

    public bool Inited
    {
        get { return __inited; }
    }

    public DataService DS
    {
        get { return __ds; }
    }

    void LoadDatabase(string _dbName)
    {
        // An empty argument, which is Init's default, selects the file name chosen in the
        // constructor.
        if (_dbName == string.Empty)
        {
            _dbName = configDataFileName;
        }
        __ds = new DataService(_dbName, false);
    }

    void InitConfigData<T>(int _cacheSize) where T : ConfigDataBase, new()
    {
        // The first registration of a type wins. DoorData is registered with 32 and again with 16,
        // so it keeps 32 and the second call only logs the type name.
        if (!CacheSizeDict.ContainsKey(typeof(T)))
        {
            DS.GetMapping<T>();
            CacheSizeDict.Add(typeof(T), _cacheSize);
        }
        else
        {
            CatDebugger.Log(typeof(T).ToString());
        }
    }

    public void Init(string _dbName = "")
    {
        // Later calls do nothing. __inited is set only after every step has finished, so if a step
        // throws, the next call starts again from LoadDatabase.
        if (!Inited)
        {
            LoadDatabase(_dbName);

            InitConfigData<StageData>(1);
            InitConfigData<UnitData>(128);
            InitConfigData<DoorData>(32);
            InitConfigData<TriggerData>(32);
            InitConfigData<TriggerEventData>(32);
            InitConfigData<RefActor>(32);
            InitConfigData<RefArtFont>(64);
            InitConfigData<RefAudio>(64);
            InitConfigData<RefBuffEffect>(64);
            InitConfigData<RefComboCount>(16);
            InitConfigData<RefMobaSkill>(64);
            InitConfigData<RefFootEffect>(64);
            InitConfigData<RefIcon>(64);
            InitConfigData<RefSkill>(64);
            InitConfigData<RefSkillEffect>(128);
            InitConfigData<RefSkillPhase>(128);
            InitConfigData<RefUniformItem>(512);
            InitConfigData<RefDotInfo>(32);
            InitConfigData<RefBuildingInfo>(16);
            InitConfigData<DoorData>(16);
            InitConfigData<RefMosterCard>(32);
            InitConfigData<RefUGCTrap>(32);
            InitConfigData<RefSkillLevel>(128);
            InitConfigData<RefRankInfo>(64);
            InitConfigData<RefStarLevel>(64);
            InitConfigData<RefStarSoul>(256);
            InitConfigData<RefHeroTalentSet>(128);
            InitConfigData<RefUniqueWeaponConf>(128);
            InitConfigData<RefequipForgeMaster>(256);

            // These types are not added to CacheSizeDict by Init, so GetCacheSizeByType reports 16
            // for them.
            CatConfigDataBase<RefTower>.GetAll();
            CatConfigDataBase<RefChallenge>.GetAll();
            CatConfigDataBase<RefCardShard>.GetAll();
            CatConfigDataBase<RefRune>.GetAll();
            CatConfigDataBase<RefHeroAffinity>.GetAll();
            CatConfigDataBase<RefEquip>.GetAll();
            CatConfigDataBase<RefUGCBaseIds>.GetAll();
            CatConfigDataBase<RefWorldFog>.GetAll();
            CatConfigDataBase<RefGoodPriority>.GetAll();
            CatConfigDataBase<RefActivityActiveLable>.GetAll();
            CatConfigDataBase<RefActivityActiveData>.GetAll();
            CatConfigDataBase<RefActivityDailySign>.GetAll();
            CatConfigDataBase<RefHeroBreachSet>.GetAll();
            CatConfigDataBase<RefHeroStar>.GetAll();
            
            __inited = true;
        }
    }

    #endregion

    #region Get_AllOrBy[!!]_APIs

    public void Query<T>(ref T _t, object _key) where T : ConfigDataBase, new()
    {
        DS.Query<T>(ref _t, _key);
    }

    public void Execute(string _cmdSql, params object[] _args)
    {
        DS.Execute(_cmdSql, _args);
    }

    public void CloseDataService()
    {
        // Closes only after Init has finished and only while the service reports IsDone. Otherwise
        // the call does nothing. __inited is not cleared.
        if (__inited)
        {
            if (__ds != null)
            {
                if (__ds.IsDone)
                {
                    __ds.Close();
                }
            }
        }
    }

    public TableMapping GetTableMapping(Type _type)
    {
        return DS.Connection.GetMapping(_type);
    }

    public int Count<T>() where T : new()
    {
        return DS.Connection.Table<T>().Count();
    }

    /// <summary>
    /// Returns whatever DataService.Execute returns for the VACUUM command.
    /// </summary>
    public int Vacuum()
    {
        return DS.Execute("VACUUM");
    }

    public T[] GetAll<T>() where T : ConfigDataBase, new()
    {
        // Runs a count first to size the array, then fills it from a separate enumeration. Both
        // passes assume the table's row count does not change in between.
        TableQuery<T> objs = DS.Connection.Table<T>();

        var count = objs.Count();
        var allArray = new T[count];
        var enumerator = objs.GetEnumerator();
        var i = 0;

        while (enumerator.MoveNext())
        {
            allArray[i] = enumerator.Current;
            ++i;
        }
        return allArray;
    }

    /// <summary>
    /// Hands the raw table enumerator to the caller, who must dispose it.
    /// </summary>
    public IEnumerator<T> GetEnumerator<T>() where T : ConfigDataBase, new()
    {
        TableQuery<T> objs = DS.Connection.Table<T>();
        return objs.GetEnumerator();
    }

    #endregion
}

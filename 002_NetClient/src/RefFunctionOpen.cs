/*
 * Decides which game features are open for the current distribution channel and at which team
 * level, using one SQLite row per feature with a show flag, per-channel open flags and a required
 * team level. IsFunctionOpen picks the flag that matches the access type reported by
 * ThirdPlatformConfig. The two level helpers build static caches on their first call:
 * functionOpenLevelDict groups feature ids by TeamLevelNeed, and sortedFunctionList orders all ids
 * by TeamLevelNeed. This class never clears either cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefFunctionOpen : CatConfigDataBase<RefFunctionOpen>, IDirectSQLiteData {
   
    [PrimaryKey]
    public int Id;
    
    public bool IsShow;
    
    public bool IsOpenDefault;

    public bool Mechanist;

    public bool PHL;

    public bool SixWaves;

    public bool RU;

    public bool CN;

    public bool TW;

    public bool KR;

    public int TeamLevelNeed;
    
    public string Name;
    
    public string SystemIcon;
    
    public string Description;
    
    public bool IsShowGuide;

    public float EndPosX;

    public float EndPosY;

    /// <summary>
    /// Cache of feature ids per required team level, holding only features that are open, shown and
    /// guided; built once by GetFunctionOpenListByLevel.
    /// </summary>
    private static Dictionary<int, List<int>> functionOpenLevelDict;
    /// <summary>
    /// Cache of every feature id sorted by TeamLevelNeed; built once by
    /// GetComingFunctionListByLevel.
    /// </summary>
    private static List<int> sortedFunctionList;

    /// <summary>
    /// Function ids by feature (the same ids as FunctionOpenDefineEnum).
    /// </summary>
    public static class TYPE
    {
        public const int BOSS = 23;     //魔物挑战
    }
    public RefFunctionOpen() { }

    /// <summary>
    /// 由ID获取Ref数据
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefFunctionOpen GetRefData(int _id) {
        RefFunctionOpen data = null;

        data = GetDataByKey(_id);

        // No default instance is made here, so every caller has to handle a null result.
        if(data == null) {
            CatDebugger.LogError(string.Format("FunctionOpen id为:{0}的数据不存在!", _id));
        }
        return data;
    }

    public static bool IsFunctionOpen(int _id) {

        RefFunctionOpen data = GetRefData(_id);

        if(data == null) {
            // A feature with no row counts as open, so ids absent from the table are never
            // blocked.
            return true;
        }
       
        // Each channel group reads its own column, and any access type not listed falls back to
        // IsOpenDefault: a KR store build returns data.KR whatever IsOpenDefault says.
        var accessType = Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType();
        switch (accessType) {
            case ThirdPlatformAccessType.MechanistForAOS:        
            case ThirdPlatformAccessType.MechanistForIOS:
                return data.Mechanist;
            case ThirdPlatformAccessType.EfunForAOS:
            case ThirdPlatformAccessType.EfunAppStoreForIOS:
            case ThirdPlatformAccessType.EfunGoogleForAOS:
                return data.PHL;
            case ThirdPlatformAccessType.RUAppStoreForIOS:
            case ThirdPlatformAccessType.RUGoogleForAOS:
                return data.RU;
            case ThirdPlatformAccessType.SixWavesAppStoreForIOS:
            case ThirdPlatformAccessType.SixWavesGoogleForAOS:
                return data.SixWaves;
            case ThirdPlatformAccessType.CN9377SDKForIOS:
            case ThirdPlatformAccessType.CNMJAppStoreForIOS:
            case ThirdPlatformAccessType.CN360SDKForAOS:
            case ThirdPlatformAccessType.CN9377SDKForAOS:
            case ThirdPlatformAccessType.CNUCForAOS:
            case ThirdPlatformAccessType.CNTapTapForAOS:
            case ThirdPlatformAccessType.CNYingYongBaoForAOS:
            case ThirdPlatformAccessType.CN9377TapTapSDKForAOS:
                return data.CN;
            case ThirdPlatformAccessType.TWAppStoreForIOS:
            case ThirdPlatformAccessType.TWJalriZoForAOS:
                return data.TW;
            case ThirdPlatformAccessType.KRGoogleForAOS:
            case ThirdPlatformAccessType.KRAppStoreForIOS:
            case ThirdPlatformAccessType.KRTStoreForAOS:
            case ThirdPlatformAccessType.KRGoogleCBTForAOS:
                return data.KR;
            default:
                return data.IsOpenDefault;
        }
    }

    public static List<RefFunctionOpen> GetAllFunction() {
        List<RefFunctionOpen> rtnList = new List<RefFunctionOpen>();
        
        RefFunctionOpen[] model = GetAll();

        rtnList = new List<RefFunctionOpen>(model);

        return rtnList;
    }

    /// <summary>
    /// 获取该等级开启的功能列表
    /// </summary>
    public static List<int> GetFunctionOpenListByLevel(int _level) {

        // On the first call every feature is bucketed by TeamLevelNeed. A bucket is created for
        // each level that any row uses, even when none of its features qualifies, so such a level
        // returns an empty list rather than null.
        if(functionOpenLevelDict == null) {
            functionOpenLevelDict = new Dictionary<int, List<int>>();

            List<RefFunctionOpen> functionList = GetAllFunction();

            int functionLevel = 0;
            for(int i = 0; i < functionList.Count; ++i) {
                functionLevel = functionList[i].TeamLevelNeed;
                if(!functionOpenLevelDict.ContainsKey(functionLevel)) {
                    functionOpenLevelDict[functionLevel] = new List<int>();
                }

				// The channel check runs only while the cache is built, so the cache reflects the
				// access type at the time of the first call.
				if (IsFunctionOpen(functionList[i].Id) && functionList[i].IsShow && functionList[i].IsShowGuide) {
					functionOpenLevelDict [functionLevel].Add (functionList [i].Id);
				}
            }
        }
        if(functionOpenLevelDict.ContainsKey(_level)) {
            return functionOpenLevelDict[_level];
        }
        // A level that no row requires gives null, which callers must tell apart from an empty
        // list.
        return null;
    }

    public static List<int> GetComingFunctionListByLevel(int _level) {
        List<int> tmpRtnList = new List<int>();
        List<RefFunctionOpen> model;
        if(sortedFunctionList == null) {
            sortedFunctionList = new List<int>();

            model = GetAllFunction();
            for(int i = 0; i < model.Count; ++i) {
                sortedFunctionList.Add(model[i].Id);
            }

            // The sort compares TeamLevelNeed through GetRefData lookups. List.Sort is not stable,
            // so features that share a level may come in any order.
            sortedFunctionList.Sort((a, b) => {
                var function1Ref = RefFunctionOpen.GetRefData(a);
                var function2Ref = RefFunctionOpen.GetRefData(b);

                if(function1Ref.TeamLevelNeed < function2Ref.TeamLevelNeed) {
                    return -1;
                } else if(function1Ref.TeamLevelNeed > function2Ref.TeamLevelNeed) {
                    return 1;
                } else {
                    return 0;
                }
            });
        }

        RefFunctionOpen functionRef = null;
        for(int i = 0; i < sortedFunctionList.Count; ++i) {
            functionRef = GetRefData(sortedFunctionList[i]);
            // A feature is listed only if it is shown, open for this channel and needs a level
            // above _level. Because the list is sorted, the first matches are the nearest upcoming
            // features.
            if(functionRef.IsShow
               && functionRef.TeamLevelNeed > _level
               && IsFunctionOpen(functionRef.Id)) {
                tmpRtnList.Add(sortedFunctionList[i]);
            }

            // Stops at three: with upcoming features needing levels 12, 15, 15 and 20, a level-10
            // team gets the three at 12, 15 and 15.
            if(tmpRtnList.Count >= 3) {
                break;
            }
        }

        return tmpRtnList;
    }

    public void OnGetValue(System.IntPtr stmt) {
        Id = SQLite3.ColumnInt(stmt, 0);
        // Each boolean column counts as true only when it holds 1.
        IsShow = SQLite3.ColumnInt(stmt, 1)== 1;
        IsOpenDefault = SQLite3.ColumnInt(stmt, 2) ==1;
        Mechanist = SQLite3.ColumnInt(stmt, 3) == 1;
        PHL = SQLite3.ColumnInt(stmt, 4) == 1;
        SixWaves = SQLite3.ColumnInt(stmt, 5) == 1;
        RU = SQLite3.ColumnInt(stmt, 6) == 1;
        CN = SQLite3.ColumnInt(stmt, 7) == 1;
        TW = SQLite3.ColumnInt(stmt, 8) == 1;
        KR = SQLite3.ColumnInt(stmt, 9) == 1;
        TeamLevelNeed = SQLite3.ColumnInt(stmt, 10);
        Name = SQLite3.ColumnString(stmt, 11);
        SystemIcon = SQLite3.ColumnString(stmt, 12);
        Description = SQLite3.ColumnString(stmt, 13);
        IsShowGuide = SQLite3.ColumnInt(stmt, 14) == 1;
        EndPosX = (float)SQLite3.ColumnDouble(stmt, 15);
        EndPosY = (float)SQLite3.ColumnDouble(stmt, 16);
    }
}

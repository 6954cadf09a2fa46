/*
 * Holds one row per language id: a default open flag, open flags for several platform groups, and
 * display, server, icon and image strings. GetRefData reads the languageType dictionary on
 * RefDataMgr and falls back to an empty instance. IsOpen asks ThirdPlatformConfig for the current
 * platform access type and picks the matching flag. OnGetValue turns integer columns into those
 * flags.
 */
using System;
using SQLite4Unity3d;

public class RefLanguageType : CatConfigDataBase<RefLanguageType>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public string id;

    public bool IsOpenDefault;

    public bool Mechanist;

    public bool PHL;

    public bool SixWaves;

    public bool RU;

    public bool CN;

    public bool TW;

    public bool KR;

    public string displayName;

    public string phpId;

    public string icon;

    public string ImgIcon;

	#endregion

	#region Static Method

	/// <summary>
	/// GetRefData
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public static RefLanguageType GetRefData(string _id)
    {
        RefLanguageType refData = null;
        Singleton<RefDataMgr>.Instance.languageType.TryGetValue(_id, out refData);
        // A miss is logged and replaced by a new instance whose flags are all false, so IsOpen on
        // it returns false for every platform.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefLanguageType doesn't exist key : {0}", _id));
            refData = new RefLanguageType();
        }
        return refData;
    }

    public bool IsOpen()
    {
        ThirdPlatformAccessType accessType = Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType();

        // Each group of access types maps to one flag column. For example, any of the Korean store
        // types returns KR. Types not listed here, including any added to the enum later, fall
        // through to IsOpenDefault.
        switch (accessType)
        {
            // 机械师平台
            case ThirdPlatformAccessType.MechanistForIOS:
            case ThirdPlatformAccessType.MechanistForAOS:
                return Mechanist;
            // 峨仙平台
            case ThirdPlatformAccessType.EfunAppStoreForIOS:
            case ThirdPlatformAccessType.EfunGoogleForAOS:
            case ThirdPlatformAccessType.EfunForAOS:
                return PHL;
            // 俄罗斯平台
            case ThirdPlatformAccessType.RUAppStoreForIOS:
            case ThirdPlatformAccessType.RUGoogleForAOS:
                return RU;
            //6waves平台
            case ThirdPlatformAccessType.SixWavesAppStoreForIOS:
            case ThirdPlatformAccessType.SixWavesGoogleForAOS:
                return SixWaves;
            // 中国平台
            case ThirdPlatformAccessType.CNUCForAOS:
            case ThirdPlatformAccessType.CNTapTapForAOS:
            case ThirdPlatformAccessType.CNMJAppStoreForIOS:
            case ThirdPlatformAccessType.CN9377SDKForIOS:
            case ThirdPlatformAccessType.CN9377SDKForAOS:
            case ThirdPlatformAccessType.CN360SDKForAOS:
            case ThirdPlatformAccessType.CNYingYongBaoForAOS:
            case ThirdPlatformAccessType.CN9377TapTapSDKForAOS:
                return CN;
            // 台湾平台
            case ThirdPlatformAccessType.TWJalriZoForAOS:
            case ThirdPlatformAccessType.TWAppStoreForIOS:
                return TW;
            // 韩国平台
            case ThirdPlatformAccessType.KRGoogleForAOS:
            case ThirdPlatformAccessType.KRGoogleCBTForAOS:
            case ThirdPlatformAccessType.KRTStoreForAOS:
            case ThirdPlatformAccessType.KRAppStoreForIOS:
                return KR;
            default:
                return IsOpenDefault;
        }
    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnString(stmt, 0);
        // Only the value 1 counts as true, so 0, 2 or -1 in a flag column all give false.
        IsOpenDefault = SQLite3.ColumnInt(stmt, 1) == 1;
        Mechanist = SQLite3.ColumnInt(stmt, 2) == 1;
        PHL = SQLite3.ColumnInt(stmt, 3) == 1;
        SixWaves = SQLite3.ColumnInt(stmt, 4) == 1;
        RU = SQLite3.ColumnInt(stmt, 5) == 1;
        CN = SQLite3.ColumnInt(stmt, 6) == 1;
        TW = SQLite3.ColumnInt(stmt, 7) == 1;
        KR = SQLite3.ColumnInt(stmt, 8) == 1;
        displayName = SQLite3.ColumnString(stmt, 9);
        phpId = SQLite3.ColumnString(stmt, 10);
        icon = SQLite3.ColumnString(stmt, 11);
        ImgIcon = SQLite3.ColumnString(stmt, 12);
    }
    #endregion
}

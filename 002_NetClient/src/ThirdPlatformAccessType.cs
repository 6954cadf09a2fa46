/// <summary>
/// The platform build a client is made for, named by Config.thirdPlatform (parsed by name, so the
/// names matter). None is the plain build with the game's own login and no SDK.
/// </summary>
public enum ThirdPlatformAccessType
{
    None = 0,
    /// <summary>
    /// The plain build under its config name: the same as None (no SDK object, no third platform).
    /// </summary>
    ThirdPlatformAccessType_NORMAL = None,
    MivitoForAOS,
    MivitoForIOS,
    MechanistForAOS,
    MechanistForIOS,
    CN360SDKForAOS,
    CN9377SDKForAOS,
    CN9377SDKForIOS,
    CN9377TapTapSDKForAOS,
    CNMJAppStoreForIOS,
    CNTapTapForAOS,
    CNUCForAOS,
    CNYingYongBaoForAOS,
    DranoNexAppStoreForIOS,
    DranoNexGoogleForAOS,
    EfunAppStoreForIOS,
    EfunForAOS,
    EfunGoogleForAOS,
    KRAppStoreForIOS,
    KRGoogleCBTForAOS,
    KRGoogleForAOS,
    KRTStoreForAOS,
    RUAppStoreForIOS,
    RUGoogleForAOS,
    SixWavesAppStoreForIOS,
    SixWavesGoogleForAOS,
    TWAppStoreForIOS,
    TWJalriZoForAOS,
}

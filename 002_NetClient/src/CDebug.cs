/*
 * Holds debug switches as a ScriptableObject asset, grouped by area, and pushes them into the
 * game's static debug holders. GetConfig loads a named asset from Resources/Config once and caches
 * it by name. ApplyConfig copies each field into the matching static on DebugAsset, DebugGuide,
 * DebugLog, DebugNet, DebugScene, DebugWindow, DebugFunction and DebugBasic, and may switch the
 * network target. CopyConfig clones an asset's values into a fresh instance. A new switch needs
 * its field here and a line in both ApplyConfig and CopyConfig, or it stays at its default in the
 * path that lacks it.
 */
using System.Collections.Generic;
using UnityEngine;

    public class CDebug : ScriptableObject
    {

        #region AssetBundle 

        /// <summary>
        /// Asset bundle source switches, copied one-to-one into the DebugAsset statics of the same
        /// names by ApplyConfig.
        /// </summary>
        public bool Use_InstalAssetBundle = true;
        public bool Use_DownloadAssetBundle = true;
        public bool Use_AllAssetBundle = true;

        public bool Use_localAllAssets = false;
        public bool Use_localLevelAssets = false;
        public bool Use_localRefdataAssets = false;
        public bool Use_localUIAssets = false;
        public bool Use_localDungeonStaticAssets = false;
        public bool Use_localMobAssets = false;
        public bool Use_localAudioAssets = false;
        public bool Use_localEffectAssets = false;
        public bool Use_localLuaAssets = false;

        #endregion

        #region 服务器配置

        /// <summary>
        /// Read only by ApplyConfig, and only together with ThirdPlatformConfig.isShowDebug.
        /// </summary>
        public bool Use_CalvovelServer = false;

        #endregion

        #region 新手引导

        public bool toggleguide = false;

        #endregion

        #region 日志

        public bool render_debug = false;
        public bool render_warning = false;
        public bool render_error = false;
        public bool OpenRecvServerLog = false;
        public bool OpenSendServerLog = false;
        #endregion

        #region 硬件

        public bool force_highhardware = false;
        public bool force_lowhardware = false;

        #endregion

        #region Scene
        public bool stopeffect = false;
        public bool stopanima = false;
        public bool showskillrange = false;

        #endregion

        #region Windows

        public bool adjustbywidth = false;
        public bool forceres_9_16 = false;
        public bool closeunloadres = false;
        public bool realtimegc = false;
        public bool closepreview = false;
        public bool showui = false;

        #endregion

        #region Function

        public bool showroam = true;
        public bool UseTeamSkillTerritory = true;		//释放疆域技能
        public bool UseTeamSkillCamera = true;			//屏幕震动和转镜头
        public bool UseTeamSkillBlackDrop = false;		//屏幕变黑
        #endregion

        #region Basic

        public bool ShowBasic = false;
        public bool ShowFPS = false;

        #endregion



        /// <summary>
        /// Cache of loaded assets keyed by resource name. Entries are never removed, and a failed
        /// load is stored as null, so that name keeps returning null without another
        /// Resources.Load.
        /// </summary>
        static Dictionary<string, CDebug> configs = new Dictionary<string, CDebug>();
        /// <summary>
        /// Returns the same instance for repeated calls with one name, so runtime changes to it are
        /// seen by later ApplyConfig calls.
        /// </summary>
        public static CDebug GetConfig(string name)
        {
            CDebug config = null;
            // Only names not yet in the cache reach Resources.Load; a null name throws from the
            // dictionary lookup.
            if (!configs.TryGetValue(name, out config))
            {
                config = Resources.Load("Config/" + name) as CDebug;
                configs.Add(name, config);
            }
            return config;
        }

        /// <summary>
        /// Copies every switch of the named asset into the static debug holders, then handles the
        /// server switch. If the asset could not be loaded, config is null and the first field read
        /// throws a NullReferenceException.
        /// </summary>
        public static void ApplyConfig(string name = "")
        {
            // Only the empty string falls back to CDebug_Default; null is passed through
            // unchanged.
            if (string.Empty == name)
                name = "CDebug_Default";
            CDebug config = GetConfig(name);

            #region AssetBundle 
            DebugAsset.Use_InstalAssetBundle = config.Use_InstalAssetBundle;
            DebugAsset.Use_DownloadAssetBundle = config.Use_DownloadAssetBundle;
            DebugAsset.Use_localAllAssets = config.Use_localAllAssets;
            DebugAsset.Use_AllAssetBundle = config.Use_AllAssetBundle;
            DebugAsset.Use_localLevelAssets = config.Use_localLevelAssets;
            DebugAsset.Use_localRefdataAssets = config.Use_localRefdataAssets;
            DebugAsset.Use_localUIAssets = config.Use_localUIAssets;
            DebugAsset.Use_localDungeonStaticAssets = config.Use_localDungeonStaticAssets;
            DebugAsset.Use_localMobAssets = config.Use_localMobAssets;
            DebugAsset.Use_localAudioAssets = config.Use_localAudioAssets;
            DebugAsset.Use_localEffectAssets = config.Use_localEffectAssets;
            DebugAsset.Use_localLuaAssets = config.Use_localLuaAssets;
            #endregion


            #region 新手引导

            DebugGuide.ToggleGuide = config.toggleguide;

            #endregion

            #region 日志

            DebugLog.Render_Debug = config.render_debug;
            DebugLog.Render_Warning = config.render_warning;
            DebugLog.Render_Error = config.render_error;
            DebugNet.OpenRecvServerLog = config.OpenRecvServerLog;
            DebugNet.OpenSendServerLog = config.OpenSendServerLog;

            #endregion

            #region 日志

            DebugLog.Render_Debug = config.render_debug;
            DebugLog.Render_Warning = config.render_warning;
            DebugLog.Render_Error = config.render_error;

            #endregion

            #region Scene

            DebugScene.StopEffect = config.stopeffect;
            DebugScene.StopAnima = config.stopanima;
            DebugScene.ShowSkillRange = config.showskillrange;

            #endregion

            #region Windows

            DebugWindow.AdjustByWidth = config.adjustbywidth;
            DebugWindow.ForceRes_9_16 = config.forceres_9_16;
            DebugWindow.CloseUnloadRes = config.closeunloadres;
            DebugWindow.RealTimeGC = config.realtimegc;
            DebugWindow.ClosePreview = config.closepreview;
            DebugWindow.ShowUI = config.showui;

            #endregion

            #region Function

            DebugFunction.ShowRoam = config.showroam;
            DebugFunction.UseTeamSkillTerritory = config.UseTeamSkillTerritory;
            DebugFunction.UseTeamSkillCamera = config.UseTeamSkillCamera;
            DebugFunction.UseTeamSkillBlackDrop = config.UseTeamSkillBlackDrop;

            #endregion

            #region Basic

            DebugBasic.isOpen = config.ShowBasic;
            DebugBasic.ShowFPS = config.ShowFPS;

            #endregion


            // 服务器
            if (config.Use_CalvovelServer && ThirdPlatformConfig.isShowDebug)
            {
                // Reached only when the asset asks for it and ThirdPlatformConfig.isShowDebug is
                // on. The network target is switched, and both asset and client version updates
                // are turned off.
                DebugNet.SetMechanistServer();

                DebugNet.CloseAssetVersionUpdate = true;
                DebugNet.CloseClientVersionUpdate = true;
            }
        }

        /// <summary>
        /// An empty name copies "CDebug_Default", and the result is a new
        /// unsaved instance.
        /// </summary>
        public static CDebug CopyConfig(string name = "")
        {
            if (string.Empty == name)
                name = "CDebug_Default";
            // Goes through the same cache as ApplyConfig, and the source asset is only read here.
            CDebug config = GetConfig(name);
            // CreateInstance gives a new object with field defaults, so any field not assigned
            // below keeps its declared default rather than the source value.
            CDebug debug = CDebug.CreateInstance<CDebug>();

            // Use_CalvovelServer is not copied, so the copy keeps false.
            debug.Use_localAllAssets = config.Use_localAllAssets;
            debug.Use_InstalAssetBundle = config.Use_InstalAssetBundle;
            debug.Use_DownloadAssetBundle = config.Use_DownloadAssetBundle;
            debug.Use_AllAssetBundle = config.Use_AllAssetBundle;
            debug.Use_localLevelAssets = config.Use_localLevelAssets;
            debug.Use_localRefdataAssets = config.Use_localRefdataAssets;
            debug.Use_localUIAssets = config.Use_localUIAssets;
            debug.Use_localDungeonStaticAssets = config.Use_localDungeonStaticAssets;
            debug.Use_localMobAssets = config.Use_localMobAssets;
            debug.Use_localAudioAssets = config.Use_localAudioAssets;
            debug.Use_localEffectAssets = config.Use_localEffectAssets;
            debug.Use_localLuaAssets = config.Use_localLuaAssets;

            debug.toggleguide = config.toggleguide;

            debug.render_debug = config.render_debug;
            debug.render_warning = config.render_warning;
            debug.render_error = config.render_error;
            debug.OpenRecvServerLog = config.OpenRecvServerLog;
            debug.OpenSendServerLog = config.OpenSendServerLog;

            debug.render_debug = config.render_debug;
            debug.render_warning = config.render_warning;
            debug.render_error = config.render_error;

            debug.stopeffect = config.stopeffect;
            debug.stopanima = config.stopanima;
            debug.showskillrange = config.showskillrange;

            debug.adjustbywidth = config.adjustbywidth;
            debug.forceres_9_16 = config.forceres_9_16;
            debug.closeunloadres = config.closeunloadres;
            debug.realtimegc = config.realtimegc;
            debug.closepreview = config.closepreview;
            debug.showui = config.showui;

            debug.showroam = config.showroam;
            debug.UseTeamSkillTerritory = config.UseTeamSkillTerritory;
            debug.UseTeamSkillCamera = config.UseTeamSkillCamera;
            debug.UseTeamSkillBlackDrop = config.UseTeamSkillBlackDrop;

            debug.ShowBasic = config.ShowBasic;
            debug.ShowFPS = config.ShowFPS;


            return debug;
        }
    }

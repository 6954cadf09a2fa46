using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

namespace Tests.SystemArea
{
    // The start's asset step (AssetVersionMgr, RefAssetVersionMgr, DownloadMgr) against the
    // back-end stand-in and its CDN: a bundle installed at version 1 is listed at version 2 with a
    // loading priority in the CDN's list; the start downloads its .7z, unpacks it to the bundle's
    // load path and loads it.
    [Collection("Engine")]
    public class BundleDownloadTests : IDisposable
    {
        private readonly Tests.Core.CoreDataRoot root = new Tests.Core.CoreDataRoot();

        public void Dispose()
        {
            GameServer.Host.Stop();
            Singleton<UIWindowController>.Instance.ClearAll();
            UnityEngine.Engine.Reset();
            root.Dispose();
        }

        private const string ListHead = "资源\t版本\t优先级\t大小\t校验\nstring\tint\tint\tint\tstring\nPath\tVersion\tPriority\tSize\tCrc\n";

        [Fact]
        public void AChangedBundleIsDownloadedUnpackedAndLoadedAtTheStart()
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            DebugAsset.Use_localUIAssets = true;   // the download window comes from the UI prefabs
            Singleton<UIWindowController>.Instance.Init();
            // What Launch makes: the sound object (the download window plays the title music), the
            // base object (its memory flag), the downloader on Launch's own object.
            new GameObject("GameSound").AddComponent<SoundManager>();
            new GameObject("GameBase").AddComponent<GameBase>();
            new GameObject("Launch").AddComponent<WWWDownloadUtilty>().Init();
            string installed = Path.Combine(Application.streamingAssetsPath, "InstallAssetBundle", "android", "assetversion.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(installed));
            File.WriteAllText(installed, ListHead + "ui/uiwin.7z\t1\t0\t0\t\n");

            string server = Path.Combine(root.Folder, "server");
            string cdn = Path.Combine(server, "cdn", "android");
            Directory.CreateDirectory(Path.Combine(cdn, "ui"));
            byte[] bundle = Encoding.UTF8.GetBytes("the window bundle, version 2");
            SevenZipFile.Write(Path.Combine(cdn, "ui", "uiwin_ver2.7z"), "uiwin_ver2.unity3d", bundle);
            File.WriteAllText(Path.Combine(cdn, "assetversion_2.txt"), ListHead + "ui/uiwin.7z\t2\t1\t1\t\n");
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = GameServer.Host.Start(new GameServer.Settings { DataFolder = server, ResVersion = "2" }).PhpUrl;

            // What the debug config asset and the voice config asset hold on a device.
            DebugAsset.Use_InstalAssetBundle = true;
            DebugAsset.Use_DownloadAssetBundle = true;
            DebugAsset.CompressAsset_7z = true;
            VoiceConfig voices = VoiceConfig.GetConfig();
            typeof(VoiceConfig).GetField("languageVoices", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(voices, new System.Collections.Generic.List<VoiceConfig.LanguageVoice> { new VoiceConfig.LanguageVoice { language = "EN", voice = "en" } });

            Singleton<AssetVersionMgr>.Instance.RequestAssetVersion();
            Assert.True(Run(() => AssetVersionMgr.sIsProcessOK));
            bool loaded = false;
            CoDelegator.Coroutine(Start(() => loaded = true));
            Assert.True(Run(() => loaded));

            RefAssetVersion entry = Singleton<RefAssetVersionMgr>.Instance.assetVersions["ui/uiwin.7z"];
            Assert.Equal(2, entry.Version);
            Assert.Equal(2, LocalSave.GetInt(WWWDownloadUtilty.VERSION_FLAG + "ui/uiwin.7z"));
            Assert.EndsWith("ui/uiwin_ver2.unity3d", entry.GetLoadUrl());
            Assert.Equal(bundle, File.ReadAllBytes(entry.GetLoadUrl()));
        }

        // Two effects of one bundle share a dependency bundle: unloading the first effect keeps the
        // shared bundle loaded for the second, and unloading the second unloads it.
        [Fact]
        public void ASharedDependencyStaysLoadedWhileAnotherAssetUsesIt()
        {
            UnLoadAssetBundle bundles = Singleton<UnLoadAssetBundle>.Instance;
            AssetBundle shared = AssetBundle.LoadFromFile("effect/mats.unity3d");
            bundles.saveLocalAssetBundle("effect/fx", "fx_a", "effect/mats", shared);
            bundles.saveLocalAssetBundle("effect/fx", "fx_b", "effect/mats", shared);

            bundles.UnLoadOneAssetBundle("effect/fx", "fx_a", true);
            Assert.True(shared != null);
            bundles.UnLoadOneAssetBundle("effect/fx", "fx_b", true);
            Assert.True(shared == null);
            bundles.UnLoadSomeAssetBundle("effect/fx", true);
        }

        // With the bundles shipped as they are (not as .7z archives), a loading priority's bundle
        // is still loaded into memory and the priority completes.
        [Fact]
        public void WithoutSevenZipArchivesAPriorityStillLoadsItsBundlesAndCompletes()
        {
            UnityEngine.Engine.Reset();
            new GameObject("GameBase").AddComponent<GameBase>();   // the stage's unload reads its memory flag
            DebugAsset.CompressAsset_7z = false;
            RefAssetVersion entry = new RefAssetVersion { Path = "ui/uiwin.7z", Version = 1, Priority = 1, Size = 1 };
            entry.SetLoadUrl(Path.Combine(root.Folder, "ui", "uiwin_ver1.unity3d"));
            entry.SetFromInstal(true);
            RefAssetVersionMgr versions = Singleton<RefAssetVersionMgr>.Instance;
            versions.assetVersions[entry.Path] = entry;
            versions.priorityVersions[1] = new System.Collections.Generic.Dictionary<string, RefAssetVersion> { { entry.Path, entry } };
            try
            {
                int completed = 0;
                CoDelegator.Coroutine(new DownLoadTask(1, _ => { }, _prority => completed = _prority).DownloadAndLoad());
                Assert.True(Run(() => completed == 1));
            }
            finally
            {
                Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false, false);
                typeof(Singleton<RefAssetVersionMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        // Frames at about the pace of the wall clock: the game's requests time out in game time.
        private static bool Run(Func<bool> _done)
        {
            for (int i = 0; i < 2000 && !_done(); i++)
            {
                UnityEngine.Engine.Tick();
                global::System.Threading.Thread.Sleep(5);
            }
            return _done();
        }

        private static IEnumerator Start(Action _done)
        {
            yield return CoDelegator.Coroutine(Singleton<DownloadMgr>.Instance.LaunchWait());
            _done();
        }

        // A package whose installed list can't be read still gets through the start's asset step:
        // the CDN's list is read and its bundle listed.
        [Fact]
        public void WithoutAnInstalledListTheStartReadsTheCdnList()
        {
            UnityEngine.Engine.Reset();
            string installed = Path.Combine(Application.streamingAssetsPath, "InstallAssetBundle", "android", "assetversion.txt");
            if (File.Exists(installed)) File.Delete(installed);

            string server = Path.Combine(root.Folder, "server");
            string cdn = Path.Combine(server, "cdn", "android");
            Directory.CreateDirectory(cdn);
            File.WriteAllText(Path.Combine(cdn, "assetversion_2.txt"), ListHead + "ui/uiwin.7z\t2\t1\t1\t\n");
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = GameServer.Host.Start(new GameServer.Settings { DataFolder = server, ResVersion = "2" }).PhpUrl;
            DebugAsset.Use_InstalAssetBundle = true;
            DebugAsset.Use_DownloadAssetBundle = true;

            // The CDN's list is kept for the process; each start here reads its own.
            AssetVersionMgr.sRemoteAssetVersionTxtDic.Clear();
            try
            {
                Singleton<AssetVersionMgr>.Instance.RequestAssetVersion();
                Assert.True(Run(() => AssetVersionMgr.sIsProcessOK));
                Assert.Equal(2, Singleton<RefAssetVersionMgr>.Instance.assetVersions["ui/uiwin.7z"].Version);
            }
            finally
            {
                AssetVersionMgr.sRemoteAssetVersionTxtDic.Clear();
                typeof(Singleton<RefAssetVersionMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                typeof(Singleton<AssetVersionMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
    }
}

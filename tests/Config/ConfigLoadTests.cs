using System;
using Xunit;

namespace Tests.Config
{
    // The start's config job through the game's own managers: CatConfigDataMgr opens the shipped
    // database, RefDataMgr loads the text tables and the language text from the installed bundles
    // (RefAssetVersionMgr reads their list), and the tables' lookups return the shipped rows.
    [Collection("Engine")]
    public class ConfigLoadTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        readonly string savedRoot;

        public ConfigLoadTests(ShippedConfigData data)
        {
            UnityEngine.Engine.Reset();
            savedRoot = UnityEngine.Engine.DataRoot;
            UnityEngine.Engine.DataRoot = data.Root;
            global::Config.GetConfig().releaseRegion = ShippedConfigData.Region;
            // The game-wide object the start creates (Launch); bundle loading asks it about memory.
            new UnityEngine.GameObject("GameBase").AddComponent<GameBase>();
            // The asset manager names the table bundle after the region when it is built; one built
            // by an earlier test before the region was set would look for "refdata_.unity3d".
            typeof(Singleton<LocalAssetMgr>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            UnityEngine.Engine.DataRoot = savedRoot;
        }

        [Fact]
        public void TheManagersLoadTheShippedRows()
        {
            Singleton<CatConfigDataMgr>.Instance.Init();
            Assert.True(Singleton<CatConfigDataMgr>.Instance.Inited);
            Assert.Equal(58, RefFunctionOpen.GetRefData(58).Id);
            Assert.True(RefFunctionOpen.IsFunctionOpen(50));

            DebugAsset.Use_InstalAssetBundle = true;
            bool versionsRead = false;
            CoDelegator.Coroutine(ReadVersions(() => versionsRead = true));
            Assert.True(UnityEngine.Engine.RunUntil(() => versionsRead, 1000));

            Singleton<RefDataMgr>.Instance.Init();
            Assert.True(UnityEngine.Engine.RunUntil(() => Singleton<RefDataMgr>.Instance.refdata_Loaded, 1000));
            Assert.Equal("event:/music/title", RefMusic.GetStringValue("music_title"));
            Assert.Equal(20, RefGeneral.GetIntValue("AccountNameMaxLength"));

            bool textLoaded = false;
            Singleton<RefDataMgr>.Instance.InitLanguage(false, true, null, () => textLoaded = true);
            Assert.True(UnityEngine.Engine.RunUntil(() => textLoaded, 1000));
            Assert.Equal("Please wait...", GameMessage.GetLang("PleaseWait"));
        }

        static System.Collections.IEnumerator ReadVersions(Action done)
        {
            yield return CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
            done();
        }
    }
}

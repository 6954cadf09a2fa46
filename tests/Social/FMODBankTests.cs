using FMODUnity;
using Xunit;

namespace Tests.Social
{
    // The sound banks of a stage, through the game's bank manager and the FMOD stand-in.
    // Stages that run frames in the "Engine" tests load and unload banks too, so these run with them, one at a time.
    [Collection("Engine")]
    public class FMODBankTests
    {
        public FMODBankTests()
        {
            // The managers live for the whole run: each test starts with no stage banks and no
            // asset list.
            FMODBankManager.GetInstances().UnLoadBank(string.Empty, true, true);
            FMODManager.GetInstances().clearBankFileName();
        }

        // A stage's banks go when the stage goes (Stage.OnDestroy unloads them all); the resident
        // banks, which the game loads directly, stay.
        [Fact]
        public void StageBanksAreUnloadedWithTheStageAndResidentBanksStay()
        {
            RuntimeManager.LoadBank("ui.bank");
            FMODBankManager.GetInstances().LoadBank("1001.bank", true);
            FMODBankManager.GetInstances().LoadBank("1001.bank", true);
            Assert.True(RuntimeManager.HasBankLoaded("1001.bank"));

            FMODBankManager.GetInstances().UnLoadBank(string.Empty, true, true);

            Assert.False(RuntimeManager.HasBankLoaded("1001.bank"));
            Assert.True(RuntimeManager.HasBankLoaded("ui.bank"));
        }

        // A hero's voice is the chosen language's, or the server language's when the asset list
        // has only that one; switching language unloads the old voice.
        [Fact]
        public void HeroVoiceFallsBackToTheServerLanguageAndLeavesWithIt()
        {
            FMODManager.GetInstances().SetBankFileName("audio/jp/2002.bank", 3);

            FMODBankManager.GetInstances().LoadHeroBank("2002.bank", "cn", "jp");

            Assert.True(RuntimeManager.HasBankLoaded("2002.bank"));
            Assert.True(RuntimeManager.HasBankLoaded("jp/2002.bank"));
            Assert.False(RuntimeManager.HasBankLoaded("cn/2002.bank"));

            FMODBankManager.GetInstances().ClearMultilLanguageBank("jp", "cn");

            Assert.False(RuntimeManager.HasBankLoaded("jp/2002.bank"));
            Assert.True(RuntimeManager.HasBankLoaded("2002.bank"));
        }
    }
}

/*
 * Prepares the login scene after loading: loads the FMOD banks, sets volume, pre-creates and opens
 * login windows, starts the login manager and plays title music; destruction closes the server
 * window and uninitialises the manager before the base teardown.
 */
using UnityEngine;
using FMODUnity;

public class LoginStage : Stage
{
	protected override void DoOnSceneLoadEnd()
	{		
		RuntimeManager.LoadBank( "MasterBank.strings.bank" );
		RuntimeManager.LoadBank( "MasterBank.bank" );
        SingletonMonoBehaviour<SoundManager>.Instance.InitialVolumn();
        Singleton<UIWindowController>.Instance.PreCreateWins("ServerSelectedWin");
		Singleton<UIWindowController>.Instance.OpenWindow( "WelComeWin" );
        Singleton<LoginMgr>.Instance.Init();

        // Begin follows Init on the same manager, so login starts only after it has been set up.
        Singleton<LoginMgr>.Instance.Begin();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_title", string.Empty), true, -1);
    }

	protected override void DoPreLoad(OnProgress onProgress)
	{

	}

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
		Singleton<UIWindowController>.Instance.CloseWindow("ServerShowWin" ,true);
        Singleton<LoginMgr>.Instance.UnInit();
        base.OnDestroy();
    }
}

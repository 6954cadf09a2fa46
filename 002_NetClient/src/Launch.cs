/*
 * Runs the client's one-time startup in Awake. When the client version update is enabled, it
 * clears the saved language choice for first launches and for some older saved versions. It then
 * sets up the UI root and third-party SDK, creates four core prefabs and keeps the screen awake.
 * The static isInited flag is raised only after all of this finishes.
 */
using UnityEngine;

public class Launch : SingletonMonoBehaviour<Launch> {

	public static bool isInited = false;

	protected override void Awake()
	{
		base.Awake();
	    // The saved language key is deleted only when no version is saved yet, or the saved
	    // version contains "1_2_" or "1_1_". Any other saved version keeps its language setting.
	    if (!DebugNet.CloseClientVersionUpdate)
	    {
            if (string.IsNullOrEmpty(Singleton<ClientVersionMgr>.Instance.localSaveVersion) // 如果没有保存的版本号（表示首次进入游戏）
                || Singleton<ClientVersionMgr>.Instance.localSaveVersion.Contains("1_2_")
                || Singleton<ClientVersionMgr>.Instance.localSaveVersion.Contains("1_1_"))
            {
                LocalSave.DeleteKey("currentLanguageType");
            }
        }
          
		CatDebugger.Log (TimeUtil.GetNowTimeString () + " Launch Awake Begin ......");

		UGUITool.CreateUIRootOverLay ();
        Singleton<ThirdPlatformManager>.Instance.Init();

		Singleton<ThirdPlatformManager>.Instance.processSDKVersionUpdate();

		Object instance;
		string resourcesName;

		resourcesName = "GameDebug";
		// Each prefab is loaded from Resources under "Game/" and renamed to its resource name,
		// which replaces Unity's "(Clone)" suffix. Only the GameDebug instance is kept, in
		// MJDebug.mjDebugGO.
		instance = GameObject.Instantiate(Resources.Load("Game/" + resourcesName));
		instance.name = resourcesName;
		MJDebug.mjDebugGO = (instance as GameObject);

		resourcesName = "GameSound";
		instance = GameObject.Instantiate(Resources.Load("Game/" + resourcesName));
		instance.name = resourcesName;

		resourcesName = "GameBase";
		instance = GameObject.Instantiate(Resources.Load ("Game/" + resourcesName));
		instance.name = resourcesName;

		resourcesName = "CatGame";
		instance = GameObject.Instantiate(Resources.Load ("Game/" + resourcesName));
		instance.name = resourcesName;
        
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// This is set last, so code polling it sees true only after every step above has run.
		isInited = true;
        CatDebugger.Log(TimeUtil.GetNowTimeString() + " Launch Awake End !!!");
	}
}

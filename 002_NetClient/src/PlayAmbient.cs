/*
 * Plays a looping ambient FMOD event at the main hero's position, or at the follow camera's
 * position when there is no hero. Without a CatGame instance it loads its own banks in Awake and
 * starts the event on enable. With one, the event is only created on enable and waits for
 * StartAmbient. On destroy the instance is stopped with fade-out and released.
 */
using UnityEngine;

public class PlayAmbient : MonoBehaviour
{
	FMOD.Studio.EventInstance ambientStorm;
	public string EventName;

	void Awake()
	{
		if (!SingletonMonoBehaviour<CatGame>.IsValid()) {
			FMODUnity.RuntimeManager.LoadBank("music.bank");
			FMODUnity.RuntimeManager.LoadBank("ui.bank");
			FMODUnity.RuntimeManager.LoadBank("victoryanimat.bank");
			FMODUnity.RuntimeManager.LoadBank("ambience.bank");
			FMODUnity.RuntimeManager.LoadBank("footsteps.bank");
			FMODManager.GetInstances().setIsLoadBankOK (true);
		}
	}

	void OnEnable()
	{
		if (ambientStorm == null && SingletonMonoBehaviour<CatGame>.IsValid() && !string.IsNullOrEmpty(EventName))
		{
			ambientStorm = FMODUnity.RuntimeManager.CreateInstance(EventName);
		}

		// Without CatGame the event starts here instead of waiting for StartAmbient.
		if (ambientStorm == null && !SingletonMonoBehaviour<CatGame>.IsValid() && !string.IsNullOrEmpty(EventName)) {
			ambientStorm = FMODUnity.RuntimeManager.CreateInstance(EventName);
			if (ambientStorm != null) {
				ambientStorm.start();
			}
		} 
	}

	void LateUpdate()
	{
		if (ambientStorm == null)
			return;
		// Falls back to the camera while no main hero exists; if neither exists, the last position
		// set is kept.
		var hero = Singleton<PlayerMgr>.Instance.GetMainHero();
		if (hero == null) {
			if (OrbitFollowCameraCtrl.Instance != null) {
				ambientStorm.set3DAttributes (FMODUnity.RuntimeUtils.To3DAttributes (OrbitFollowCameraCtrl.Instance.transform.position));
			}
		} else {
			ambientStorm.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(hero.Position));
		}
	}

	void OnDestroy()
	{
		if (ambientStorm == null)
			return;
		ambientStorm.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		ambientStorm.release();
	}

	public void StartAmbient()
	{
		if (ambientStorm != null && !string.IsNullOrEmpty(EventName))
		{
			ambientStorm.start();
		}
	}
}

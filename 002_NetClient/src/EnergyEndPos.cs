/*
 * Singleton at the energy destination; OnGet pulses its HeartBeatScale component and plays the
 * energy-collect UI sound.
 */
using UnityEngine;

public class EnergyEndPos : SingletonMonoBehaviour<EnergyEndPos>
{
    HeartBeatScale heartBeat;

    protected override void Awake()
    {
        base.Awake();

        heartBeat = GetComponent<HeartBeatScale>();
    }

    public virtual void OnGet()
    {
        heartBeat.Trigger(1.1f, 0.3f);

        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_Energy_Collect", 1f);
    }
}

/*
 * Singleton target point whose OnGet pulses its HeartBeatScale and plays a UI effect on itself.
 * OnGet is virtual so subclasses can change it.
 */
using UnityEngine;

public class VigorEndPos : SingletonMonoBehaviour<VigorEndPos>
{
    private HeartBeatScale heartBeat;

    protected override void Awake()
    {
        base.Awake();
        heartBeat = GetComponent<HeartBeatScale>();
    }

    public virtual void OnGet()
    {
        heartBeat.Trigger(1.1f,0.3f);
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "Resource_Springcollection_2", 1f, false, WindowType.Normal, 0);
    }

}

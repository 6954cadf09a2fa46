/*
 * Keeps effects under this object moving on real time. Animators are switched to unscaled time on
 * Start. Particle systems are stepped by hand with the measured real delta whenever
 * `CatGame.CurrentTimeScale` is 0. A callback given to `GuideCallBack` is invoked once, on the
 * first frame more than 5 real seconds after it was given. While the `BattlePauseWin` window is
 * open, `Update` does nothing at all.
 */
using UnityEngine;

public class UnscaledTimeEffect : MonoBehaviour
{
    private float _timeAtLastFrame;
    private ParticleSystem[] _particleSystems;
    private Animator[] _animators;
    private float _deltaTime;
    private float curTime = 0;
    private System.Action callBack;

    public void Awake()
    {
        // Inactive children are included, so effects enabled later are covered too.
        _particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        _animators = gameObject.GetComponentsInChildren<Animator>(true);
    }

    public void Start()
    {
        _timeAtLastFrame = Time.realtimeSinceStartup;
        for (int i = 0; i < _animators.Length; i++)
        {
            _animators[i].updateMode = AnimatorUpdateMode.UnscaledTime;
        }
    }

    public void CleanCallBack()
    {
        callBack = null;
    }

    public void GuideCallBack(System.Action _callBack)
    {
        curTime = Time.realtimeSinceStartup;
        callBack = null;
        callBack = _callBack;
    }

    public void Update ()
    {
        // The last-frame time is not updated while the window is open, so the first delta
        // afterwards includes the whole time it was open. A pending callback also waits until the
        // window closes.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("BattlePauseWin"))
            return;

        _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
        _timeAtLastFrame = Time.realtimeSinceStartup;

        if (CatGame.CurrentTimeScale == 0)
        {
            for (int i = 0; i < _particleSystems.Length; i++)
            {
                // The particles advance by the real delta without restarting, and Play keeps them
                // running while the game is stopped.
                _particleSystems[i].Simulate(_deltaTime, false, false);
                _particleSystems[i].Play();
            }
        }

        // For example, GuideCallBack at real time 10 fires on the first unpaused frame after 15;
        // clearing the callback stops a second call.
        if (Time.realtimeSinceStartup - curTime > 5)
        {
            if(callBack != null)
                callBack();
            callBack = null;
        }
    }
}

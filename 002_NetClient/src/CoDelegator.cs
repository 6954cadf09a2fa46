using System.Collections;
using UnityEngine;

/// <summary>
/// The coroutine host: plain classes (managers, models, static helpers) run their coroutines on
/// it, so the coroutines outlive windows and survive scene loads. It normally sits on the GameBase
/// object; Coroutine makes its own host object when none exists yet.
/// </summary>
public class CoDelegator : SingletonMonoBehaviour<CoDelegator>
{
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Starts the routine on the host; the result can be yielded to wait for it.
    /// </summary>
    public static Coroutine Coroutine(IEnumerator _routine)
    {
        if (!IsValid())
        {
            new GameObject("CoDelegator").AddComponent<CoDelegator>();
        }
        return Instance.StartCoroutine(_routine);
    }
}

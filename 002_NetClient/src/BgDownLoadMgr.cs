/*
 * This component is attached lazily to the Launch singleton's object. After Start, it checks at
 * most once per real-time second whether WWWDownloadUtilty reports idle.
 */
using UnityEngine;

public class BgDownLoadMgr : MonoBehaviour
{
    bool isRun = false;
    float lastUpdateTime = 0;

    private static BgDownLoadMgr _instance;
    public static BgDownLoadMgr Instance
    {
        get
        {
            if (null == _instance)
                _instance = SingletonMonoBehaviour<Launch>.Instance.AddMissingComponent<BgDownLoadMgr>();
            return _instance;
        }
    }

    public void Start()
    {
        isRun = true;
    }

    void Awake()
    {
        _instance = this;
    }

	void Update ()
    {
        if (isRun == false)
            return;

        // realtimeSinceStartup ignores Time.timeScale, so the one-second throttle holds even when
        // game time is paused.
        if (Time.realtimeSinceStartup - lastUpdateTime < 1)
            return;

        lastUpdateTime = Time.realtimeSinceStartup;

        if(WWWDownloadUtilty.Instance.IsIdle() == false)
        {
            return ;
        }
    }
}

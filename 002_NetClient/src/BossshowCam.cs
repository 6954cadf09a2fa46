using UnityEngine;

/// <summary>
/// 假BOSS动画播放脚本，
/// set time scale 等用于动画播放
/// </summary>
public class BossshowCam : MonoBehaviour
{
    /// <summary>
    /// 假boss动画时间-倒计时
    /// </summary>
    private float pauseTime;

    /// <summary>
    /// 假boss动画时间-倒计时开关
    /// </summary>
    private bool ispause = false;

    /// <summary>
    /// 假boss动画时间--记录启动的游戏时间
    /// </summary>
    private float Curtime;

    /// <summary>
    /// 游戏时间缩放
    /// 时间流动的速率，影响动画播放快慢
    /// </summary>
    private float OldTimescale = 1;

    /// <summary>
    /// 设置游戏时间缩放
    /// </summary>
    /// <param name="_timescale"></param>
    public void SetBossTimeScale(float _timescale)
    {
        Time.timeScale = _timescale;
    }

    /// <summary>
    /// 暂停游戏，经过 _time 秒真实时间后恢复
    /// </summary>
    /// <param name="_time"></param>
    public void SetGamePasuse(float _time)
    {
        // Saves the scale in effect before pausing so Update can restore it; calling this again
        // while already paused keeps the scale saved by the first call.
        if (!ispause)
        {
            OldTimescale = Time.timeScale;
        }
        Time.timeScale = 0;
        pauseTime = _time;
        // Real time is used because Time.time stops advancing while timeScale is 0, so a scaled
        // timer would never expire.
        Curtime = Time.realtimeSinceStartup;
        ispause = true;
    }

    /// <summary>
    /// _isopen 为 1 时打开Boss展示窗口
    /// </summary>
    /// <param name="_isopen"></param>
    public void SetBossName(float _isopen)
    {
        // Takes a float so it can be driven from an animation event; only an exact 1 opens the
        // window.
        if (_isopen == 1)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("BossShowWin");
        }
    }

    void Update()
    {
        // With pauseTime 2 and Curtime 10.0, the scale is restored on the first frame after
        // realtimeSinceStartup passes 12.0.
        if ((ispause == true) && (Time.realtimeSinceStartup - Curtime > pauseTime))
        {
            ispause = false;
            Time.timeScale = OldTimescale;
        }
    }
}

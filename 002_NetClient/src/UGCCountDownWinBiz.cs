/*
 * Holds one countdown time, set once through the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCCountDownWinBiz : CatBizBase
{
    /// <summary>
    /// 倒计时时间
    /// </summary>
    public float countTime;

    public UGCCountDownWinBiz(float time)
    {
        countTime = time;
    }
}

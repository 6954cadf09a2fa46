/*
 * Keeps a combo count and an energy count as reactive values, and resets both when no hit arrives
 * within a configured window. Init zeroes the combo and best count, reads the window from config
 * and adds a per-frame callback. UnInit removes that callback and zeroes both counters. The
 * per-frame tick and AddHitCount both check expiry through CheckTime, measured from the time of
 * the last accepted hit.
 */
using UniRx;

/// <summary>
/// 单例--连击数统计模块
/// </summary>
public class HitCountMgr : Singleton<HitCountMgr> 
{
    public ReactiveProperty<int> HitCount = new ReactiveProperty<int>();
	public ReactiveProperty<int> HitEnergyCount = new ReactiveProperty<int>();
    private float clearCountDownTime;
    private float freshTime;
    private int maxHitCount;

    public int MaxHitCount { get { return maxHitCount; } }

    //初始化
    public void Init()
    {
        HitCount.Value = 0;
        maxHitCount = 0;
        clearCountDownTime = RefGeneral.GetFloatValue("ComboHitClearCountDown", 0f);
        GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack);
    }

    //反初始化
    public void UnInit()
    {
        GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
        ClearHitCount();
        ClearHitEnergyCount();
    }


    public void AddHitCount(int _count,int _energy)
    { 
        // If the window has already lapsed, CheckTime has reset both counters and this call adds
        // nothing.
        if(!CheckTime(UnityEngine.Time.time))
            return;
        HitCount.Value += _count;
        HitEnergyCount.Value += _energy;
        freshTime = UnityEngine.Time.time;
        // The best count is updated and the rating message is sent even when the combo only equals
        // the previous best.
        if (HitCount.Value >= maxHitCount)
        {
            maxHitCount = HitCount.Value;
            MsgSender.SendMsg(SendType.StarRatingLianji, new object[] { maxHitCount });
        }
    }

    private void UpdateCallBack(float _deltaTime)
    { 
      CheckTime(UnityEngine.Time.time);
    }

    /// <summary>
    /// Only a running combo can expire. Example: window 2, last hit at 10 and now 12.5 gives 2.5
    /// &gt; 2, so both counters reset and false is returned.
    /// </summary>
    protected bool CheckTime(float _now)
    { 
        if(HitCount.Value > 0 && _now - freshTime > clearCountDownTime)
        {
            ClearHitCount();
            ClearHitEnergyCount();
            return false;
        }
        return true;
    }

    private void ClearHitCount()
    {
        HitCount.Value = 0;
    }
    private void ClearHitEnergyCount()
    {
        HitEnergyCount.Value = 0;
    }
}

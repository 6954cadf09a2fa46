/*
 * Holds the player's draw-pool counters and the two free-draw timers, and turns each timer write
 * into a reactive free flag that other code can subscribe to. Setting GoldDrawFreeRemainTime or
 * DiaDrawFreeRemainTime recomputes IsGoldFree or IsDiaFree. The gold flag also needs TodayFreeGold
 * below 5, read at the moment the timer is set. ResetFree clears the gold count and timer
 * directly.
 */
using UniRx;

/// <summary>
/// 卡池数据
/// </summary>
public class LuckDrawData
{
    public int goldTenTimes;
    public int goldOnceLuckDrawTotal;
    public int diamondTenTimes;
    public int diamondOnceLuckDrawTotal;
    public int TodayFreeGold;
    public int RemainPoint;

    private float goldDrawFreeRemainTime;
    private float diaDrawFreeRemainTime;

    public LuckDrawData()
    {
        // Both flags start true, so each pool reads as free until a timer value is applied.
        IsGoldFree = new ReactiveProperty<bool>(true);
        IsDiaFree = new ReactiveProperty<bool>(true);
        diamondLuckdrawTimes = 0;
    }

    private int m_diamondLuckdrawTimes;
    public int diamondLuckdrawTimes
    {
        get { return m_diamondLuckdrawTimes; }
        set { m_diamondLuckdrawTimes = value; }
    }

    public float GoldDrawFreeRemainTime
    {
        get { return goldDrawFreeRemainTime; }
        set
        {
            goldDrawFreeRemainTime = value;
            // Example: remaining 0 with TodayFreeGold 4 gives true, but TodayFreeGold 5 gives
            // false even at 0. Changing TodayFreeGold alone does not refresh the flag; that
            // happens only at the next timer write.
            IsGoldFree.Value = goldDrawFreeRemainTime < 1e-05f && TodayFreeGold < 5;
        }
    }

    public float DiaDrawFreeRemainTime
    {
        get { return diaDrawFreeRemainTime; }
        set
        {
            diaDrawFreeRemainTime = value;
            // Any value below 1e-05 counts as zero, and unlike gold there is no daily count check.
            IsDiaFree.Value = diaDrawFreeRemainTime < 1e-05f;
        }
    }

    private ReactiveProperty<bool> m_IsGoldFree;
    public ReactiveProperty<bool> IsGoldFree
    {
        get { return m_IsGoldFree; }
        private set { m_IsGoldFree = value; }
    }

    private ReactiveProperty<bool> m_IsDiaFree;
    public ReactiveProperty<bool> IsDiaFree
    {
        get { return m_IsDiaFree; }
        private set { m_IsDiaFree = value; }
    }

    public void ResetFree()
    {
        TodayFreeGold = 0;
        // Writes the backing field rather than the property, so the flag is set explicitly on the
        // next line instead of being recomputed.
        goldDrawFreeRemainTime = 0f;
        IsGoldFree.Value = true;
    }
}

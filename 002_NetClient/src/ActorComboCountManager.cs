/*
 * Tracks one actor's hit-combo count. The constructor calls Init, which zeroes the count and
 * registers Update with the game timer, so each tick clears the count once more than 3 seconds
 * have passed since the last increment. Changes are broadcast as HitCountChange only when the
 * owning actor is the main hero.
 */
using UnityEngine;

public class ActorComboCountManager
{
    protected ActorInfo parent;
    public ActorComboCountManager(ActorInfo _parent)
    {
        parent = _parent;

        Init();
    }

    public ActorInfo Parent
    {
        get { return parent; }
    }

    public int comboCount { get; protected set; }

    public virtual void Init()
    {
        comboCount = 0;

        GameTimer.Instance.UpdateCallBack.Add(Update);
    }

    public virtual void Clear()
    {
        ClearComboCount();
    }

    public void Update(float _deltaTime)
    {
        CheckTime(Time.time);
    }

    float freshTime;
    protected bool CheckTime(float _now)
    {
        // 距上次增加连击数已经过了3s，则连击数自动清零
        if (comboCount > 0 && _now - freshTime > 3)
        {
            Clear();
            return false;
        }
        // 小于3s，则不自动清除连击数
        else
        {
            return true;
        }
    }

    /// <summary>
    /// If the 3-second window has already lapsed, the count is cleared and this increment is
    /// dropped. With 5 hits and the last at 10.0s, a call at 13.5s leaves the count at 0.
    /// </summary>
    public void AddComboCount(int _count)
    {
        if (!CheckTime(Time.time))
        {
            return;
        }

        comboCount += _count;
        freshTime = Time.time;
        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainHero != null && parent.InstId == mainHero.InstId)
        {
            MsgSender.SendMsg(SendType.HitCountChange, comboCount);
        }
    }

    public void ClearComboCount()
    {
        comboCount = 0;

        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainHero != null && parent.InstId == mainHero.InstId)
        {
            MsgSender.SendMsg(SendType.HitCountChange, comboCount);
        }
    }
}

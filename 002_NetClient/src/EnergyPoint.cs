/*
 * Tracks one kind of energy on an actor. IncreaseEnergyPoint adds a configured step up to a limit,
 * and UseEnergyPointCalculateDamge spends points to raise a damage value. Both keep a looping
 * visual on the owner that matches the current level: effect1 above lowPower and effect2 above
 * highPower.
 */
using System;

/// <summary>
/// 终极能量点
/// </summary>
public class EnergyPoint
{
    RefEnergyPoint m_RefData;
    ActorInfo m_Owner;
    public int totalPoint;
    EffectCtrl m_Effect=null;
    public EnergyPoint(int id,ActorInfo owner)
    {
        m_RefData = RefEnergyPoint.GetRefData(id);
        m_Owner = owner;
    }
    /// <summary>
    /// 增加能量点
    /// </summary>
    public void IncreaseEnergyPoint()
    {
        int totalPoint = this.totalPoint;
        totalPoint += m_RefData.increasePoint;
        // Capped at the limit: with step 2, limit 10 and 9 points held, the total becomes 10.
        if (totalPoint > m_RefData.limit)
            totalPoint = m_RefData.limit;
        CatDebugger.Log(string.Format("增加了{0}点能量.目前能量{1}", totalPoint - this.totalPoint, this.totalPoint));
        this.totalPoint = totalPoint;
        string effectStr = string.Empty;
        // Levels at or below lowPower select no effect name.
        if (this.totalPoint > m_RefData.highPower)
            effectStr = m_RefData.effect2;
        else if (this.totalPoint > m_RefData.lowPower)
            effectStr = m_RefData.effect1;
        if (m_Effect)
        {
            if (!m_Effect.Equals(effectStr))
            {
                Singleton<SFXPlay>.Instance.StopSfx(m_Effect);
                m_Effect = Singleton<SFXPlay>.Instance.Play(m_Owner.Actor.gameObject, effectStr, 1f, true, false);
            }
        }
        else
            m_Effect = Singleton<SFXPlay>.Instance.Play(m_Owner.Actor.gameObject, effectStr, 1f, true, false);
    }

    /// <summary>
    /// 通过使用能量点来添加伤害
    /// </summary>
    /// <param name="count"></param>
    /// <param name="per"></param>
    public void UseEnergyPointCalculateDamge(int count, int per, ref int damgeValue)
    {
        int useCount = count;
        if (useCount > this.totalPoint)
            useCount = this.totalPoint;
        if (useCount <= 0)
            return;
        // Each spent point adds per percent, so 3 points at per 10 turn 1000 damage into 1300.
        // Spending is capped at the points held, and a count of zero or less changes nothing.
        int newDamge = (int)(damgeValue * (1 + useCount * per * 0.01f));
        this.totalPoint -= useCount;
        CatDebugger.Log(string.Format("用掉了{0}点能量.目前能量:{1},增加的伤害:{2}", useCount, totalPoint, newDamge - damgeValue));
        damgeValue = newDamge;
        //改变特效
        if (this.totalPoint < m_RefData.lowPower)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_Effect);
            m_Effect = null;
        }
        else if (this.totalPoint < m_RefData.highPower && m_Effect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_Effect);
            m_Effect = Singleton<SFXPlay>.Instance.Play(m_Owner.Actor.gameObject, m_RefData.effect1, 1f, true, false);
        }
    }
}

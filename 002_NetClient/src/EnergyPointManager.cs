/*
 * Keeps one EnergyPoint per config id for its owner. Add creates the entry on first use and adds a
 * step of energy on every call, while Get returns null for ids never added.
 */
using System.Collections.Generic;

/// <summary>
/// 能量管理器
/// </summary>
public class EnergyPointManager
{
    public ActorInfo m_Owner;
    /// <summary>
    /// 用来标记能量点
    /// </summary>
    Dictionary<int, EnergyPoint> m_EnergyPointDict = new Dictionary<int, EnergyPoint>();

    public EnergyPointManager(ActorInfo owner)
    {
        m_Owner = owner;
    }
    /// <summary>
    /// 获得能量点
    /// </summary>
    public EnergyPoint Get(int id)
    {
        EnergyPoint energyPoint=null;
        if(m_EnergyPointDict.ContainsKey(id))
        {
            energyPoint=m_EnergyPointDict[id];
        }
        return energyPoint;
    }

    /// <summary>
    /// 布置能量点 id 为能量点配置表的id
    /// </summary>
    public void Add(int id)
    {

        // A dead owner gets no energy. After Clear, m_Owner is null, so Add returns here.
        if (m_Owner == null || m_Owner.IsDead())
        {
            return;
        }

        EnergyPoint energyPoint = null;
        if (m_EnergyPointDict.ContainsKey(id))
        {
            energyPoint = m_EnergyPointDict[id];
        }
        else
        {
            energyPoint = new EnergyPoint(id, m_Owner);
            m_EnergyPointDict.Add(id, energyPoint);
        }
            energyPoint.IncreaseEnergyPoint();

    }
    /// <summary>
    /// 能量点清零.
    /// </summary>
    public void Clear()
    {
        // Also drops the owner, so the manager stays inert until m_Owner is set again.
        m_EnergyPointDict.Clear();
        m_Owner = null;
    }
}

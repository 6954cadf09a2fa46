/*
 * Owns the single exPool of AttackInfo objects. The constructor sizes it to 32, SpawnAttackInfo
 * requests an instance, and Despawn clears the instance and returns it. PrintAttackInfo logs pool
 * entries that still have a caster set, which, since Despawn clears them, means they have not been
 * returned.
 */
using UnityEngine;

/// <summary>
/// 对象池
/// </summary>
public class AttackInfoMgr : Singleton<AttackInfoMgr>
{
    public exPool<AttackInfo> attackInfoPool = new exPool<AttackInfo>();

    public AttackInfoMgr()
    {
        // This is the default capacity; InitPool calls Init again with another size.
        attackInfoPool.Init(32);
    }

    /// <summary>
    /// 初始化池大小
    /// </summary>
    /// <param name="_size">大小</param>
    public void InitPool(int _size)
    {
        attackInfoPool.Init(_size);
    }

    /// <summary>
    /// 生成一个AttackInfo
    /// </summary>
    /// <returns></returns>
    public AttackInfo SpawnAttackInfo()
    {
        AttackInfo attackInfo = attackInfoPool.Request();

        return attackInfo;
    }

    /// <summary>
    /// 回收一个AttackInfo
    /// </summary>
    /// <param name="_attackInfo">攻击参数</param>
    public void Despawn(AttackInfo _attackInfo)
    {
        // Clear must run before Return so the next Request gets a reset object with no caster or
        // skill references.
        _attackInfo.Clear();
        attackInfoPool.Return(_attackInfo);
    }

    public void PrintAttackInfo()
    {
        
        // Walks both pool arrays. An entry with a caster still set has not gone through Despawn,
        // which nulls both caster fields.
        for (int i = 0; i < attackInfoPool.initData.Length; i++)
        {
            AttackInfo info = attackInfoPool.initData[i];
            if (info.casterActor != null || info.casterActorInfo != null)
            {
                CatDebugger.Log("<color=red> attackInfoPool.initData attackInfo : {0}</color>", info.casterActorInfo != null ? info.casterActorInfo.Name : string.Empty);
            }
        }
        for (int i = 0; i < attackInfoPool.data.Length; i++)
        {
            AttackInfo info = attackInfoPool.data[i];
            if (info.casterActor != null || info.casterActorInfo != null)
            {
                CatDebugger.Log("<color=red> attackInfoPool.data attackInfo : {0}</color>", info.casterActorInfo != null ? info.casterActorInfo.Name : string.Empty);
            }
        }
    }
}

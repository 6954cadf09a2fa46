/*
 * Singleton factory whose constructor and CreateBullet method both have empty bodies.
 */
using UnityEngine;

// 子弹工厂
public class BulletFactory : Singleton<BulletFactory>
{
    public BulletFactory()
    {
    }
    
    public void CreateBullet(ActorInfo _caster, HitData _hit_data)
    {
    }
}

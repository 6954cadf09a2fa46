/*
 * Follows the currently selected hero: on each change it stores the hero id and that hero's unique
 * weapon id, then raises HeroChangeEvent with the unique weapon level. The subscription is made in
 * the constructor and released by DisposeSubscribe. Herolevel and UniqueEquiLevel are read fresh
 * from HeroModule on every access.
 */
using System;


public class UniqueEquipBiz : CatBizBase
{
    private System.IDisposable subscribe;
    private int actorId;
    private int uniqueEquipId;
    private int herolevel;

    public UniqueEquipBiz()
    {
        subscribe = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroChange);
    }

    void OnCurrentHeroChange(int _actorId)
    {
        actorId = _actorId;
        uniqueEquipId = RefUniqueWeaponConf.HeroGetQueWeaponID(_actorId);
        if (HeroChangeEvent != null)
            HeroChangeEvent(UniqueEquiLevel);
    }

    public int Herolevel
    {
        get
        {
            return HeroModule.BizHero.GetBoHeroData(actorId).level;
        }
    }

    public int UniqueEquiLevel
    {
        get
        {
            return HeroModule.BizHero.GetUniqueWeapon();
        }
    }

    public int ActorId
    {
        get { return actorId; }
    }

    public int UniqueEquipId
    {
        get { return uniqueEquipId; }
    }

    public void DisposeSubscribe()
    {
        if (subscribe != null)
            subscribe.Dispose();
    }

    public event UniqueEquipHandler HeroChangeEvent;

    public delegate void UniqueEquipHandler(int _value);
 
}

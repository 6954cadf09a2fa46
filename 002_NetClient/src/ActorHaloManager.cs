/*
 * Each actor's halo manager gives nearby actors the parent's auras and refreshes the halos the
 * actor holds. The constructor loads the parent's aura data and registers Updata with GameTimer,
 * so Clear must be called to unregister it. Every half second, each held Halo first re-adds its
 * buff and drops itself once its caster is dead or out of radius. The parent's auras are then
 * pushed onto matching actors in range through their own HaloMgr.AddHalo. AddHalo allows one halo
 * per aura id and per aura type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Actor头顶光环管理器
/// </summary>
public class ActorHaloManager
{
    private ActorInfo parent;
    private BaseBattleManager battleMgr;
    /// <summary>
    /// Accumulates Time.deltaTime and keeps the remainder after each tick, so 0.3 + 0.3 fires once
    /// and leaves 0.1 toward the next tick.
    /// </summary>
    private float updataTime;
    private List<ActorInfo> tempAttackerInfoList;
    private List<ActorInfo> tempDefencerInfoList;
    private List<RefAuras> aurasList = new List<RefAuras>();
    private List<Halo> haloList = new List<Halo>();
    private float distance;

    public ActorHaloManager(ActorInfo _parent)
    {
        parent = _parent;
        battleMgr = DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr;
        RefAuras x= null;
        for (int i = 0; i < _parent.Refdata.auras.Count; i++)
        {
            x = RefAuras.GetRefData(_parent.Refdata.auras[i]);
            if (x != null)
            {
                aurasList.Add(x);
            }
        }
        GameTimer.Instance.UpdateCallBack.Add(Updata);
    }

    public ActorInfo Parent
    {
        get { return parent; }
    }

    private void Updata(float _delta)
    {
        if (parent == null || parent.IsDead() || battleMgr == null)
        {
            return;
        }

        updataTime += Time.deltaTime;
        if (updataTime >= 0.5f)
        {
            updataTime -= 0.5f;
            // Runs backwards because Halo.Updata can call DelHalo and remove itself from haloList
            // during this loop.
            for (int i = haloList.Count - 1; i >= 0; i--)
            {
                haloList[i].Updata();
            }
            GetActorAndAddHalo();
        }
    }

    /// <summary>
    /// 清理,要干掉 Actor 的时候记得调用
    /// </summary>
    public void Clear()
    {
        //使用了Gamebase的地方就加上判断。因为Game关闭时时不用移除这些东西的。
        if (GameBase.IsValid())
        {
            GameTimer.Instance.UpdateCallBack.Del(Updata);
        }

        aurasList.Clear();
        for (int i = 0; i < haloList.Count; i++)
        {
            haloList[i].Clear();
        }
        haloList.Clear();
        parent = null;
    }


    public void AddHalo(ActorInfo _caster, int _haloId)
    {
        RefAuras refAura = RefAuras.GetRefData(_haloId);
        // The id check comes first, so the same aura is ignored. Only the first halo of the same
        // type is compared. A new aura of type 2 and typeLv 3 re-inits an existing type 2, typeLv
        // 1 halo in place. An equal or lower typeLv is dropped.
        for (int i = 0; i < haloList.Count; i++)
        {

            //同种ID的不可以叠加
            if (haloList[i].refdata.id == _haloId)
            {
                return;
            }
                   
            //同种类型的,类型等级低的不可以顶掉类型等级高的,替换时. 重置已有halo 
            if (haloList[i].refdata.type == refAura.type && refAura.typeLv > haloList[i].refdata.typeLv)
            {
                haloList[i].ReSetHalo(parent, _caster, _haloId);
                return;
            }
            if (haloList[i].refdata.type == refAura.type)
            {
                return;
            }
        }

        //全都没有，新加一个
        haloList.Add(new Halo(parent, _caster, _haloId));
    }

    public void DelHalo(Halo _halo)
    {
        if (haloList.Contains(_halo))
        {
            haloList.Remove(_halo);
        }
    }

    /// <summary>
    /// 获取范围内Actor并为其添加光环
    /// </summary>
    private void GetActorAndAddHalo()
    {
        if (aurasList.Count == 0)
        {
            return;
        }

        tempAttackerInfoList = battleMgr.GetGroupActorList(parent.GroupID);
        tempDefencerInfoList = battleMgr.GetOtherGroupActorList(parent.GroupID, false);
        List<ActorInfo> targetCampActors = null;

        for (int j = 0; j < aurasList.Count; j++)
        {
            // Attacker targets the parent's own group and Defencer targets the other groups. Both
            // lists are fetched again on each tick.
            if (aurasList[j].camp == EFighterType.Attacker)
            {
                targetCampActors = tempAttackerInfoList;
            }
            else if (aurasList[j].camp == EFighterType.Defencer)
            {
                targetCampActors = tempDefencerInfoList;
            }
            else
            {
                continue;
            }


            // If camp is neither Attacker nor Defencer, the aura is skipped.
            for (int i = 0; i < targetCampActors.Count; i++)
            {
                for (int k = 0; k < aurasList[j].target.Count; k++)
                {
                    if (targetCampActors[i].ActorType==aurasList[j].target[k])
                    {
                        // Squared distance on the ground plane, with y ignored, is compared
                        // against the squared radius. For example, dx 3 and dz 4 give 25, which is
                        // within radius 5.
                        distance = (targetCampActors[i].Position.x - parent.Position.x)*(targetCampActors[i].Position.x - parent.Position.x) +
                                   (targetCampActors[i].Position.z - parent.Position.z) * (targetCampActors[i].Position.z - parent.Position.z);

                        if (distance <= aurasList[j].radius * aurasList[j].radius)
                        {
                            // When the target is the parent itself, the new Halo's caster and
                            // holder share an InstId, so it plays casterEffect instead of
                            // targetEffect.
                            targetCampActors[i].HaloMgr.AddHalo(parent, aurasList[j].id);
                        }
                    }
                }
            }            
        }
    }

}

/// <summary>
/// Holds one aura on the actor in parent, which was applied by caster. It also holds the looping
/// effect shown for that aura.
/// </summary>
public class Halo
{
    private ActorInfo parent;
    private ActorInfo caster;
    public RefAuras refdata;
    private EffectCtrl Go_HaloEffect;
    private float distance;

    public Halo(ActorInfo _parent, ActorInfo _caster,int _id)
    {
        Init(_parent,_caster,_id);
    }

    public ActorInfo Parent
    {
        get { return parent; }
    }

    public ActorInfo Caster
    {
        get { return caster; }
    }

    private void Init(ActorInfo _parent, ActorInfo _caster, int _id)
    {
        parent = _parent;
        caster = _caster;
        refdata = RefAuras.GetRefData(_id);

        // A halo re-inited through ReSetHalo already owns an effect, which is destroyed here
        // before the new aura's effect is played.
        if (Go_HaloEffect != null)
        {
            Go_HaloEffect.Destroy();
        }
        if (_parent.InstId == _caster.InstId)
        {
            if (!string.IsNullOrEmpty(refdata.casterEffect))
            {
                Go_HaloEffect = SFXPlay.Instance.Play(_parent.Actor.gameObject, refdata.casterEffect, 1, true, false);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(refdata.targetEffect))
            {
                Go_HaloEffect = SFXPlay.Instance.Play(_parent.Actor.gameObject, refdata.targetEffect, 1, true, false);
            }
        }
    }


    public void Updata()
    {
        if (parent == null || parent.IsDead() || caster == null)
        {
            return;
        }

        // The buff is re-added on every refresh before the range check. This means it is still
        // applied on the tick that removes the halo.
        parent.BuffMgr.AddBuff(refdata.buffid,-1);
        distance = (caster.Position.x - parent.Position.x)*(caster.Position.x - parent.Position.x) +
                   (caster.Position.z - parent.Position.z) * (caster.Position.z - parent.Position.z);

        // Removal destroys the effect and unlists the halo, but it keeps parent and caster set.
        if (distance > refdata.radius * refdata.radius||caster.IsDead())
        {
            if (Go_HaloEffect != null)
            {
                Go_HaloEffect.Destroy();
            }
            parent.HaloMgr.DelHalo(this);
        }
    }

    /// <summary>
    /// reSet halo
    /// </summary>
    /// <param name="_caster">Caster.</param>
    /// <param name="_id">Identifier.</param>
    public void ReSetHalo(ActorInfo _parent, ActorInfo _caster, int _id)
    {
        Init(_parent, _caster, _id);
    }



    /// <summary>
    /// 清理,要干掉 Actor 的时候记得调用
    /// </summary>
    public void Clear()
    {
        if (Go_HaloEffect != null)
        {
            Go_HaloEffect.Destroy();
        }

        parent = null;
        caster = null;
    }
}

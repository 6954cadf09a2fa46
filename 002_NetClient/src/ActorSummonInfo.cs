/*
 * Wraps a summoned actor with its owner, lifetime and optional disappear effect. Init records the
 * summon time, and Update, called each frame by the owner's summon manager, ends the summon once
 * its duration has passed, either through the manager's removal, which calls OnRemove to play the
 * effect and destroy the actor, or through an ordinary self-inflicted death.
 */
using UnityEngine;

public class ActorSummonInfo
{
    ActorInfo actorInfo;
    protected ActorInfo owner;
    public ActorInfo ActorData 
    { 
        get { return actorInfo; }
        private set { actorInfo = value; }
    } 
    public float duration;
    public string DisappearEffect;
    protected float summonTime;

    public RefActor Refdata 
    { 
        get { return ActorData.Refdata; } 
    }
    public long SummonId
    {
        get { return ActorData.InstId; }
    }
    public ActorInfo Owner
    {
        get { return owner; }
        // Setting the owner also sets the wrapped actor's parent, so ActorData must already be
        // assigned.
        set { owner = value; ActorData.Parent = owner; }
    }

    public float SummonTime 
    {
        get { return summonTime; }
        protected set { summonTime = value; }
    }

    protected ActorSummonInfo(ActorInfo _actorInfo)
    {
        Init(_actorInfo);
    }

    public static ActorSummonInfo Create(ActorInfo _actorInfo)
    {
        return new ActorSummonInfo(_actorInfo);
    }

    protected virtual void Init(ActorInfo _actorInfo)
    {
        this.ActorData = _actorInfo;
        SummonTime = Time.time;
    }

    public virtual void Update(float _delta)
    {
        if (ActorData == null || ActorData.IsDead())
        {
            return;
        }

        // A duration of zero or less never expires. Example: summoned at time 10 with duration 5,
        // the summon ends on the first update after time 15.
        if (duration > 0 && (Time.time - SummonTime) > duration)
        {
            if (!string.IsNullOrEmpty(DisappearEffect))
            {
                Owner.SummonMgr.DelSummonInfo(SummonId);
            }
            else
            {
                ActorData.DeadBySelf();
            }        
        }
    }

    public virtual void OnRemove()
    {
        if (ActorData!=null && ActorData.IsDead())
        {
            return;
        }
        // With no disappear effect this does nothing, and the actor is left to its normal death
        // handling.
        if (!ActorData.IsDead() && !string.IsNullOrEmpty(DisappearEffect))
        {
            //remove buff
            ActorData.BuffMgr.Clear();
            ActorData.DotMgr.Clear();
            ActorData.ShieldMgr.Clear();
            Singleton<SFXPlay>.Instance.PlayInPos(ActorData.Actor.Position, DisappearEffect, ActorData.Actor.transform.localScale.x);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.DelActor(ActorData.Actor.InstId);
            ActorData.Destroy();
        }        
    }
}

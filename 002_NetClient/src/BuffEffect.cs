/*
 * Tracks one timed buff on an actor and drives its visual effects: it spawns start, head and body
 * effects when the buff is added, counts the duration down as OnUpdate is called, and stops the
 * effects on removal. The public AddEffect, DelEffect, OnUpdate and Reset methods only forward to
 * virtual On* hooks, which subclasses can override. Parent must be set before AddEffect, or before
 * a Reset that switches buffs, because effect placement and scale are read from Parent's actor and
 * ref data. IsOver reports when total_second has run out; stopping the looping effects is left to
 * DelEffect.
 */
using UnityEngine;


public class BuffEffect  {
  protected RefBuffInfo refdata;

  private int m_SkillId;
	/// <summary>
	/// Resolves the buff row by id and then shares the same initialisation as the other
	/// constructor.
	/// </summary>
	protected  BuffEffect(int _refDataID,int skillId) {
    Init(RefBuffInfo.GetRefData(_refDataID), skillId);
	}

    protected BuffEffect(RefBuffInfo _refData, int skillId)
    {
        Init(_refData, skillId);
    }

    public RefBuffInfo Refdata
    {
        get { return refdata; }
    } 

    public int BuffId
    {
        get {

            return refdata.Id;        
        }
    }

    /// <summary>
    /// Remaining duration in seconds, taken from the caller or from Refdata.Duration in
    /// milliseconds, and lowered by one for each elapsed second in OnEffect.
    /// </summary>
    public float total_second;
    /// <summary>
    /// Seconds gathered since the last one-second tick of total_second.
    /// </summary>
    float time_escape;
    RefBuffEffect buffEffect;

    Transform BuffParent;
    Transform BuffHeadParent;
    /// <summary>
    /// Offset from the mount point for the head effect, which OnEffect reapplies every update so
    /// the effect follows the actor.
    /// </summary>
    Vector3 Offset;

    public EffectCtrl buff_sfx;
    public EffectCtrl head_sfx;

    public Transform Gird;

    ActorInfo cae;
    public ActorInfo Caster { get { return cae; } set { cae = value; } }


    ActorInfo caf;
    public ActorInfo Parent { get { return caf; } set { caf = value; } }

    /// <param name="_refData">buff RefData</param>  
    protected virtual void Init(RefBuffInfo _refData,int skillId)
    {
        // Caster is cleared here, so it has to be assigned again after any re-initialisation.
        Caster = null;
        refdata = _refData; 
        m_SkillId = skillId;
    }

    ~BuffEffect()
    {

    }

    /// <summary>
    /// Adds the effect when an buff was casted to an actor
    /// </summary>
    /// <param name="_total_second">if set , it as total_second of this effect </param>
    public void AddEffect(float _total_second = 0, int skillId = -1)
    {
        OnAddEffect(_total_second, skillId);
    }

    /// <summary>
    /// Dels effect when if was apply , but it finished.
    /// </summary>
    public void DelEffect()
    {
        OnDelEffect();
    }

    /// <summary>
    /// Update the effect of this buff every second
    /// </summary>
    public void OnUpdate()
    {
        OnEffect();
    } 

    public void Reset(int buffId, int skillId = -1)
    {
        OnReset(buffId, skillId);
    }

    protected virtual void OnAddEffect(float _total_second = 0, int skillId = -1)
    {
        // A nonzero argument overrides the table duration. For example, 0 with Duration 5000 gives
        // 5 seconds, while passing 3 gives 3 seconds.
        if (_total_second != 0)
        {
            total_second = _total_second;
        }
        else
        {
            total_second = Refdata.Duration / 1000f;
        }
        time_escape = 0;
        // The effect row comes through the buff's BuffEffectId. When it is null, no visuals play
        // and only the timer runs.
        var data = RefBuffInfo.GetRefData(Refdata.Id);
        buffEffect = RefBuffEffect.GetRefData(data.BuffEffectId);

        if (buffEffect != null)
        {
           
            if (!string.IsNullOrEmpty(buffEffect.StartEffect))
            {
                EffectCtrl ecStart = Singleton<SFXPlay>.Instance.PlayBuffEffect(Parent.Actor.gameObject, buffEffect.StartEffect,Vector3.zero, Parent.Refdata.BuffScale * Parent.Refdata.ActorScale, true, false);
                ecStart.gameObject.SetActive(true);
            }
            // The null check means that repeating AddEffect without DelEffect keeps the existing
            // head effect instead of spawning a second one.
            if (head_sfx == null && !string.IsNullOrEmpty(buffEffect.HeadEffect))
            {
                BuffHeadParent = Parent.Actor.MountPoint;
                
                Offset = Parent.Refdata.BuffVector;

                // While the name label is visible, lifeBarNameOffset is added so the head effect
                // sits above the name.
                if (Parent.Actor.LifeBar.txt_Name != null && Parent.Actor.LifeBar.txt_Name.IsActive())
                {
                    Offset += Parent.Actor.lifeBarNameOffset;
                }

                //需要在名字上显示
          
                head_sfx = Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffHeadParent.gameObject, buffEffect.HeadEffect, Offset, Parent.Refdata.BuffScale * Parent.Refdata.ActorScale, false, false);
                head_sfx.gameObject.SetActive(true);
            }

            // Like the head effect, the body effect is spawned only when none is already held, and
            // it is parented to the actor's own transform.
            if (buff_sfx == null && !string.IsNullOrEmpty(buffEffect.EffectName))
            {
                BuffParent = Parent.Actor.transform;

                buff_sfx = Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffParent.gameObject ,buffEffect.EffectName, Vector3.zero, Parent.Refdata.BuffScale * Parent.Refdata.ActorScale, true, false);
                buff_sfx.gameObject.SetActive(true);
            }
            
        }
        
    }

    /// <summary>
    /// Always restarts the timer from the current buff's table duration. A different buffid also
    /// tears down the current effects, swaps refdata to the new buff and spawns that buff's
    /// effects, while the same id only restarts the timer.
    /// </summary>
    protected virtual void OnReset(int buffid, int skillId = -1)
    {
        total_second = Refdata.Duration / 1000f;
        time_escape = 0;
        var data = RefBuffInfo.GetRefData(Refdata.Id);
        buffEffect = RefBuffEffect.GetRefData(data.BuffEffectId);

        // This comparison runs before refdata is replaced, so it compares the old buff id with the
        // incoming one.
        if (buffid != Refdata.Id && buffEffect != null)
        {
            if (!string.IsNullOrEmpty(buffEffect.EffectName))
            {
                // Setting the references to null is what allows the head_sfx/buff_sfx null checks
                // below to spawn the new buff's effects.
                Singleton<SFXPlay>.Instance.StopSfx(buff_sfx);
                buff_sfx = null;
            }

            if (!string.IsNullOrEmpty(buffEffect.HeadEffect))
            {
                Singleton<SFXPlay>.Instance.StopSfx(head_sfx);
                head_sfx = null;
            }
            
            // From here on, Refdata refers to the new buff, so the duration and effect row are
            // read again from it.
            refdata = RefBuffInfo.GetRefData(buffid);
            total_second = Refdata.Duration / 1000f;
            var _data = RefBuffInfo.GetRefData(Refdata.Id);
            buffEffect = RefBuffEffect.GetRefData(_data.BuffEffectId);
            if (buffEffect != null)
            {

                if (!string.IsNullOrEmpty(buffEffect.StartEffect))
                {
                    Singleton<SFXPlay>.Instance.PlayBuffEffect(Parent.Actor.gameObject, buffEffect.StartEffect, Vector3.zero, Parent.Refdata.BuffScale, true, false);
                }

                if (head_sfx == null && !string.IsNullOrEmpty(buffEffect.HeadEffect))
                {
                    BuffHeadParent = Parent.Actor.MountPoint;

                    Offset = Parent.Refdata.BuffVector;

                    if (Parent.Actor.LifeBar.txt_Name != null && Parent.Actor.LifeBar.txt_Name.IsActive())
                    {
                        Offset += Parent.Actor.lifeBarNameOffset;
                    }


                    //需要在名字上显示

                    head_sfx = Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffHeadParent.gameObject, buffEffect.HeadEffect, Offset, Parent.Refdata.BuffScale, false, false);

                }



                if (buff_sfx == null && !string.IsNullOrEmpty(buffEffect.EffectName))
                {
                    BuffParent = Parent.Actor.transform;
                    buff_sfx = Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffParent.gameObject, buffEffect.EffectName, Vector3.zero, Parent.Refdata.BuffScale, true, false);

                }
            } 
        }
        

    }

    /// <summary>
    /// Called once per frame. It pins the head effect to the mount point and lowers total_second in
    /// whole-second steps.
    /// </summary>
    protected virtual void OnEffect()
    {
        if ( head_sfx != null && head_sfx.transform != null && BuffHeadParent != null)
        {
            head_sfx.transform.position = BuffHeadParent.position + Offset;
        }

        time_escape += UnityEngine.Time.deltaTime;
        // Any time beyond one second is discarded when time_escape resets. For example, at 60 fps
        // the tick fires on the 61st frame (about 1.017 s), so each tick lasts slightly more than
        // a second.
        if (time_escape > 1f)
        {
            total_second--;
            time_escape = 0;
            // The end effect plays on any tick that leaves total_second at or below zero, and only
            // once BuffParent has been set by a body effect.
            if (total_second <= 0 && buffEffect != null && !string.IsNullOrEmpty(buffEffect.EndEffect)&&BuffParent!=null)
            {
                Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffParent.gameObject, buffEffect.EndEffect,Vector3.zero, Parent.Refdata.BuffScale, true, false);

            }
        } 
    }
     
    /// <summary>
    /// Checks the same total_second that OnEffect counts down, so it turns true on the tick that
    /// reaches zero.
    /// </summary>
    public bool IsOver
    {
        get { return total_second <= 0f; }
    }

    /// <summary>
    /// An effect is stopped only when the effect row names it, but every reference is cleared
    /// regardless, so a later AddEffect spawns fresh effects.
    /// </summary>
    protected virtual void OnDelEffect()
    {
        if (buffEffect != null)
        {
            if (!string.IsNullOrEmpty(buffEffect.EffectName))
            {
                Singleton<SFXPlay>.Instance.StopSfx(buff_sfx); 
            }

            if (!string.IsNullOrEmpty(buffEffect.HeadEffect))
            {
                Singleton<SFXPlay>.Instance.StopSfx(head_sfx); 
            }
        }

        buff_sfx = null;
        head_sfx = null;
        Gird = null;
        BuffParent = null;
        BuffHeadParent = null;   
    }

    /// <summary>
    /// Only toggles the head effect's active state. The effect is not stopped and stays attached.
    /// </summary>
    public void HideHeadEffect(bool _hide)
    {
        if (head_sfx != null)
        {
            head_sfx.gameObject.SetActive(!_hide);
        }  
    }
}

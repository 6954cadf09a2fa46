/*
 * Extends the base actor with hurt and dead action ids numbered after RunState, and caches
 * Animator hashes for its extra parameters, states and transitions. The base OnInit calls
 * InitAnimatorConroller, which fills these hashes once. Actions such as Attack and Dead only write
 * the BaseLayerAction integer, and the Animator graph decides what plays. DestroyObject clears and
 * destroys the action controller before the base teardown runs.
 */
using UnityEngine;
using PF;

public class ActionObj : BaseActionObj
{
    public const string AnimationStateTag_Attack = "Attack";
    
    #region Animator parameter index for quick accessing.
    // --- Animator parameter hash.
    protected int deadParamterHash;
    protected int attackCompleteParamterHash;
    protected int commonAttackCompleteParamterHash;
    protected int specialSkillStateParamterHash;
    
    protected int baseLayer_HurtHash;
    protected int baseLayer_DeadHash;
    protected int baseLayer_AnyStateToHurt_Hash;
    protected int baseLayer_AnyStateToDead_Hash;
    protected int baseLayer_HurtToIdle_Hash;

    protected int hitDirX_Hash;
    protected int hitDirY_Hash;
    #endregion

    public delegate void DeadProcessEndHandler();
    public DeadProcessEndHandler OnDeadProcessEnd;
    public ActionCallBack OnDeadProcessEndCallBack = new ActionCallBack();

    public ActionObj()
    {
    }

	/// <summary>
	/// The ids continue the base numbering (IdleState 0, RunState 1), so HurtState is 2 and
	/// DeadState is 3, matching the suffixes of "Hurt_2" and "Dead_3".
	/// </summary>
	public static int HurtState =  BaseActionObj.RunState+1;
    public static int DeadState =  HurtState+1;
    public string Hurt_StateName
    {
        get
        {
            return "Hurt_2";
        }
    }
    /// <summary>
    /// Runs after the base has assigned animator. Strings are hashed once here so later lookups
    /// compare ints. The "Base Layer.X" and "A -&gt; B" forms are the full-path and transition
    /// names Unity hashes for state and transition info.
    /// </summary>
    protected override void InitAnimatorConroller()
    {
        base.InitAnimatorConroller();


        // --- fast index.
        deadParamterHash = Animator.StringToHash("ActorDead");
        attackCompleteParamterHash = Animator.StringToHash("SkillComplete");
        commonAttackCompleteParamterHash = Animator.StringToHash("CommonAttackComplete");
        specialSkillStateParamterHash = Animator.StringToHash("SpecialSkillState");

        baseLayer_HurtHash = Animator.StringToHash("Base Layer.Hurt_2");
        baseLayer_DeadHash = Animator.StringToHash("Base Layer.Dead_3");
        baseLayer_HurtToIdle_Hash = Animator.StringToHash("Base Layer.Hurt_2 -> Base Layer.Idle_0");
        baseLayer_AnyStateToHurt_Hash = Animator.StringToHash("Base Layer.AnyState -> Base Layer.Hurt_2");
        baseLayer_AnyStateToDead_Hash = Animator.StringToHash("Base Layer.AnyState -> Base Layer.Dead_3");

        hitDirX_Hash = Animator.StringToHash("HitDirX");
        hitDirY_Hash = Animator.StringToHash("HitDirY");
    }
    protected override void OnAnimatorMove()
    {
        base.OnAnimatorMove();
    }
    protected override void OnInit()
    {
        base.OnInit(); 
    }

    /// <summary>
    /// Returns the requested action held in the Animator parameter, which can differ from the state
    /// actually playing while a transition is pending.
    /// </summary>
    public virtual int GetCurrentActionId()
    {
        return NextBaseLayerAction;
    }

    public override void DestroyObject()
    {
        // Pending commands are cleared before the controller is destroyed, and the null check
        // covers an actor whose OnInit found no controller.
        if (actionController != null)
        {
            actionController.ClearCommand();
            actionController.Destroy();
        }
        base.DestroyObject();
    }

    /// <summary>
    /// Always reports success, because it only requests the action and the Animator's transitions
    /// decide whether it plays.
    /// </summary>
    public virtual bool Attack(int _actionId)
    {
        NextBaseLayerAction = _actionId;
        return true;
    }

    public virtual void SetHitDir(float _x)
    {
        // Only the sign is kept and zero counts as negative: 0.3 gives 1, while 0 and -2.5 both
        // give -1.
        _x = _x > 0 ? 1 : -1;
        animator.SetFloat(hitDirX_Hash, _x);
    }

    public virtual bool Dead()
    {
        // Like Attack, this only requests the state, and the Animator graph performs the change.
        NextBaseLayerAction = DeadState;
        return true;
    }
}

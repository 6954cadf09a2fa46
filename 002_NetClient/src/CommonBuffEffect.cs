/// <summary>
/// 简单的属性加成buff效果Buff
/// </summary>
public class CommonBuffEffect : BuffEffect
{
    public CommonBuffEffect(RefBuffInfo _refData , int skillId) : base(_refData , skillId)
    {
       
    }

    /// <summary>
    /// Applies the buff's stat changes through the parent's BuffMgr after the base setup, passing
    /// the skill id through.
    /// </summary>
    protected override void OnAddEffect(float _total_second = 0 , int skillId = -1)
    {
        base.OnAddEffect(_total_second , skillId);

        Parent.BuffMgr.ApplyBuffEffect(this.BuffId, Caster , skillId);
    }

    protected override void OnEffect()
    {
        base.OnEffect();
    }

    protected override void OnDelEffect()
    {
        base.OnDelEffect();
        // Removal goes by the config's group id, not the buff id.
        Parent.BuffMgr.DelBuffEffect(this.refdata.GroupId);
    }

    protected override void OnReset(int buffId, int skillId)
    {
        // The base reset is given -1 for the skill, while the reapplied effect receives the
        // caller's skillId.
        base.OnReset(buffId, -1);
        Parent.BuffMgr.ApplyBuffEffect(this.BuffId, Caster, skillId);
    }
}

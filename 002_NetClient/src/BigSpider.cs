/*
 * Gives this mob a scripted death and a reset on rebirth. On death it waits out any team skill
 * cast, plays a death effect named from its model, hides its renderers, removes itself from the
 * battle, then fires the death-end hooks after two seconds. OnReborn rebuilds the effect name and
 * shows the renderers again.
 */
using System.Collections;
using UnityEngine;

public class BigSpider : Mob
{
    /// <summary>
    /// Default effect name, which every OnReborn overwrites from the model id.
    /// </summary>
    public string deadEffect = "Race_209@E_Death_1";


    public BigSpider()
    {
    }

    public override void OnReborn()
    {
        base.OnReborn();
        // For example, a model id of 305 gives "Race_305@E_Death_1".
        deadEffect = string.Format("Race_{0}@E_Death_1", ActorData.Refdata.ModelId);
        if (null != BodyRender)
        {
            BodyRender.gameObject.SetActive(true);
        }

        if (null != WeaponRender)
        {
            WeaponRender.gameObject.SetActive(true);
        }
    }

    protected override IEnumerator DoDeadProcess()
    {
        // Polls once per frame, so neither the effect nor the removal starts while a team skill is
        // being cast.
        while (TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            yield return null;
        }

        Singleton<SFXPlay>.Instance.PlayInPos(MountPoint.position, deadEffect, 1.0f);
        if (ActorData == null)
        {
            CatDebugger.Log(name + "的ActorInfo在死亡的时候已经为空");
        }
        else
        {
            ActorData.OnDead();
        }

        OnDead();

        yield return null;

        if (BodyRender != null)
        {
            BodyRender.gameObject.SetActive(false);
        }

        if (WeaponRender != null)
        {
            WeaponRender.gameObject.SetActive(false);
        }
        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.DelActor(InstId);

        yield return new WaitForSeconds(2.0f);

        // DeadGroundHeight stays true only while the end hooks run, then drops back to false.
        DeadGroundHeight = true;
        if (OnDeadProcessEnd != null) OnDeadProcessEnd.Invoke();
        if (OnDeadProcessEndCallBack != null)
            OnDeadProcessEndCallBack.Call();
        DeadGroundHeight = false;
        if (OnDeadProcessEndCallBack != null)
            OnDeadProcessEndCallBack.Clear();

        animator.Play(Idle_StateName);
        attackedDeal.NextAtkDealState = EActorBodyState.None;
        animator.enabled = false;
    }
}

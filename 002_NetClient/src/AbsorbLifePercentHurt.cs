/// <summary>
/// A star soul effect that reads a shield id from its trigger config during Initialize. When battle
/// begins, it gives that shield to every player-type actor in the owner's group, with the owner as
/// the shield's caster.
/// </summary>
public class AbsorbLifePercentHurt:StarSoulEffect
{
    private int m_ShieldID;
    public AbsorbLifePercentHurt()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);

        if (this.m_Refdata.TriggerEffect.Count > 0)
        {
            // Index 0 holds the shield id. If the list is empty, the id stays 0 and only a log
            // line is written.
            this.m_ShieldID = (int)this.m_Refdata.TriggerEffect[0];
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }
    public sealed override void TriggerWhenBattleBegin(ActorInfo self)
    {
        var allies = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetGroupActorList(self.GroupID);
        for (var i = 0; i < allies.Count; i++)
        {
            if (allies[i].Refdata.ActorType == EActorType.Player)
            {
                allies[i].ShieldMgr.Add(m_ShieldID, self);
            }
        }
        allies.Clear();
        allies = null;
    }
}

/*
 * Marks a star condition finished when a boss dies and a chosen hero can be credited with the
 * kill. Init shows the text naming the hero and subscribes to BossDeathByActorOrSkill. The handler
 * tries two ways to credit the hero, and OnDestroy unsubscribes.
 */
using UnityEngine;

/// <summary>
/// 使用指定英雄击杀BOSS
/// </summary>
public class StarRatingController_UseHeroKillBoss : MonoBehaviour
{
    private bool isFinish = false;
    private string content = "";
    private int index = 0;      //第几个星级条件控制器
    private int actorId = 0;


    public void Init(DungeonStage _stage, int _index, int _actorId)
    {
        index = _index;
        actorId = _actorId;
        content = GameMessage.GetLang("StageStarRatingTypeUseHeroKillBoss", GameMessage.GetLang(RefActor.GetRefData(actorId).Name));
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.BossDeathByActorOrSkill, OnBossDeathByActorOrSkill);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.BossDeathByActorOrSkill, OnBossDeathByActorOrSkill);
    }

    private void OnBossDeathByActorOrSkill(params System.Object[] _objs)
    {
        // Once finished, later boss deaths are ignored, so the handler sends the finished state at
        // most once.
        if (!isFinish)
        {
            // While a team skill is casting, the kill is credited if the hero is in the main,
            // second or third slot and is alive, whatever the event arguments say.
            if (TeamSkillManager.Instance.IsTeamSkillCasting)
            {
                if ((Singleton<PlayerMgr>.Instance.GetMainHero() != null && Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Refdata.Id == actorId && !Singleton<PlayerMgr>.Instance.GetMainHero().IsDead ||
                    (Singleton<PlayerMgr>.Instance.GetSecondHero() != null && Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Refdata.Id == actorId && !Singleton<PlayerMgr>.Instance.GetSecondHero().IsDead) ||
                    (Singleton<PlayerMgr>.Instance.GetThirdHero() != null && Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Refdata.Id == actorId && !Singleton<PlayerMgr>.Instance.GetThirdHero().IsDead)))
                {
                    isFinish = true;
                    SendMsgToBattleWin();
                    // Returning skips the argument check below, which could only set the same
                    // result again.
                    return;
                }
            }
            // Otherwise the event must carry at least two arguments, and the first, a boxed int
            // actor id, must equal the chosen hero's id; the second is not read here.
            if (_objs != null && _objs.Length >= 2)
            {
                if ((int)_objs[0] == actorId)
                {
                    isFinish = true;
                    SendMsgToBattleWin();
                }
            }
        }
    }

    private void SendMsgToBattleWin()
    {
        if (index == 1)
        {
            MsgSender.SendMsg(SendType.StarRating1, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish1 = isFinish;
        }
        else if (index == 2)
        {
            MsgSender.SendMsg(SendType.StarRating2, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish2 = isFinish;
        }
        else if (index == 3)
        {
            MsgSender.SendMsg(SendType.StarRating3, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish3 = isFinish;
        }
    }
    
}

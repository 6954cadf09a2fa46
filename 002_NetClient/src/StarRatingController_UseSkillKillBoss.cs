/*
 * Marks a star condition finished when a boss dies to a given skill of a given actor. Init builds
 * the text from the actor's and the skill's localized names and subscribes to
 * BossDeathByActorOrSkill. The handler matches each event, and OnDestroy unsubscribes.
 */
using UnityEngine;

/// <summary>
/// 使用指定技能杀死BOSS
/// </summary>
public class StarRatingController_UseSkillKillBoss : MonoBehaviour
{
    private bool isFinish = false;
    private string content = "";
    private int index = 0;      //第几个星级条件控制器
    private int actorId = 0;
    /// <summary>
    /// Skill reference id, also used at Init to look up the skill's name key.
    /// </summary>
    private int skillId = 0;


    public void Init(DungeonStage _stage, int _index, int _actorId, int _skillId )
    {
        index = _index;
        actorId = _actorId;
        skillId = _skillId;
        content = GameMessage.GetLang("StageStarRatingTypeUseSkillKillBoss", GameMessage.GetLang(RefActor.GetRefData(actorId).Name), GameMessage.GetLang(RefSkill.GetRefData(_skillId).SkillNameKey));
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.BossDeathByActorOrSkill, OnBossDeathByActorOrSkill);
    }

    private void OnDestroy()
    {        
        MsgSender.UnregisterMsg(SendType.BossDeathByActorOrSkill, OnBossDeathByActorOrSkill);
    }

    private void OnBossDeathByActorOrSkill(params System.Object[] _objs)
    {
        if (_objs != null && _objs.Length >= 2)
        {
            // The event's first two arguments are boxed ints, actor id then skill id, and both
            // must match. The same actor killing with another skill does not count. There is no
            // finished guard, so a later match re-sends the same true state.
            if ((int)_objs[0] == actorId && (int)_objs[1] == skillId)
            {
                isFinish = true;
                SendMsgToBattleWin();
            }
        }
    }

    private void SendMsgToBattleWin()
    {
        if (index == 1)
        {
            MsgSender.SendMsg(SendType.StarRating1,content,isFinish);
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

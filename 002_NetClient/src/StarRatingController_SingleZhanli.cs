/*
 * Checks once, at Init, that no hero in the attacking team exceeds a combat power cap, and reports
 * the result to one star slot. It finds the attacker team for the current dungeon type, reads each
 * hero's power, and sends the localized cap text with the pass flag. Nothing updates the result
 * later.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 每个英雄的战力均在需要的区间
/// </summary>
public class StarRatingController_SingleZhanli : MonoBehaviour
{
    private string content = "";
    private int index = 0;          //第几个星级条件控制器
    private bool isFinish = true;   //是否完成


    public void Init(DungeonStage _stage, int _index, int _needNum)
    {
        index = _index;

        int teamIndex = DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker);
        List<int> mHeroList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamIndex).HeroList;
        
        isFinish = true;
        // A single hero above _needNum fails the condition, while a hero exactly at the cap
        // passes. With a cap of 5000 and powers 4800 and 5200, the loop stops at the second hero
        // with isFinish false. An empty team passes.
        for (int i=0,isize=mHeroList.Count;i<isize;i++)
        {
            if (HeroModule.BizHero.GetHeroPower(mHeroList[i]) > _needNum)
            {
                isFinish = false;
                break;
            }
        }
        content = GameMessage.GetLang("StageStarRatingSingleZhanli", _needNum);
        SendMsgToBattleWin();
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

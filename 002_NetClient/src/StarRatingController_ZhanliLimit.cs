/*
 * Checks once, at Init, that the attacking team's combined combat power does not exceed a cap, and
 * reports the result to one star slot. Nothing updates the result after Init.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战力不超过
/// </summary>
public class StarRatingController_ZhanliLimit : MonoBehaviour
{
    private bool isFinish = false;
    private string content = "";
    private int index = 0;        //第几个星级条件控制器
    private int needNum = 0;       //战力上限
    private int curNum = 0;       //当前总战力


    public void Init(DungeonStage _stage, int _index, int _needNum)
    {
        index = _index;
        needNum = _needNum;

        int teamIndex = DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker);
        
        List<int> mHeroList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamIndex).HeroList;
        
        // Powers add up across the whole team. With a cap of 10000, heroes at 4000, 3500 and 2500
        // total exactly 10000 and pass; one more point fails.
        for (int i=0,isize=mHeroList.Count;i<isize;i++)
        {
            curNum += HeroModule.BizHero.GetHeroPower(mHeroList[i]);
        }
        isFinish = curNum <= _needNum;
        // Only the cap is shown in the text; the computed total is not displayed.
        content = GameMessage.GetLang("StageStarRatingZhanliLimit", needNum);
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

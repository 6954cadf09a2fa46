/*
 * Tracks a star goal of keeping every hero's HP at or above condition percent. After Init, Update
 * samples about every half second. Each sample finds the lowest HP percentage among whichever of
 * the main, second and third heroes exist, sets isFinish by comparing it with condition, rebuilds
 * the text with that value and reports it. The status can switch back and forth between samples,
 * so the stage flag holds the latest sample's result.
 */
using UnityEngine;

public class StarRatingController_PlayerHP : MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    /// <summary>
    /// Update does nothing until Init sets this, so the component stays idle when added without
    /// Init.
    /// </summary>
    private bool isInit;
    private float hpFraction;
    private float intervalTime;
    private bool isFinish = true;
    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        condition = _condition;
        // The first text shows 100 as the current value, before any sample is taken.
        content = GameMessage.GetLang("StageStarRatingTypePlayerHP", condition, 100, condition);
        index = _index;
        isInit = true;

        SendMsgToBattleWin();
    }

    private void Update()
    {
        if (!isInit)
        {
            return;
        }
        // Frame time accumulates until it reaches 0.5; the sample runs on the first frame at or
        // past that and resets the counter to 0, so samples come a little over half a second
        // apart.
        if (intervalTime < 0.5f)
        {
            intervalTime += Time.deltaTime;
            return;
        }

        // Starting at 100 means that with no heroes present the goal reads as met at 100 percent.
        float lowestHpPercent = 100;

        if (Singleton<PlayerMgr>.Instance.GetMainHero() != null)
        {
            // Float division keeps the fraction, e.g. 350 of 500 HP gives 0.7, so 70 percent.
            hpFraction = (float)Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Properties.Hp.Value / (float)Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Properties.MaxHp.Value;
            if (hpFraction * 100 < lowestHpPercent)
            {
                lowestHpPercent = hpFraction * 100;
            }
        }

        if (Singleton<PlayerMgr>.Instance.GetSecondHero() != null)
        {
            hpFraction = (float)Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Properties.Hp.Value / (float)Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Properties.MaxHp.Value;
            if (hpFraction * 100 < lowestHpPercent)
            {
                lowestHpPercent = hpFraction * 100;
            }
        }

        if (Singleton<PlayerMgr>.Instance.GetThirdHero() != null)
        {
            hpFraction = (float)Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Properties.Hp.Value / (float)Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Properties.MaxHp.Value;
            if (hpFraction * 100 < lowestHpPercent)
            {
                lowestHpPercent = hpFraction * 100;
            }
        }

        // With condition 50, a lowest value of 49.9 fails and 50 passes.
        if (lowestHpPercent >= condition)
        {
            isFinish = true;
        }
        else
        {
            isFinish = false;
        }

        // The percentage is truncated for display, so 49.9 shows as 49.
        content = GameMessage.GetLang("StageStarRatingTypePlayerHP", condition, (int)lowestHpPercent, condition);

        SendMsgToBattleWin();

        intervalTime = 0;
    }

    private void OnDestroy()
    {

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

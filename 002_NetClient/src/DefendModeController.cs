/*
 * Watches the towers a defend stage must protect and reports failure. Init copies the targets and
 * shows their models. Update fails the stage on time-out, drops dead targets with a death message,
 * and announces health warnings at 50, 30 and 10 percent. Once every target is gone it shows a tip
 * and sends the fail message two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefendModeController : MonoBehaviour
{
    bool __isInitialized;

    List<ActorInfo> DefendMode_targetList = new List<ActorInfo>();
    /// <summary>
    /// Each threshold is announced once and then removed from this list.
    /// </summary>
    List<float> hpTipValue = new List<float>() { 0.5f, 0.3f, 0.1f };
    private bool isOver;
    /// <summary>
    /// Lowest health ratio seen on any target so far; it only goes down, never back up.
    /// </summary>
    private float minHpValue = 1;
    StageData StageData;
    private float curTime;

    public void Init(List<ActorInfo> targetList, StageData _stageData)
    {
        __isInitialized = true;
        StageData = _stageData;
        isOver = false;
        for (int i = 0; i < targetList.Count; i++)
        {
            DefendMode_targetList.Add(targetList[i]);
            targetList[i].Actor.ShowModel(true, false);
        }
    }

    void OnDestroy()
    {
        DefendMode_targetList.Clear();
    }

    void Update()
    {
        if (!__isInitialized || isOver)
        {
            return;
        }

        curTime += Time.deltaTime;
        // An OverTime of zero or less turns off the time limit.
        if(StageData.OverTime > 0)
        {
            if(curTime >= StageData.OverTime)
            {
                MsgSender.SendMsg(SendType.DungeonFail);
                isOver = true;
                return;
            }
        }

        // Walks backward so that removing a dead target does not skip the next one.
        for (int i = DefendMode_targetList.Count - 1; i >= 0; i--)
        {
            if (DefendMode_targetList[i].IsDead())
            {
                DefendMode_targetList.Remove(DefendMode_targetList[i]);

                MsgSender.SendMsg(SendType.DefendTowerDeath);
            }
            else
            {
                // The cast avoids integer division. For example, 4000 of 10000 gives 0.4, which
                // passes 0.5, so the 50 percent tip fires and 0.5 is removed; 0.3 waits until the
                // ratio drops further.
                var hpValue = (float)DefendMode_targetList[i].Properties.Hp.Value / DefendMode_targetList[i].Properties.MaxHp.Value;
                if(hpValue < minHpValue)
                {
                    minHpValue = hpValue;
                }
                
                for(int j=0;j< hpTipValue.Count; j++)
                {
                    if (minHpValue <= hpTipValue[j])
                    {
                        MsgSender.SendMsg(SendType.DungeonStageMessageTip, string.Format(GameMessage.GetLang("StageTips03"), GameMessage.GetLang(DefendMode_targetList[i].Refdata.Name), (int)(hpTipValue[j] * 100)));
                        hpTipValue.Remove(hpTipValue[j]);
                        // At most one threshold is announced per target per frame.
                        break;
                    }
                }
            }
        }

        if (DefendMode_targetList.Count == 0)
        {
            StartCoroutine(WaitingAndSendMsg());

            // isOver stops Update, so the coroutine is started only once.
            isOver = true;
            return;
        }
    }
    
    IEnumerator WaitingAndSendMsg()
    {
        MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("StageTips01"));
        yield return new WaitForSeconds(2f);
        MsgSender.SendMsg(SendType.DungeonFail);
    }
}

/*
 * Holds the editable reward and power settings of a boss-challenge room. It starts from the
 * model's current values and sends the resulting changes. The constructor reads the recommended
 * power for the challenged boss and level as a lower bound and keeps the original reward and power
 * for comparison. The two Request methods turn the edited values into model requests with no
 * callback.
 */
using UnityEngine;

// 打赏boss挑战房间的视图级业务逻辑集
public class BossChallengeSettingBiz : CatBizBase
{
    //---------- 数据定义 ---------------
    private int oldReward;
    private int oldPower;
    private int powerLimit;

    private int m_Reward;
    private int m_Power;

    private bool m_RewardAble;
    private bool m_PowerAble;

    public BossChallengeSettingBiz()
    {
        int bossId = model.challengingBossId;
        int bossLevel = model.challengingBossLevel;
        RefbossRaid bossRef = RefbossRaid.GetRefData(bossId,bossLevel);
        // Lower bound for power: the power setter raises any smaller value to it.
        powerLimit = bossRef.recommendedPower;

        this.reward = oldReward = model.challengingRewardId;
        // 当房间的reward不为0时，是打赏，并且需要确认是否超出可开打赏额度
        int diamond = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        if (reward > 0)
        {
            int costDiamond = RefBossRaidBounty.GetRefData(reward).cost;
            // A saved reward the player can no longer afford is dropped. With cost 500 and 300
            // diamonds, reward becomes 0 and rewardAble false, while oldReward keeps the old id,
            // so RequestSetReward would then send 0.
            if (costDiamond > diamond)
            { 
                reward = 0;
            }
        }
        rewardAble = (reward != 0);

        // The clamp applies here too. With a limit of 5000 and a stored requirement of 0, power
        // becomes 5000, oldPower stays 0 and powerAble is false.
        this.power = oldPower = model.powerRequirement;
        powerAble = (model.powerRequirement >= powerLimit);
    }
    //-------- 属性定义区 ----------
    private BossChallengeModel model { get { return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>(); } }
    public bool rewardAble { get { return m_RewardAble; } set { m_RewardAble = value; } }
    public bool powerAble { get { return m_PowerAble; } set { m_PowerAble = value; } }
    public int reward { get { return m_Reward; } set { m_Reward = value; } }
    public int power { get { return m_Power; } set { m_Power = Mathf.Clamp(value, powerLimit, int.MaxValue); } }

    //-------------------------------------------------
    // 发送设置打赏请求
    public void RequestSetReward()
    {
        // The request is sent only when the effective reward (0 when rewardAble is off) changed.
        int newReward = rewardAble ? reward : 0;
        if (oldReward != newReward)
            model.RequestSetReward(newReward, null);
    }

    // 发送设定战力需求
    public void RequestSetPowerRequirement()
    {
        if (powerAble)
        {
            if (oldPower != power)
                model.RequestSetPowerRequire(power, null);
        }
        else
        {
            // With the requirement turned off, 0 is sent on every call, whether or not the room
            // already had no requirement.
            model.RequestSetPowerRequire(0, null);
        }
    }

    //----------------- BizBase回调区 ------------
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }
    protected override void OnDispose()
    {
        base.OnDispose();
    }
}

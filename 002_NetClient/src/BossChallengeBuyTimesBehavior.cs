/*
 * Shows the remaining boss challenge attempts and lets the player buy more with diamonds. OnEnable
 * wires the button, reads the purchase limit for the current VIP level and refreshes the count. A
 * click runs TestBuyChallengeTimes; on success a cost confirmation box opens, and its confirm
 * sends the purchase request through the model. On failure an error tip or the diamond-shortage
 * handling is shown. A successful server reply refreshes the displayed count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class BossChallengeBuyTimesBehavior : MonoBehaviour {

    [SerializeField]
    private Text m_Times;

    [SerializeField]
    private Button m_BuyButton;

    private int buyTimesLimit;

    private static Action OnBuyTimes;

    public Text times { get { return this.m_Times; } }
    private Button buyButton { get { return this.m_BuyButton; } }

    private BossChallengeModel model { get { return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>(); } }

    public int buyTimes { get { return this.model.bossChallengeBuyTimes; } }
    /// <summary>
    /// Price of the next purchase is element buyTimes of the bossRewardTimesCost list, so after 2
    /// purchases it reads element 2; it is 0 once the limit is reached or if the lookup throws.
    /// </summary>
    public int buyTimesCost
    {
        get
        {
            int ret = 0;
            try
            {
                if (buyTimes < buyTimesLimit)
                {
                    ret = RefGeneral.GetListValue<int>("bossRewardTimesCost")[buyTimes];
                }
            }
            catch (Exception e)
            {
                CatDebugger.Log(e);
            }
            return ret;
        }
    }

    void OnEnable()
    {
        if (buyButton != null)
        {
            buyButton.onClick.AddListener(DoBuyChallengeTimes);
        }
        RefVip _ref = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        buyTimesLimit = _ref.bossPurchaseTimes;
        RefreshTimes();
    }

    void OnDisable()
    {
        if (buyButton != null)
        {
            buyButton.onClick.RemoveAllListeners();
        }
    }

    public void DoBuyChallengeTimes()
    {
        int _error = 0;
        if (this.TestBuyChallengeTimes(out _error))
        {
            RefVip _ref = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
            // The tip shows the purchases left; for example, a limit of 5 with 2 bought gives 3.
            string _content = GameMessage.GetLang("BossBuyKillTimesTip", (_ref.bossPurchaseTimes - buyTimes));
            GameMessage.CostConfirmCancelBox(_content, () => { }, () =>
            {
                RequestBuyChallengeTimes();
            }, new List<int> { 1 }, new List<int> { buyTimesCost });
        }
        else
        {
            ProcessBuyTimesError(_error);
        }

    }

    private void ProcessBuyTimesError(int _error)
    {
        switch (_error)
        {
            case 1://购买次数已经达到上限
                GameMessage.TipsMessage(GameMessage.GetLang("BossBuyKillTimesLimitTip"), 200, 1);
                break;
            case 2://钻石不足
                Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
                break;
        }
    }

    /// <summary>
    /// Error 1 means the VIP purchase limit is reached and error 2 means too few diamonds; the
    /// limit is checked first.
    /// </summary>
    public bool TestBuyChallengeTimes(out int _error)
    {
        _error = 0;

        if (model.bossChallengeBuyTimes >= buyTimesLimit)
        {
            _error = 1;
            return false;
        }

        int _ownDiamondCount = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);

        if (_ownDiamondCount < buyTimesCost)
        {
            _error = 2;
            return false;
        }

        return true;
    }

    void RequestBuyChallengeTimes()
    {
        model.RequestBuyChallengeTimes(BuyChallengeTimesCallBack);
    }

    void BuyChallengeTimesCallBack(bool _ok)
    {
        if (_ok)
        {
            this.RefreshTimes();
        }
    }

    void RefreshTimes()
    {
        if (times != null)
        {

            // The text reads remaining/daily, with the daily chance taken from
            // BossDailyKillChance, which defaults to 0.
            times.text = string.Concat(model.bossChallengeRemindTimes, '/', RefGeneral.GetIntValue("BossDailyKillChance", 0));
        }
    }
}

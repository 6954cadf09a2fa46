/*
 * Dialog for buying one more daily challenge attempt, paid in diamonds, for the stage held in
 * StageInfoMgr's chanllengeData. On opening it looks up the price of the next buy in RefVipCost
 * from the count already bought, falling back to the highest row once purchases run past the
 * table. It also shows how many attempts remain under the VIP level's eliteInstanceTimes. OnOkBtn
 * repeats the same lookup at click time, then sends the reset request, reports missing diamonds,
 * or offers the recharge screen when no attempts remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralResetTimesWin : UIBaseWindow
{
    private Text costText;
    private Text limtText;
    private Button closeBtn;
    private Button okBtn;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject trans = transform.Find("Go_GeneralResetTimes").gameObject;
        closeBtn = UGUITool.GetChildControl<Button>(trans, "Go_ButtonGrid/Btn_Cancel");
        okBtn = UGUITool.GetChildControl<Button>(trans, "Go_ButtonGrid/Btn_Ensure");
        costText = UGUITool.GetChildControl<Text>(trans, "Go_Content/Txt_Num");
        limtText = UGUITool.GetChildControl<Text>(trans, "Go_ButtonGrid/Btn_Ensure/Go_TimeLeft/Txt_TimeLeftTimes");
    }


    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        closeBtn.onClick.AddListener(OnCloseBtn);
        okBtn.onClick.AddListener(OnOkBtn);

        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();

        RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);

        var challengeedBuyTime = chapterModel.GetChallengeDailyBuyTimes(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.id);

        // The price row for the next buy is keyed by buys made + 1: after 2 buys, row 3 is read.
        var refVipCost = RefVipCost.GetRefData(challengeedBuyTime + 1);

        if (refVipCost == null)
        {
            refVipCost = GetMaxBuyTimeCost(challengeedBuyTime);
        }

        if (refVipCost != null)
        {
            costText.text = refVipCost.CustomPassBuyTime.ToString();
        }

        // Attempts left = VIP allowance − buys made, floored at 0. An allowance of 3 with 5 buys
        // made shows 0, not −2.
        var chanllengedCount = refVip.eliteInstanceTimes - challengeedBuyTime;
        chanllengedCount = chanllengedCount > 0 ? chanllengedCount : 0;
        limtText.text =GameMessage.GetLang("RemainTimes",chanllengedCount.ToString());
    }

    /// <summary>
    /// Scans every row for the highest buyOrder. For example, with orders 1–5 and 7 buys made, it
    /// returns row 5, so the price stops rising. With no rows at all, maxOrder stays 0 and order 0
    /// is looked up.
    /// </summary>
    private RefVipCost GetMaxBuyTimeCost(int buyTime)
    {
        int maxOrder = 0;
        RefVipCost refVipCost = null;
        var items = RefVipCost.GetEnumerator();

        while (items.MoveNext())
        {
            RefVipCost item = items.Current;
            if (maxOrder < item.buyOrder)
            {
                maxOrder = item.buyOrder;
            }
        }

        // The fallback applies only when the buys made have reached the highest order.
        // Otherwise the missing row is a table gap, and it is logged with null returned.
        if (buyTime >= maxOrder)
        {
            refVipCost = RefVipCost.GetRefData(maxOrder);
        }
        else
        {
            Debug.LogError("RefVipCost配表存在问题，请相关策划查阅.." + buyTime);
        }
        return refVipCost;
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();

        closeBtn.onClick.RemoveAllListeners();
        okBtn.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
    }

    /// <summary>
    /// Recomputes the price and allowance rather than reusing what the dialog shows. When no price
    /// row resolves, it does nothing and the dialog stays open.
    /// </summary>
    private void OnOkBtn()
    {
        RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);

        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();

        var challengeedBuyTime = chapterModel.GetChallengeDailyBuyTimes(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.id);

        var refVipCost = RefVipCost.GetRefData(challengeedBuyTime + 1);

        if (refVipCost == null)
        {
            refVipCost = GetMaxBuyTimeCost(challengeedBuyTime);
        }

        if (refVipCost == null)
            return;


        var chanllengedCount = refVip.eliteInstanceTimes - chapterModel.GetChallengeDailyBuyTimes(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.id);

        if (chanllengedCount > 0)
        {
            // ProcessItemLack is passed 1 when diamonds fall short. In both branches the dialog
            // closes afterwards.
            if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < refVipCost.CustomPassBuyTime)
            {
                Singleton<ItemManager>.Instance.ProcessItemLack(1);
            }
            else
            {                //发消息
                Singleton<StageInfoMgr>.Instance.SendRestVanquish(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.id, Singleton<StageInfoMgr>.Instance.chanllengeData.Value.enterTimes);
            }
            Singleton<UIWindowController>.Instance.CloseWindow("GeneralResetTimesWin");
        }

        else
        {
            // With no attempts left, the first callback does nothing, and the second closes this
            // dialog and opens the recharge screen.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("info_elite_promoteVIP"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                () =>
                {

                }, () =>
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("GeneralResetTimesWin");
                    Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
                });
        }
    }

    private void OnCloseBtn()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GeneralResetTimesWin");
    }
}

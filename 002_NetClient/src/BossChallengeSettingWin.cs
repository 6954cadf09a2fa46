/*
 * A settings window for a boss challenge. The player can pick one of three diamond reward tiers
 * (or no reward) and an optional power requirement that changes in steps of 10000. Each edit is
 * written straight into the fields of BossChallengeSettingBiz as the toggles change. Save sends
 * the power and reward requests, then closes the window. Closing without saving sends nothing, but
 * the biz fields keep the edits. AddSubscribe fills the controls from the biz before OnAfterOpen
 * attaches the listeners, so the initial assignments do not run the handlers. OnPreClose removes
 * the listeners again, so reopening does not stack them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BossChallengeSettingWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private Button btnSave;
    private Toggle togRewardAll;
    private Toggle togReward1;
    private Toggle togReward2;
    private Toggle togReward3;
    private Text txtRewardTitle1;
    private Text txtRewardTitle2;
    private Text txtRewardTitle3;
    private Toggle togPowerRequirement;
    private Button btnPowerDown;
    private Button btnPowerUp;
    private Text txtPower;
    /// <summary>
    /// Shared state that all handlers read and write: rewardAble, reward (tier 1 to 3, with 0
    /// meaning none chosen), powerAble and power.
    /// </summary>
    private BossChallengeSettingBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnClose = this.GetChildControl<Button>("Go_BossChallengeSetting/Btn_Close");
        btnSave = this.GetChildControl<Button>("Go_BossChallengeSetting/Btn_Confirm");
        togRewardAll = this.GetChildControl<Toggle>("Go_BossChallengeSetting/Go_SupportInfo/Go_Reward/Go_Support");
        togReward1 = this.GetChildControl<Toggle>("Go_BossChallengeSetting/Go_SupportInfo/Go_Reward/Go_ToggleList/Go_Reward0/Tog_CheckMark");
        togReward2 = this.GetChildControl<Toggle>("Go_BossChallengeSetting/Go_SupportInfo/Go_Reward/Go_ToggleList/Go_Reward1/Tog_CheckMark");
        togReward3 = this.GetChildControl<Toggle>("Go_BossChallengeSetting/Go_SupportInfo/Go_Reward/Go_ToggleList/Go_Reward2/Tog_CheckMark");
        txtRewardTitle1 = this.GetChildControl<Text>("Go_BossChallengeSetting/Go_SupportInfo/Go_Reward/Go_ToggleList/Go_Reward0/Txt_Num");
        txtRewardTitle2 = this.GetChildControl<Text>("Go_BossChallengeSetting/Go_SupportInfo/Go_Reward/Go_ToggleList/Go_Reward1/Txt_Num");
        txtRewardTitle3 = this.GetChildControl<Text>("Go_BossChallengeSetting/Go_SupportInfo/Go_Reward/Go_ToggleList/Go_Reward2/Txt_Num");
        togPowerRequirement = this.GetChildControl<Toggle>("Go_BossChallengeSetting/Go_SupportInfo/Go_PowerLimit/Go_PowerLimit");
        btnPowerDown = this.GetChildControl<Button>("Go_BossChallengeSetting/Go_SupportInfo/Go_PowerLimit/Go_PowerNum/Btn_Minus");
        btnPowerUp = this.GetChildControl<Button>("Go_BossChallengeSetting/Go_SupportInfo/Go_PowerLimit/Go_PowerNum/Btn_Plus");
        txtPower = this.GetChildControl<Text>("Go_BossChallengeSetting/Go_SupportInfo/Go_PowerLimit/Go_PowerNum/Txt_Num");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // InitWindowInfo uses biz right away, so windowBiz must be a BossChallengeSettingBiz here;
        // with "as", any other type leaves biz null.
        biz = windowBiz as BossChallengeSettingBiz;
        // Runs before OnAfterOpen adds the listeners, so setting isOn here only changes the
        // display and does not write back into biz.
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // These listeners are removed in OnPreClose, so each open attaches exactly one set.
        btnClose.onClick.AddListener(CloseWindow);
        btnSave.onClick.AddListener(SaveSetting);
        togRewardAll.onValueChanged.AddListener(SwitchRewardAll);
        togReward1.onValueChanged.AddListener(SwitchReward1);
        togReward2.onValueChanged.AddListener(SwitchReward2);
        togReward3.onValueChanged.AddListener(SwitchReward3);
        togPowerRequirement.onValueChanged.AddListener(SwitchPowerRequirement);
        btnPowerDown.onClick.AddListener(ReducePowerRequirement);
        btnPowerUp.onClick.AddListener(AddPowerRequirement);
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        btnSave.onClick.RemoveAllListeners();
        togRewardAll.onValueChanged.RemoveAllListeners();
        togReward1.onValueChanged.RemoveAllListeners();
        togReward2.onValueChanged.RemoveAllListeners();
        togReward3.onValueChanged.RemoveAllListeners();
        togPowerRequirement.onValueChanged.RemoveAllListeners();
        btnPowerDown.onClick.RemoveAllListeners();
        btnPowerUp.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Master reward switch. Turning it on with no tier chosen falls back to tier 1. Turning it off
    /// unchecks all three tier toggles but leaves biz.reward alone, so switching it back on
    /// restores the earlier tier. Example: reward 2, master off means all three tiers show off and
    /// reward stays 2; master on means tier 2 shows on again.
    /// </summary>
    private void SwitchRewardAll(bool _value)
    {
        biz.rewardAble = _value;
        if (biz.rewardAble && biz.reward == 0)
            biz.reward = 1;
        // Each change fires that toggle's SwitchRewardN handler. The nested calls find the toggles
        // already set, so the cycle stops. With rewardAble true, only the chosen tier ends up on.
        togReward1.isOn = biz.rewardAble && biz.reward == 1;
        togReward2.isOn = biz.rewardAble && biz.reward == 2;
        togReward3.isOn = biz.rewardAble && biz.reward == 3;
    }

    /// <summary>
    /// Checking a tier selects it and turns the reward on. Unchecking a tier turns the reward off
    /// only when no tier is left on; this covers the moment another tier is being selected and this
    /// one is cleared as part of the sync.
    /// </summary>
    private void SwitchReward1(bool _value)
    {
        if (_value)
        {
            biz.reward = 1;
            // Assigning togRewardAll.isOn fires SwitchRewardAll only when the value changes, so it
            // is also called directly; it syncs all three tier toggles to biz.reward.
            togRewardAll.isOn = biz.rewardAble = true;
            SwitchRewardAll(true);
        }
        else if (!togReward1.isOn && !togReward2.isOn && !togReward3.isOn)
        {
            togRewardAll.isOn = biz.rewardAble = false;
        }
    }

    /// <summary>
    /// Same handling as SwitchReward1, for tier 2.
    /// </summary>
    private void SwitchReward2(bool _value)
    {
        if (_value)
        {
            biz.reward = 2;
            togRewardAll.isOn = biz.rewardAble = true;
            SwitchRewardAll(true);
        }
        else if (!togReward1.isOn && !togReward2.isOn && !togReward3.isOn)
        {
            togRewardAll.isOn = biz.rewardAble = false;
        }
    }

    /// <summary>
    /// Same handling as SwitchReward1, for tier 3.
    /// </summary>
    private void SwitchReward3(bool _value)
    {
        if (_value)
        {
            biz.reward = 3;
            togRewardAll.isOn = biz.rewardAble = true;
            SwitchRewardAll(true);
        }
        else if (!togReward1.isOn && !togReward2.isOn && !togReward3.isOn)
        {
            togRewardAll.isOn = biz.rewardAble = false;
        }
    }

    private void SwitchPowerRequirement(bool _value)
    {
        biz.powerAble = _value;
        // When the requirement is off the text is blanked, but biz.power is kept, so turning it on
        // again shows the previous value.
        txtPower.text = biz.powerAble ? biz.power.ToString() : string.Empty;
    }

    /// <summary>
    /// Pressing plus also turns the requirement on, and that toggle change runs
    /// SwitchPowerRequirement with the old value. The text is therefore rewritten after the
    /// increment. Example: 30000 becomes 40000. This window applies no bounds to the value.
    /// </summary>
    private void AddPowerRequirement()
    {
        togPowerRequirement.isOn = biz.powerAble = true;
        biz.power += 10000;
        txtPower.text = biz.powerAble ? biz.power.ToString() : string.Empty;
    }

    /// <summary>
    /// Mirrors AddPowerRequirement, taking 10000 off per press.
    /// </summary>
    private void ReducePowerRequirement()
    {
        togPowerRequirement.isOn = biz.powerAble = true;
        biz.power -= 10000;
        txtPower.text = biz.powerAble ? biz.power.ToString() : string.Empty;
    }

    private void CloseWindow()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    /// <summary>
    /// Sends the power request first, then the reward request, and closes at once rather than from
    /// a response.
    /// </summary>
    private void SaveSetting()
    {
        biz.RequestSetPowerRequirement();
        biz.RequestSetReward();
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    /// <summary>
    /// Tier costs come from RefBossRaidBounty ids 1 to 3. A tier the player's diamonds cannot cover
    /// is shown in red and its toggle is disabled. Example: 150 diamonds with costs 100, 200 and
    /// 500 means tier 1 is white and usable, while tiers 2 and 3 are red and locked.
    /// </summary>
    private void InitWindowInfo()
    {
        int diamond = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        int cost1 = RefBossRaidBounty.GetRefData(1).cost;
        int cost2 = RefBossRaidBounty.GetRefData(2).cost;
        int cost3 = RefBossRaidBounty.GetRefData(3).cost;
        txtRewardTitle1.text = cost1.ToString();
        txtRewardTitle2.text = cost2.ToString();
        txtRewardTitle3.text = cost3.ToString();
        txtRewardTitle1.color = diamond < cost1 ? Constant.CatColorRed : Constant.CatColorWhite;
        txtRewardTitle2.color = diamond < cost2 ? Constant.CatColorRed : Constant.CatColorWhite;
        txtRewardTitle3.color = diamond < cost3 ? Constant.CatColorRed : Constant.CatColorWhite;
        // The master switch depends on tier 1 only, because switching it on falls back to tier 1
        // when no tier is chosen.
        togRewardAll.interactable = togReward1.interactable = diamond >= cost1;
        togReward2.interactable = diamond >= cost2;
        togReward3.interactable = diamond >= cost3;
        togRewardAll.isOn = biz.rewardAble;
        togReward1.isOn = biz.rewardAble && biz.reward == 1;
        togReward2.isOn = biz.rewardAble && biz.reward == 2;
        togReward3.isOn = biz.rewardAble && biz.reward == 3;
        togPowerRequirement.isOn = biz.powerAble;
        txtPower.text = biz.powerAble ? biz.power.ToString() : string.Empty;
    }

    public bool OnEscapeClick()
    {
        // The escape key is consumed only while the window is fully open; in any other state false
        // lets it pass on.
        if (windowState == WindowState.Opened)
        {
            CloseWindow();
            return true;
        }
        return false;
    }
}

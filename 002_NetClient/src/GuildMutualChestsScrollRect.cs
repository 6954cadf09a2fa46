/*
 * Drives a recycled scrolling list of guild mutual-help chest requests.
 * GuildMutualChestsScrollRect copies the biz's mutualHelpChestsList into three windows: entries
 * scrolled past (pre), entries bound to the pooled rows (current) and entries still below (rear).
 * When the base class recycles a GuildChestsInfiniteItem row from one end to the other, the row
 * asks the scroll rect for the next or previous entry. Rows subscribe to the biz's
 * RefreshDonateChest event to update their help progress, and the scroll rect rebuilds everything
 * when the biz raises RefreshChestHelpList. InitInfo(biz) must run on the scroll rect before rows
 * bind data, since both classes reach the biz through Winbiz().
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One pooled row; the same instance is rebound to different entries as the list scrolls, so every
/// displayed field is rewritten in InitInfo.
/// </summary>
public class GuildChestsInfiniteItem : InfiniteItem
{
    private UnityEngine.UI.Slider sliderChests;
    private UnityEngine.UI.Button btnGiving;
    private UnityEngine.UI.Text txtOtherPlay;
    private UnityEngine.UI.Text txtSelf;
    private UnityEngine.UI.Text txtTime;
    private UnityEngine.UI.Text txtSendTime;
    private UnityEngine.UI.Text txtShard;
    private UnityEngine.UI.Image imgIcon;
    /// <summary>
    /// Taken from the base scrollRect in Awake; the cast throws InvalidCastException if the owning
    /// scroll rect is of another type.
    /// </summary>
    protected GuildMutualChestsScrollRect guildMutualChestsScrollRect;
    /// <summary>
    /// Entry the row currently shows; RefreshDonateChest compares its helpID, and the giving button
    /// sends it.
    /// </summary>
    private MutualHelpChests info;
    private float recorderHeight = 0;
    /// <summary>
    /// Guards the biz event subscription so that rebinding a recycled row does not add the handler
    /// again.
    /// </summary>
    private bool IsInit = false;
    //clock
    private float CdTime = 0;
    /// <summary>
    /// Remaining seconds of the chest countdown, set from boxSeconds and lowered by Update.
    /// </summary>
    private float timeTemp = 0;
    protected override void Awake()
    {
        sliderChests = UGUITool.GetChildControl<UnityEngine.UI.Slider>(this.gameObject, "Go_Group/Go_Get/Slider_Shard");
        btnGiving = UGUITool.GetChildControl<UnityEngine.UI.Button>(this.gameObject, "Go_Group/Go_Time/Btn_Giving");
        txtOtherPlay = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_Group/Go_Player/Txt_OtherPlay");
        txtTime = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_Group/Go_Time/Txt_Time");
        txtSendTime = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_Group/Go_Player/Txt_SendTime");
        txtSelf = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_Group/Go_Player/Txt_Self");
        txtShard = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_Group/Go_Get/Slider_Shard/Txt_Shard");
        imgIcon = UGUITool.GetChildControl<UnityEngine.UI.Image>(this.gameObject, "Go_Group/ChestIcon/Img_Icon");
        btnGiving.onClick.AddListener(btnGivingOn_Click);
        recorderHeight = mRect.rect.height;
        guildMutualChestsScrollRect = (GuildMutualChestsScrollRect)scrollRect;
        IsInit = false;

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes only if a biz was set, matching the subscription made in the first
        // InitInfo.
        if (guildMutualChestsScrollRect.Winbiz() != null)
        {
            guildMutualChestsScrollRect.Winbiz().RefreshDonateChest -= RefreshDonateChest;
        }
        btnGiving.onClick.RemoveAllListeners();
    }
    private void btnGivingOn_Click()
    {
        // The chest is stored on the biz first, then the request goes out with its helpID; success
        // only shows a tip, and the new progress arrives through RefreshDonateChest.
        guildMutualChestsScrollRect.Winbiz().SetCurMutualHelpChest(info);
        guildMutualChestsScrollRect.Winbiz().GuildHelpUgcBox(info.helpID, GuildHelpUgcBoxCallBack);
    }
    private void GuildHelpUgcBoxCallBack(bool _isOk)
    {
        if (_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpChestSuccess"), 200, 1);
        }
    }
    void RefreshDonateChest(MutualHelpChests _info)
    {
        // Every row receives every donation refresh, so only the row bound to the same helpID
        // updates. Progress is helpTime over the box's speedUpChance, e.g. 3 helps of 5 shows 3/5
        // and slider 0.6.
        if (info.helpID == _info.helpID)
        {
            info = _info;
            RefcdBox refData = RefcdBox.GetRefData(_info.boxID);
            int conut = refData.speedUpChance;
            txtShard.text = (StringUtil.StringBuild(_info.helpTime, "/", conut));
            sliderChests.value = _info.helpTime / (float)conut;

        }
    }
    public void InitInfo(MutualHelpChests _info)
    {
        if (IsInit == false)
        {
            guildMutualChestsScrollRect.Winbiz().RefreshDonateChest += RefreshDonateChest;
            IsInit = true;
        }
        info = _info;
        // A row for the local player's own request hides the give button and the other-player name
        // and shows the self label instead.
        bool isSelf = (_info.playID == Singleton<CharacterMgr>.Instance.PlayerId.Value);
        btnGiving.gameObject.SetActive(!isSelf);
        txtOtherPlay.gameObject.SetActive(!isSelf);
        txtSelf.gameObject.SetActive(isSelf);
        if (!isSelf)
        {
            txtOtherPlay.text = _info.name;
        }
        RefcdBox refData = RefcdBox.GetRefData(_info.boxID);
        RefIcon.SetSprite(imgIcon, refData.closeIcon);
        int count = refData.speedUpChance;
        txtShard.text = (StringUtil.StringBuild(_info.helpTime, "/", count));
        sliderChests.value = _info.helpTime / (float)count;

        txtSendTime.text = TimeUtil.GetNormTimeFormat(_info.SetTime);
        timeTemp = _info.boxSeconds;
    }
    void Update()
    {
        //time
        if (timeTemp > 0)
        {
            // Example: timeTemp 65.3 drops to 65.28, giving seconds 65; if CdTime is already 65
            // nothing is written, and the text changes once the value falls below 65.
            timeTemp -= Time.deltaTime;
            int seconds = Mathf.FloorToInt(timeTemp);
            if (CdTime != seconds)
            {
                txtTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(seconds);
                CdTime = seconds;
            }
        }
    }
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // Called when the base moves this row from the top to the bottom; an entry with a null
        // name means there is no further data, so the row is hidden.
        MutualHelpChests _info = guildMutualChestsScrollRect.GetNextItem();
        if (_info.name != null)
        {
            InitInfo(_info);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Mirror of DoFirstToLast for a row moved from the bottom to the top, pulling the previous
        // entry instead.
        MutualHelpChests _info = guildMutualChestsScrollRect.GetLastItem();
        if (_info.name != null)
        {
            InitInfo(_info);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}

public class GuildMutualChestsScrollRect : InfiniteScrollRect
{
    private GuildMutualHelpBiz biz;
    /// <summary>
    /// Full snapshot of the biz list taken by RefreshList.
    /// </summary>
    private List<MutualHelpChests> guildApplyList = new List<MutualHelpChests>();
    /// <summary>
    /// Entries scrolled off above the pooled rows in list order; GetLastItem takes from the end.
    /// </summary>
    private List<MutualHelpChests> preGuildApplyList = new List<MutualHelpChests>();
    /// <summary>
    /// Entries currently bound to the pooled rows, in display order.
    /// </summary>
    private List<MutualHelpChests> currentGuildApplyList = new List<MutualHelpChests>();
    /// <summary>
    /// Entries not yet shown below the rows; GetNextItem takes from the front.
    /// </summary>
    private List<MutualHelpChests> rearGuildApplyList = new List<MutualHelpChests>();
    public GuildMutualHelpBiz Winbiz()
    {
        return biz;
    }
    public void InitInfo(GuildMutualHelpBiz _biz)
    {
        biz = _biz;
        // Each call adds another RefreshList handler, so this should run once per scroll rect.
        biz.RefreshChestHelpList += RefreshList;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (biz != null)
        {
            biz.RefreshChestHelpList -= RefreshList;
        }

    }
    protected override void Start()
    {
        base.Start();
        content.gameObject.SetActive(true);
    }

    public void RefreshList()
    {
        #region
        // Runs before the windows are rebuilt, and the rebuild starts again from the first entry.
        InitPosition();
        guildApplyList.Clear();
        preGuildApplyList.Clear();
        currentGuildApplyList.Clear();
        guildApplyList.AddRange(biz.mutualHelpChestsList);
        // Example: 10 entries and 6 pooled rows give current entries 0–5 and rear 6–9, with pre
        // empty, so upable is true and downable false.
        int EquitInfo = Mathf.Min(infiniteItemList.Count, guildApplyList.Count);
        currentGuildApplyList.AddRange(guildApplyList.GetRange(0, EquitInfo));
        rearGuildApplyList.Clear();
        if (guildApplyList.Count > infiniteItemList.Count)
        {
            rearGuildApplyList.AddRange(guildApplyList.GetRange(infiniteItemList.Count, guildApplyList.Count - infiniteItemList.Count));
        }
        upable = rearGuildApplyList.Count > 0;
        downable = preGuildApplyList.Count > 0;

        // Needs at least one pooled row; its height is used as every row's height.
        float height = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;

        contentMinY = content.localPosition.y;
        // Scroll range is the total list height minus the viewport height, floored at zero: 10
        // rows of 100 in a 450-high viewport give contentMaxY = contentMinY + 550.
        contentMaxY = contentMinY + Mathf.Clamp(height * (biz.mutualHelpChestsList.Count) - mRectTransform.rect.height, 0, float.MaxValue);


        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            GuildChestsInfiniteItem itemTemp = infiniteItemList[i] as GuildChestsInfiniteItem;

            // Rows beyond the list length are hidden rather than bound.
            if (i < guildApplyList.Count)
            {
                itemTemp.gameObject.SetActive(true);
                itemTemp.InitInfo(guildApplyList[i]);
            }
            else
            {
                itemTemp.gameObject.SetActive(false);
            }
        }
        #endregion
    }
    public MutualHelpChests GetNextItem()
    {
        // Returned unfilled when rear is empty; the calling row sees the null name and hides
        // itself.
        MutualHelpChests rule = new MutualHelpChests();
        if (rearGuildApplyList.Count > 0)
        {
            // Shifts the window down by one: with current 0–5 and rear 6–9, entry 6 is returned,
            // current becomes 1–6 and entry 0 moves to pre.
            rule = rearGuildApplyList[0];
            rearGuildApplyList.RemoveAt(0);
            currentGuildApplyList.Add(rule);
            preGuildApplyList.Add(currentGuildApplyList[0]);
            currentGuildApplyList.RemoveAt(0);
        }
        upable = rearGuildApplyList.Count > 0;
        downable = preGuildApplyList.Count > 0;
        return rule;
    }
    public MutualHelpChests GetLastItem()
    {
        MutualHelpChests rule = new MutualHelpChests();
        if (preGuildApplyList.Count > 0)
        {

            // Reverse shift: the last entry of pre enters current at the front, and the last entry
            // of current goes back to the front of rear.
            rule = preGuildApplyList[preGuildApplyList.Count - 1];
            preGuildApplyList.RemoveAt(preGuildApplyList.Count - 1);
            currentGuildApplyList.Insert(0, rule);
            rearGuildApplyList.Insert(0, (currentGuildApplyList[currentGuildApplyList.Count - 1]));
            currentGuildApplyList.RemoveAt(currentGuildApplyList.Count - 1);
        }
        upable = rearGuildApplyList.Count > 0;
        downable = preGuildApplyList.Count > 0;
        return rule;
    }
}

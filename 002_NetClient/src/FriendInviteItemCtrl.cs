/*
 * Displays one friend-invitation mission row: its reward icon and amount, a progress text or claim
 * button, and a localized title. InitCtrl binds the row to a FriendListBiz and a list index,
 * subscribes to the biz's refresh event, and fills the row. When the biz raises that event with
 * this row's mission id, the row re-reads its list entry and redraws. Dispose must be called to
 * drop the subscription, because disabling the row only removes the button listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendInviteItemCtrl : MonoBehaviour
{
    private Image icon;
    private Text txtProgress;
    private Text txtTitle;
    private Text txtRewardNum;
    private Button btnGain;

    private int itemId;
    private int index;
    FriendListBiz friendListBiz;

    private void Awake()
    {
        icon = this.GetChildControl<Image>("Go_ItemList/Go_Icon0/Img_Icon");
        txtProgress = this.GetChildControl<Text>("Txt_Num");
        txtTitle = this.GetChildControl<Text>("Txt_Des");
        txtRewardNum = this.GetChildControl<Text>("Go_ItemList/Txt_Num0");
        btnGain = this.GetChildControl<Button>("Btn_Reward");
    }

    private void OnEnable()
    {
        btnGain.onClick.AddListener(BtnGain_OnClick);
    }

    private void OnDisable()
    {
        btnGain.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitCtrl(FriendListBiz friendListBiz, int index)
    {
        this.friendListBiz = friendListBiz;
        // Unsubscribing first keeps a reused row from being registered twice for the same refresh
        // event.
        friendListBiz.refurbishInviteMission -= OnRefurbishInviteMission;
        friendListBiz.refurbishInviteMission += OnRefurbishInviteMission;
        this.index = index;

        FriendInvateMission data = friendListBiz.FriendInvateMissionList[index];
        itemId = data.id;
        InitItemInfo(data);
    }

    /// <summary>
    /// 初始化相关信息
    /// </summary>
    public void InitItemInfo(FriendInvateMission data)
    {
        RefFriendInvite refData = RefFriendInvite.GetRefData(data.id);
        RefUniformItem refDataUniform = RefUniformItem.GetRefdata(refData.rewardId);
        RefIcon.SetSprite(icon, refDataUniform.Icon);

        // The reward amount is indexed by how many tiers have been claimed and stays on the last
        // tier once past the end. For example, amounts [5,10,20] with gainedProgress 3 show 20.
        int rewardCount = data.gainedProgress < refData.rewardNum.Count ? refData.rewardNum[data.gainedProgress] : refData.rewardNum[refData.rewardNum.Count - 1];
        txtRewardNum.text = rewardCount.ToString();

        // gainState 0 shows progress as current/required, 1 shows the claim button, and any other
        // value shows the received text.
        if (data.gainState == 0)
        {
            txtProgress.gameObject.SetActive(true);
            btnGain.gameObject.SetActive(false);
            txtProgress.text = data.missionPorgresss + "/" + data.GetMissionRequireNum(data.id);
        }
        else if (data.gainState == 1)
        {
            txtProgress.gameObject.SetActive(false);
            btnGain.gameObject.SetActive(true);
        }
        else
        {
            txtProgress.gameObject.SetActive(true);
            btnGain.gameObject.SetActive(false);
            txtProgress.text = GameMessage.GetLang("ReceivedTips");//已领取
        }

        // The player count uses the same clamped tier lookup as the reward amount.
        int playerCount = data.gainedProgress < refData.palyerNum.Count ? refData.palyerNum[data.gainedProgress] : refData.palyerNum[refData.palyerNum.Count - 1];
        // Type 0 titles take only the player count; other types also take requireNum.
        if (refData.type == 0)
            txtTitle.text = string.Format(GameMessage.GetLang(refData.desKey), playerCount);
        else
            txtTitle.text = string.Format(GameMessage.GetLang(refData.desKey), playerCount, refData.requireNum);
    }

    public void Dispose()
    {
        friendListBiz.refurbishInviteMission -= OnRefurbishInviteMission;
    }

    /// <summary>
    /// 刷新单条信息
    /// </summary>
    private void OnRefurbishInviteMission(int id)
    {
        if(id != itemId)
        {
            return;
        }
        // Data is read again by the stored index, so the list order must not change between
        // InitCtrl and the refresh.
        FriendInvateMission data = friendListBiz.FriendInvateMissionList[index];
        InitItemInfo(data);
    }

    /// <summary>
    ///领取奖励
    /// </summary>
    private void BtnGain_OnClick()
    {
        friendListBiz.GetInvitationRewardCallBack(itemId);
    }
}

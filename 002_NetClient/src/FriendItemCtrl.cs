/*
 * Drives one player row in the friend panel and switches its buttons by the panel's current mode:
 * friend list (chat, gain and donate energy, or delete while editing), applications (accept and
 * reject), blacklist (remove) and search (add). InitCtrl stores the FriendListBiz and Friend data,
 * then fills the icon, level, name and last-online text. It also shows the buttons for the biz's
 * current FunctionType and Editing flag and subscribes to the biz's mode and edit-state events, so
 * later changes re-run the same switch. Button clicks forward the player to the biz with a
 * callback; only the gain and donate callbacks update the row.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class FriendItemCtrl : MonoBehaviour
{
    /// <summary>
    /// 玩家头像
    /// </summary>
    private Image imgPlayer;
    /// <summary>
    /// 玩家等级
    /// </summary>
    private Text txtLevel;
    /// <summary>
    /// 玩家名字
    /// </summary>
    private Text txtName;
    /// <summary>
    /// 玩家最后在线的时间
    /// </summary>
    private Text txtLastOnlineTime;
    /// <summary>
    /// 好友栏里的功能按钮
    /// </summary>
    private GameObject goBtnChat;
    private Button btnChat;
    private Button btnGainEnergy;
    private Button btnDonateEnergy;
    private Image imgDonateEnergy01;
    private Image imgDonateEnergy02;
    /// <summary>
    /// 编辑模式 的 功能按钮
    /// </summary>
    private GameObject goBtnEdit;
    private Button btnEditDelete;
    /// <summary>
    /// 申请列表 的 功能按钮
    /// </summary>
    private GameObject goBtnApply;
    private Button btnApplyConfuse;
    private Button btnApplyAccept;
    /// <summary>
    /// 黑名单 的 功能按钮
    /// </summary>
    private GameObject mGoBtnBlackList;
    private Button mBtnBlackListDelete;
    /// <summary>
    /// 添加好友 的 功能按钮
    /// </summary>
    private GameObject goBtnSearchAdd;
    private Button btnSearchAdd;

    private FriendListBiz friendListBiz;
    /// <summary>
    /// 保存与之对应的数据
    /// </summary>
    private Friend friendData;
    /// <summary>
    /// Guards RegEvent so repeated InitCtrl calls on a reused row subscribe only once; UnRegEvent
    /// clears it.
    /// </summary>
    private bool isReg;

    private void Awake()
    {
        // The child paths are fixed. A missing child makes transform.Find return null, and the
        // .gameObject access then throws during Awake.
        GameObject Go_PlayerIcon = transform.Find("Go_PlayerIcon").gameObject;
        imgPlayer = Go_PlayerIcon.GetChildControl<Image>("Img_Mask/Img_Player");
        txtLevel = Go_PlayerIcon.GetChildControl<Text>("Txt_Level");

        GameObject Go_PlayerName = transform.Find("Go_PlayerName").gameObject;
        txtName = Go_PlayerName.GetChildControl<Text>("Txt_Name");
        txtLastOnlineTime = Go_PlayerName.GetChildControl<Text>("Txt_Status");

        goBtnChat = transform.Find("Go_BtnContact").gameObject;
        btnChat = goBtnChat.GetChildControl<Button>("Btn_Chat");
        btnGainEnergy = goBtnChat.GetChildControl<Button>("Btn_Gain");
        btnDonateEnergy = goBtnChat.GetChildControl<Button>("Btn_Donate");
        imgDonateEnergy01 = goBtnChat.GetChildControl<Image>("Btn_Donate/Img_Btn");
        imgDonateEnergy02 = goBtnChat.GetChildControl<Image>("Btn_Donate/Img_Icon");

        goBtnEdit = transform.Find("Go_BtnDelete").gameObject;
        btnEditDelete = goBtnEdit.GetChildControl<Button>("Btn_Delete");

        goBtnApply = transform.Find("Go_BtnApply").gameObject;
        btnApplyAccept = goBtnApply.GetChildControl<Button>("Btn_Confirm");
        btnApplyConfuse = goBtnApply.GetChildControl<Button>("Btn_Confuse");

        mGoBtnBlackList = transform.Find("Go_BtnBlackList").gameObject;
        mBtnBlackListDelete = mGoBtnBlackList.GetChildControl<Button>("Btn_BlackList");

        goBtnSearchAdd = transform.Find("Go_BtnAdd").gameObject;
        btnSearchAdd = goBtnSearchAdd.GetChildControl<Button>("Btn_Add");
    }

    /// <summary>
    /// Listeners are added on every enable and removed in OnDisable, so each click handler is
    /// attached once per enabled period.
    /// </summary>
    private void OnEnable()
    {
        btnChat.onClick.AddListener(BtnChat_OnClick);
        btnGainEnergy.onClick.AddListener(BtnGainEnergy_OnClick);
        btnDonateEnergy.onClick.AddListener(BtnDonateEnergy_OnClick);
        btnEditDelete.onClick.AddListener(BtnEditDelete_OnClick);
        btnApplyConfuse.onClick.AddListener(BtnApplyConfuse_OnClick);
        btnApplyAccept.onClick.AddListener(BtnApplyAccept_OnClick);
        mBtnBlackListDelete.onClick.AddListener(BtnBlackListDelete_OnClick);
        btnSearchAdd.onClick.AddListener(BtnSearchAdd_OnClick);
    }

    private void OnDisable()
    {
        btnChat.onClick.RemoveAllListeners();
        btnGainEnergy.onClick.RemoveAllListeners();
        btnDonateEnergy.onClick.RemoveAllListeners();
        btnEditDelete.onClick.RemoveAllListeners();
        btnApplyConfuse.onClick.RemoveAllListeners();
        btnApplyAccept.onClick.RemoveAllListeners();
        mBtnBlackListDelete.onClick.RemoveAllListeners();
        btnSearchAdd.onClick.RemoveAllListeners();
        // Because the biz subscription is removed here, a re-enabled row must go through InitCtrl
        // again to follow mode changes.
        UnRegEvent();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitCtrl(FriendListBiz friendListBiz, Friend friend)
    {
        this.friendListBiz = friendListBiz;
        friendData = friend;
        string iconStr = RefActor.GetRefData(friend.Icon).HeadIcon;
        RefIcon.SetSprite(imgPlayer, iconStr);
        txtLevel.text = friend.Level.ToString();
        txtName.text = friend.Name;
        // A LastOnlineTime of 0 is treated as online. Any other value is converted to a DateTime,
        // and the elapsed seconds until now, truncated to int, are formatted as an
        // offline-duration string.
        if (friend.LastOnlineTime != 0)
        {
            DateTime lastDataTime = TimeUtil.GetDataTime(friend.LastOnlineTime);
            double onlineTimeSeconds = TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, lastDataTime);
            string time = TimeUtil.ConvertOffLineTimeString((int)onlineTimeSeconds);
            txtLastOnlineTime.text = time;
        }
        else
        {
            txtLastOnlineTime.text = GameMessage.GetLang("Online");
            imgPlayer.color = Color.white;
        }
        // friendData must already be set here because SwitchControllerState reads its flags.
        SwitchControllerState(this.friendListBiz.FunctionType, this.friendListBiz.Editing);
        // Registration follows the first draw, so event-driven redraws use the data just stored.
        RegEvent();
    }

    private void RegEvent()
    {
        if (isReg) return;
        if (friendListBiz != null)
        {
            friendListBiz.FunctionChangeEvent += OnFriendItemTypeChange;
            friendListBiz.EditStateEvent += OnFriendEditStateChange;
            isReg = true;
        }
    }

    private void UnRegEvent()
    {
        // Removing a handler that was never added does nothing for C# events, so this runs without
        // checking isReg.
        if (friendListBiz != null)
        {
            friendListBiz.FunctionChangeEvent -= OnFriendItemTypeChange;
            friendListBiz.EditStateEvent -= OnFriendEditStateChange;
            isReg = false;
        }
    }

    private void OnFriendItemTypeChange()
    {
        SwitchControllerState(friendListBiz.FunctionType, friendListBiz.Editing);
    }

    private void OnFriendEditStateChange()
    {
        SwitchControllerState(friendListBiz.FunctionType, friendListBiz.Editing);
    }

    private void SwitchControllerState(FriendFunctionType _type, bool _editing)
    {
        // Each button group is shown for one mode. For example, FriendList with Editing true hides
        // the chat group and shows only the delete group.
        goBtnChat.SetActive(_type == FriendFunctionType.FriendList && !_editing);
        // The gain button also needs ReceiveFlag, so it disappears once energy from this friend
        // has been collected.
        btnGainEnergy.gameObject.SetActive(_type == FriendFunctionType.FriendList && !_editing && friendData.ReceiveFlag);
        btnDonateEnergy.gameObject.SetActive(_type == FriendFunctionType.FriendList && !_editing);
        // SendFlag only grays the donate images; the button stays active and still forwards
        // clicks.
        if (friendData.SendFlag)
        {
            imgDonateEnergy01.color = Color.gray;
            imgDonateEnergy02.color = Color.gray;
        }
        else
        {
            imgDonateEnergy01.color = Color.white;
            imgDonateEnergy02.color = Color.white;
        }
        // In friend-list mode, offline players get a gray portrait; every other case shows it
        // white.
        if (_type == FriendFunctionType.FriendList && friendData.LastOnlineTime != 0)
        {
            imgPlayer.color = Color.gray;
        }
        else
        {
            imgPlayer.color = Color.white;
        }
        goBtnEdit.SetActive(_type == FriendFunctionType.FriendList && _editing);
        goBtnApply.SetActive(_type == FriendFunctionType.ViewApplication);
        mGoBtnBlackList.SetActive(_type == FriendFunctionType.ViewBlack);
        goBtnSearchAdd.SetActive(_type == FriendFunctionType.SearchFriend);
        // Search results hide the online-status text.
        txtLastOnlineTime.gameObject.SetActive(_type != FriendFunctionType.SearchFriend);
    }


    /// <summary>
    /// 按钮功能
    /// </summary>
    private void BtnChat_OnClick()
    {
        // Chat hands the whole Friend object to the biz, not just the player id.
        friendListBiz.FriendListToChat(friendData);
    }

    private void BtnEditDelete_OnClick()
    {
        string strContext = GameMessage.GetLang("DelFriend", new object[] { friendData.Name });
        // The deletion is sent only from the second callback; the first callback does nothing.
        GameMessage.ConfirmCancelBox(
            strContext,
            RefLanguage.GetLanguage("Cancel").Content,
            RefLanguage.GetLanguage("Confirm").Content,
            () => { },
            () =>
            {
                friendListBiz.DeleteFriend(friendData.PlayerId, DeleteFriendCallBack);
            });
    }

    private void BtnApplyConfuse_OnClick()
    {
        friendListBiz.RejectApply(friendData.PlayerId, RejectApplyCallBack);
    }

    private void BtnApplyAccept_OnClick()
    {
        friendListBiz.AcceptApply(friendData.PlayerId, AcceptApplyCallBack);
    }

    private void BtnBlackListDelete_OnClick()
    {
        // Uses the same confirm pattern as deletion, with an extra title string as the last
        // argument.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("DeleteBlackListTips"),
            GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"),
            () => { },
            () =>
            {
                friendListBiz.RemoveBlackList(friendData.PlayerId, RemoveBlackCallBack);
            },
        GameMessage.GetLang("DeleteBlackListTitle"));
    }

    private void BtnSearchAdd_OnClick()
    {
        friendListBiz.AddFriend(friendData.PlayerId, AddFriendCallBack);
    }

    private void BtnGainEnergy_OnClick()
    {
        // Gain and donate send only the player id; the row is updated in the callbacks below.
        friendListBiz.GainEnergy(friendData.PlayerId, GainEnergyCallBack);
    }

    private void BtnDonateEnergy_OnClick()
    {
        friendListBiz.DonateEnergy(friendData.PlayerId, DonateEnergyCallBack);
    }

    /// <summary>
    /// 回调
    /// </summary>
    private void DeleteFriendCallBack(bool _isOk)
    {

    }

    private void AcceptApplyCallBack(bool _isOk)
    {

    }

    private void RejectApplyCallBack(bool _isOk)
    {

    }

    private void RemoveBlackCallBack(bool _isOk)
    {

    }

    private void AddFriendCallBack(bool _isOk)
    {

    }

    private void GainEnergyCallBack(bool _isOk)
    {
        // On success the local flag is cleared and the button is hidden at once, without waiting
        // for a mode redraw.
        if (_isOk)
        {
            friendData.ReceiveFlag = false;
            btnGainEnergy.gameObject.SetActive(false);
            GameMessage.TipsMessage(GameMessage.GetLang("ReceiveEnergyOk"));
        }
        else
        {
            GameMessage.TipsMessage("Receive energy opng!");
        }
    }

    private void DonateEnergyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // Setting SendFlag keeps the gray state when a later SwitchControllerState redraws the
            // row.
            friendData.SendFlag = true;
            imgDonateEnergy01.color = Color.gray;
            imgDonateEnergy02.color = Color.gray;
            GameMessage.TipsMessage(GameMessage.GetLang("SendEnergyOk"));
        }
        else
        {
            GameMessage.TipsMessage("Send energy opng!");
        }
    }
}

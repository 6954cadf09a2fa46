/*
 * Displays one invited player's row (head icon, level, recharge amount, server and name) from
 * FriendInviteeListBiz's list at a given index. Clicking the check button asks the biz to open
 * that player's info. Only the player id is kept after InitCtrl, so the button acts on the id
 * captured by the last InitCtrl call.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendInviteeItemCtrl : MonoBehaviour
{
    private Image icon;
    private Text txtLevel;
    private Text txtDiamondNum;
    private Text txtServer;
    private Text txtName;
    private Button btnGain;

    private int id;

    private FriendInviteeListBiz biz;

    private void Awake()
    {
        icon = this.GetChildControl<Image>("Go_PlayerIcon/Img_Icon");
        txtLevel = this.GetChildControl<Text>("Go_PlayerIcon/Txt_Level");
        txtDiamondNum = this.GetChildControl<Text>("Go_Info/Txt_Num");
        txtServer = this.GetChildControl<Text>("Txt_Server");
        txtName = this.GetChildControl<Text>("Txt_Name");
        btnGain = this.GetChildControl<Button>("Btn_Check");
    }

    private void OnEnable()
    {
        btnGain.onClick.AddListener(BtnGain_OnClick);
    }

    private void OnDisable()
    {
        btnGain.onClick.RemoveAllListeners();
    }

    public void InitCtrl(FriendInviteeListBiz friendListBiz,int index)
    {
        biz = friendListBiz;
        FriendInviteeInfo data = friendListBiz.friendInviteeInfoList[index];
        // The head icon comes from the actor table entry for the player's icon id.
        string strIcon = RefActor.GetRefData(data.icon).HeadIcon;
        RefIcon.SetSprite(icon, strIcon);
        id = data.id;
        txtLevel.text = data.newLevel.ToString();
        txtDiamondNum.text = data.rechargeNum.ToString();
        txtServer.text = string.Format(GameMessage.GetLang("ServerId"),data.serverId);
        txtName.text = data.name;
    }

    private void BtnGain_OnClick()
    {
        biz.OpenFriendInviteePlayerInfo(id);
    }
}

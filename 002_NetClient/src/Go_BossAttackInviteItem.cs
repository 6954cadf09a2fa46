/*
 * Shows one player row in a recycling list of players who can be invited to a boss challenge. Init
 * fills the texts and the icon, then shows the invite button or an "invited" label depending on
 * the biz object's record. Clicking invite sends a request, and a successful reply runs Init again
 * so that the row switches to the label. When the list scrolls, the row takes its next or previous
 * invitee and reuses the biz object stored by the last Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Go_BossAttackInviteItem : BossInvadeInviteInfiniteItem {

    private Text txtName;
    private Text txtLevel;
    private Text txtTime;
    private Text txtPower;
    private Text txtInvited;
    private Image imgBg;
    private Image imgIcon;
    private Image imgFrame;
    private Button btnInvite;

    private IBossInviteBiz biz;
    private BossChallengeInvitee data;


    protected override void Awake()
    {
        base.Awake();
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Txt_Name");
        txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Txt_Level");
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_History/Txt_Time");
        txtPower = UGUITool.GetChildControl<Text>(gameObject, "Go_Power/Txt_Power");
        txtInvited = UGUITool.GetChildControl<Text>(gameObject, "Txt_Invited");
        imgBg = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Bg");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Frame");
        btnInvite = UGUITool.GetChildControl<Button>(gameObject, "Btn_Invite");
    }

    void OnDisable()
    {

    }

    /// <summary>
    /// Stores the data and biz first, because the click and reply handlers and later recycling read
    /// them.
    /// </summary>
    public void Init(BossChallengeInvitee _data, IBossInviteBiz _biz)
    {
        biz = _biz;
        data = _data;
        txtName.text = data.name;
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), data.level);
        txtPower.text = data.power.ToString();
        string icon = RefActor.GetRefData(data.icon).HeadIcon;
        RefIcon.SetSprite(imgIcon, icon);
        // check is already invited
        bool _isInvited = biz.IsAlreadyInviteed(data.playerId);
        if (_isInvited)
        {
            btnInvite.gameObject.SetActive(false);
            txtInvited.gameObject.SetActive(true);
        }
        else
        {
            btnInvite.gameObject.SetActive(true);
            txtInvited.gameObject.SetActive(false);
            // Listeners are cleared before adding, so a recycled row never sends more than one
            // invite per click.
            btnInvite.onClick.RemoveAllListeners();
            btnInvite.onClick.AddListener(BtnInvitee_OnClick);
        }
    }

    #region callback
    void BtnInvitee_OnClick()
    {
        biz.RequestInviteJoin(data.playerId, InviteCallBack);
    }


    void InviteCallBack(bool _ok)
    {
        if (_ok)
        {
            // Running Init again with the same data asks the biz once more, which should now
            // report the player as invited and show the label.
            Init(data, biz);
        }
    }
    #endregion

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        BossChallengeInvitee _data = bossInvadeInviteScrollView.GetNextItem();
        // A playerId of 0 marks an empty slot and hides the row. Otherwise Init runs with the biz
        // stored from an earlier Init.
        if (_data.playerId == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            Init(_data, biz);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Same as DoFirstToLast, but takes the previous invitee when the row wraps from bottom to
        // top.
        BossChallengeInvitee _data = bossInvadeInviteScrollView.GetLastItem();
        if (_data.playerId == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            Init(_data, biz);
        }
    }
}

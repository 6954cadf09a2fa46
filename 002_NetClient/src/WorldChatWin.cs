using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 聊天界面
/// The chat window: one tab per channel (world, private, guild, room, team), the lines of the
/// channel shown, the text input with its emoticons and the voice button. The ChatWinBiz it is
/// opened with links it to the chat model: a tab loads its channel (the guild and room lists, the
/// private contacts) before showing it, new lines arrive through the biz, and sending goes
/// through the biz to the channel's request. The guild, room and team tabs show only where the
/// player has such a channel.
/// </summary>
public class WorldChatWin : UIBaseWindow, IEscapeClickHandler
{
    private ChatWinBiz biz;
    private ChatModel chatModel;

    private Toggle togWorld;
    private Toggle togPrivate;
    private Toggle togGuild;
    private Toggle togRoom;
    private Toggle togTeam;
    private Image worldRedPoint;
    private Image privateRedPoint;
    private Image guildRedPoint;
    private Image roomRedPoint;
    private Image teamRedPoint;

    private InputField inputContent;
    private Button btnSend;
    private Button btnClose;
    private Button btnFace;
    private GameObject goFacePanel;
    private ChatScrollView chatScrollView;
    private ChatVoiceCtrl chatVoiceCtrl;
    private List<FxpressionItem> faceItemList = new List<FxpressionItem>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        togWorld = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle/Tog_World");
        togPrivate = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle/Tog_Private");
        togGuild = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle/Tog_Guild");
        togRoom = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle/Tog_Room");
        togTeam = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle/Tog_Team");
        worldRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Toggle/Tog_World/Img_RedPoint");
        privateRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Toggle/Tog_Private/Img_RedPoint");
        guildRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Toggle/Tog_Guild/Img_RedPoint");
        roomRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Toggle/Tog_Room/Img_RedPoint");
        teamRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Toggle/Tog_Team/Img_RedPoint");

        inputContent = UGUITool.GetChildControl<InputField>(gameObject, "Go_Input/Input_Content");
        btnSend = UGUITool.GetChildControl<Button>(gameObject, "Go_Input/Btn_Send");
        btnFace = UGUITool.GetChildControl<Button>(gameObject, "Go_Input/Btn_Face");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
        goFacePanel = transform.Find("Go_Face").gameObject;
        chatScrollView = UGUITool.GetChildControl<ChatScrollView>(gameObject, "Go_Chat/Go_ScrollView");
        chatVoiceCtrl = UGUITool.GetChildControl<ChatVoiceCtrl>(gameObject, "Go_Input/Btn_Voice");

        // Every child of the face panel is one emoticon; its place in the panel is its id (from 1).
        for (int i = 0; i < goFacePanel.transform.childCount; i++)
        {
            FxpressionItem item = UGUITool.AddMissingComponent<FxpressionItem>(goFacePanel.transform.GetChild(i).gameObject);
            item.SetFaceID(i + 1);
            faceItemList.Add(item);
        }
        goFacePanel.SetActive(false);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as ChatWinBiz;
        chatModel = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();

        chatScrollView.InfoBiz(biz);
        chatVoiceCtrl.InitBiz(biz);
        for (int i = 0; i < faceItemList.Count; i++)
        {
            faceItemList[i].Initinfo(biz);
        }

        subscribe.Add(chatModel.GetWorldRedpoint().Subscribe(x => worldRedPoint.gameObject.SetActive(x)));
        subscribe.Add(chatModel.GetPrivateRedpoint().Subscribe(x => privateRedPoint.gameObject.SetActive(x)));
        subscribe.Add(chatModel.GetGuildRedpoint().Subscribe(x => guildRedPoint.gameObject.SetActive(x)));
        subscribe.Add(chatModel.GetRoomRedpoint().Subscribe(x => roomRedPoint.gameObject.SetActive(x)));
        subscribe.Add(chatModel.GetTeamRedpoint().Subscribe(x => teamRedPoint.gameObject.SetActive(x)));

        // Channels the player has no part in are not offered.
        togGuild.gameObject.SetActive(Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>().hasGuild);
        togRoom.gameObject.SetActive(biz.IsInRoom());
        togTeam.gameObject.SetActive(biz.IsShowTeamChannel);

        ShowChannel(biz.CurType);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        togWorld.onValueChanged.AddListener(x => { if (x) ShowChannel(ChatType.WorldChat); });
        togPrivate.onValueChanged.AddListener(x => { if (x) ShowChannel(ChatType.PrivateChat); });
        togGuild.onValueChanged.AddListener(x => { if (x) ShowChannel(ChatType.GuildChat); });
        togRoom.onValueChanged.AddListener(x => { if (x) ShowChannel(ChatType.RoomChat); });
        togTeam.onValueChanged.AddListener(x => { if (x) ShowChannel(ChatType.TeamChat); });
        btnSend.onClick.AddListener(BtnSend_OnClick);
        btnFace.onClick.AddListener(BtnFace_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        WinMsg.RegisterMsg(WinMsgType.SetPrivateMessage, OnSetPrivateMessage);
    }

    protected override void OnPreClose()
    {
        WinMsg.UnregisterMsg(WinMsgType.SetPrivateMessage, OnSetPrivateMessage);
        togWorld.onValueChanged.RemoveAllListeners();
        togPrivate.onValueChanged.RemoveAllListeners();
        togGuild.onValueChanged.RemoveAllListeners();
        togRoom.onValueChanged.RemoveAllListeners();
        togTeam.onValueChanged.RemoveAllListeners();
        btnSend.onClick.RemoveAllListeners();
        btnFace.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        chatScrollView.UnInit();
        chatVoiceCtrl.UnInit();
        // The model stops sending lines to this window's biz.
        chatModel.SetChatWinBiz(null);
        base.OnPreClose();
    }

    protected override void Update()
    {
        base.Update();
        // An emoticon picked on the face panel goes into the text as its tag "<n>".
        if (biz != null && biz.CurFaceID != 0)
        {
            inputContent.text = StringUtil.StringBuild(inputContent.text, "<", biz.CurFaceID, ">");
            biz.CurFaceID = 0;
            goFacePanel.SetActive(false);
        }
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Switches to a channel: its list is loaded where it comes from the server, then shown, and
    /// its red dot goes out. A whole list goes to the view by RefreshPanelContent (RefreshChannel adds a new line).
    /// </summary>
    private void ShowChannel(ChatType _type)
    {
        biz.CurType = _type;
        SetToggle(_type);
        chatScrollView.Clean();
        switch (_type)
        {
            case ChatType.WorldChat:
                chatModel.SetWorldRedpoint(false);
                biz.RefreshPanelContent(0, biz.GetWorldChannel() ?? new List<ChatData>());
                break;
            case ChatType.PrivateChat:
                chatModel.SetPrivateRedpoint(false);
                // The private lines kept on the server come first (their answer precedes the contacts').
                chatModel.ChatReadPrivateChannel();
                biz.QueryFriendList(_ok =>
                {
                    biz.SetCurPrivateID(biz.GetSelectedPrivateID());
                    biz.RefreshPanelContent(biz.GetSelectedPrivateID(), biz.GetCurDataList());
                });
                break;
            case ChatType.GuildChat:
                chatModel.SetGuildRedpoint(false);
                biz.ChatReadGuildChannel(_ok => biz.RefreshPanelContent(0, biz.GetGuildChannel()));
                break;
            case ChatType.RoomChat:
                chatModel.SetRoomRedpoint(false);
                biz.ChatReadRoomChannel(_ok => biz.RefreshPanelContent(0, biz.GetRoomChannel()));
                break;
            case ChatType.TeamChat:
                chatModel.SetTeamRedpoint(false);
                biz.RefreshPanelContent(0, biz.GetTeamChannel());
                break;
        }
    }

    private void SetToggle(ChatType _type)
    {
        togWorld.isOn = _type == ChatType.WorldChat;
        togPrivate.isOn = _type == ChatType.PrivateChat;
        togGuild.isOn = _type == ChatType.GuildChat;
        togRoom.isOn = _type == ChatType.RoomChat;
        togTeam.isOn = _type == ChatType.TeamChat;
    }

    /// <summary>
    /// A private chat was chosen elsewhere (friend list, player card): the private tab opens.
    /// </summary>
    private void OnSetPrivateMessage(params object[] _objs)
    {
        ShowChannel(ChatType.PrivateChat);
    }

    private void BtnSend_OnClick()
    {
        string content = inputContent.text;
        if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(content.Trim()))
        {
            return;
        }
        if (StringUtil.IsInBlockedWords(content))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("IncorrectCharacter"), 200f, 1f);
            return;
        }
        switch (biz.CurType)
        {
            case ChatType.WorldChat:
                biz.SendWorldChat(new ChatData(content, ChatType.WorldChat));
                break;
            case ChatType.PrivateChat:
                int receiveId = biz.GetSelectedPrivateID();
                // Without a chosen contact there is no one to send to.
                if (receiveId == 0)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("PrivateChatNullTips"), 200f, 1f);
                    return;
                }
                biz.SendPrivateChat(new ChatData(content, ChatType.PrivateChat, receiveId), null);
                break;
            case ChatType.GuildChat:
                biz.SendGuildChat(new ChatData(content, ChatType.GuildChat), null);
                break;
            case ChatType.RoomChat:
                biz.SendRoomChat(new ChatData(content, ChatType.RoomChat), null);
                break;
            default:
                // The team channel only carries invitations.
                return;
        }
        inputContent.text = string.Empty;
    }

    private void BtnFace_OnClick()
    {
        goFacePanel.SetActive(!goFacePanel.activeSelf);
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }
}

/*
 * Drives hold-to-talk voice messages through the YouMi SDK. A press starts recording after level
 * and cooldown checks, and Update ends it automatically at the configured maximum. Release cancels
 * under 1.5 s or when SpeakingWin reports cancel; otherwise it asks the SDK to send. The SDK's
 * result comes back as a SendVoice window message, which builds a voice ChatData for the current
 * channel and sends it through ChatWinBiz. InitBiz must run before the first press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChatVoiceCtrl : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {
	
    private int chatVoiceDuration;  //录制语音的时长
    private int teamLevelLock;  //多人聊天等级锁

    private bool isPress = false;
    private bool pressStarted = false;
    private float pressTimer;

    private float tempTime = 0;

    private ChatWinBiz chatBiz;

    private string content;

    void Awake(){
        chatVoiceDuration = RefGeneral.GetIntValue("ChatVoiceDuration",0);
        teamLevelLock = RefFunctionOpen.GetRefData(38).TeamLevelNeed;
    }

    public void InitBiz(ChatWinBiz _biz)
    {
        chatBiz = _biz;
        WinMsg.RegisterMsg(WinMsgType.SendVoice, SendVoiceSdkCallBack);
    }

    public void UnInit()
    {
        WinMsg.UnregisterMsg(WinMsgType.SendVoice, SendVoiceSdkCallBack);
    }

    void Update()
    {
        if (isPress)    //按住按钮开始录制
        {
            pressTimer += Time.deltaTime;
            if (!pressStarted)
            {
                pressStarted = true;
            }

            // If the config entry is missing, the default of 0 makes the first frame end the
            // press, which then counts as too short.
            if (pressTimer >= chatVoiceDuration)
            {
                isPress = false;
                OnPointerUpAction();
            }

        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < teamLevelLock)
        {
            string tips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), teamLevelLock);
            GameMessage.TipsMessage(tips, 200, 1);
            return;
        }
        // cd is the model's value minus the configured cooldown, truncated. Values 8 and 10 give
        // -2, which blocks and shows 2; 9.5 and 10 give 0, which also blocks.
        int cd = chatBiz.GetVoiceTimeCd();
        CatDebugger.Log(cd);
        if (cd <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("SpeakingInCd", -cd), 200, 1);
            return;
        }
        isPress = true;
        pressTimer = 0f;
        
        Singleton<UIWindowController>.Instance.OpenWindowSync("SpeakingWin");
        Singleton<YouMiAPI>.Instance.GoingChat(YouMiAPI.YouMiType.Start, "1"); 
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Skips the release when Update already ended a press that hit the maximum.
        if (isPress && pressTimer < chatVoiceDuration)
        {
            OnPointerUpAction();
        }
    }

    private void OnPointerUpAction()
    {
        bool isCancle = false;

        if (pressTimer < 1.5f)
        {
            Singleton<YouMiAPI>.Instance.GoingChat(YouMiAPI.YouMiType.Cancle, "1"); 

            GameMessage.TipsMessage(GameMessage.GetLang("SpeakingTooShort"), 200, 1);
        }
        else
        {
            SpeakingWin _win = Singleton<UIWindowController>.Instance.GetWindow<SpeakingWin>("SpeakingWin");
            if (null != _win)
            {
                isCancle = _win.GetShow();
            }

            if (!isCancle)  //发送
            {
                CatDebugger.Log("发送");
                SendVoice();
            }
            else
            {
                CatDebugger.Log("取消");
                Singleton<YouMiAPI>.Instance.GoingChat(YouMiAPI.YouMiType.Cancle, "1");
            }
            
        }
        Singleton<UIWindowController>.Instance.CloseWindow("SpeakingWin", true);
        isPress = false;
        pressStarted = false;
        pressTimer = 0;
    }

    private void SendVoiceSdkCallBack(params object[] _objs) 
    {
        // The duration is rounded up to whole seconds, so 2.3 s becomes 3. It is then combined
        // with the SDK's first two arguments.
        content = StringUtil.ChatConvertYouMi(Mathf.CeilToInt(tempTime).ToString(),_objs[0].ToString(),_objs[1].ToString());
        IChatData _mode = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        ChatData chat;
        // TeamChat and any other type fall through the switch, so nothing is sent.
        switch (chatBiz.CurType)
        {
            case ChatType.WorldChat:

                chat = new ChatData(content, ChatType.WorldChat);
                chat.specialType = ChatSpecialType.Voice;
                chatBiz.SendWorldChat(chat);
                break;

            case ChatType.PrivateChat:
                int recevieID = chatBiz.GetSelectedPrivateID();
                // A private voice message needs a selected partner; ID 0 means none, and only a
                // tip is shown.
                if (recevieID != 0)
                {
                    chat = new ChatData(content, ChatType.PrivateChat,recevieID);
                    chat.specialType = ChatSpecialType.Voice;
                    chatBiz.SendPrivateChat(chat, null);
                }
                else
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("PrivateChatNullTips"), 200, 1);
                }
                break;

            case ChatType.GuildChat:
                chat = new ChatData(content, ChatType.GuildChat);
                chat.specialType = ChatSpecialType.Voice;
                chatBiz.SendGuildChat(chat, null);
                break;
            case ChatType.RoomChat:
                chat = new ChatData(content, ChatType.RoomChat);
                chat.specialType = ChatSpecialType.Voice;
                chatBiz.SendRoomChat(chat, null);
                break;
        }
    }

    private void SendVoice()
    {
        // The cooldown is started and the duration stored before the SDK sends, because the
        // message handler reads tempTime later.
        chatBiz.SetVoiceTime();
        tempTime = pressTimer;
        Singleton<YouMiAPI>.Instance.GoingChat(YouMiAPI.YouMiType.Send, "1");
    }

    
}

/*
 * Draws one recycled row of a scrolling chat list as either a left bubble for other players or a
 * right bubble for the local player, and handles the buttons on it. The scroll view calls
 * DoFirstToLast or DoLastToFirst to hand the row its next message, and InitInfo clears both
 * bubbles before SetContent fills the chosen one. SetContent wraps the message text with
 * GetCharacterWidth, which measures glyph widths and keeps face tags whole. The voice button plays
 * a clip and starts the PlayVoiceEffect coroutine, and a StopVoice broadcast lets one playing row
 * be stopped by another. The boss button chains two server requests before it opens the room
 * window.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Holds references to the widgets of one chat bubble. It is a struct, so copies such as the _chat
/// locals share the same components.
/// </summary>
public struct DialogueChat
{
    public GameObject Go_PlayerChat_For_ChatWin;
    public Text Txt_Playerlevel;
    public Text Txt_Time;
    public Image Img_PlayerIcon;
    public Button Img_PlayerIconFrame;
    public List<SpriteText> Txt_DetailList;
    public Text Txt_PlayerName;
    public GameObject Go_VocieMeg;
    public Button Btn_VocieMeg;
    public Text Txt_VocieMeg;
    public Button Btn_BossInvade;
    public Animator VoiceEffect;
    public  GameObject[] VoiceImageArray;
    /// <summary>
    /// Looks up every widget by its path under _parent. Only the left bubble has a boss invade
    /// button, so Btn_BossInvade stays null when _isLeft is false.
    /// </summary>
    public DialogueChat(GameObject _parent,bool _isLeft)
    {
        Go_PlayerChat_For_ChatWin = _parent;
        Txt_Playerlevel = UGUITool.GetChildControl<Text>(_parent, "Go_PlayerIcon/Go_PlayerIcon/Txt_Playerlevel");
        Txt_Time = UGUITool.GetChildControl<Text>(_parent, "Go_PlayerIcon/Go_PlayerIcon/Txt_Time");
        Img_PlayerIcon = UGUITool.GetChildControl<Image>(_parent, "Go_PlayerIcon/Go_PlayerIcon/Img_PlayerIconMask/Img_PlayerIcon");
        Txt_DetailList = new List<SpriteText>();
        // Three detail text lines, Txt_Details0 to Txt_Details2, exist under the bubble
        // background.
        for (int i = 0; i < 3; i++)
        {
            SpriteText _lineContent = UGUITool.GetChildControl<SpriteText>(_parent, string.Format("Img_ChatBg/Txt_Details{0}", i));
            Txt_DetailList.Add(_lineContent);
        }
        Txt_PlayerName = UGUITool.GetChildControl<Text>(_parent, "Img_ChatBg/Go_Info/Go_PlayerInfo/Txt_PlayerName");
        Go_VocieMeg = _parent.transform.Find("Img_ChatBg/Go_Info/Go_VocieMeg").gameObject;
        Btn_VocieMeg = UGUITool.GetChildControl<Button>(Go_VocieMeg, "Btn_Msg");
        VoiceEffect = UGUITool.GetChildControl<Animator>(Go_VocieMeg, "Btn_Msg/Go_Msg");
        Txt_VocieMeg = UGUITool.GetChildControl<Text>(Go_VocieMeg, "Btn_Msg/Text");
        Img_PlayerIconFrame = UGUITool.GetChildControl<Button>(_parent, "Go_PlayerIcon/Go_PlayerIcon/Img_PlayerIconFrame");
        Btn_BossInvade = _isLeft  ? UGUITool.GetChildControl<Button>(_parent, "Img_ChatBg/Btn_BossInvade") : null;
        // The three voice wave images are numbered from 1, so the name is built from the prefix
        // and i+1.
        VoiceImageArray = new GameObject[3];
        for (int i = 0; i < VoiceImageArray.Length; i++)
        {
            VoiceImageArray[i] = Go_VocieMeg.transform.Find(StringUtil.StringBuild("Btn_Msg/Go_Msg/Img_Msg_0",i+1)).gameObject;
        }
    }
}
public class GoPlayerChat : InfiniteItem
{
    private DialogueChat leftDialogue;
    private GameObject go_LeftDialogue;
    private DialogueChat rightDialogue;
    private GameObject go_RightDialogue;
    private BossChallengeModel model;
    /// <summary>
    /// Stores the row's height as it was at Awake.
    /// </summary>
    private float recorderHeight;
    protected ChatScrollView ChatScrollRect;
    private bool isVoiceShow;
    /// <summary>
    /// Offset passed to the player info window opened from the icon.
    /// </summary>
    private Vector3 offset = new Vector3(-500, -100, 0);
    Text Normaltxt;
    /// <summary>
    /// Width in font units at which GetCharacterWidth starts a new line.
    /// </summary>
    private float maxlength = 900f;
    /// <summary>
    /// Start index in the content of the line being measured, reset on each GetCharacterWidth call.
    /// </summary>
    int LineIndex;
    /// <summary>
    /// Reused buffer that GetCharacterWidth clears and returns, so its result is only valid until
    /// the next call.
    /// </summary>
    List<string> contentList = new List<string>();
    /// <summary>
    /// Message currently shown, read by the click handlers and the voice coroutine.
    /// </summary>
    private ChatData _Curdata;
    protected override void Awake()
    {
        base.Awake();
        recorderHeight = this.mRect.rect.height;
        // The base class's scrollRect must be a ChatScrollView, or this cast throws.
        this.ChatScrollRect = (ChatScrollView)this.scrollRect;
        go_LeftDialogue = transform.Find("Go_PlayerChat_L_For_ChatWin").gameObject;
        leftDialogue = new DialogueChat(go_LeftDialogue,true);
        go_RightDialogue = transform.Find("Go_PlayerChat_R_For_ChatWin").gameObject;
        rightDialogue = new DialogueChat(go_RightDialogue, false);
        leftDialogue.Img_PlayerIconFrame.onClick.AddListener(Btn_PlayerIcon);
        rightDialogue.Img_PlayerIconFrame.onClick.AddListener(Btn_PlayerIcon);
        // Only the left dialogue gets this listener, because the right one's boss button is null.
        leftDialogue.Btn_BossInvade.onClick.AddListener(BtnBossInvadeOn_Click);
        leftDialogue.Btn_VocieMeg.onClick.AddListener(PlayVoiceOn_Click);
        rightDialogue.Btn_VocieMeg.onClick.AddListener(PlayVoiceOn_Click);
        // Every row listens for StopVoice so that starting a clip in one row can stop a clip
        // playing in another.
        WinMsg.RegisterMsg(WinMsgType.StopVoice, StopVoiceVoice);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Normaltxt = null;
        contentList.Clear();
        leftDialogue.Img_PlayerIconFrame.onClick.RemoveAllListeners();
        rightDialogue.Img_PlayerIconFrame.onClick.RemoveAllListeners();
        leftDialogue.Btn_VocieMeg.onClick.RemoveAllListeners();
        rightDialogue.Btn_VocieMeg.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.StopVoice, StopVoiceVoice);
    }
    void StopVoiceVoice(params object[] _objs)
    {
        // Acts only if this row is the one playing. It stops the clip and the coroutine, then
        // shows the static wave images again.
        if(isVoiceShow && _Curdata!= null)
        {
            Singleton<YouMiAPI>.Instance.StopAudio();
            StopCoroutine("PlayVoiceEffect");
            DialogueChat _chat = _Curdata.IsSelf ? rightDialogue : leftDialogue;
            _chat.VoiceEffect.enabled = false;
            SetVoiceEffect(_chat, true);
            isVoiceShow = false;
        }
    }
    void PlayVoiceOn_Click()
    {
        // Needs a voice message with a content id. The id is resolved to a local file path, and an
        // empty path shows a timeout tip instead of playing.
        if(_Curdata != null && _Curdata.voiceInfo != null && !string.IsNullOrEmpty(_Curdata.voiceInfo.contentInfo))
        {
            CatDebugger.Log("_Curdata.voiceInfo.contentInfo" + _Curdata.voiceInfo.contentInfo);
            var path = Singleton<YouMiAPI>.Instance.GetVoicePath(_Curdata.voiceInfo.contentInfo);
            CatDebugger.Log("path" + path);
            if (!string.IsNullOrEmpty(path))
            {
                // Broadcasts first, so any row already playing, this one included, stops before
                // the new clip starts.
                WinMsg.SendMsg(WinMsgType.StopVoice);
                Singleton<YouMiAPI>.Instance.PlayAudio(path);
                StartCoroutine("PlayVoiceEffect");
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("VoiceTimeOut"), 200);
            }
        }
    }
    void SetVoiceEffect(DialogueChat _dialogueChat,bool _isShow)
    {
        for (int i = 0; i < _dialogueChat.VoiceImageArray.Length; i++)
        {
            _dialogueChat.VoiceImageArray[i].SetActive(_isShow);
        }
    }
    IEnumerator PlayVoiceEffect()
    {
        // Mutes music and sound effects while the clip plays, unless both are already at zero.
        if(SingletonMonoBehaviour<SoundManager>.Instance.Music_Volumn == 0 && SingletonMonoBehaviour<SoundManager>.Instance.SoundEffect_Volumn == 0)
        {

        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.SetMusicVolumn(0);
            SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectVolumn(0);
        }
        isVoiceShow = true;
        // The animated bubble is the right one for the local player's own messages and the left
        // one otherwise.
        var _dialogueChat = _Curdata.IsSelf ? rightDialogue : leftDialogue;
        _dialogueChat.VoiceEffect.enabled = true;
        _dialogueChat.VoiceEffect.Play("VoicePlaying",0,0);
        // Waits for the clip length from voiceInfo.time in seconds, then stops the animation and
        // restores the volumes from the values held by the voice API singleton.
        yield return new WaitForSeconds(_Curdata.voiceInfo.time);
        _dialogueChat.VoiceEffect.enabled = false;
        SetVoiceEffect(_dialogueChat, true);
        SingletonMonoBehaviour<SoundManager>.Instance.SetMusicVolumn(Singleton<YouMiAPI>.Instance.tempVoice);
        SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectVolumn(Singleton<YouMiAPI>.Instance.tempEffct);
        isVoiceShow = false;
    }
    public void BtnBossInvadeOn_Click()
    {
        // Joining is refused while a guild stage is loaded and the guild competition's current
        // battle round is not zero.
        GuildStage _guildStage = Singleton<StageMgr>.Instance.Stage as GuildStage;
        GuildCompetitionModel _guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
        if(_guildStage != null && _guildModel.CurbattleRround != 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildWarJoinBossError"), 200);
            return;
        }
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
        // First step of a chain: query the boss challenge info, then on success join the room.
        model.RequestQueryBossChallengeInfo(QueryBossChallengeInfoCallBack);
    }
    void QueryBossChallengeInfoCallBack(bool _ok)
    {
        if(_ok)
        {
            model = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
            // Joins the room of the message's sender using the team id carried in the message's
            // boss info.
            model.RequestJoinRoomFromWorld(_Curdata.PlayerID, _Curdata.bossInfo.teamID, BtnBossInvadeCallBack);
        }
    }
    void BtnBossInvadeCallBack(bool _ok)
    {
        if (_ok)
        {
            BossChallengeRoomBiz BossChallengeRoomBiz = new BossChallengeRoomBiz();
            // Once the room window has opened, every other window is closed.
            Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeRoomWin", BossChallengeRoomBiz, (UIBaseWindow _win) =>
            {
                Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeRoomWin");
            });
        }
    }
    public void SetRightDialogue(float _offset)
    {
        // Moves only the right bubble horizontally, keeping its y and z.
        go_RightDialogue.transform.localPosition = Unity.SetX(go_RightDialogue.transform.localPosition, _offset);
    }
    /// <summary>
    /// On success, closes all windows before opening the boss invade prepare window, and ignores
    /// _power.
    /// </summary>
    void SetFormCallBack(bool _isOk,int _power)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            BITeammateBiz _BITeammateBiz = new BITeammateBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadePrepareWin", _BITeammateBiz);
        }
    }
    public void Btn_PlayerIcon()
    {
        // The info window opens only for other players, judged by comparing the sender name with
        // the local team name.
        if (_Curdata != null && _Curdata.PlayerName != Singleton<CharacterMgr>.Instance.TeamName.Value)
        {
            IChatData _biz = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
            ChatPlayerInfoWinBiz chatPlayerInfoWinBiz = new ChatPlayerInfoWinBiz(_Curdata, _biz, ChatScrollRect.ChatBiz(), this.transform, offset, 290, -290);
            Singleton<UIWindowController>.Instance.OpenWindow("ChatPlayerInfoWin", chatPlayerInfoWinBiz);
        }
    }
    /// <summary>
    /// Splits _content into display lines by summing glyph widths of the pooled Normal text's font.
    /// For example, if widths reach 900 at index 40, the line is characters 0 to 39 and the next
    /// starts at 40.
    /// </summary>
    private List<string> GetCharacterWidth(string _content)
    {
        if (Normaltxt == null)
        {
            // The pooled text is fetched once and kept only for its font and size.
            Normaltxt = SpriteTextPoolMgr.RequireNormalText();
        }
        // Content longer than the configured limit is cut before measuring.
        int length = RefLanguageStringLength.GetStringLength("ChatBitLmit");
        if (_content.Length > length)
        {
            _content = _content.Substring(0, length);
        }
        LineIndex = 0;
        float sumWidth = 0;
        float oldWidth = 0;
        // 初始化Font中的字符纹理

        Normaltxt.font.RequestCharactersInTexture(_content, Normaltxt.fontSize);
        contentList.Clear();
        int faceIndex = -1;
        for (int i = 0; i < _content.Length; i++)
        {
            // 屏蔽已经判定完成的字符
            if (i < faceIndex)
            {
                continue;
            }
            // Reset after the skip check, so skipping continues only until i reaches the index
            // past the face tag.
            faceIndex = 0;
            CharacterInfo info;
            Normaltxt.font.GetCharacterInfo(_content[i], out info, Normaltxt.fontSize);
            oldWidth = sumWidth;
            sumWidth += info.width;
            bool isFace = false;
            // A break happens only on the character that makes the running width cross maxlength.
            if (oldWidth < maxlength && sumWidth >= maxlength)
            {
                string addStr = _content.Substring(LineIndex, i - LineIndex);
                // Looks for an opening '<' in the pending line and a '>' from i on, so that a face
                // tag split by the break can be kept whole.
                int lessThanIndex = addStr.LastIndexOf("<");
                int greatThanIndex = 0;
                if (lessThanIndex != -1)
                {
                    lessThanIndex = lessThanIndex + LineIndex;
                    string tempStr = _content.Substring(i);
                    greatThanIndex = tempStr.IndexOf(">");
                    if (greatThanIndex != -1)
                    {
                        // The next '>' index is taken from i, so i + 1 is added to land just
                        // past the '>'.
                        greatThanIndex = greatThanIndex + i + 1;
                        // 字符串是否为表情
                        isFace = IsFaceStr(_content.Substring(lessThanIndex, greatThanIndex - lessThanIndex));
                        if (isFace)
                        {
                            // A face tag is moved whole onto the current line, and the characters
                            // up to its '>' are skipped in the measuring loop.
                            addStr = _content.Substring(LineIndex, greatThanIndex - LineIndex);
                            faceIndex = greatThanIndex;
                        }
                    }
                }
                LineIndex = isFace ? greatThanIndex : i;
                // Widths restart at zero for the new line.
                oldWidth = 0;
                sumWidth = 0;
                contentList.Add(addStr);
            }
        }
        // With no break, the whole content is one line. Otherwise the rest after the last break is
        // added.
        if (LineIndex == 0)
        {
            contentList.Add(_content);
        }
        else
        {
            contentList.Add(_content.Substring(LineIndex));
        }
        return contentList;
    }
     
    /// <summary>
    /// 字符串是否为表情
    /// </summary>
    private bool IsFaceStr(string _str)
    {
        // Only tags of four characters or fewer, such as "<12>", can be faces.
        if (_str.Length > 4)
        {
            return false;
        }
        // <2> 去掉“<>”
        string __subStr = _str.Substring(1, _str.Length - 2);

        // "<12>" becomes "12" and then "Face_12". It counts as a face when the icon table has an
        // entry with a non-empty ID.
        __subStr = __subStr.Insert(0, "Face_");
        RefIcon tempRef = RefIcon.GetRefData(__subStr);
        return !string.IsNullOrEmpty(tempRef.ID);
    }
    public void InitInfo(ChatData _data)
    {
        this._Curdata = _data;
        // Exactly one bubble is active: the right one for the local player's messages and the left
        // one otherwise.
        go_LeftDialogue.SetActive(!_data.IsSelf);
        go_RightDialogue.SetActive(_data.IsSelf);
        DialogueChat _chat = _data.IsSelf ? rightDialogue : leftDialogue;
        // 清空
        for (int i = 0; i < leftDialogue.Txt_DetailList.Count; i++)
        {
            leftDialogue.Txt_DetailList[i].ReycleSpriteText();
            rightDialogue.Txt_DetailList[i].ReycleSpriteText();
            leftDialogue.Txt_DetailList[i].gameObject.SetActive(false);
            rightDialogue.Txt_DetailList[i].gameObject.SetActive(false);
        }
        SetContent(_chat, _data);
    }

    private void SetContent(DialogueChat _dialogueChat,ChatData _data)
    {
        _dialogueChat.Txt_Playerlevel.text = _data.PlayerLevel.ToString();
        _dialogueChat.Txt_PlayerName.text = _data.PlayerName;
        RefActor _actorRf = RefActor.GetRefData(_data.ChatIcon);
        RefIcon.SetSprite(_dialogueChat.Img_PlayerIcon, _actorRf.HeadIcon);
        // Shows hours and minutes zero-padded, for example 9:05 as "09:05".
        _dialogueChat.Txt_Time.text = string.Format("{0}:{1}", _data.SendTime.Hour.ToString("D2"), _data.SendTime.Minute.ToString("D2"));
        _dialogueChat.Go_VocieMeg.SetActive(_data.specialType == ChatSpecialType.Voice);
        // Resets the voice animation that a previous message may have left running.
        _dialogueChat.VoiceEffect.enabled = false;
        if(_dialogueChat.Btn_BossInvade != null)
            _dialogueChat.Btn_BossInvade.gameObject.SetActive(_data.specialType == ChatSpecialType.BossGodx);
        // 聊天内容文本赋值
        string content = _data.specialType == ChatSpecialType.Voice ? _data.voiceInfo.interpretTxt : _data.ChatContent;
        List<string> _contentList = GetCharacterWidth(content);
        // At most two lines are drawn, even if wrapping gives three or more. For example, three
        // lines still show only Txt_Details0 and Txt_Details1.
        int _startIndex = Mathf.Clamp(_contentList.Count, 0, 2);
        for (int i = 0; i < _startIndex; i++)
        {
            _dialogueChat.Txt_DetailList[i].gameObject.SetActive(true);
            // Guild gift bag and boss messages use the special draw so that the message data goes
            // into the line.
            if (_data.specialType == ChatSpecialType.GuildGiftBag || _data.specialType == ChatSpecialType.BossGodx)
            {
                _dialogueChat.Txt_DetailList[i].DrawContentBossGodx(_data, _contentList[i]);
            }
            else
            {
                _dialogueChat.Txt_DetailList[i].DrawContent(_contentList[i]);
            }
            
        }
        if(_data.specialType == ChatSpecialType.Voice)
        {
            // Shows the static wave images and the clip length in seconds.
            SetVoiceEffect(_dialogueChat, true);
            _dialogueChat.Txt_VocieMeg.text = _data.voiceInfo.time.ToString();
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // Takes the next message when this row wraps from the top to the bottom. With no message
        // left, the row is hidden.
        ChatData _Data = ChatScrollRect.GetNextItem();
        if (_Data != null)
        {
            this.InitInfo(_Data);
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Takes the previous message when this row wraps from the bottom to the top. With none,
        // the row is hidden.
        ChatData _ChatData = ChatScrollRect.GetLastItem();
        if (_ChatData != null)
        {
            this.InitInfo(_ChatData);
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}

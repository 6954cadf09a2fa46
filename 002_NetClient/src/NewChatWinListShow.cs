/*
 * Shows recent chat and system messages in four rows, with the newest lines at the front of the
 * list. AddContent splits a message with GetCharacterWidth, keeps at most its first two lines as
 * ChatShowDetails, trims the list and calls RefreshShow, which redraws every row from the list.
 * World boss rows get a click handler on ChatShowDetails that chains three steps through
 * callbacks: query boss challenge info, join the boss's room, then open BossChallengeRoomWin. Each
 * step runs only when the previous one reports success.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

    /// <summary>
    /// One displayed line of a message plus the ChatData it came from; a message split in two
    /// yields two of these sharing one ChatData.
    /// </summary>
    public class ChatShowDetails
    {
        public string ShowContent;
        public ChatData Data;
        public Button BossBtn;

        public ChatShowDetails(ChatData _ChatInfo, string _Content)
        {
            Data = _ChatInfo;
            ShowContent = _Content;
        }

        /// <summary>
        /// Adds a listener without removing earlier ones. RefreshShow clears the button's listeners
        /// before calling this, so each row holds one handler.
        /// </summary>
        public void AddOnclick(Button _BossBtn)
        {
            this.BossBtn = _BossBtn;
            BossBtn.onClick.AddListener(BtnBossInvadeOn_Click);
        }

        /// <summary>
        /// 点击界面世界BOSS触发入侵按钮
        /// </summary>
        public void BtnBossInvadeOn_Click()
        {
            // 点击界面世界BOSS触发入侵按钮
            BossChallengeModel model = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
            model.RequestQueryBossChallengeInfo(QueryBossInfoCallBack);
        }

        private void QueryBossInfoCallBack(bool _ok)
        {
            if (_ok)
            {
                BossChallengeModel model = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
                // Joins with the sender's PlayerID and the team ID from the message's bossInfo, so
                // Data must carry boss info.
                model.RequestJoinRoomFromWorld(Data.PlayerID, Data.bossInfo.teamID, BtnBossInvadeCallBack);
            }
        }

        private void BtnBossInvadeCallBack(bool _ok)
        {
            if (_ok)
            {
                // 打开界面,
                Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeRoomWin", new BossChallengeRoomBiz(), (UIBaseWindow _win) =>
                {
                    Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeRoomWin");
                });
            }
        }
    }


    /// <summary>
    /// 单条聊天及系统消息显示
    /// </summary>
    public class NewChatWinListShow : MonoBehaviour
    {
        private BossInvadeModel model;
        private Text Normaltxt;
        private int LineIndex = 0;

        private SpriteText[] Txt_DetailList = new SpriteText[4];
        private Button[] DetailListButton = new Button[4];
        private List<ChatShowDetails> ShowContent = new List<ChatShowDetails>();
        private float maxlength = 500f;

        private List<string> contentList = new List<string>();

        /// <summary>
        /// Monobehavior Function
        /// </summary>
        void Awake()
        {
            for (int i = 0; i < Txt_DetailList.Length; ++i)
            {
                Txt_DetailList[i] = this.transform.Find(string.Format("Go_Chat{0}/Txt_ChatDetails0", i)).GetComponent<SpriteText>();
                DetailListButton[i] = this.transform.Find(string.Format("Go_Chat{0}", i)).GetComponent<Button>();
            }
        }

        /// <summary>
        /// Monobehavior Function
        /// </summary>
        void OnDestroy()
        {
            this.Txt_DetailList = null;
            this.ShowContent = null;
            this.contentList = null;
            this.Normaltxt = null;
        }

        /// <summary>
        /// 新添加一条聊天或者系统消息
        /// </summary>

        public void AddContent(ChatData _ChatInfo, string _Content)
        {
            try
            {
                List<string> list = GetCharacterWidth(_Content);
                // At most two lines of one message are kept; any further split lines are dropped.
                int min = Mathf.Clamp(list.Count, 0, 2);
                for (int i = 0; i < min; i++)
                {
                    ChatShowDetails content = new ChatShowDetails(_ChatInfo, list[i]);
                    // Inserting each line at index 0 puts the newest message first, with its
                    // second line ahead of its first: lines a then b give b, a, then older
                    // entries.
                    this.ShowContent.Insert(0, content);
                }

                //追加内容当最大显示条数大于最大值时移除
                if (this.ShowContent.Count > 4)
                {
                    // Removes list.Count entries from the end. Example: 4 rows plus 2 new lines
                    // make 6, and removing 2 leaves 4. With 3 rows and a 3-line message, 2 are
                    // inserted and 3 removed, leaving 2.
                    this.ShowContent.RemoveRange(this.ShowContent.Count - list.Count, list.Count);
                }
            }
            catch (System.Exception)
            {
            }
            // Runs even after a swallowed exception, so the rows match the list as it stands.
            RefreshShow(this.ShowContent);
        }

        /// <summary>
        /// 界面显示的内容
        /// </summary>
        public void RefreshShow(List<ChatShowDetails> _data)
        {
            for (int i = 0; i < Txt_DetailList.Length; i++)
            {
                // Clearing listeners and recycling the text first keeps a reused row from firing
                // an earlier message's boss handler or showing stale sprites.
                DetailListButton[i].onClick.RemoveAllListeners();
                Txt_DetailList[i].ReycleSpriteText();
                if (_data.Count > i)
                {
                    // Every non-Normal type is drawn with DrawContentBossGodx, but only BossGodx
                    // rows get a click handler.
                    if (_data[i].Data.specialType != ChatSpecialType.Normal)
                    {
                        // 判断特殊id进行解析。
                        switch (_data[i].Data.specialType)
                        {
                            case ChatSpecialType.BossGodx: // 世界boss。
                                {
                                    _data[i].AddOnclick(DetailListButton[i]);
                                    break;
                                }
                        }
                        Txt_DetailList[i].DrawContentBossGodx(_data[i].Data, _data[i].ShowContent, true);
                    }
                    else
                    {
                        Txt_DetailList[i].DrawContent(_data[i].ShowContent, true);
                    }
                }
                else
                {
                    // Rows beyond the list are drawn empty rather than hidden.
                    Txt_DetailList[i].DrawContent(string.Empty, true);
                }
            }
        }

        /// <summary>
        /// 获得字符串的宽度
        /// </summary>
        /// <param name="_content"></param>
        private List<string> GetCharacterWidth(string _content)
        {
            // Returns the shared contentList field, cleared on each call; AddContent reads it
            // before the next split.
            if (Normaltxt == null)
            {
                Normaltxt = SpriteTextPoolMgr.RequireChatText();
            }

            //如果长度超过最大限制截取
            int maxlength = RefLanguageStringLength.GetStringLength("ChatBitLmit");
            if (_content.Length > maxlength)
            {
                _content = _content.Substring(0, maxlength);
            }

            LineIndex = 0;
            float length = 0;
            float previousLength = 0;
            Normaltxt.font.RequestCharactersInTexture(_content, Normaltxt.fontSize, FontStyle.Normal);
            contentList.Clear();
            int anotherLineindex = -1;
            for (int i = 0; i < _content.Length; i++)
            {
                if (i < anotherLineindex)
                {
                    continue;
                }
                anotherLineindex = 0;
                CharacterInfo characterInfo;
                Normaltxt.font.GetCharacterInfo(_content[i], out characterInfo, Normaltxt.fontSize);
                previousLength = length;
                length += characterInfo.width;
                bool haveFace = false;
                // Same splitting as MainWinChat.GetCharacterWidth, but a break comes when the
                // running width first reaches 500.
                if (previousLength < 500 && length >= 500)
                {
                    string lineText;
                    lineText = _content.Substring(LineIndex, i - LineIndex);
                    //检查下一行开始是不是一个字符串
                    int startIndex = lineText.LastIndexOf("<");
                    int nextIndex = 0;
                    if (startIndex != -1)
                    {
                        startIndex = startIndex + LineIndex;
                        string restText = _content.Substring(i);
                        nextIndex = restText.IndexOf(">");
                        if (nextIndex != -1)
                        {
                            nextIndex = nextIndex + i + 1;
                            haveFace = IsFaceStr(_content.Substring(startIndex, nextIndex - startIndex));
                            if (haveFace)
                            {
                                lineText = _content.Substring(LineIndex, nextIndex - LineIndex);
                                anotherLineindex = nextIndex;
                            }
                        }
                    }
                    LineIndex = haveFace ? nextIndex : i;
                    previousLength = length = 0;
                    contentList.Add(lineText);
                }
            }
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

        private bool IsFaceStr(string _str)
        {
            // Only tags of at most four characters count, e.g. <ab> becomes the key Face_ab. The
            // tag is a face when RefIcon returns a non-empty ID.
            if (_str.Length > 4)
            {
                return false;
            }
            string faceStr = _str.Substring(1, _str.Length - 2);
            faceStr = faceStr.Insert(0, "Face_");
            RefIcon refIcon = RefIcon.GetRefData(faceStr);
            return string.IsNullOrEmpty(refIcon.ID) ? false : true;
        }
    }

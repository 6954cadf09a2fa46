/*
 * Shows one chat message on the main screen across two text slots. InitInfo clears both slots and
 * calls SetContent. SetContent splits the message into width-limited lines with GetCharacterWidth
 * and draws one line per slot. The split measures glyph widths with a pooled chat Text, and
 * IsFaceStr checks a short <...> tag against Face_ icons in RefIcon so that such a tag is not cut
 * across a break.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

    /// <summary>
    /// 主界面聊天组件
    /// </summary>
    public class MainWinChat : MonoBehaviour
    {
        private Text Normaltxt;
        private int LineIndex = 0;

        /// <summary>
        /// SetContent puts line i into slot i, so the split must yield no more than two lines.
        /// </summary>
        private SpriteText[] Txt_DetailList = new SpriteText[2];
        private float maxlength = 600f;

        private List<string> contentList = new List<string>();

        /// <summary>
        /// Monobehavior Function
        /// </summary>
        void Awake()
        {
            this.Txt_DetailList[0] = this.transform.Find("Txt_Details0").GetComponent<SpriteText>();
            this.Txt_DetailList[1] = this.transform.Find("Txt_Details1").GetComponent<SpriteText>();
        }

        /// <summary>
        /// Monobehavior Function
        /// </summary>
        void OnDestroy()
        {
        }

        /// <summary>
        /// Recycles and hides both slots before drawing so no earlier text remains. Any exception
        /// is swallowed, leaving the slots as far as drawing got.
        /// </summary>
        public void InitInfo(string _chatContent)
        {
            try
            {
                for (int i = 0; i < Txt_DetailList.Length; i++)
                {
                    Txt_DetailList[i].ReycleSpriteText();
                    Txt_DetailList[i].gameObject.SetActive(false);
                }
                SetContent(_chatContent);
            }
            catch (System.Exception)
            {
            }
        }

        public void SetContent(string _chatContent)
        {
            // The returned list is the shared contentList field, cleared on the next split, so it
            // must be used before GetCharacterWidth runs again.
            List<string> list = GetCharacterWidth(_chatContent);

            for (int i = 0; i < list.Count; i++)
            {
                this.Txt_DetailList[i].gameObject.SetActive(true);

                this.Txt_DetailList[i].DrawContent(list[i], true);
            }
        }

        /// <summary>
        /// 获得字符串的宽度
        /// </summary>
        /// <param name="_content"></param>
        private List<string> GetCharacterWidth(string _content)
        {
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
            float prevLength = 0;
            // Ensures the glyphs are in the font texture, so GetCharacterInfo below returns their
            // widths.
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
                prevLength = length;
                length += characterInfo.width;
                bool haveFace = false;
                // A break happens when the running width first reaches 640. The line ends before
                // character i, and the width restarts from zero.
                if (prevLength < 640 && length >= 640)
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
                            // Turns the offset of ">" in the rest of the text into an end index
                            // counted from the start of the text, one past the ">".
                            nextIndex = nextIndex + i + 1;
                            haveFace = IsFaceStr(_content.Substring(startIndex, nextIndex - startIndex));
                            if (haveFace)
                            {
                                lineText = _content.Substring(LineIndex, nextIndex - LineIndex);
                                // The loop skips characters up to nextIndex; the next character it
                                // processes resets anotherLineindex to 0.
                                anotherLineindex = nextIndex;
                            }
                        }
                    }

                    LineIndex = haveFace ? nextIndex : i;
                    prevLength = length = 0;
                    contentList.Add(lineText);
                }
            }

            // LineIndex stays 0 when no break occurred, so the whole text is one line; otherwise
            // the text after the last break becomes the final line.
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
            // Tags longer than four characters, such as <abcd>, are never faces; for <ab> the
            // inner ab becomes the key Face_ab.
            if (_str.Length > 4)
            {
                return false;
            }
            string faceStr = _str.Substring(1, _str.Length - 2);
            faceStr = faceStr.Insert(0, "Face_");
            RefIcon refIcon = RefIcon.GetRefData(faceStr);
            return !string.IsNullOrEmpty(refIcon.ID);
        }
    }

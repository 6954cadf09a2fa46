using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of chat text with emoticons. A tag "&lt;n&gt;" (at most four characters with the
/// brackets) whose icon key "Face_n" exists in the icon table is drawn as that icon: the text gets
/// blanks as wide as the icon in its place, and a pooled icon image is laid over the blanks.
/// Other text, other tags included, is shown as it is. The line is taken to start at the left edge
/// of its Text. Chat lines (isChat) take their icons from the chat pool, others from the normal one.
/// </summary>
public class SpriteText : MonoBehaviour
{
    private Text text;
    private readonly List<Transform> faces = new List<Transform>();
    private bool facesFromChatPool;

    private Text Label
    {
        get { return text ?? (text = UGUITool.AddMissingComponent<Text>(gameObject)); }
    }

    /// <summary>
    /// Shows _content on the line, emoticons as icons; the icons of the line's last content go
    /// back to their pool first.
    /// </summary>
    public void DrawContent(string _content, bool _isChat = false)
    {
        ReycleSpriteText();
        if (string.IsNullOrEmpty(_content))
        {
            Label.text = string.Empty;
            return;
        }

        facesFromChatPool = _isChat;
        Text label = Label;
        Font font = label.font;
        int fontSize = label.fontSize;
        if (font != null)
        {
            font.RequestCharactersInTexture(_content + " ", fontSize, label.fontStyle);
        }
        float spaceWidth = Mathf.Max(1f, CharWidth(font, ' ', fontSize, label.fontStyle));

        StringBuilder shown = new StringBuilder(_content.Length);
        float lineWidth = 0f;
        int i = 0;
        while (i < _content.Length)
        {
            string faceKey;
            int faceLength;
            if (TryReadFace(_content, i, out faceKey, out faceLength))
            {
                Transform face = _isChat ? SpriteTextPoolMgr.RequireChatSpriteText() : SpriteTextPoolMgr.RequireSpriteText();
                if (face != null)
                {
                    RectTransform faceRect = face as RectTransform;
                    float faceWidth = faceRect != null ? faceRect.rect.width : fontSize;
                    int blanks = Mathf.Max(1, Mathf.CeilToInt(faceWidth / spaceWidth));
                    float blankWidth = blanks * spaceWidth;
                    PlaceFace(face, faceKey, lineWidth + blankWidth * 0.5f);
                    shown.Append(' ', blanks);
                    lineWidth += blankWidth;
                    i += faceLength;
                    continue;
                }
            }
            int tagLength = RichTextTagLength(_content, i);
            if (tagLength > 0)
            {
                // A color tag is drawn by the Text, not shown: it takes no room on the line.
                shown.Append(_content, i, tagLength);
                i += tagLength;
                continue;
            }
            char c = _content[i];
            shown.Append(c);
            lineWidth += CharWidth(font, c, fontSize, label.fontStyle);
            i++;
        }
        label.text = shown.ToString();
    }

    /// <summary>
    /// A line of a special message (a world boss invitation, a guild gift bag notice): drawn as
    /// DrawContent, with the invited boss's name picked out in the highlight color.
    /// </summary>
    public void DrawContentBossGodx(ChatData _data, string _content, bool _isChat = false)
    {
        string content = _content;
        string bossName = _data != null && _data.specialType == ChatSpecialType.BossGodx && _data.bossInfo != null ? _data.bossInfo.bossName : null;
        if (!string.IsNullOrEmpty(content) && !string.IsNullOrEmpty(bossName) && content.Contains(bossName))
        {
            Color highlight = Constant.CatColorOrange;
            string color = StringUtil.StringBuild(Hex(highlight.r), Hex(highlight.g), Hex(highlight.b));
            content = content.Replace(bossName, StringUtil.StringBuild("<color=#", color, ">", bossName, "</color>"));
        }
        DrawContent(content, _isChat);
    }

    /// <summary>
    /// Empties the line and gives its emoticon icons back to their pool.
    /// </summary>
    public void ReycleSpriteText()
    {
        for (int i = 0; i < faces.Count; i++)
        {
            if (faces[i] == null)
            {
                continue;
            }
            if (facesFromChatPool)
            {
                SpriteTextPoolMgr.RecycleChatSpriteText(faces[i]);
            }
            else
            {
                SpriteTextPoolMgr.RecycleSpriteText(faces[i]);
            }
        }
        faces.Clear();
        if (text != null)
        {
            text.text = string.Empty;
        }
    }

    /// <summary>
    /// Whether an emoticon tag starts at _index; its icon key and length when it does.
    /// </summary>
    private static bool TryReadFace(string _content, int _index, out string _faceKey, out int _length)
    {
        _faceKey = null;
        _length = 0;
        if (_content[_index] != '<')
        {
            return false;
        }
        int close = _content.IndexOf('>', _index + 1);
        if (close < 0 || close - _index + 1 > 4 || close == _index + 1)
        {
            return false;
        }
        string key = "Face_" + _content.Substring(_index + 1, close - _index - 1);
        RefIcon refIcon = RefIcon.GetRefData(key);
        if (refIcon == null || string.IsNullOrEmpty(refIcon.ID))
        {
            return false;
        }
        _faceKey = key;
        _length = close - _index + 1;
        return true;
    }

    private static string Hex(float _channel)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(_channel) * 255f).ToString("x2");
    }

    /// <summary>
    /// Length of a rich-text color tag ("&lt;color=...&gt;" or "&lt;/color&gt;") starting at
    /// _index, or 0.
    /// </summary>
    private static int RichTextTagLength(string _content, int _index)
    {
        if (_content[_index] != '<')
        {
            return 0;
        }
        if (string.CompareOrdinal(_content, _index, "<color=", 0, 7) != 0 && string.CompareOrdinal(_content, _index, "</color>", 0, 8) != 0)
        {
            return 0;
        }
        int close = _content.IndexOf('>', _index);
        return close < 0 ? 0 : close - _index + 1;
    }

    private void PlaceFace(Transform _face, string _faceKey, float _centerX)
    {
        Rect rect = Label.rectTransform.rect;
        UGUITool.SetParentEx(transform, _face, new Vector3(rect.xMin + _centerX, rect.center.y, 0f), Quaternion.identity, Vector3.one);
        _face.gameObject.layer = gameObject.layer;
        Image image = _face.GetComponentInChildren<Image>(true);
        if (image != null)
        {
            RefIcon.SetSprite(image, _faceKey);
        }
        _face.gameObject.SetActive(true);
        faces.Add(_face);
    }

    private static float CharWidth(Font _font, char _c, int _fontSize, FontStyle _style)
    {
        CharacterInfo info;
        if (_font != null && _font.GetCharacterInfo(_c, out info, _fontSize, _style))
        {
            return info.width;
        }
        // Without the glyph a character is taken as half the font size wide.
        return _fontSize * 0.5f;
    }

    private void OnDestroy()
    {
        ReycleSpriteText();
    }
}

/*
 * A Text that sets its string, size and colour in one call, wrapping long lines and cutting off
 * text that runs past its height.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBloodText : Text
{
    /// <summary>
    /// 设置绑定文字
    /// </summary>
    /// <param name="_text"></param>
    public void SetText(string _text, int _fontSize, Color _color)
    {
        text = _text;
        fontSize = _fontSize;
        color = _color;
        horizontalOverflow = HorizontalWrapMode.Wrap;
        verticalOverflow = VerticalWrapMode.Truncate;
    }
}

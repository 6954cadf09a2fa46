using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 带角标的icon 
/// </summary>
public sealed class IconAndFrame : MonoBehaviour {
    /// <summary>
    /// 图标
    /// </summary>
    public Image imgIcon;
    /// <summary>
    /// 角标
    /// </summary>
    public Image imgFrame;
    /// <summary>
    /// 根据key 初始化渲染底图和角标
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="frame"></param>
    public void Init(string icon, string frame = null) {
        // An empty key keeps the current sprite rather than clearing it.
        if (!string.IsNullOrEmpty(icon)) {
            RefIcon.SetSprite(imgIcon, icon);
        }

        // The frame is optional; calling Init without one leaves the badge sprite as it was.
        if (!string.IsNullOrEmpty(frame)) {
            RefIcon.SetSprite(imgFrame, frame);
        }
    }
    /// <summary>
    /// 设置icon
    /// </summary>
    /// <param name="key"></param>
    public void SetIconSprite(string key) {
        // Empty keys are ignored, so this can't be used to clear the icon.
        if (!string.IsNullOrEmpty(key)) {
            RefIcon.SetSprite(imgIcon, key);
        }
    }
    /// <summary>
    /// 设置角标
    /// </summary>
    /// <param name="key"></param>
    public void SetFrameSprite(string key) {
        // Same rule as the icon: an empty key leaves the badge sprite as it was.
        if (!string.IsNullOrEmpty(key)) {
            RefIcon.SetSprite(imgFrame, key);
        }
    }

    /// <summary>
    /// 设置底图颜色
    /// </summary>
    /// <param name="color"></param>
    public void SetIconColor(Color color) {
        // Tints the image directly; the value stays until set again.
        imgIcon.color = color;
    }

    /// <summary>
    /// 设置角标颜色
    /// </summary>
    /// <param name="color"></param>
    public void SetFrameColor(Color color) {
        imgFrame.color = color;
    }
    /// <summary>
    /// 隐藏icon
    /// </summary>
    public void HideIcon() {
        // Hides only the icon object, leaving the badge shown.
        imgIcon.gameObject.SetActiveEx(false);
    }

    /// <summary>
    /// 显示icon
    /// </summary>
    public void ShowIcon() {
        imgIcon.gameObject.SetActiveEx(true);
    }
    /// <summary>
    /// 显示角标
    /// </summary>
    public void ShowFrame() {
        imgFrame.gameObject.SetActiveEx(true);
    }
    /// <summary>
    /// 隐藏角标
    /// </summary>
    public void HideFrame() {
        // The badge's visibility is separate from the icon's.
        imgFrame.gameObject.SetActiveEx(false);
    }
}

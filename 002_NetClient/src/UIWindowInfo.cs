/*
 * A data component whose public fields hold one window's settings: its type, animation type,
 * original and display positions, scales and alphas, mask, environment and close flags. Its only
 * behaviour is a pair of context-menu commands. One sets the font of every `Text` in the window's
 * child hierarchy, and the other clears it. Both work only when `DefineUtily.IsEditor()` is true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;

/// <summary>
/// ExecuteInEditMode lets the component run in the editor as well; Update is empty, so this has no
/// per-frame effect.
/// </summary>
[DisallowMultipleComponent, ExecuteInEditMode()]
[Serializable]
public class UIWindowInfo : MonoBehaviour
{
    public WindowType windowType;
    public WindowAnimaType windowAnimaType;
    public new Vector3 originalPosition = Vector3.zero;
    public Vector3 displayPosition = Vector3.zero;
    public Vector3 originalScale = Vector3.one;
    public Vector3 displayScale = Vector3.one;
    public bool closeOnEmpty;
    public bool mask;
    public int MaskAlpha = 255;
    public float originalAlpha;
    public float displayAlpha;
    public bool GeneralReturn = false;
    public bool FullScreenWin = false;

    //当前窗口的常用环境   现阶段主界面和全屏-小地图
    public WindowEnvironment windowEnvironment = WindowEnvironment.Common;
    //关闭时是否隐藏窗口
    public bool KeepActive;

    void Update()
    {
    }

    #region 编辑器下添加和移除字体动态脚本

    [ContextMenu("添加字体")]
    public void AppendFonts()
    {
        // The font change happens only when DefineUtily.IsEditor() returns true; otherwise the
        // command does nothing.
        if (DefineUtily.IsEditor() == true)
        {
            SetChildrenTextFont(this.gameObject);
        }
    }

    [ContextMenu("移除字体")]
    public void RemoveFonts()
    {
        if (DefineUtily.IsEditor() == true)
        {
            RemoveChildrenTextFont(this.gameObject);
        }
    }

    /// <summary>
    /// Walks the children depth-first and sets each Text found. A Text on the root object itself is
    /// not touched, because only children are visited.
    /// </summary>
    void SetChildrenTextFont(GameObject _go)
    {
        for (int i = 0; i < _go.transform.childCount; i++)
        {
            Transform childT = _go.transform.GetChild(i);
            Text txt = childT.GetComponent<Text>();
            if (txt != null)
            {
                // The font is loaded from Resources once for each Text found, not once per call.
                txt.font = Resources.Load<Font>("ReplacementResources/Font/Cambriab");
            }

            if (childT.childCount > 0)
            {
                SetChildrenTextFont(childT.gameObject);
            }
        }
    }

    /// <summary>
    /// Mirrors SetChildrenTextFont, leaving every child Text with no font assigned; the root object
    /// is skipped here as well.
    /// </summary>
    void RemoveChildrenTextFont(GameObject _go)
    {
        for (int i = 0; i < _go.transform.childCount; i++)
        {
            Transform childT = _go.transform.GetChild(i);
            Text txt = childT.GetComponent<Text>();
            if (txt != null)
            {
                txt.font = null;
            }

            if (childT.childCount > 0)
            {
                RemoveChildrenTextFont(childT.gameObject);
            }
        }
    }
    #endregion
}

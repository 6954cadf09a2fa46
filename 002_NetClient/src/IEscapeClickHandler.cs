using UnityEngine;

/// <summary>
/// 视图处理Esc键接口
/// </summary>
public interface IEscapeClickHandler
{
    /// <summary>
    /// Returns whether this view handled the Escape key.
    /// </summary>
    bool OnEscapeClick();
}

using UnityEngine;

/// <summary>
/// 网络等待窗口接口
/// </summary>
public interface INetWaitingWin
{
    /// <summary>
    /// 网络请求等待开始
    /// </summary>
    /// <param name="_res">请求标识</param>
    void OpenWaitting(int _res);

    /// <summary>
    /// 网络请求等待关闭
    /// </summary>
    /// <param name="_res">请求标识</param>
    void CloseWaitting(int _res);
}

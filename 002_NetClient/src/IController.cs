using System;

/// <summary>
/// 控制者接口
/// </summary>
public interface IController
{
    #region functions

    /// <summary> 注册命令 </summary>
    /// <param name="messageName"> 消息名 </param>
    /// <param name="commandType"> 命令类型 </param>
    void RegisterCommand(string messageName, Type commandType);

    /// <summary> 注册视图命令 </summary>
    /// <param name="view"> 视图 </param>
    /// <param name="commandNames"> 命令名数组 </param>
    void RegisterViewCommand(IView view, string[] commandNames);

    /// <summary> 执行命令 </summary>
    /// <param name="message"> 消息 </param>
    void ExecuteCommand(IMessage message);

    /// <summary> 删除命令 </summary>
    /// <param name="messageName"> 消息名称 </param>
    void RemoveCommand(string messageName);

    /// <summary> 删除视图命令 </summary>
    /// <param name="view"> 视图 </param>
    /// <param name="commandNames"> 命令名数组 </param>
    void RemoveViewCommand(IView view, string[] commandNames);

    /// <summary> 是否含有命令 </summary>
    /// <param name="messageName"> 消息名称 </param>
    /// <returns> bool </returns>
    bool HasCommand(string messageName);
    #endregion
}

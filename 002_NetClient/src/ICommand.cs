/// <summary>
/// 命令接口
/// </summary>
public interface ICommand
{
    /// <summary> 执行命令 </summary>
    /// <param name="message"> 消息 </param>
    void Execute(IMessage message);
}

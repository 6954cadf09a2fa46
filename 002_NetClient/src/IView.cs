/// <summary>
/// Views receive messages through OnMessage once they are registered in IController.
/// </summary>
public interface IView
{
    /// <summary> 接受命令 </summary>
    /// <param name="message"> 消息 </param>
    void OnMessage(IMessage message);
}

using NetClient;
using UniRx;

/// <summary>
/// 群修
/// </summary>
public interface IGuildWar5V5Model
{
    /// <summary> 加入战斗队列 </summary>
    void JoinFightQueue();
}

using NetClient;
using UniRx;

/// <summary>
/// 全民挑战模型
/// </summary>
public interface IGlobalDungeonModel
{
    /// <summary> 加入战斗队列 </summary>
    void JoinFightQueue();
}

using NetClient;
using UniRx;

/// <summary>
/// 世界Boss
/// </summary>
public interface IWorldBossModel
{
    /// <summary> 加入战斗队列 </summary>
    void JoinFightQueue();
}

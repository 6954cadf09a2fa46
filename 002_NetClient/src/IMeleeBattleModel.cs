using System;
using NetClient;
using UniRx;

/// <summary>
/// 混战
/// </summary>
public interface IMeleeBattleModel
{
    /// <summary> 加入战斗队列 </summary>
    /// <param name="_handler"></param>
    void JoinFightQueue(Action<ProtoSend, ProtoRecv> _handler);

    /// <summary> 离开战斗队列 </summary>
    /// <param name="_handler"></param>
    void LeaveFightQueue(Action<ProtoSend, ProtoRecv> _handler);
}

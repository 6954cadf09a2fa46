/// <summary>
/// 场景里的接口：邀请客户端邀请做调用
/// </summary>
public interface IBIInviterInterface
{
    /// <summary> 编辑队伍 </summary>
    void EditTeam();

    /// <summary> 邀请公会玩家 </summary>
    void SendPublicInvitation();

    /// <summary> 玩家邀请 </summary>
    /// <param name="_userId"></param>
    void SendPrivateInvitation(int _userId);

    /// <summary> 移除协作者 </summary>
    /// <param name="_userId"></param>
    void RemoveCollaborator(int _userId);

    /// <summary> 开始战斗 </summary>
    void StartFight();

    /// <summary> 销毁房间 </summary>
    void DestroyRoom();

    /// <summary>
    /// Bosses the quality update.
    /// </summary>
    void RefreshBossQuality();

    /// <summary> 设置最高品质 </summary>
    void SetHighestQuality();
}

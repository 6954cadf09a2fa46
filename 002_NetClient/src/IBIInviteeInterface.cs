/// <summary>
/// 场景里的接口：邀请的客户端邀请做调用
/// </summary>
public interface IBIInviteeInterface
{
    /// <summary>
    /// Each action maps to one call, and nothing here carries a room or player identifier.
    /// </summary>
    void EditTeam();											// 整备
    void SetPrepareState(bool _ready);							// 准备
    void ExitRoom();											// 关闭
}

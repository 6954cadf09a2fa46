using System;

/// <summary>
/// What an invite list's rows (Go_BossAttackInviteItem) ask of the window that shows them: whether
/// a player was invited and the invitation of one player. The boss challenge room's invite window
/// (BossChallengeInviteBiz) and the boss invasion's (BossInvadeInviteBiz) hand their own to the list.
/// </summary>
public interface IBossInviteBiz
{
    bool IsAlreadyInviteed(int _playerId);

    bool RequestInviteJoin(int _playerId, Action<bool> _callBack);
}

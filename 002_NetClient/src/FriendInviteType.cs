/// <summary>
/// The kind of a friend invitation task, named by text in RefFriendInvite (type column). No C#
/// code names a member: the invitation window shows the task by its description key and counts.
/// </summary>
public enum FriendInviteType
{
}

public enum FriendInviteType
{
}

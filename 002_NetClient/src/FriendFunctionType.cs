public enum FriendFunctionType
{
}

public class ChatFriendData
{
}

public class ChatData
{
}

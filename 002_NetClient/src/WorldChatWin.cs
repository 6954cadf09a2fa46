public class WorldChatWin : UIBaseWindow
{
}

public class FMODBankManager
{
}

public class AsyncArenaTeamInfo
{
}

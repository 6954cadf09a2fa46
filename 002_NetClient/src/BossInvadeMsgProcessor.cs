public class BossInvadeMsgProcessor : Singleton<BossInvadeMsgProcessor>
{
}

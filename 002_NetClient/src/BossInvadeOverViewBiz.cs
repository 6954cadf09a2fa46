public class BossInvadeOverViewBiz : CatBizBase
{
}

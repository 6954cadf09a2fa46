public class GuildInfoBiz : CatBizBase
{
}

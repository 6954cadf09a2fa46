public class GuildMutualHelpBiz : CatBizBase
{
}

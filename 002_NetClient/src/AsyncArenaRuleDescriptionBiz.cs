public class AsyncArenaRuleDescriptionBiz : CatBizBase
{
}

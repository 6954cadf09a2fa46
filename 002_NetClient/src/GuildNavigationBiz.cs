public class GuildNavigationBiz : CatBizBase
{
    public enum ViewType { None }
}

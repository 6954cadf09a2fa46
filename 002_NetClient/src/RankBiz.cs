public class RankBiz : CatBizBase
{
}

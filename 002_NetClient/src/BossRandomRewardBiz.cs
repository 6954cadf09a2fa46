public class BossRandomRewardBiz : CatBizBase
{
}

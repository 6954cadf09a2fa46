public class DuelistBattleBiz : CatBizBase
{
}

public class BossInviteConfirmCancelBiz : CatBizBase
{
}

public class FriendListBiz : CatBizBase
{
}

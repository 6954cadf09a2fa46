public class ChapterBiz : CatBizBase
{
}

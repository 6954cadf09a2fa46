public class NewChapterState
{
}

public class NewGuideMgr : Singleton<NewGuideMgr>
{
}

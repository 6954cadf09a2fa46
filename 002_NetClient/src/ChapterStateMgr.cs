public class ChapterStateMgr : UnityEngine.MonoBehaviour
{
}

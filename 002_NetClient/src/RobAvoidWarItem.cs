public class RobAvoidWarItem : UnityEngine.MonoBehaviour
{
}

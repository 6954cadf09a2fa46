public class GuildMutualHelpResultLog : UnityEngine.MonoBehaviour
{
}

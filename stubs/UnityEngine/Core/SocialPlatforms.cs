// Stand-in for the Unity engine: the namespace UnityEngine.SocialPlatforms, which the game names
// in a using directive but calls nothing of; an internal marker makes the namespace exist.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker
    {
    }
}

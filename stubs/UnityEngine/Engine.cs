// Stand-in for the Unity engine (assembly UnityEngine): only the members the game calls.
namespace UnityEngine { }
